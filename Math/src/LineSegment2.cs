/*
 * Represents a 2D segment by its two endpoints and parameterizes it as Point0 + t·(Point1 −
 * Point0), so t = 0 is Point0 and t = 1 is Point1. Nearest-point queries build a Line2 from the
 * segment, take its nearest-point parameter, then clamp that parameter to the segment.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct LineSegment2
    {
        private Vector2 point0;
        private Vector2 point1;

        public Vector2 Point0 { get { return this.point0; } set { this.point0 = value; } }
        public Vector2 Point1 { get { return this.point1; } set { this.point1 = value; } }

        public LineSegment2(Vector2 point0, Vector2 point1)
        {
            this.point0 = point0;
            this.point1 = point1;
        }

        /// <summary>
        /// The line's direction vector becomes the segment, so Point1 lies exactly one Vector past
        /// the line's Point.
        /// </summary>
        public LineSegment2(Line2 line)
        {
            this.point0 = line.Point;
            this.point1 = line.Point + line.Vector;
        }

        public void SwapPoints()
        {
            Common.Swap(ref this.point0, ref this.point1);
        }

        public Vector2 GetVector()
        {
            return this.point1 - this.point0;
        }

        public Vector2 GetCenter()
        {
            return (this.point0 + this.point1) / 2;
        }

        public float GetLength()
        {
            return Vector2.Distance(this.point0, this.point1);
        }

        public float GetLengthSquared()
        {
            return Vector2.DistanceSquared(this.point0, this.point1);
        }

        /// <summary>
        /// t is not clamped here, so values outside [0, 1] give points on the extended line.
        /// </summary>
        public Vector2 GetPoint(float t)
        {
            return this.point0 + t * this.GetVector();
        }

        /// <summary>
        /// Clamping to [0, 1] snaps a point beyond either end onto that endpoint. For example, an
        /// unbounded-line parameter of 1.7 becomes 1, and GetNearestPoint then returns Point1.
        /// </summary>
        public float GetNearestPointT(Vector2 point)
        {
            Line2 line = new Line2(this);
            float t = line.GetNearestPointT(point);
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

        public Vector2 GetNearestPoint(Vector2 point)
        {
            return this.GetPoint(this.GetNearestPointT(point));
        }
    }
}
