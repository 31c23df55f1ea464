/*
 * Holds a mutable pair of integer coordinates, used for grid cell indices and integer rectangle
 * corners.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct IntVector2
    {
        /// <summary>
        /// Zero is a non-readonly static field, so an assignment to it is seen by every user.
        /// </summary>
        public static IntVector2 Zero = new IntVector2(0, 0);

        private int x;
        private int y;

        public int X { get { return this.x; } set { this.x = value; } }
        public int Y { get { return this.y; } set { this.y = value; } }

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
