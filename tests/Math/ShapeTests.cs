/*
 * Checks nearest-point queries and point classification for the 2D shapes Line2, LineSegment2,
 * Rect, IntRect and Triangle2. The expected relations show which points count as on the boundary
 * for each shape.
 */
using System;
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    public class ShapeTests
    {
        [Fact]
        public void Line2_NearestPoint_IsInUnitsOfItsVector()
        {
            Line2 line = new Line2(Vector2.Zero, new Vector2(2, 0));
            // The parameter is in units of the vector (2,0): x = 3 gives 3 * 2 / 4 = 1.5.
            Assert.Equal(1.5f, line.GetNearestPointT(new Vector2(3, 5)));
            Assert.Equal(new Vector2(3, 0), line.GetNearestPoint(new Vector2(3, 5)));
        }

        [Theory]
        [InlineData(1, 0.5f, 1, Relation.Left)]
        [InlineData(1, 0.5f, -1, Relation.Right)]
        [InlineData(1, 3, 0, Relation.On)]
        [InlineData(-1, 0.5f, 1, Relation.Right)]
        public void Line2_TestPoint_SideFollowsDirection(float vx, float x, float y, Relation expected)
        {
            // Left and Right are taken relative to the direction, so flipping the vector to (-1,0)
            // makes y = 1 Right, and a point on the line past the vector's end is still On.
            Assert.Equal(expected, new Line2(Vector2.Zero, new Vector2(vx, 0)).TestPoint(new Vector2(x, y)));
        }

        [Theory]
        [InlineData(-5, 0)]
        [InlineData(5, 0.5f)]
        [InlineData(15, 1)]
        public void LineSegment2_NearestPointT_ClampsToEnds(float x, float expectedT)
        {
            LineSegment2 segment = new LineSegment2(new Vector2(0, 2), new Vector2(10, 2));
            // x = 5 is halfway along the segment from x 0 to 10; the y of 7 does not change t.
            Assert.Equal(expectedT, segment.GetNearestPointT(new Vector2(x, 7)));
            Assert.Equal(segment.GetPoint(expectedT), segment.GetNearestPoint(new Vector2(x, 7)));
        }

        [Theory]
        [InlineData(0.5f, 0.5f, Relation.Inside)]
        [InlineData(1.000005f, 0.5f, Relation.Coincident)]
        [InlineData(0.5f, 0.999995f, Relation.Coincident)]
        [InlineData(1.0001f, 0.5f, Relation.Outside)]
        [InlineData(0.5f, -0.0001f, Relation.Outside)]
        public void Rect_TestPoint_HasEpsilonWideBoundary(float x, float y, Relation expected)
        {
            // Points within a small tolerance of an edge, such as x = 1.000005, are Coincident,
            // while 1.0001 is already Outside.
            Assert.Equal(expected, new Rect(Vector2.Zero, Vector2.One).TestPoint(new Vector2(x, y)));
        }

        [Theory]
        [InlineData(2, 2, Relation.Inside)]
        [InlineData(1, 2, Relation.Coincident)]
        [InlineData(3, 3, Relation.Coincident)]
        [InlineData(4, 2, Relation.Outside)]
        [InlineData(2, 0, Relation.Outside)]
        public void IntRect_TestPoint_IsInclusive(int x, int y, Relation expected)
        {
            // Both corners are inclusive, so points with x or y equal to 1 or 3 are Coincident.
            Assert.Equal(expected, new IntRect(new IntVector2(1, 1), new IntVector2(3, 3)).TestPoint(new IntVector2(x, y)));
        }

        [Theory]
        [InlineData(2, 2, Relation.Inside)]
        [InlineData(3, 1, Relation.Coincident)]
        [InlineData(3, 3, Relation.Coincident)]
        [InlineData(4, 4, Relation.Outside)]
        [InlineData(0, 2, Relation.Outside)]
        public void Triangle2_TestPoint_ByBarycentricSigns(float x, float y, Relation expected)
        {
            // Triangle2 is internal to the library, so it is reached by reflection.
            Type type = typeof(Line2).Assembly.GetType("Math.Triangle2");
            object triangle = Activator.CreateInstance(type, new Vector2(1, 1), new Vector2(5, 1), new Vector2(1, 5));
            // (3,1) lies on the bottom edge and (3,3) on the hypotenuse x + y = 6; (4,4) and (0,2)
            // are outside.
            Assert.Equal(expected, type.GetMethod("TestPoint", new[] { typeof(Vector2) }).Invoke(triangle, new object[] { new Vector2(x, y) }));
        }
    }
}
