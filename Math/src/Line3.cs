/*
 * Holds a 3D line as a point plus a direction; the segment constructor uses Point1 - Point0, so t
 * from 0 to 1 spans the segment.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct Line3
    {
        Vector3 point;
        Vector3 vector;

        #region Properties

        public Vector3 Vector
        {
            get { return vector; }
            set { vector = value; }
        }

        public Vector3 Point
        {
            get { return point; }
            set { point = value; }
        }        
        #endregion

        #region Constructors
        public Line3(Vector3 point, Vector3 vector)
        {
            this.point = point;
            this.vector = vector;
        }

        public Line3(LineSegment3 segment)
        {
            point = segment.Point0;
            vector = segment.Point1 - segment.Point0;
        }
        #endregion
        #region Operators
        /// <summary>
        /// Builds a Plane from the direction and the query point, then takes the parameter where
        /// Plane.Intersect meets this line. T starts at 0 and holds whatever Intersect writes
        /// through the ref.
        /// </summary>
        public float GetNearestPointParameter(Vector3 point)
        {
            Plane Plane = new Plane(vector, point);

            float T = 0.0f;
            Plane.Intersect(this, ref T);

            return T;
        }
        #endregion
    }

    
}
