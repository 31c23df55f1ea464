/*
 * Defines an integer axis-aligned rectangle by two corners, with a validity check and a point
 * classification. Both tests treat XY0 as the minimum corner and XY1 as the maximum, and GetValid
 * reports whether the stored corners meet that order.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct IntRect
    {
        private IntVector2 xy0;
        private IntVector2 xy1;

        public IntVector2 XY0 { get { return this.xy0; } set { this.xy0 = value; } }
        public IntVector2 XY1 { get { return this.xy1; } set { this.xy1 = value; } }

        public IntRect(IntVector2 xy0, IntVector2 xy1)
        {
            this.xy0 = xy0;
            this.xy1 = xy1;
        }

        public bool GetValid()
        {
            return (this.xy0.X <= this.xy1.X) && (this.xy0.Y <= this.xy1.Y);
        }

        /// <summary>
        /// Bounds are inclusive: points on an edge are Coincident and strictly interior points are
        /// Inside. With corners (0,0) and (4,4), the point (4,2) is Coincident and (2,2) is Inside.
        /// </summary>
        public Relation TestPoint(IntVector2 point)
        {
            if (point.X < this.xy0.X || point.Y < this.xy0.Y || point.X > this.xy1.X || point.Y > this.xy1.Y)
            {
                return Relation.Outside;
            }
            else if (point.X > this.xy0.X && point.Y > this.xy0.Y && point.X < this.xy1.X && point.Y < this.xy1.Y)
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
