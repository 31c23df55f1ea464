/*
 * Represents a 2D circle by its center and radius, and gives its area and a random interior point
 * drawn from the shared generator in Common.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public struct Circle
    {
        private Vector2 center;
        private float radius;

        public Vector2 Center { get { return this.center; } set { this.center = value; } }
        public float Radius { get { return this.radius; } set { this.radius = value; } }

        public Circle(Vector2 center, float radius)
        {
            this.center = center;
            this.radius = radius;
        }

        public float GetArea()
        {
            return Common.PI * this.radius * this.radius;
        }

        public Vector2 GetRandomPoint()
        {
            // Taking the square root of a uniform value spreads points evenly over the area,
            // because a plain uniform radius would crowd them near the center.
            float r = this.Radius * (float)System.Math.Sqrt(Common.GetRandomFloat());
            float theta = Common.GetRandomAngle();
            return this.Center + new Vector2(r * (float)System.Math.Cos(theta), r * (float)System.Math.Sin(theta));
        }
    }
}
