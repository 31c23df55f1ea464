/*
 * Checks the 3D geometry types against hand-worked values: nearest-point parameters on lines and
 * segments, plane–line intersection, the two plane projections and the frame Axes3 builds on a
 * plane. Plane takes its normal first and a point on it second, as the projection test shows.
 */
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    public class Geometry3Tests
    {
        /// <summary>
        /// Compares by distance within 0.0001, since frame and projection results carry rounding.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.0001f, "expected " + expected + " but got " + actual);
        }

        [Fact]
        public void Line3_NearestPointParameter_IsInUnitsOfItsVector()
        {
            // Offset (3,4,-4) dotted with (2,0,0) is 6, divided by the squared length 4, giving
            // 1.5.
            Assert.Equal(1.5f, new Line3(Vector3.One, new Vector3(2, 0, 0)).GetNearestPointParameter(new Vector3(4, 5, -3)));
        }

        [Theory]
        [InlineData(-4, 0)]
        [InlineData(2, 0.25f)]
        [InlineData(20, 1)]
        public void LineSegment3_NearestPoint_ClampsToEnds(float z, float expectedT)
        {
            LineSegment3 segment = new LineSegment3(new Vector3(0, 0, 1), new Vector3(0, 0, 5));
            // Between z 1 and 5, z = 2 is a quarter of the way along; -4 and 20 clamp to 0 and 1.
            Assert.Equal(expectedT, segment.GetNearestPointParameter(new Vector3(3, -2, z)));
            Assert.Equal(segment.GetPoint(expectedT), segment.GetNearestPoint(new Vector3(3, -2, z)));
        }

        [Fact]
        public void Plane_IntersectsLine_AndRejectsParallel()
        {
            Math.Plane plane = new Math.Plane(new Vector3(0, 0, 2), new Vector3(7, 7, 3));
            float t = -1;
            // On the plane z = 3, 5 - 4t = 3 gives t = 0.5; the parallel line after it returns
            // false and leaves t alone.
            Assert.True(plane.Intersect(new Line3(new Vector3(1, 2, 5), new Vector3(1, 0, -4)), ref t));
            Assert.Equal(0.5f, t);
            Assert.False(plane.Intersect(new Line3(new Vector3(1, 2, 5), new Vector3(1, 1, 0)), ref t));
            Assert.Equal(0.5f, t);
        }

        [Fact]
        public void Plane_Project_DividesByNormalLengthButNormalizedProjectDoesNot()
        {
            Math.Plane plane = new Math.Plane(new Vector3(0, 0, 2), new Vector3(0, 0, 1));
            // The point is 8 along the normal (0,0,2): Project divides by the squared length 4 and
            // lands on z = 1, while NormalizedProject subtracts 8 whole normals.
            Near(new Vector3(1, 2, 1), plane.Project(new Vector3(1, 2, 5)));
            Near(new Vector3(1, 2, -11), plane.NormalizedProject(new Vector3(1, 2, 5)));
        }

        [Theory]
        [InlineData(0, 0, 1, 3, 1, 0, 0)]
        [InlineData(1, 1, 1, -2, 0.8164966f, -0.4082483f, -0.4082483f)]
        [InlineData(1, 1, 0, 0.5f, 0, 0, 1)]
        [InlineData(3, 0, 4, 1, 0, 1, 0)]
        public void Axes3_Set_BuildsRightHandedFrameOnPlane(float nx, float ny, float nz, float distance, float ax, float ay, float az)
        {
            // For (1,1,1) all world axes tie and X is used, projected into the plane as
            // (2,-1,-1)/√6.
            Vector3 normal = Vector3.Normalize(new Vector3(nx, ny, nz));
            Axes3 axes = new Axes3();
            axes.Set(new Math.Plane(normal, normal * distance));
            Near(normal * distance, axes.Origin);
            // axes[0] comes from the world axis least aligned with the normal.
            Near(new Vector3(ax, ay, az), axes.axes[0]);
            Near(axes.axes[2], Vector3.Cross(axes.axes[0], axes.axes[1]));
            Near(Vector3.UnitZ, axes.TransformVector(normal));
            Near(new Vector3(2, -3, 0), axes.TransformPoint(axes.Origin + 2 * axes.axes[0] - 3 * axes.axes[1]));
        }
    }
}
