/*
 * Stores a 3x3 float matrix in rows and offers iterative orthonormalization and a rotation about
 * the third axis. Orthonormalize first normalizes copies of the rows and then repeatedly pulls
 * each row halfway toward the cross product of the other two. It writes Data only on success or on
 * a stalled try; early failures leave Data untouched. SetRotation and GetRotation read and write
 * the upper-left 2x2 block as an angle.
 */
using System;
using Microsoft.Xna.Framework;

namespace Math
{
    //row major matrix's declaration | X0  Y0  Z0 |
                                //   | X1  Y1  Z1 |
                                //   | X2  Y2  Z2 |

    //row vector x matrix -> matrix's column vector is the transformed basis vector

    public class Matrix33
    {
        public float[,] Data {get; set;}
        public float this [int index0, int index1]
        {
            get
            {
                return Data[index0, index1];
            }

            set
            {
                Data[index0, index1] = value;
            }
        }
        public Matrix33()
        {
            Data = new float[3, 3];
        }

        public bool Orthonormalize()
        {
            // The default uses a tolerance of 0.01 on the summed squared dot products and allows
            // at most 10 tries.
            return Orthonormalize(0.01f, 10);
        }

        public bool Orthonormalize(float threshold, int maxTryCount)
        {
            int i, j, k;
            float normalizeScale;
            float nonOrthogonal;
            float lastNonOrthogonal = float.MaxValue;
            Vector3[] orthogonal = new Vector3[3];
            Vector3[] lastOrthogonal = new Vector3[3];

            // A row of near-zero length has no direction to keep, so the method fails before
            // changing Data.
            for(i = 0; i < 3; i++)
            {
                orthogonal[i].X = Data[i, 0];
                orthogonal[i].Y = Data[i, 1];
                orthogonal[i].Z = Data[i, 2];

                normalizeScale = orthogonal[i].Length();
                if(Common.GetFuzzyZero(normalizeScale))
                    return false;

                orthogonal[i] /= normalizeScale;
            }

            Vector3[] basis = new Vector3[3];
            int tryCount = 0;
            bool orthogonalSuccess = false;
            while (false == orthogonalSuccess)
            {
                if (tryCount >= maxTryCount)
                {
                    return false;
                }

                for ( i = 0 ; i < 3 ; i++ )
                {
                    // The cross of the other two rows is perpendicular to both, which gives each
                    // row an orthogonal target. The targets follow the rows on every try.
                    basis[i] = Vector3.Cross(orthogonal[(i + 1) % 3], orthogonal[(i + 2) % 3]);
                    normalizeScale = basis[i].Length();
                    if (Common.GetFuzzyZero(normalizeScale))
                        return false;

                    basis[i] /= normalizeScale;
                }

                for(i = 0; i < 3; i++)
                {
                    lastOrthogonal[i] = orthogonal[i];

                    // Each row moves to the normalized average of itself and its orthogonal
                    // target, a partial step that lets all three rows converge together.
                    orthogonal[i] = (orthogonal[i] + basis[i]) / 2.0f;
                    normalizeScale = orthogonal[i].Length();
                    if (Common.GetFuzzyZero(normalizeScale))
                        return false;

                    orthogonal[i] /= normalizeScale;
                }

                // The error is the sum of squared dot products over the pairs (0,1), (1,2) and
                // (2,0), and it is zero only when all three rows are mutually perpendicular.
                nonOrthogonal = 0.0f;
                for(i = 0; i < 3; i++)
                {
                    float dot = Vector3.Dot(orthogonal[i], orthogonal[(i + 1) % 3]);
                    nonOrthogonal += dot * dot;
                }

                if (nonOrthogonal < threshold)
                {
                    orthogonalSuccess = true;
                }
                else if (nonOrthogonal >= lastNonOrthogonal)
                {
                    // The error did not shrink, so the rows from the start of this try are written
                    // back and the method reports failure.
                    for(k = 0; k < 3; k++)
                    {
                        for(j = 0; j < 3; j++)
                        {
                            Data[k, j] = Common.GetVector3Element(lastOrthogonal[k], j);
                        }
                    }
                    return false;
                }

                lastNonOrthogonal = nonOrthogonal;
                ++tryCount;
            }//while                

            // On success each stored row becomes a unit row.
            for (i = 0 ; i < 3 ; i++)
            {
                for (j = 0 ; j < 3 ; j++)
                {
                    Data[i, j] = Common.GetVector3Element(orthogonal[i], j);
                }
            }

            return true;
        }

        public void SetRotation(float angle)
        {
            // Under the row-vector convention above, row 0 = (cos, sin, 0) is the image of the X
            // axis. Example: angle π/2 gives row 0 = (0,1,0) and row 1 = (-1,0,0).
            float Sin = (float)System.Math.Sin(angle);
            float Cos = (float)System.Math.Cos(angle);
            Data[0, 0] = Cos;
            Data[0, 1] = Sin;
            Data[0, 2] = 0.0f;
            Data[1, 0] = -Sin;
            Data[1, 1] = Cos;
            Data[1, 2] = 0.0f;
            Data[2, 0] = 0.0f;
            Data[2, 1] = 0.0f;
            Data[2, 2] = 1.0f;
        }

        public float GetRotation()
        {
            // Recovers the angle from row 0 in atan2's range, so a matrix set with 3π/2 reads back
            // as -π/2.
            return (float)System.Math.Atan2(Data[0, 1], Data[0, 0]);
        }
    }
}
