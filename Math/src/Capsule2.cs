/*
 * Stores a 2D capsule as an axis segment plus a radius, and holds that data without computing any
 * geometry of its own.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct Capsule2
    {
        private LineSegment2 axis;
        private float radius;

        public LineSegment2 Axis { get { return this.axis; } set { this.axis = value; } }
        public float Radius { get { return this.radius; } set { this.radius = value; } }

        public Capsule2(LineSegment2 axis, float radius)
        {
            this.axis = axis;
            this.radius = radius;
        }
    }
}
