/*
 * Holds a dense float matrix and solves linear systems through an in-place LU decomposition with
 * scaled partial pivoting. LUDecompose overwrites Data and fills Pivots and Scales. LUSolve and
 * LUInverse read those and need a prior successful LUDecompose. Rows are never moved: Pivots maps
 * each logical row to a physical row of Data, so every later access goes through it.
 */
using System;
using System.Linq;

namespace Math
{
    public class MatrixXX
    {
        public int Rows { get; set; }
        public int Columns { get; set; }
        public float[,] Data { get; set; }
        public int[] Pivots { get; set; }
        public float[] Scales { get; set; }

        public float this[int index0, int index1]
        {
            get { return Data[index0, index1]; }
            set { Data[index0, index1] = value; }
        }

        public MatrixXX(int rows, int columns)
        {
            SetSize(rows, columns);
        }

        public void SetSize(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
            Data = new float[rows, columns];
        }

        public bool GetSquare()
        {
            return Rows == Columns;
        }

        public bool GetSizeEqual(MatrixXX matrix)
        {
            return Rows == matrix.Rows && Columns == matrix.Columns;
        }

        public void Zero()
        {
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                    Data[i, j] = 0;
            }
        }

        public bool LUDecompose()
        {
            int i, j, k;
            int pivotRow = 0;
            Pivots = new int[Rows];
            Scales = new float[Rows];
            float pivot, maxValue;

            // Each row's scale is 1 over its largest absolute entry, so pivots are compared
            // relative to their row size; for example, row (2,-4) gets scale 0.25. An all-zero row
            // makes the matrix singular.
            for (i = 0; i < Rows; i++)
            {
                maxValue = 0.0f;
                for (j = 0; j < Columns; j++)
                    maxValue = System.Math.Max(maxValue, System.Math.Abs(Data[i, j]));

                if (Common.GetFuzzyZero(maxValue))
                    return false;

                Scales[i] = 1.0f / maxValue;
                Pivots[i] = i;
            }

            // The pivot for column j is the remaining row with the largest scaled magnitude, and a
            // fuzzy-zero best means the matrix is singular.
            for (j = 0; j < Columns - 1; j++)
            {
                maxValue = 0.0f;
                for (i = j; i < Rows; i++)
                {
                    float scaled = System.Math.Abs(Data[Pivots[i], j] * Scales[Pivots[i]]);
                    if (maxValue < scaled)
                    {
                        maxValue = scaled;
                        pivotRow = i;
                    }
                }

                if (Common.GetFuzzyZero(maxValue))
                    return false;

                // Only the permutation entries are swapped; the data stays in place.
                if (pivotRow != j)
                    Common.Swap(ref Pivots[pivotRow], ref Pivots[j]);

                pivot = Data[Pivots[j], j];
                for (i = j + 1; i < Rows; i++)
                {
                    // The multiplier is stored where the eliminated entry was, so the lower
                    // triangle holds L with an implied unit diagonal and the upper triangle holds
                    // U.
                    float factor = Data[Pivots[i], j] / pivot;
                    Data[Pivots[i], j] = factor;
                    if (false == Common.GetFuzzyZero(factor))
                    {
                        for (k = j + 1; k < Columns; k++)
                            Data[Pivots[i], k] -= factor * Data[Pivots[j], k];
                    }
                }
            }

            // The loop stops before the last column, so the final diagonal pivot is checked
            // separately.
            if (Common.GetFuzzyZero(Data[Pivots[Rows - 1], Columns - 1]))
                return false;

            return true;
        }

        public void LUSolve(VectorX b, VectorX x)
        {
            x.SetSize(Columns);
            int i, j;
            float sum;

            // Forward substitution with the unit lower triangle reads b through Pivots, applying
            // the row permutation; x[j] for j < i already holds this pass's results.
            for (i = 0; i < Rows; i++)
            {
                sum = 0.0f;
                for (j = 0; j < i; j++)
                    sum += Data[Pivots[i], j] * x[j];

                x[i] = b[Pivots[i]] - sum;
            }

            // Back substitution divides by each U diagonal entry from the last row upward.
            for (i = Rows - 1; i >= 0; i--)
            {
                sum = 0.0f;
                for (j = i + 1; j < Columns; j++)
                    sum += Data[Pivots[i], j] * x[j];

                x[i] = (x[i] - sum) / Data[Pivots[i], i];
            }
        }

        public void LUInverse(MatrixXX inverse)
        {
            inverse.SetSize(Rows, Columns);
            int i, j;
            VectorX column = new VectorX(Rows);
            VectorX unit = new VectorX(Rows);

            // Column i of the inverse is the solution of A x = e_i, written into column i of
            // inverse.Data.
            for (i = 0; i < Rows; i++)
            {
                for (j = 0; j < Columns; j++)
                    unit[j] = (i == j) ? 1.0f : 0.0f;

                LUSolve(unit, column);

                for (j = 0; j < Columns; j++)
                    inverse.Data[j, i] = column[j];
            }
        }
    }
}
