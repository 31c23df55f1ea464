/*
 * Defines a floating-point axis-aligned rectangle from a minimum corner XY0 to a maximum corner
 * XY1, and classifies points using the shared Common.Epsilon tolerance.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct Rect
    {
        private Vector2 xy0;
        private Vector2 xy1;

        public Vector2 XY0 { get { return this.xy0; } set { this.xy0 = value; } }
        public Vector2 XY1 { get { return this.xy1; } set { this.xy1 = value; } }

        public Rect(Vector2 xy0, Vector2 xy1)
        {
            this.xy0 = xy0;
            this.xy1 = xy1;
        }

        /// <summary>
        /// Points within Epsilon of an edge, on either side of it, are Coincident. With Epsilon
        /// 0.00001 and XY1.X of 4, a point at x = 4.000005 is Coincident rather than Outside.
        /// </summary>
        public Relation TestPoint(Vector2 point)
        {
            if (point.X < this.xy0.X - Common.Epsilon || point.Y < this.xy0.Y - Common.Epsilon || point.X > this.xy1.X + Common.Epsilon || point.Y > this.xy1.Y + Common.Epsilon)
            {
                return Relation.Outside;
            }
            else if (point.X > this.xy0.X + Common.Epsilon && point.Y > this.xy0.Y + Common.Epsilon && point.X < this.xy1.X - Common.Epsilon && point.Y < this.xy1.Y - Common.Epsilon)
            {
                return Relation.Inside;
            }
            else
            {
                return Relation.Coincident;
            }
        }        
    }
}
