/*
 * Checks Matrix33 rotation and orthonormalization, and the LU decomposition, solve and inverse of
 * MatrixXX, against hand-computed systems. Make fills an n by n matrix row by row from a flat
 * list, and Make33 borrows that layout by copying its Data into a Matrix33.
 */
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    public class MatrixTests
    {
        private static MatrixXX Make(int n, params float[] values)
        {
            MatrixXX m = new MatrixXX(n, n);
            for (int i = 0; i < values.Length; i++)
            {
                m[i / n, i % n] = values[i];
            }
            return m;
        }

        private static Matrix33 Make33(params float[] values)
        {
            Matrix33 m = new Matrix33();
            m.Data = Make(3, values).Data;
            return m;
        }

        [Theory]
        [InlineData(0.5f)]
        [InlineData(-2)]
        public void Matrix33_Rotation_RoundTripsAndRowZeroIsCosSin(float angle)
        {
            Matrix33 m = new Matrix33();
            m.SetRotation(angle);
            Assert.Equal(angle, m.GetRotation(), 5);
            // Row zero is (cos, sin), so [0, 1] is the sine and [1, 0] is its negative.
            Assert.Equal((float)System.Math.Sin(angle), m[0, 1], 5);
            Assert.Equal(-m[0, 1], m[1, 0]);
        }

        [Theory]
        [InlineData(new float[] { 2, 0.3f, 0, 0.2f, 1, 0.1f, 0, -0.1f, 3 })]
        [InlineData(new float[] { 1, 0.9f, 0.2f, 0.3f, 1, 0.8f, 0.7f, 0.1f, 1 })]
        public void Matrix33_Orthonormalize_StraightensSkewedRows(float[] values)
        {
            Matrix33 m = Make33(values);
            Assert.True(m.Orthonormalize());
            float sum = 0;
            for (int i = 0; i < 3; i++)
            {
                Vector3 row = new Vector3(m[i, 0], m[i, 1], m[i, 2]);
                Assert.Equal(1f, row.Length(), 4);
                float dot = Vector3.Dot(row, new Vector3(m[(i + 1) % 3, 0], m[(i + 1) % 3, 1], m[(i + 1) % 3, 2]));
                sum += dot * dot;
            }
            // Each row must be unit length, and the squared dot products of neighbouring rows,
            // wrapping from row 2 to row 0, must sum to less than 0.01.
            Assert.True(sum < 0.01f);
        }

        [Theory]
        [InlineData(0, 10, new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 })]
        [InlineData(0, 10, new float[] { 1, 0, 0, 0, 0, 2, 0, 0, 1 })]
        [InlineData(0.01f, 10, new float[] { 0, 0, 0, 0, 1, 0, 0, 0, 1 })]
        [InlineData(0.01f, 0, new float[] { 1, 0.3f, 0, 0, 1, 0, 0, 0, 1 })]
        public void Matrix33_Orthonormalize_FailsOnStallDegenerateRowsOrNoTries(float threshold, int tries, float[] values)
        {
            // The identity fails with threshold 0, the second case has the parallel rows (0,0,2)
            // and (0,0,1), the third has a zero row, and the last has no tries.
            Assert.False(Make33(values).Orthonormalize(threshold, tries));
        }

        [Fact]
        public void MatrixXX_LUSolve_SolvesSystemNeedingPivots()
        {
            // a[0,0] is zero, so the first pivot must come from another row; x = (1,2,3) gives
            // 0+2+6 = 8, 1+0+9 = 10 and 4-6+24 = 22.
            MatrixXX a = Make(3, 0, 1, 2, 1, 0, 3, 4, -3, 8);
            VectorX b = new VectorX(3);
            b[0] = 8;
            b[1] = 10;
            b[2] = 22;
            Assert.True(a.LUDecompose());
            VectorX x = new VectorX();
            a.LUSolve(b, x);
            Assert.Equal(3, x.GetSize());
            Assert.Equal(new[] { 1f, 2f, 3f }, new[] { x[0], x[1], x[2] }, (p, q) => System.Math.Abs(p - q) < 0.0001f);
        }

        [Fact]
        public void MatrixXX_LUInverse_TimesOriginalIsIdentity()
        {
            float[] values = { 2, -1, 0, 1, -1, 3, -1, 0, 0, -1, 2, 3, 1, 0, 1, 5 };
            MatrixXX a = Make(4, values);
            Assert.True(a.LUDecompose());
            MatrixXX inverse = new MatrixXX(1, 1);
            a.LUInverse(inverse);
            for (int i = 0; i < 16; i++)
            {
                float sum = 0;
                for (int k = 0; k < 4; k++)
                {
                    sum += values[i / 4 * 4 + k] * inverse[k, i % 4];
                }
                // Entry i is row i / 4 of the original values times column i % 4 of the inverse; i
                // % 5 == 0 picks the diagonal entries 0, 5, 10 and 15.
                Assert.Equal(i % 5 == 0 ? 1f : 0f, sum, 4);
            }
        }

        [Fact]
        public void MatrixXX_LUDecompose_PivotsOnValueScaledByRowMaximum()
        {
            MatrixXX a = Make(2, 2, 100000, 1, 1);
            Assert.True(a.LUDecompose());
            // Column 0 holds 2 and 1; scaled by their row maxima 100000 and 1 they become 0.00002
            // and 1, so row 1 is the first pivot.
            Assert.Equal(new[] { 1, 0 }, a.Pivots);
        }

        [Theory]
        [InlineData(new float[] { 1, 2, 3, 0, 0, 0, 4, 5, 6 })]
        [InlineData(new float[] { 1, 2, 3, 2, 4, 7, 3, 6, 1 })]
        [InlineData(new float[] { 1, 2, 3, 2, 5, 7, 3, 7, 10 })]
        public void MatrixXX_LUDecompose_RejectsSingular(float[] values)
        {
            // The cases have a zero row, a column equal to twice another, and a row equal to the
            // sum of the other two.
            Assert.False(Make(3, values).LUDecompose());
        }
    }
}
