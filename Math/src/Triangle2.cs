/*
 * Models a 2D triangle as a three-element vertex array, with its centroid, signed area, conversion
 * to and from barycentric coordinates, and a point classification based on those coordinates. The
 * class has no access modifier, so it is internal to its assembly. The vertices field is public,
 * so callers can swap or edit the array directly.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    class Triangle2
    {
        public Vector2[] vertices;

        public Vector2[] Vertices { get { return this.vertices; } set { this.vertices = value; } }

        public Triangle2()
        {
            this.vertices = new Vector2[3];
        }

        public Triangle2(Vector2 vertex0, Vector2 vertex1, Vector2 vertex2)
        {
            this.vertices = new Vector2[3];
            this.vertices[0] = vertex0;
            this.vertices[1] = vertex1;
            this.vertices[2] = vertex2;
        }

        public Vector2 GetCenter()
        {
            return (this.vertices[0] + this.vertices[1] + this.vertices[2]) / 3;
        }

        /// <summary>
        /// Returns twice the signed area: positive for counterclockwise vertices, negative for
        /// clockwise ones, zero for collinear ones. For example, (0,0), (1,0), (0,1) gives 1.
        /// </summary>
        public float GetDoubleSignedArea()
        {
            return (this.vertices[0].X * this.vertices[1].Y - this.vertices[0].Y * this.vertices[1].X) + (this.vertices[0].Y * this.vertices[2].X - this.vertices[0].X * this.vertices[2].Y) + (this.vertices[1].X * this.vertices[2].Y - this.vertices[2].X * this.vertices[1].Y);
        }

        /// <summary>
        /// Each coordinate is the signed area of the sub-triangle opposite one vertex divided by
        /// the whole triangle's signed area, so the three sum to one. For (0,0), (1,0), (0,1) and
        /// the point (0.25, 0.25) the result is (0.5, 0.25, 0.25). Collinear vertices make the
        /// shared denominator zero.
        /// </summary>
        public Vector3 GetBarycentricCoordinates(Vector2 point)
        {
            return new Vector3(((this.vertices[1].X - point.X) * (this.vertices[2].Y - point.Y) - (this.vertices[2].X - point.X) * (this.vertices[1].Y - point.Y)) / ((this.vertices[1].X - this.vertices[0].X) * (this.vertices[2].Y - this.vertices[0].Y) - (this.vertices[2].X - this.vertices[0].X) * (this.vertices[1].Y - this.vertices[0].Y)), ((this.vertices[2].X - point.X) * (this.vertices[0].Y - point.Y) - (this.vertices[0].X - point.X) * (this.vertices[2].Y - point.Y)) / ((this.vertices[1].X - this.vertices[0].X) * (this.vertices[2].Y - this.vertices[0].Y) - (this.vertices[2].X - this.vertices[0].X) * (this.vertices[1].Y - this.vertices[0].Y)), ((this.vertices[0].X - point.X) * (this.vertices[1].Y - point.Y) - (this.vertices[1].X - point.X) * (this.vertices[0].Y - point.Y)) / ((this.vertices[1].X - this.vertices[0].X) * (this.vertices[2].Y - this.vertices[0].Y) - (this.vertices[2].X - this.vertices[0].X) * (this.vertices[1].Y - this.vertices[0].Y)));
        }

        /// <summary>
        /// Weights each vertex by one coordinate, so GetBarycentricCoordinates followed by this
        /// returns the original point.
        /// </summary>
        public Vector2 GetPoint(Vector3 barycentricCoordinates)
        {
            return this.vertices[0] * barycentricCoordinates.X + this.vertices[1] * barycentricCoordinates.Y + this.vertices[2] * barycentricCoordinates.Z;
        }

        public Relation TestPoint(Vector2 point)
        {
            return this.TestPoint(this.GetBarycentricCoordinates(point));
        }

        /// <summary>
        /// Any negative coordinate means Outside with no tolerance, so -0.000001 is Outside. A
        /// smallest coordinate in [0, Epsilon] means Coincident: (0.5, 0.5, 0.000001) lies on an
        /// edge.
        /// </summary>
        public Relation TestPoint(Vector3 barycentricCoordinates)
        {
            if (barycentricCoordinates.X < 0 || barycentricCoordinates.Y < 0 || barycentricCoordinates.Z < 0)
            {
                return Relation.Outside;
            }
            else if (barycentricCoordinates.X <= Common.Epsilon || barycentricCoordinates.Y <= Common.Epsilon || barycentricCoordinates.Z <= Common.Epsilon)
            {
                return Relation.Coincident;
            }
            else
            {
                return Relation.Inside;
            }
        }
    }
}
