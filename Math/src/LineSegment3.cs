/*
 * Represents a 3D segment by two endpoints with the same parameterization as LineSegment2: t = 0
 * at Point0 and t = 1 at Point1. Nearest-point queries use a Line3 spanning the segment and clamp
 * its parameter into [0, 1].
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct LineSegment3
    {
        private Vector3 point0;
        private Vector3 point1;

        public Vector3 Point0 { get { return this.point0; } set { this.point0 = value; } }
        public Vector3 Point1 { get { return this.point1; } set { this.point1 = value; } }

        public LineSegment3(Vector3 point0, Vector3 point1)
        {
            this.point0 = point0;
            this.point1 = point1;
        }

        /// <summary>
        /// Point1 is placed one full direction vector past the line's Point, so the line's vector
        /// length sets the segment length.
        /// </summary>
        public LineSegment3(Line3 line)
        {
            this.point0 = line.Point;
            this.point1 = line.Point + line.Vector;
        }

        public void SwapPoints()
        {
            Common.Swap(ref this.point0, ref this.point1);
        }

        public Vector3 GetVector()
        {
            return this.point1 - this.point0;
        }

        public Vector3 GetCenter()
        {
            return (this.point0 + this.point1) / 2;
        }

        public float GetLength()
        {
            return Vector3.Distance(this.point0, this.point1);
        }

        public float GetLengthSquared()
        {
            return Vector3.DistanceSquared(this.point0, this.point1);
        }

        /// <summary>
        /// No clamping is applied, so t = -1 returns a point one segment length before Point0.
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            return this.point0 + t * this.GetVector();
        }

        /// <summary>
        /// Points whose foot on the unbounded line falls before Point0 or past Point1 are pulled to
        /// that endpoint. For example, a parameter of -0.4 becomes 0.
        /// </summary>
        public float GetNearestPointParameter(Vector3 point)
        {
            Line3 line = new Line3(this);
            float t = line.GetNearestPointParameter(point);
            if (t < 0)
            {
                t = 0;
            }
            if (t > 1)
            {
                t = 1;
            }
            return t;
        }

        public Vector3 GetNearestPoint(Vector3 point)
        {
            return this.GetPoint(this.GetNearestPointParameter(point));
        }
    }
}
