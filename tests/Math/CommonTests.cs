/*
 * Tests the angle, comparison and random helpers in Common and Vector2Ex. Angles are given and
 * checked in degrees, converted through Common's own helpers, and compared to three decimal
 * places. Tests that draw random numbers first reseed the shared Common.Random, so their results
 * can be repeated.
 */
using System;
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    // Common.Random is shared, so every test that draws from it stays in this class (run serially).
    public class CommonTests
    {
        /// <summary>
        /// Converts results to degrees so the expected values can be written as whole angles.
        /// </summary>
        private static float Deg(float radians)
        {
            return Common.ToDegrees(radians);
        }

        [Theory]
        [InlineData(350, 10, 20)]
        [InlineData(10, 350, -20)]
        [InlineData(20, -20, -40)]
        [InlineData(730, 20, 10)]
        [InlineData(-350, 340, -30)]
        public void GetAngleDelta_TakesShortestSignedTurn(float from, float to, float expected)
        {
            // The result is the shortest turn, with its sign showing the direction. For example,
            // 350 to 10 is +20 and not -340, and 730 is taken as 10, so 730 to 20 is +10.
            Assert.Equal(expected, Deg(Common.GetAngleDelta(Common.ToRadians(from), Common.ToRadians(to))), 3);
        }

        [Theory]
        [InlineData(0f, -0.00001f, true)]
        [InlineData(0f, 0.00002f, false)]
        [InlineData(3f, 3.000005f, true)]
        public void GetFuzzyEqual_IsInclusiveAtEpsilon(float a, float b, bool expected)
        {
            // A difference of 0.00001 counts as equal and one of 0.00002 does not.
            Assert.Equal(expected, Common.GetFuzzyEqual(a, b));
        }

        [Theory]
        [InlineData(1.0000001f, 0)]
        [InlineData(-7, 180)]
        public void AcosClamped_ClampsDriftPastOne(float cosine, float expected)
        {
            // Input just above 1 returns 0 degrees, and -7 returns 180, instead of the NaN that
            // acos gives outside [-1, 1].
            Assert.Equal(expected, Deg(Common.AcosClamped(cosine)), 3);
        }

        [Fact]
        public void SeededRandom_IsReproducibleAndInRange()
        {
            Common.Random = new Random(7);
            float[] first = { Common.GetRandomFloat(), Common.GetRandomFloat(-2, 3), Common.GetRandomAngle() };
            // Using the same seed again must give the same three values in the same order.
            Common.Random = new Random(7);
            Assert.Equal(first, new[] { Common.GetRandomFloat(), Common.GetRandomFloat(-2, 3), Common.GetRandomAngle() });
            for (int i = 0; i < 1000; i++)
            {
                // The upper end is exclusive, so no value reaches 3.
                Assert.InRange(Common.GetRandomFloat(-2, 3), -2f, 2.99999f);
                Assert.InRange(Common.GetRandomAngle(), 0f, 2 * Common.PI);
            }
        }

        [Fact]
        public void Circle_GetRandomPoint_IsUniformByArea()
        {
            Common.Random = new Random(3);
            Circle circle = new Circle(new Vector2(5, -2), 2);
            int inner = 0;
            for (int i = 0; i < 4000; i++)
            {
                float d = Vector2.Distance(circle.Center, circle.GetRandomPoint());
                // The small margin above the radius of 2 allows for float rounding.
                Assert.True(d <= 2.0001f);
                inner += d < 1 ? 1 : 0;
            }
            // Half the radius holds a quarter of the area; without the square root it would get half the points.
            Assert.InRange(inner / 4000f, 0.21f, 0.29f);
        }

        [Theory]
        [InlineData(1, 0, 0, -3, -90)]
        [InlineData(2, 2, -1, 0, 135)]
        [InlineData(0, 1, 1, 1, -45)]
        public void GetSignedAngle_IsPositiveCounterclockwise(float x0, float y0, float x1, float y1, float expected)
        {
            Vector2 from = new Vector2(x0, y0);
            Vector2 to = new Vector2(x1, y1);
            // From (2,2) at 45 degrees to (-1,0) at 180 degrees is +135, and from (0,1) to (1,1)
            // is -45.
            Assert.Equal(expected, Deg(Vector2Ex.GetSignedAngle(from, to)), 3);
            // GetAngle gives the same size of turn without its sign.
            Assert.Equal(System.Math.Abs(expected), Deg(Vector2Ex.GetAngle(from, to)), 3);
            // A zero vector normalizes to NaN.
            Assert.True(float.IsNaN(Vector2Ex.GetAngle(Vector2.Zero, to)));
        }

        [Fact]
        public void Rotations_TurnCounterclockwiseForPositiveAngles()
        {
            Vector2 v = new Vector2(3, 1);
            Assert.Equal(new Vector2(-1, 3), Vector2Ex.RotateCounterclockwise90Degrees(v));
            // Rotating clockwise by a float PI is not exact, so it is compared with fuzzy
            // equality.
            Assert.True(Vector2Ex.GetFuzzyEqual(new Vector2(1, -3), Vector2Ex.RotateClockwise(v, Common.PI / 2)));
            Assert.True(Vector2Ex.GetFuzzyEqual(Vector2Ex.Rotate180Degrees(v), Vector2Ex.RotateClockwise(v, Common.PI)));
        }

        [Fact]
        public void Clean_And_GetNormalized_UseEpsilon()
        {
            // Only the y component lies within epsilon of zero and is set to 0, while -0.0001 is
            // kept.
            Assert.Equal(new Vector2(-0.0001f, 0), Vector2Ex.Clean(new Vector2(-0.0001f, -0.000005f)));
            // GetNormalized tests for unit length: (0.6, 0.8) has length 1, while (0.6, 0.9) has
            // length about 1.08.
            Assert.True(Vector2Ex.GetNormalized(new Vector2(0.6f, 0.8f)));
            Assert.False(Vector2Ex.GetNormalized(new Vector2(0.6f, 0.9f)));
        }
    }
}
