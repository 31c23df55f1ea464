/*
 * Builds the quaternion that turns the direction of one vector onto the direction of another. The
 * angle comes from the length of the cross product of the normalized vectors, corrected by the
 * sign of their dot product. The axis is the cross product itself, or a chosen perpendicular axis
 * when the vectors point in opposite directions.
 */
using System;
using Microsoft.Xna.Framework;

namespace Xna
{
    public static class QuaternionExt
    {
        /// <summary>
        /// 回転前のベクトルをfrom、回転後のベクトルをtoとおいた場合、
        /// fromをtoに回転したQuaternionを返す関数。
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static Quaternion CreateFromTwoVectors(Vector3 from, Vector3 to)
        {
            Vector3 fromNormalized = from;
            Vector3 toNormalized = to;

            fromNormalized.Normalize();
            toNormalized.Normalize();

            //	二つの法線の成す角を算出
            Vector3 cross = Vector3.Cross(fromNormalized, toNormalized);

            //	回転角を求める
            float sinAngle = cross.Length();     //  crossは法線fromNormalizedとtoNormalizedの両方に直行する
            // Rounding can push this length slightly above 1, and Asin of a value above 1 is NaN,
            // so the length is clamped.
            sinAngle = System.Math.Min(sinAngle, 1.0f);                             //  垂直ベクトルになる
            float angle = (float)System.Math.Asin(sinAngle);

            float angle1 = MathHelper.Pi - angle;

            //   二つのベクトルが鈍角を成す場合
            if (Vector3.Dot(fromNormalized, toNormalized) < 0)
            {
                // Asin only returns 0 to π/2, so for an obtuse pair the angle is π minus that
                // value. Example: from (1,0,0) to (-1,1,0) gives a sine of 0.707 and a negative
                // dot product, so the angle becomes 3π/4.
                angle = angle1;
                angle1 = MathHelper.Pi - angle;
            }

            if (Math.Common.GetFuzzyZero(angle))
            {
                return Quaternion.Identity;
            }
            else if (Math.Common.GetFuzzyZero(angle1))
            {
                // 180度回転の場合は正しくQuaternionを計数できないので特別処理

                if (!Math.Common.GetFuzzyZero(fromNormalized.Y * fromNormalized.Y + fromNormalized.Z * fromNormalized.Z))
                {
                    // The axis (0, z, -y) is perpendicular to from, because y·z - z·y = 0. When y
                    // and z are both near zero, from lies along X and the Z axis is used instead.
                    cross.X = 0.0f;
                    cross.Y = fromNormalized.Z;
                    cross.Z = -fromNormalized.Y;
                }
                else
                {
                    cross.X = 0.0f;
                    cross.Y = 0.0f;
                    cross.Z = 1.0f;
                }
            }

            //	回転軸の算出と算出した回転軸で回転を行うQuaternionの算出
            cross.Normalize();
            Quaternion rotation = Quaternion.CreateFromAxisAngle(cross, angle);
            rotation.Normalize();

            return rotation;
        }
    }
}
