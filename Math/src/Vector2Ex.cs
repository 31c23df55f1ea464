/*
 * Extends XNA's Vector2 with named constants, tolerance comparisons using Common.Epsilon, angles
 * between vectors, and rotations. Methods prefixed Normalized expect unit-length inputs and skip
 * normalizing, and their unprefixed counterparts normalize first and then call them.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public static class Vector2Ex
    {
        public static readonly Vector2 XAxis = new Vector2(1, 0);
        public static readonly Vector2 YAxis = new Vector2(0, 1);
        public static readonly Vector2 Origin = new Vector2(0, 0);

        public static readonly Vector2 Zero = new Vector2(0, 0);
        /// <summary>
        /// Min and Max hold the most negative and the most positive finite float on both axes.
        /// </summary>
        public static readonly Vector2 Min = new Vector2(float.MinValue, float.MinValue);
        public static readonly Vector2 Max = new Vector2(float.MaxValue, float.MaxValue);

        public static bool GetZero(Vector2 vector)
        {
            return Common.GetFuzzyZero(vector.X) && Common.GetFuzzyZero(vector.Y);
        }

        public static bool GetFuzzyEqual(Vector2 vector0, Vector2 vector1)
        {
            return GetZero(vector0 - vector1);
        }

        /// <summary>
        /// Snaps each component within Epsilon of zero to exactly zero. For example, (0.000001, 2)
        /// becomes (0, 2).
        /// </summary>
        public static Vector2 Clean(Vector2 vector)
        {
            if (Common.GetFuzzyZero(vector.X))
            {
                vector.X = 0;
            }
            if (Common.GetFuzzyZero(vector.Y))
            {
                vector.Y = 0;
            }
            return vector;
        }

        /// <summary>
        /// Compares the squared length with one to avoid a square root, so a length within about
        /// Epsilon/2 of one passes.
        /// </summary>
        public static bool GetNormalized(Vector2 vector)
        {
            return Common.GetFuzzyZero(vector.LengthSquared() - 1);
        }

        /// <summary>
        /// For unit vectors the dot product is the cosine of the angle, so the result lies in [0,
        /// PI] and carries no direction.
        /// </summary>
        public static float NormalizedGetAngle(Vector2 vector0, Vector2 vector1)
        {
            return Common.AcosClamped(Vector2.Dot(vector0, vector1));
        }

        public static float GetAngle(Vector2 vector0, Vector2 vector1)
        {
            return NormalizedGetAngle(Vector2.Normalize(vector0), Vector2.Normalize(vector1));
        }

        /// <summary>
        /// The sign comes from the 2D cross product and is positive when toVector lies
        /// counterclockwise of fromVector. From (1,0) to (0,1) gives +PI/2, and the reverse gives
        /// -PI/2.
        /// </summary>
        public static float NormalizedGetSignedAngle(Vector2 fromVector, Vector2 toVector)
        {
            float angle = NormalizedGetAngle(fromVector, toVector);
            if (fromVector.X * toVector.Y - fromVector.Y * toVector.X < 0)
            {
                angle = -angle;
            }
            return angle;
        }

        public static float GetSignedAngle(Vector2 fromVector, Vector2 toVector)
        {
            return NormalizedGetSignedAngle(Vector2.Normalize(fromVector), Vector2.Normalize(toVector));
        }

        /// <summary>
        /// Applies the standard rotation matrix, which turns a vector counterclockwise for positive
        /// radians in a Y-up frame.
        /// </summary>
        public static Vector2 RotateCounterclockwise(Vector2 vector, float radians)
        {
            return new Vector2((float)(System.Math.Cos(radians) * vector.X - System.Math.Sin(radians) * vector.Y), (float)(System.Math.Sin(radians) * vector.X + System.Math.Cos(radians) * vector.Y));
        }

        public static Vector2 RotateClockwise(Vector2 vector, float radians)
        {
            return RotateCounterclockwise(vector, -radians);
        }

        /// <summary>
        /// Quarter turns swap and negate components instead of using trigonometry, so they add no
        /// rounding error. For example, (1, 0) becomes (0, 1).
        /// </summary>
        public static Vector2 RotateCounterclockwise90Degrees(Vector2 vector)
        {
            return new Vector2(-vector.Y, vector.X);
        }

        public static Vector2 Rotate180Degrees(Vector2 vector)
        {
            return new Vector2(-vector.X, -vector.Y);
        }

        public static Vector2 RotateClockwise90Degrees(Vector2 vector)
        {
            return new Vector2(vector.Y, -vector.X);
        }
    }
}
