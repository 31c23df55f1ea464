/*
 * Checks the 2D intersection routines for lines, segments, circles and capsules, both the result
 * kind and the parameters each writes back. Tests pass the instance fields t0 and t1 as out
 * arguments, and AssertTs reads them to four decimal places; xUnit builds a new instance for each
 * test, so nothing carries between them. The shared capsule runs from (0,0) to (10,0) with radius
 * 1, and Unit is the unit circle at the origin.
 */
using Microsoft.Xna.Framework;
using Math;
using Xunit;
using T = Math.IntersectionType;

namespace MathTests
{
    public class IntersectionTests
    {
        private static readonly Capsule2 Capsule = new Capsule2(S(0, 0, 10, 0), 1);
        private static readonly Circle Unit = new Circle(Vector2.Zero, 1);
        private float t0, t1;

        private static LineSegment2 S(float x0, float y0, float x1, float y1)
        {
            return new LineSegment2(new Vector2(x0, y0), new Vector2(x1, y1));
        }

        private static Line2 L(float px, float py, float vx, float vy)
        {
            return new Line2(new Vector2(px, py), new Vector2(vx, vy));
        }

        private void AssertTs(float expected0, float expected1)
        {
            Assert.Equal(expected0, t0, 4);
            Assert.Equal(expected1, t1, 4);
        }

        [Fact]
        public void Lines_Cross_AtEachLinesOwnParameter()
        {
            Assert.Equal(T.Exists, Intersection.Intersect(L(0, 0, 2, 0), L(1, -1, 0, 0.5f), out t0, out t1));
            // They cross at (1,0), which is half of the first vector (2,0) and two of the second
            // (0,0.5).
            AssertTs(0.5f, 2);
        }

        [Theory]
        [InlineData(0, 1, T.Parallel)]
        [InlineData(3, 0, T.Collinear)]
        public void Lines_WithParallelVectors_ReportZeroParameters(float px, float py, T expected)
        {
            Assert.Equal(expected, Intersection.Intersect(L(0, 0, 1, 0), L(px, py, -3, 0), out t0, out t1));
            AssertTs(0, 0);
        }

        [Theory]
        [InlineData(0.5f, -1, 0.5f, 1, T.Exists, 0.5f, 0.5f)]
        [InlineData(2, -1, 2, 1, T.None, 1, 0.5f)]
        [InlineData(-1, -1, -1, 1, T.None, 0, 0.5f)]
        [InlineData(0.5f, 1, 0.5f, 3, T.None, 0.5f, 0)]
        [InlineData(0.5f, -3, 0.5f, -1, T.None, 0.5f, 1)]
        [InlineData(-2, 1, 0.5f, 1, T.Parallel, 0, 0.8f)]
        [InlineData(0.5f, 1, 3, 1, T.Parallel, 1, 0.2f)]
        [InlineData(0.25f, 1, 0.75f, 1, T.Parallel, 0.25f, 0)]
        public void Segments_ReportCrossingOrClosestPair(float x0, float y0, float x1, float y1, T expected, float e0, float e1)
        {
            // Against (0,0)-(1,0), a miss reports the closest pair, such as the clamped end t0 = 1
            // opposite the middle of the segment at x = 2. For the parallel (0.5,1)-(3,1), x = 1
            // lies 0.2 along its length of 2.5.
            Assert.Equal(expected, Intersection.Intersect(S(0, 0, 1, 0), S(x0, y0, x1, y1), out t0, out t1));
            AssertTs(e0, e1);
        }

        [Theory]
        [InlineData(0.5f, 0, 1, T.Exists, 0.5f, 1)]
        [InlineData(2, 1, 1, T.Exists, 1, 0)]
        [InlineData(-2, 0, 1, T.Exists, 0, 1)]
        [InlineData(0.5f, 1, 0, T.Parallel, 0, -0.5f)]
        public void SegmentAndLine_ClampOnlyTheSegment(float px, float vx, float vy, T expected, float e0, float e1)
        {
            Assert.Equal(expected, Intersection.Intersect(S(0, 0, 1, 0), L(px, -1, vx, vy), out t0, out t1));
            // The segment parameter stays in [0,1] but the line's does not: the horizontal line
            // from x = 0.5 reaches x = 0 at -0.5.
            AssertTs(e0, e1);
        }

        [Theory]
        [InlineData(3, 0, 1, T.Exists)]
        [InlineData(0, 3, 0.5f, T.None)]
        public void Circles_TouchingCountsAsIntersecting(float x, float y, float radius, T expected)
        {
            Circle circle = new Circle(Vector2.Zero, 2);
            Assert.Equal(expected, Intersection.Intersect(circle, new Circle(new Vector2(x, y), radius)));
            Assert.Equal(T.Exists, Intersection.Intersect(circle, new Vector2(0, -2)));
        }

        [Theory]
        [InlineData(-2, 0, 1, 0, T.Exists, 1, 3)]
        [InlineData(-2, 0, -2, 0, T.Exists, -1.5f, -0.5f)]
        [InlineData(-2, 1.5f, 1, 0, T.None, 0, 0)]
        [InlineData(0, 0, 0, 0, T.None, 0, 0)]
        public void CircleAndLine_GiveOrderedRoots(float px, float py, float vx, float vy, T expected, float e0, float e1)
        {
            Assert.Equal(expected, Intersection.Intersect(Unit, L(px, py, vx, vy), out t0, out t1));
            // Roots come out ascending even for the reversed vector (-2,0), which reaches x = 1 at
            // -1.5 and x = -1 at -0.5; a miss and a zero vector give None with zeros.
            AssertTs(e0, e1);
        }

        [Theory]
        [InlineData(-2, 2, T.Exists, 2, 0.25f)]
        [InlineData(0, 2, T.Exists, 1, 0.5f)]
        [InlineData(-2, 0, T.Exists, 1, 0.5f)]
        [InlineData(2, 4, T.None, 0, -1.5f)]
        public void CircleAndSegment_CountHitsOnTheSegment(float x0, float x1, T expected, int count, float e0)
        {
            int n;
            Assert.Equal(expected, Intersection.Intersect(Unit, S(x0, 0, x1, 0), out t0, out t1, out n));
            Assert.Equal(count, n);
            // t0 is the first root on the segment: from (0,0) to (2,0) the -0.5 root is dropped
            // and 0.5 is reported, while the miss from (2,0) to (4,0) still leaves the earlier
            // root -1.5.
            Assert.Equal(e0, t0, 4);
        }

        [Theory]
        [InlineData(5, -4, 5, 4, 0.5f, T.Exists)]
        [InlineData(-3, 1.5f, 12, 1.5f, 1, T.Exists)]
        [InlineData(-3, 2.5f, 12, 2.5f, 1, T.None)]
        [InlineData(12.9f, 0, 20, 0, 2, T.Exists)]
        [InlineData(13.1f, 0, 20, 0, 2, T.None)]
        public void Capsules_TouchWithinSumOfRadii(float x0, float y0, float x1, float y1, float radius, T expected)
        {
            Vector2 p0, p1;
            // Overlap needs the axis gap within the sum of radii: gaps of 1.5 and 2.9 are within
            // sums of 2 and 3, but gaps of 2.5 and 3.1 are not.
            Assert.Equal(expected, Intersection.Intersect(Capsule, new Capsule2(S(x0, y0, x1, y1), radius), out t0, out t1, out p0, out p1));
        }

        [Theory]
        [InlineData(4, 1.9f, 0.4f, T.Exists)]
        [InlineData(11.5f, 1, 1, T.Exists)]
        [InlineData(13, 1.5f, 1, T.None)]
        public void CapsuleAndCircle_UseNearestAxisPoint(float x, float y, float expectedT, T expected)
        {
            Vector2 point;
            Assert.Equal(expected, Intersection.Intersect(Capsule, new Circle(new Vector2(x, y), 1), out t0, out point));
            // At (11.5,1) the nearest axis point clamps to the end (10,0), so t = 1, at a distance
            // of about 1.8, under 2; at (13,1.5) the distance is about 3.35, and t0 is still 1.
            Assert.Equal(expectedT, t0, 4);
        }

        [Theory]
        [InlineData(10.9f, -5, 0, 1, T.Exists)]
        [InlineData(11.1f, -5, 0, 1, T.None)]
        [InlineData(-5, 0.5f, 1, 0, T.Exists)]
        [InlineData(-5, 1.5f, 1, 0, T.None)]
        public void CapsuleAndLine_TestLineDistanceFromAxis(float px, float py, float vx, float vy, T expected)
        {
            Vector2 p0, p1;
            // The vertical lines pass 0.9 and 1.1 beyond the axis end and the horizontal ones 0.5
            // and 1.5 from the axis, against radius 1.
            Assert.Equal(expected, Intersection.Intersect(Capsule, L(px, py, vx, vy), out t0, out t1, out p0, out p1));
        }

        [Theory]
        [InlineData(5, -5, 0, 1, 4, 0, -1, 6, 0, 1)]
        [InlineData(-5, 0, 1, 0, 4, -1, 0, 16, 1, 0)]
        [InlineData(10.5f, -5, 0, 1, 4.133975f, 0.5f, -0.866025f, 5.866025f, 0.5f, 0.866025f)]
        [InlineData(5, 5, 0, -1, 4, 0, 1, 6, 0, -1)]
        public void CapsuleAndLine_GiveEntryExitAndOutwardNormals(float px, float py, float vx, float vy, float e0, float n0x, float n0y, float e1, float n1x, float n1y)
        {
            Vector2 n0, n1;
            Assert.Equal(T.Exists, Intersection.Intersect(Capsule, L(px, py, vx, vy), out t0, out n0, out t1, out n1));
            // At x = 10.5 the line cuts the end cap where y = ±√0.75, which from y = -5 is t = 5 -
            // 0.866, and each normal points from (10,0) to the hit point.
            AssertTs(e0, e1);
            Assert.True(Vector2.Distance(new Vector2(n0x, n0y), n0) < 0.0001f, "entry normal " + n0);
            Assert.True(Vector2.Distance(new Vector2(n1x, n1y), n1) < 0.0001f, "exit normal " + n1);
        }

        [Theory]
        [InlineData(-5, 5, T.Exists, 0.4f, -1)]
        [InlineData(0, 5, T.Exists, 0.2f, 1)]
        [InlineData(-5, -2, T.None, 0, 0)]
        [InlineData(2, 5, T.None, 0, 0)]
        public void CapsuleAndSegment_ReportFirstCrossing(float y0, float y1, T expected, float expectedT, float normalY)
        {
            Vector2 normal;
            // From y = 0 the segment starts inside, so the reported crossing is the exit at y = 1,
            // t = 0.2 of its length 5, with the upward normal.
            Assert.Equal(expected, Intersection.Intersect(Capsule, S(5, y0, 5, y1), out t0, out normal));
            if (T.Exists == expected)
            {
                Assert.Equal(expectedT, t0, 4);
                Assert.Equal(new Vector2(0, normalY), normal);
            }
        }
    }
}
