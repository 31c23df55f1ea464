/*
 * Represents a plane as the set of points p with Dot(Normal, p) + Offset = 0, with line
 * intersection and projection of points onto the plane. The normal need not be unit length except
 * in NormalizedProject.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public class Plane
    {
        public Vector3 Normal { get; set; }
        public float Offset { get; set; }

        public Plane(Vector3 normal, float offset)
        {
            this.Normal = normal;
            this.Offset = offset;
        }

        public Plane(Vector3 normal, Vector3 point)
        {
            this.Set(normal, point);
        }

        public void Set(Vector3 normal, Vector3 point)
        {
            this.Normal = normal;
            // Negating the dot product puts the given point exactly on the plane.
            this.Offset = -Vector3.Dot(normal, point);
        }

        public bool Intersect(Line3 line, ref float lineParameter)
        {
            // An exactly zero denominator means the line runs parallel to the plane, so
            // lineParameter is left untouched and false is returned.
            float deno = Vector3.Dot(line.Vector, this.Normal);
            if (deno == 0)
            {
                return false;
            }
            lineParameter = -(this.Offset + Vector3.Dot(line.Point, this.Normal)) / deno;
            return true;
        }

        public Vector3 NormalizedProject(Vector3 point)
        {
            // Skips dividing by the normal's squared length, so the result is the true projection
            // only when Normal is unit length. Project handles any nonzero normal.
            return point - (this.Offset + Vector3.Dot(this.Normal, point)) * this.Normal;
        }

        public Vector3 Project(Vector3 point)
        {
            return point - (this.Offset + Vector3.Dot(this.Normal, point)) / Vector3.Dot(this.Normal, this.Normal) * this.Normal;
        }
    }
}
