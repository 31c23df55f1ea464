/*
 * Gathers shared scalar helpers for the math library: a tunable fuzzy-comparison tolerance, a
 * replaceable random generator, angle conversion and wrapping, clamping, and element access on XNA
 * vectors. The epsilon and the random instance are static and mutable. Any change made through
 * Epsilon or Random therefore affects every caller of the fuzzy tests or random helpers, including
 * Rect, Triangle2 and Vector2Ex.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    public static class Common
    {
        public const float PI = (float)System.Math.PI;

        private const float DefaultEpsilon = 0.00001f;
        /// <summary>
        /// Starts equal to DefaultEpsilon, and ResetEpsilon restores that value after a caller has
        /// changed the tolerance.
        /// </summary>
        private static float epsilon = 0.00001f;

        public static float Epsilon
        {
            get { return Common.epsilon; }
            set { Common.epsilon = value; }
        }

        public static void ResetEpsilon()
        {
            Common.epsilon = Common.DefaultEpsilon;
        }

        public static readonly float Sqrt2 = (float)System.Math.Sqrt(2.0);

        /// <summary>
        /// Replacing this with a seeded instance makes every random helper here, and
        /// Circle.GetRandomPoint, repeatable.
        /// </summary>
        private static Random random = new Random();
        public static Random Random
        {
            get
            {
                return Common.random;
            }
            set
            {
                Common.random = value;
            }
        }

        public static float GetRandomFloat()
        {
            return (float)Common.random.NextDouble();
        }

        /// <summary>
        /// Maps the [0, 1) range of NextDouble linearly onto [low, high). For example, low 2, high
        /// 6 and a draw of 0.25 give 3.
        /// </summary>
        public static float GetRandomFloat(float low, float high)
        {
            return ((high - low) * (float)Common.random.NextDouble()) + low;
        }

        public static float GetRandomAngle()
        {
            return Common.GetRandomFloat(0, 2 * Common.PI);
        }

        /// <summary>
        /// The test is inclusive, so a magnitude exactly equal to Epsilon still counts as zero.
        /// </summary>
        public static bool GetFuzzyZero(float f)
        {
            return (System.Math.Abs(f) <= Common.epsilon);
        }

        public static bool GetFuzzyEqual(float f0, float f1)
        {
            return Common.GetFuzzyZero(f0 - f1);
        }

        public static float Clamp(float f, float low, float high)
        {
            return (f < low) ? low : ((f > high) ? high : f);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Clamping stops dot products that drift just past ±1 through rounding from making Acos
        /// return NaN.
        /// </summary>
        public static float AcosClamped(float f)
        {
            return (float)System.Math.Acos(Common.Clamp(f, -1, 1));
        }

        public static float ToDegrees(float radians)
        {
            return 180 * (radians / Common.PI);
        }

        public static float ToRadians(float degrees)
        {
            return Common.PI * (degrees / 180);
        }

        /// <summary>
        /// Returns the signed shortest turn from fromAngle to toAngle, within [-PI, PI]. If the
        /// wrapped angles are more than PI apart, the smaller one is lifted by a full turn so the
        /// difference goes the short way. Example: from 6.109 (350°) to 0.175 (10°) the gap exceeds
        /// PI and toAngle is smaller, so toAngle becomes 6.458 and the result is about +0.349
        /// (20°).
        /// </summary>
        public static float GetAngleDelta(float fromAngle, float toAngle)
        {
            fromAngle %= 2 * Common.PI;
            toAngle %= 2 * Common.PI;
            // C# % keeps the sign of the dividend, so negative remainders are shifted up by one
            // turn into [0, 2PI).
            if (fromAngle < 0)
            {
                fromAngle += 2 * Common.PI;
            }
            if (toAngle < 0)
            {
                toAngle += 2 * Common.PI;
            }
            if (System.Math.Abs(toAngle - fromAngle) > Common.PI)
            {
                if (toAngle > fromAngle)
                {
                    fromAngle += 2 * Common.PI;
                }
                else
                {
                    toAngle += 2 * Common.PI;
                }
            }            
            return toAngle - fromAngle;
        }

        public static Vector2 GetUnitVectorFromAngle(float radians)
        {
            return new Vector2((float)System.Math.Cos(radians), (float)System.Math.Sin(radians));
        }

        public static float GetRadiusFromAxes(Vector2 xy)
        {
            return (float)System.Math.Sqrt((xy.X * xy.X) + (xy.Y * xy.Y));
        }

        /// <summary>
        /// Index 0 gives X and 1 gives Y, while any other value, negatives included, gives Z.
        /// </summary>
        public static float GetVector3Element(Vector3 vec, int index)
        {
            switch (index)
            {
                case 0:
                    return vec.X;
                case 1:
                    return vec.Y;
                default:
                    return vec.Z;
            }
        }

        /// <summary>
        /// Unlike the getter, an index outside 0 to 2 leaves the vector unchanged.
        /// </summary>
        public static void SetVector3Element(ref Vector3 vec, int index, float value)
        {
            switch (index)
            {
                case 0:
                    vec.X = value;
                    break;
                case 1:
                    vec.Y = value;
                    break;
                case 2:
                    vec.Z = value;
                    break;
            }
        }

        /// <summary>
        /// Drops Z and keeps X and Y.
        /// </summary>
        public static Vector2 GetVector2(Vector3 v3)
        {
            return new Vector2(v3.X, v3.Y);
        }
    }
}
