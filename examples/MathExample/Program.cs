/*
 * Runs one fixed demonstration of the Math library and prints each labelled result to the console:
 * angle and random helpers, 2D point tests and intersections, a 3D plane and frame, matrices with
 * a linear solve, a rigid-body hit and the spatial grid. Each section builds its own inputs; the
 * only state set beforehand is Common.Random, given a fixed seed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Math;

static class Program
{
    static void Main()
    {
        // Scalar, angle and random helpers.
        Common.Random = new Random(1);
        // The angles are 20 degrees apart across the 0/360 wrap (350 to 360 to 10), though their
        // plain difference is -340.
        float delta = Common.ToDegrees(Common.GetAngleDelta(Common.ToRadians(350), Common.ToRadians(10)));
        float signed = Common.ToDegrees(Vector2Ex.GetSignedAngle(Vector2Ex.XAxis, new Vector2(0, -2)));
        Console.WriteLine("angle delta 350 -> 10 deg: " + delta.ToString("0.##"));
        Console.WriteLine("signed angle x axis -> (0,-2): " + signed.ToString("0.##"));
        Console.WriteLine("random float in [5, 6): " + Common.GetRandomFloat(5, 6).ToString("0.###"));

        // 2D shapes and point tests.
        Line2 line = new Line2(Vector2.Zero, new Vector2(2, 0));
        // The foot of (3, 5) on the X axis is (3, 0), which is 1.5 times the vector (2, 0) from
        // the origin.
        Console.WriteLine("line nearest t for (3,5): " + line.GetNearestPointT(new Vector2(3, 5)));
        Console.WriteLine("(1,1) against the line (Inside = left): " + line.TestPoint(new Vector2(1, 1)));
        Rect rect = new Rect(Vector2.Zero, Vector2.One);
        // (0.5, 0.5) is inside the unit square, (1, 0.5) is on its right edge and (2, 0) is
        // outside, so the three calls show how boundary points are treated.
        Console.WriteLine("rect tests (0.5,0.5), (1,0.5), (2,0): " + rect.TestPoint(new Vector2(0.5f, 0.5f)) + ", " + rect.TestPoint(new Vector2(1, 0.5f)) + ", " + rect.TestPoint(new Vector2(2, 0)));

        // 2D intersection tests.
        LineSegment2 segment0 = new LineSegment2(new Vector2(0, 0), new Vector2(2, 2));
        LineSegment2 segment1 = new LineSegment2(new Vector2(0, 2), new Vector2(2, 0));
        float t0, t1;
        IntersectionType type = Intersection.Intersect(segment0, segment1, out t0, out t1);
        // The two diagonals cross at (1, 1), halfway along segment0.
        Console.WriteLine("segments cross: " + type + " at " + segment0.GetPoint(t0));
        Capsule2 capsule = new Capsule2(new LineSegment2(new Vector2(0, 0), new Vector2(10, 0)), 1);
        float capsuleT;
        Vector2 capsulePoint;
        // The circle's centre is 1.5 from the axis, less than the two radii added (1 + 1 = 2), so
        // the shapes overlap; the nearest axis point is (4, 0).
        type = Intersection.Intersect(capsule, new Circle(new Vector2(4, 1.5f), 1), out capsuleT, out capsulePoint);
        Console.WriteLine("capsule and circle at (4,1.5): " + type + ", nearest axis point " + capsulePoint);

        // 3D geometry.
        Math.Plane plane = new Math.Plane(Vector3.UnitZ, new Vector3(0, 0, 3));
        // A ref argument must be assigned first. Along (1, 1, 2), z reaches 3 where 2t = 3, so t =
        // 1.5.
        float lineParameter = 0;
        plane.Intersect(new Line3(Vector3.Zero, new Vector3(1, 1, 2)), ref lineParameter);
        Console.WriteLine("line meets plane z=3 at t = " + lineParameter);
        Axes3 axes = new Axes3();
        axes.Set(plane);
        Console.WriteLine("(4,5,3) in the plane's frame: " + axes.TransformPoint(new Vector3(4, 5, 3)));

        // Matrices and linear solve.
        Matrix33 rotation = new Matrix33();
        rotation.SetRotation(0.5f);
        Console.WriteLine("rotation read back: " + rotation.GetRotation());
        MatrixXX a = new MatrixXX(2, 2);
        a[0, 0] = 0; a[0, 1] = 2; a[1, 0] = 3; a[1, 1] = 1;
        VectorX b = new VectorX(2);
        b[0] = 4; b[1] = 5;
        VectorX x = new VectorX();
        // a[0, 0] is 0, so the first pivot is zero. The exact answer is x = (1, 2): row 0 gives
        // 2·x1 = 4, and row 1 gives 3·x0 + 2 = 5.
        a.LUDecompose();
        a.LUSolve(b, x);
        Console.WriteLine("solve [0 2; 3 1] x = (4, 5): x = (" + x[0] + ", " + x[1] + ")");

        // 2D rigid bodies.
        RigidBody2 body0 = new RigidBody2();
        body0.XY = new Vector2(-1, 0);
        body0.Velocity = new Vector2(1, 0);
        RigidBody2 body1 = new RigidBody2();
        body1.XY = new Vector2(1, 0);
        RigidBody2.Collide(body0, body1, Vector2.Zero, -Vector2.UnitX);
        Console.WriteLine("after elastic hit: v0 = " + body0.Velocity + ", v1 = " + body1.Velocity);

        // The spatial grid.
        UniformSpace2<string> space = new UniformSpace2<string>(Vector2.Zero, new Vector2(10, 10), new Vector2(3, 3));
        space.Add(new Rect(new Vector2(1, 1), new Vector2(5, 2)), "crate");
        space.Add(new Rect(new Vector2(8, 8), new Vector2(9, 9)), "tree");
        List<string> items = new List<string>();
        // The query covers x 4 to 6 and y 0 to 3, so it overlaps the crate (x 1 to 5, y 1 to 2)
        // and is far from the tree at (8, 8) to (9, 9).
        Rect query = new Rect(new Vector2(4, 0), new Vector2(6, 3));
        space.GetItems(ref query, items);
        Console.WriteLine("grid " + space.Size.X + "x" + space.Size.Y + ", items near (5,1): " + string.Join(", ", items));
    }
}
