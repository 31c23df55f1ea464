/*
 * Tests 2D primitives against one another and reports an IntersectionType plus parameters t along
 * the inputs, where a line's point is Point + t * Vector and a segment's Point0 and Point1 sit at
 * t = 0 and t = 1. The segment and capsule overloads build on the line-line solve, wrapping
 * segments as Line2 and then clamping parameters or replacing them with nearest endpoints. Circle
 * tests reduce to a point-in-circle check or a quadratic in t, and capsule tests combine the axis
 * segment with circles whose radii are summed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Math
{
    public static class Intersection
    {
        /// <summary>
        /// Solves line0.Point + t0 * line0.Vector = line1.Point + t1 * line1.Vector by Cramer's
        /// rule, with Denom the 2D cross product of the two directions. Example: line0 from (0,0)
        /// along (1,0) and line1 from (2,-1) along (0,1) give u = (-2,1), Numerater = 2 and Denom =
        /// 1, so t0 = 2 and t1 = 1, both naming the point (2,0).
        /// </summary>
        public static IntersectionType Intersect(Line2 line0, Line2 line1, out float t0, out float t1)
        {
            float ux = line0.Point.X - line1.Point.X;
            float uy = line0.Point.Y - line1.Point.Y;
            float vx0 = line0.Vector.X;
            float vy0 = line0.Vector.Y;
            float vx1 = line1.Vector.X;
            float vy1 = line1.Vector.Y;
            float Numerater = uy * vx1 - ux * vy1;
            float Denom = vx0 * vy1 - vy0 * vx1;

            // For parallel directions, a zero Numerater means the offset u is parallel to line1
            // too, so line0's point lies on line1 and the lines coincide; either way both
            // parameters are reported as 0.
            if(Common.GetFuzzyZero(Denom))
            {
                t0 = t1 = 0.0f;
                if (Common.GetFuzzyZero(Numerater))
                    return IntersectionType.Collinear;
                else
                    return IntersectionType.Parallel;
            }
            else
            {
                t0 = Numerater / Denom;
                t1 = (uy * vx0 - ux * vy0) / Denom; 
                return IntersectionType.Exists;
            }
        }

        /// <summary>
        /// A crossing inside both [0,1] ranges stays Exists with the raw parameters; otherwise t0
        /// and t1 are replaced by a nearby pair of points and the result is None, Parallel or
        /// Collinear.
        /// </summary>
        public static IntersectionType Intersect(LineSegment2 lineSegment0, LineSegment2 lineSegment1, out float t0, out float t1)
        {
            IntersectionType Type = Intersect(new Line2(lineSegment0), new Line2(lineSegment1), out t0, out t1);
            if (IntersectionType.Exists == Type)
            {
                // The lines cross outside at least one segment, so each out-of-range end (Point0
                // when t < 0, Point1 when t > 1) is projected onto the other segment as a
                // candidate pair. DistMin starts at MaxValue, so the first candidate is always
                // taken.
                if(t0 < 0 || t0 > 1 || t1 < 0 || t1 > 1)
                {
                    float LineSegmentT0 = t0;
                    float LineSegmentT1 = t1;

                    float Tmp;
                    float Dist;
                    float DistMin = float.MaxValue;
                    if(LineSegmentT0 < 0.0f)
                    {
                        Tmp = lineSegment1.GetNearestPointT(lineSegment0.Point0);
                        Dist = Vector2.DistanceSquared(lineSegment1.GetPoint(Tmp), lineSegment0.Point0);
                        if(Dist < DistMin)
                        {
                            DistMin = Dist;
                            t0 = 0.0f;
                            t1 = Tmp;
                        }
                    }
                    else if(LineSegmentT0 > 1.0f)
                    {
                        Tmp = lineSegment1.GetNearestPointT(lineSegment0.Point1);
                        Dist = Vector2.DistanceSquared(lineSegment1.GetPoint(Tmp), lineSegment0.Point1);
                        if(Dist < DistMin)
                        {
                            DistMin = Dist;
                            t0 = 1.0f;
                            t1 = Tmp;
                        }
                    }
                    // A candidate from an end of lineSegment1 replaces the one found for
                    // lineSegment0 only when it is strictly closer.
                    if(LineSegmentT1 < 0.0f)
                    {
                        Tmp = lineSegment0.GetNearestPointT(lineSegment1.Point0);
                        Dist = Vector2.DistanceSquared(lineSegment0.GetPoint(Tmp), lineSegment1.Point0);
                        if (Dist < DistMin)
                        {
                            DistMin = Dist;
                            t0 = Tmp;
                            t1 = 0.0f;
                        }
                    }
                    else if(LineSegmentT1 > 1.0f)
                    {
                        Tmp = lineSegment0.GetNearestPointT(lineSegment1.Point1);
                        Dist = Vector2.DistanceSquared(lineSegment0.GetPoint(Tmp), lineSegment1.Point1);
                        if(Dist < DistMin)
                        {
                            DistMin = Dist;
                            t0 = Tmp;
                            t1 = 1.0f;
                        }
                    }

                    // t0 and t1 now describe the closest candidate pair, but the segments do not
                    // meet, so the type becomes None.
                    Type = IntersectionType.None;
                }
            }
            else
            {
                // For parallel or collinear lines each end is projected onto the other segment.
                // The first exact match of a projection with 0 or 1, in the order below, selects
                // which end and which projected parameter are reported, and the Parallel or
                // Collinear type is returned unchanged.
                float LineSegmentT0 = lineSegment0.GetNearestPointT(lineSegment1.Point0);
                float LineSegmentT1 = lineSegment0.GetNearestPointT(lineSegment1.Point1);
                float LineSegmentT2 = lineSegment1.GetNearestPointT(lineSegment0.Point0);
                float LineSegmentT3 = lineSegment1.GetNearestPointT(lineSegment0.Point1);

                if (0.0f == LineSegmentT0 || 0.0f == LineSegmentT1)
                {
                    t0 = 0.0f;
                    t1 = LineSegmentT2;
                }
                else if (1.0f == LineSegmentT0 || 1.0f == LineSegmentT1)
                {
                    t0 = 1.0f;
                    t1 = LineSegmentT3;
                }
                else if (0.0f == LineSegmentT2 || 0.0f == LineSegmentT3)
                {
                    t0 = LineSegmentT0;
                    t1 = 0.0f;
                }
                else
                {
                    t0 = LineSegmentT1;
                    t1 = 1.0f;
                }

            }

            return Type;
        }

        /// <summary>
        /// Only the segment parameter is bounded. When the crossing falls off the segment,
        /// lineSegmentT is clamped to the nearer end and lineT becomes that end's projection onto
        /// the line, yet Exists is still returned, so the pair is the closest approach rather than
        /// a hit. Parallel or collinear input reports Point0 and its projection and keeps its type.
        /// </summary>
        public static IntersectionType Intersect(LineSegment2 lineSegment, Line2 line, out float lineSegmentT, out float lineT)
        {
            IntersectionType Type = Intersect(new Line2(lineSegment), line, out lineSegmentT, out lineT);
            if (IntersectionType.Collinear == Type || IntersectionType.Parallel == Type)
            {
                lineSegmentT = 0.0f;
                lineT = line.GetNearestPointT(lineSegment.Point0);
            }
            else
            {
                if (lineSegmentT < 0.0f)
                {
                    lineSegmentT = 0.0f;
                    lineT = line.GetNearestPointT(lineSegment.Point0);
                }

                // This is not an else-if, but after the first clamp lineSegmentT is 0, so at most
                // one branch changes anything.
                if (lineSegmentT > 1.0f)
                {
                    lineSegmentT = 1.0f;
                    lineT = line.GetNearestPointT(lineSegment.Point1);
                }
            }
            return Type;
        }

        public static IntersectionType Intersect(Circle circle, Vector2 point)
        {
            // Squared distance is compared with squared radius to avoid a square root, and a point
            // exactly on the rim counts as inside.
            if (Vector2.DistanceSquared(circle.Center, point) <= circle.Radius * circle.Radius)
                return IntersectionType.Exists;

            return IntersectionType.None;
        }

        public static IntersectionType Intersect(Circle circle0, Circle circle1)
        {
            // Two circles touch when their centers are at most r0 + r1 apart, which is the same as
            // circle1's center lying inside circle0 grown by circle1's radius.
            return Intersect(new Circle(circle0.Center, circle0.Radius + circle1.Radius), circle1.Center);
        }

        /// <summary>
        /// Substitutes Point + t * Vector into |X - Center|^2 = Radius^2, which gives A t^2 + B t +
        /// C = 0 with V = Point - Center. For center (0,0), radius 1 and a line from (-2,0) along
        /// (1,0): A = 1, B = -4, C = 3 and Delta = 4, so t = 1 and 3, the points (-1,0) and (1,0).
        /// </summary>
        public static IntersectionType Intersect(Circle circle, Line2 line, out float lineT0, out float lineT1)
        {
            Vector2 V = line.Point - circle.Center;
            float A = Vector2.Dot(line.Vector, line.Vector);
            float B = 2.0f * Vector2.Dot(line.Vector, V);
            float C = Vector2.Dot(V, V) - circle.Radius * circle.Radius;
            float Delta = B * B - 4 * A * C;
            // A near-zero A means the line has no direction, and a negative Delta means it misses;
            // both cases report None with zero parameters.
            if (Common.GetFuzzyZero(A) || Delta < 0.0f)
            {
                lineT0 = lineT1 = 0.0f;
                return IntersectionType.None;
            }

            float Sig = (float)System.Math.Sqrt(Delta);
            // With A > 0 and Sig >= 0, lineT0 <= lineT1, so lineT0 is where the line enters the
            // circle and lineT1 is where it leaves; a tangent gives equal values.
            lineT0 = (-B - Sig) / (2.0f * A);
            lineT1 = (-B + Sig) / (2.0f * A);
            return IntersectionType.Exists;
        }

        /*
         * compute circle-lineSegment intersections.
         */
        public static IntersectionType Intersect(Circle circle, LineSegment2 lineSegment, out float lineSegmentT0, out float lineSegmentT1, out int intersectionCount)
        {            
            // Counts how many of the two line roots fall inside [0,1]. If only the second one
            // does, they are swapped, so lineSegmentT0 holds a valid root whenever
            // intersectionCount is at least 1. Example: roots -0.5 and 0.4 give a count of 1, with
            // lineSegmentT0 = 0.4 and lineSegmentT1 = -0.5.
            intersectionCount = 0;
            IntersectionType Type = Intersect(circle, new Line2(lineSegment), out lineSegmentT0, out lineSegmentT1);
            if (IntersectionType.Exists == Type)
            {
                intersectionCount = 2;
                if (lineSegmentT0 < 0 || lineSegmentT0 > 1)
                {
                    intersectionCount--;
                    if (lineSegmentT1 < 0 || lineSegmentT1 > 1)
                    {
                        intersectionCount--;
                    }
                    else
                    {
                        Common.Swap(ref lineSegmentT0, ref lineSegmentT1);
                    }                    
                }
                else if(lineSegmentT1 < 0 || lineSegmentT1 > 1)
                {
                    intersectionCount--;
                }
                // A segment lying wholly inside the circle, with roots on both sides of [0,1],
                // also ends here as None.
                if (intersectionCount == 0)
                    Type = IntersectionType.None;
            }
            return Type;
            
        }        

        public static IntersectionType Intersect(Capsule2 capsule0, Capsule2 capsule1, out float t0, out float t1, out Vector2 point0, out Vector2 point1)
        {
            // Only the parameters of the segment overload are used, not its type; after clamping
            // to [0,1] they name the two axis points whose distance is compared with the summed
            // radii.
            Intersection.Intersect(capsule0.Axis, capsule1.Axis, out t0, out t1);

            t0 = Common.Clamp(t0, 0.0f, 1.0f);
            t1 = Common.Clamp(t1, 0.0f, 1.0f);

            point0 = capsule0.Axis.GetPoint(t0);
            point1 = capsule1.Axis.GetPoint(t1);

            return Intersection.Intersect(new Circle(point0, (capsule0.Radius + capsule1.Radius)), point1);
        }

        public static IntersectionType Intersect(Capsule2 capsule, Circle circle, out float capsuleT, out Vector2 capsulePoint)
        {
            // The axis point nearest the circle center is tested against a circle of both radii,
            // so the shapes overlap when that distance is at most capsule.Radius + circle.Radius.
            capsuleT = capsule.Axis.GetNearestPointT(circle.Center);
            capsulePoint = capsule.Axis.GetPoint(capsuleT);
            return Intersect(new Circle(capsulePoint, (capsule.Radius + circle.Radius)), circle.Center);
        }

        public static IntersectionType Intersect(Capsule2 capsule, Line2 line, out float capsuleT, out float lineT, out Vector2 capsulePoint, out Vector2 linePoint)
        {
            // The segment-line overload keeps capsuleT in [0,1] and returns the closest pair when
            // the line misses the axis, so this asks whether the line comes within capsule.Radius
            // of the axis.
            Intersection.Intersect(capsule.Axis, line, out capsuleT, out lineT);
            capsulePoint = capsule.Axis.GetPoint(capsuleT);
            linePoint = line.GetPoint(lineT);
            return Intersect(new Circle(capsulePoint, capsule.Radius), linePoint);
        }

        /// <summary>
        /// Finds where a line enters (lineT0) and leaves (lineT1) a capsule, with the outward
        /// surface normal at each. It tests the two flat sides offset from the axis by the radius,
        /// then the two end circles, and widens the interval with any earlier entry or later exit.
        /// Example: axis (0,0)-(4,0), radius 1, and a line from (2,-3) along (0,1) hit the sides at
        /// lineT0 = 2 and lineT1 = 4 with normals (0,-1) and (0,1), and miss both end circles.
        /// </summary>
        public static IntersectionType Intersect(Capsule2 capsule, Line2 line, out float lineT0, out Vector2 capsuleNormal0, out float lineT1, out Vector2 capsuleNormal1)
        {
            float LineT0, LineT1;
            IntersectionType Type = IntersectionType.None;
            lineT0 = lineT1 = 0.0f;
            capsuleNormal0 = capsuleNormal1 = Vector2.Zero;
            if (Common.GetFuzzyZero(line.Vector.Length()))
                return IntersectionType.None;

            LineSegment2 Axis = capsule.Axis;
            Vector2 AxisVec = Axis.GetVector();
            float AxisVecLength = AxisVec.Length();
            // A zero-length axis has no sides, so only the end circles are tested.
            if (false == Common.GetFuzzyZero(AxisVecLength))
            {
                Vector2 Normal = AxisVec / AxisVecLength;
                Normal = Vector2Ex.RotateClockwise90Degrees(Normal);

                Line2 Line0, Line1;
                // Line0 is the side the line reaches first when moving along its Vector, because
                // its offset is opposite to the direction's component along Normal. After the
                // branches, Normal is Line0's outward normal and -Normal is Line1's.
                if (Vector2.Dot(line.Vector, Normal) >= 0.0f)
                {
                    Line0 = new Line2(capsule.Axis.Point0 - capsule.Radius * Normal, AxisVec);
                    Line1 = new Line2(capsule.Axis.Point0 + capsule.Radius * Normal, AxisVec);
                    // Line0 lies on the -Normal side, so its outward normal is -Normal.
                    Normal = -Normal;
                }
                else
                {
                    Line0 = new Line2(capsule.Axis.Point0 + capsule.Radius * Normal, AxisVec);
                    Line1 = new Line2(capsule.Axis.Point0 - capsule.Radius * Normal, AxisVec);
                }

                IntersectionType Type0 = Intersection.Intersect(line, Line0, out LineT0, out LineT1);
                if (IntersectionType.Exists == Type0)
                {
                    // LineT1 is the parameter along the side line, which starts at Point0 and
                    // spans AxisVec, so the range 0 to 1 keeps the hit between the ends of the
                    // flat side.
                    if (LineT1 >= 0.0f && LineT1 <= 1.0f)
                    {
                        Type = IntersectionType.Exists;
                        lineT0 = LineT0;
                        // One side hit sets both ends of the interval; the second side or the
                        // circles can extend it.
                        lineT1 = lineT0;
                        capsuleNormal0 = Normal;
                        capsuleNormal1 = capsuleNormal0;
                    }
                    else
                    {
                        Type0 = IntersectionType.None;
                    }
                }

                IntersectionType Type1 = Intersection.Intersect(line, Line1, out LineT0, out LineT1);
                if (IntersectionType.Exists == Type1)
                {
                    if (LineT1 >= 0.0f && LineT1 <= 1.0f)
                    {
                        Type = IntersectionType.Exists;
                        // If both sides were crossed, Line1's hit is the exit; if only Line1 was
                        // crossed, it sets both ends.
                        if (IntersectionType.Exists == Type0)
                        {
                            lineT1 = LineT0;
                            capsuleNormal1 = -Normal;
                        }
                        else
                        {
                            lineT0 = LineT0;
                            lineT1 = lineT0;
                            capsuleNormal0 = -Normal;
                            capsuleNormal1 = capsuleNormal0;
                        }
                    }
                }

            }//compute intersection with axis

            //compute intersection with capsule's circle0
            {
                Circle Circle0 = new Circle(capsule.Axis.Point0, capsule.Radius);
                if (IntersectionType.Exists == Intersection.Intersect(Circle0, line, out LineT0, out LineT1))
                {
                    // An end circle widens an existing interval: an earlier entry or later exit
                    // replaces the side result, and its normal points from the circle center to
                    // the hit point.
                    if (IntersectionType.Exists == Type)
                    {
                        if (LineT0 < lineT0)
                        {
                            lineT0 = LineT0;
                            capsuleNormal0 = Vector2.Normalize(line.GetPoint(lineT0) - Circle0.Center);
                        }

                        if (LineT1 > lineT1)
                        {
                            lineT1 = LineT1;
                            capsuleNormal1 = Vector2.Normalize(line.GetPoint(lineT1) - Circle0.Center);
                        }
                    }
                    else
                    {
                        // No side was crossed, so this circle's two roots alone give entry and
                        // exit.
                        lineT0 = LineT0;
                        lineT1 = LineT1;
                        capsuleNormal0 = Vector2.Normalize(line.GetPoint(lineT0) - Circle0.Center);
                        capsuleNormal1 = Vector2.Normalize(line.GetPoint(lineT1) - Circle0.Center);
                    }
                    Type = IntersectionType.Exists;                    
                }
            }

            //compute intersection with capsule's circle1
            {
                Circle Circle1 = new Circle(capsule.Axis.Point1, capsule.Radius);
                // The circle at Point1 is merged the same way, so the result spans from the
                // earliest entry to the latest exit found among the sides and both circles.
                if (IntersectionType.Exists == Intersection.Intersect(Circle1, line, out LineT0, out LineT1))
                {
                    if (IntersectionType.Exists == Type)
                    {
                        if (LineT0 < lineT0)
                        {
                            lineT0 = LineT0;
                            capsuleNormal0 = Vector2.Normalize(line.GetPoint(lineT0) - Circle1.Center);
                        }

                        if (LineT1 > lineT1)
                        {
                            lineT1 = LineT1;
                            capsuleNormal1 = Vector2.Normalize(line.GetPoint(lineT1) - Circle1.Center);
                        }
                    }
                    else
                    {
                        lineT0 = LineT0;
                        lineT1 = LineT1;
                        capsuleNormal0 = Vector2.Normalize(line.GetPoint(lineT0) - Circle1.Center);
                        capsuleNormal1 = Vector2.Normalize(line.GetPoint(lineT1) - Circle1.Center);
                    }
                    Type = IntersectionType.Exists;
                }
            }

            return Type;
        }

        /// <summary>
        /// Reports the first boundary point along the segment. An entry beyond 1 means the segment
        /// ends before the capsule, and an entry in [0,1] is returned directly. An entry before 0
        /// means the segment starts past the entry, so the exit is used if it lies in [0,1].
        /// Example: entry -0.2 and exit 0.6 give lineSegmentT = 0.6 with the exit normal.
        /// </summary>
        public static IntersectionType Intersect(Capsule2 capsule, LineSegment2 lineSegment, out float lineSegmentT, out Vector2 capsuleNormal)
        {
            float LineT1;
            Vector2 CapsuleNormal1;
            IntersectionType Type = Intersect(capsule, new Line2(lineSegment), out lineSegmentT, out capsuleNormal, out LineT1, out CapsuleNormal1);
            if(IntersectionType.Exists == Type)
            {
                if (lineSegmentT > 1.0f)
                    return IntersectionType.None;
                if (lineSegmentT >= 0.0f)
                    return IntersectionType.Exists;

                if (LineT1 < 0.0f || LineT1 > 1.0f)
                    return IntersectionType.None;

                lineSegmentT = LineT1;
                capsuleNormal = CapsuleNormal1;
                return IntersectionType.Exists;
            }
            
            return IntersectionType.None;
        }
    }
}
