/*
 * Builds a frame lying in a plane and expresses 3D points and vectors in it. Set places Origin at
 * plane.NormalizedProject(Vector3.Zero), takes the plane normal as the third axis, derives the
 * first axis from a coordinate axis and the second from a cross product. TransformVector and
 * TransformPoint return dot products with the three axes, so Set must run first or every result is
 * zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public class Axes3
    {
        public Vector3[] axes;
        public Vector3 Origin { get; set; }

        public Axes3()
        {
            axes = new Vector3[3];
        }

        public void Set(Plane plane)
        {
            Origin = plane.NormalizedProject(Vector3.Zero);

            axes[2] = plane.Normal;

            //get axes[0]
            float MinDot2 = float.MaxValue;
            // Picks the coordinate axis along which the normal's component is smallest in
            // magnitude, the one least aligned with the normal. Example: normal (0,0.6,0.8)
            // selects X, so V = (1,0,0); ties keep the earlier axis because the tests use strict
            // <.
            int MinDot2Index = 0;
            float Dot2;

            Dot2 = System.Math.Abs(plane.Normal.X);
            if(Dot2 < MinDot2)
            {
                MinDot2Index = 0;
                MinDot2 = Dot2;
            }

            Dot2 = System.Math.Abs(plane.Normal.Y);
            if(Dot2 < MinDot2)
            {
                MinDot2Index = 1;
                MinDot2 = Dot2;
            }

            Dot2 = System.Math.Abs(plane.Normal.Z);
            if(Dot2 < MinDot2)
            {
                MinDot2Index = 2;
                MinDot2 = Dot2;
            }

            Vector3 V = Vector3.Zero;
            switch (MinDot2Index)
            {
                case 0:
                    V.X = 1;
                    break;
                case 1:
                    V.Y = 1;
                    break;
                case 2:
                    V.Z = 1;
                    break;
            }

            {
                axes[0] = plane.NormalizedProject(V) - Origin;
                axes[0].Normalize();
            }

            //get axes[1]
            {
                // The order axes[2] × axes[0] makes axes[0], axes[1], axes[2] a right-handed
                // frame.
                axes[1] = Vector3.Cross(axes[2], axes[0]);
                axes[1].Normalize();
            }
        }

        public Vector3 TransformVector(Vector3 vec)
        {
            return new Vector3(Vector3.Dot(vec, axes[0]), Vector3.Dot(vec, axes[1]), Vector3.Dot(vec, axes[2]));
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 V = point - Origin;
            return new Vector3(Vector3.Dot(V, axes[0]), Vector3.Dot(V, axes[1]), Vector3.Dot(V, axes[2]));
        }
    }
}
