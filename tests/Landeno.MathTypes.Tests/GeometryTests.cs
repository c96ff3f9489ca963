/*
 * Checks the Landeno.MathTypes geometry types: closed 2D paths, lines and planes, bounding boxes,
 * coordinate frames, moving polygons between frames, value ranges and vector helpers. Every shape
 * uses round coordinates, so each expected value can be worked out by hand. The tests share no
 * state.
 */
using System.Globalization;

namespace Landeno.MathTypes.Tests;

public class GeometryTests
{
    /// <summary>
    /// CreateRectangle takes the center, so the corner is shifted by half the side: Square(5, 5,
    /// 10) is centered at (10, 10) and spans 5..15 on both axes.
    /// </summary>
    private static LinePath2D Square(double x, double y, double size) =>
        new(PolyLineFactory.CreateRectangle(new Vector2D(x + size / 2, y + size / 2), size, size), true);

    [Fact]
    public void Clip_keeps_the_part_on_or_inside_the_other_path()
    {
        var path = Square(0, 0, 10);

        path.Clip(Square(5, 5, 10));

        // Clipping square 0..10 by square 5..15 changes path in place. Its expected points are its
        // own corner (10, 10), which lies inside the other square, and its edges' crossings with
        // that square at (10, 5) and (5, 10).
        Assert.Equal(new[] { new Vector2D(10, 5), new Vector2D(10, 10), new Vector2D(5, 10) }, path.Points);
    }

    [Fact]
    public void GetClippedPath_keeps_the_side_the_normal_points_to()
    {
        // The point (4, 0) and the normal (-1, 0) give the line x = 4, so the result is the 4 by
        // 10 strip x 0..4, with area 40.
        var clipped = Square(0, 0, 10).GetClippedPath(new Vector2D(4, 0), new Vector2D(-1, 0));

        Assert.Equal(40, clipped.Area, 9);
        Assert.All(clipped.Points, p => Assert.True(p.X <= 4));
    }

    [Theory]
    [InlineData(true, 144)]
    [InlineData(false, 64)]
    public void Grow_and_shrink_offset_every_edge(bool grow, double area)
    {
        var square = Square(0, 0, 10);

        // Offsetting each edge by 1 gives 12·12 = 144 when growing and 8·8 = 64 when shrinking.
        var result = grow ? square.Grow(1) : square.Shrink(1);

        Assert.Equal(area, result!.Area, 9);
    }

    [Fact]
    public void Intersections_and_self_intersections_of_paths()
    {
        var square = Square(0, 0, 10);
        // The edges (0,0)-(4,4) and (4,0)-(0,4) cross at (2, 2), so the path crosses itself and is
        // not Valid.
        var bowTie = new LinePath2D(new[] { new Vector2D(0, 0), new Vector2D(4, 4), new Vector2D(4, 0), new Vector2D(0, 4) }, true);

        Assert.Equal(2, square.CountIntersections(new Line2D(new Vector2D(-1, 5), new Vector2D(11, 5))));
        Assert.False(square.HasIntersections(new Line2D(new Vector2D(1, 1), new Vector2D(2, 2))));
        Assert.True(square.Valid);
        Assert.False(bowTie.Valid);

        bowTie.InsertPointsAtSelfInterSections();
        Assert.Contains(new Vector2D(2, 2), bowTie.Points);
    }

    [Fact]
    public void Lines_intersect_and_measure_distances()
    {
        var diagonal = new Line2D(new Vector2D(0, 0), new Vector2D(2, 2));

        Assert.True(diagonal.StraightLineIntersection(new Line2D(new Vector2D(0, 2), new Vector2D(2, 0)), out var cross));
        Assert.Equal(new Vector2D(1, 1), cross);
        Assert.False(diagonal.StraightLineIntersection(new Line2D(new Vector2D(1, 0), new Vector2D(3, 2)), out _));
        // The distance from (2, 0) to y = x is |2 − 0| / √2 = √2. The point (3, 3) lies on the
        // infinite line but past the end (2, 2), so IsPointOnLine tests the segment.
        Assert.Equal(Math.Sqrt(2), diagonal.OrthogonalDistanceToPoint(new Vector2D(2, 0)), 9);
        Assert.True(diagonal.IsPointOnLine(new Vector2D(1.5, 1.5)));
        Assert.False(diagonal.IsPointOnLine(new Vector2D(3, 3)));
    }

    [Fact]
    public void Lines_meet_planes_in_3D()
    {
        var plane = new Plane3D(new Vector3D(0, 0, 1), new Vector3D(1, 0, 1), new Vector3D(0, 1, 1));
        var vertical = new Line3D(new Vector3D(2, 3, 0), new Vector3D(2, 3, 4));

        Assert.True(vertical.IntersectPlane(plane.GetPointOnPlane(), plane.Normal, out var hit));
        Assert.Equal(new Vector3D(2, 3, 1), hit);
        Assert.Equal(2, plane.GetDistanceTo(new Vector3D(5, 5, 3)), 9);
        Assert.Equal(new Vector3D(5, 5, 1), plane.ProjectVector(new Vector3D(5, 5, 3)));
        // The vertical segment at (2, 3) and the segment along y = 2, z = 2 come closest between
        // (2, 3, 2) and (2, 2, 2), which are 1 apart. The out point lies on the segment the method
        // is called on.
        Assert.Equal(1, vertical.DistanceToSegment(new Line3D(new Vector3D(0, 2, 2), new Vector3D(4, 2, 2)), out var nearest), 9);
        Assert.Equal(new Vector3D(2, 3, 2), nearest);
    }

    [Fact]
    public void Bounding_boxes_grow_contain_and_clip_lines()
    {
        var box2D = new[] { new Vector2D(1, 1), new Vector2D(4, 3), new Vector2D(2, 5) }.GetBoundingBox();
        var box3D = new BoundingBox3D(Vector3D.Zero, new Vector3D(1, 1, 1));

        Assert.Equal(12, box2D.Area, 9);
        Assert.Equal(new Vector2D(2.5, 3), box2D.Center);
        Assert.True(box2D.Contains(new Vector2D(4, 5)));
        Assert.False(box2D.Contains(new Vector2D(0, 2)));
        var segment = box3D.StraightLineIntersection(new Vector3D(0.5, 0.5, -1), Vector3D.ZAxis);
        Assert.Equal(new Vector3D(0.5, 0.5, 0), segment.Start);
        Assert.Equal(new Vector3D(0.5, 0.5, 1), segment.End);
    }

    [Fact]
    public void Coordinate_systems_transform_points_and_report_rotations()
    {
        // This frame is the default one turned 90° about Z, with origin (1, 2, 3). Local (1, 0, 2)
        // maps to (1, 2, 3) + 1·(0, 1, 0) + 2·(0, 0, 1) = (1, 3, 5).
        var frame = new CoordSys3D(new Vector3D(1, 2, 3), Vector3D.YAxis, -Vector3D.XAxis, Vector3D.ZAxis);
        var local = new Vector3D(1, 0, 2);

        Assert.Equal(new Vector3D(1, 3, 5), frame.GetGlobalCoords(local));
        Assert.Equal(local, frame.GetLocalCoords(frame.GetGlobalCoords(local)));
        Assert.True(CoordSys3D.IsValid(frame));
        Assert.True(Vector3D.ApproxEqual(new Vector3D(0, 0, Math.PI / 2), frame.GetRotAnglesXYZ(), 1e-12));

        CoordSys3D.Default.GetTrafoTo(frame, out var translation, out _);
        var rotation = CoordSys3D.Default.GetRotationToAsMatrix(frame);
        Assert.Equal(new Vector3D(1, 2, 3), translation);
        Assert.Equal(new[] { new Vector3D(0, 1, 0) }, new[] { Vector3D.XAxis }.Transform(rotation));
    }

    [Fact]
    public void Rotation_angles_differ_by_order()
    {
        // Z by 90°, then the rotated X by 90°: the frame's axes are (0,1,0), (0,0,1), (1,0,0).
        var frame = new CoordSys3D(Vector3D.Zero, Vector3D.YAxis, Vector3D.ZAxis, Vector3D.XAxis);

        Assert.True(Vector3D.ApproxEqual(new Vector3D(Math.PI / 2, Math.PI / 2, 0), frame.GetRotAnglesZRXRY(), 1e-12));
        Assert.True(Vector3D.ApproxEqual(new Vector3D(Math.PI / 2, 0, Math.PI / 2), frame.GetRotAnglesXYZ(), 1e-12));
    }

    [Fact]
    public void Polygons_move_between_world_and_local_frames()
    {
        // Local x runs along world +y from (2, 0). So (2, 4) becomes (4, 0), and (0, 4), offset
        // (−2, 4) from the origin, becomes (4, 2). The direction's length 3 does not scale the
        // result.
        var transformer = new UniversalTransformer(CoordSys3D.FromPointAndDirection2D(new Vector2D(2, 0), new Vector2D(0, 3)));
        var polygon = new Polygon<Vector2D>(new[] { new Vector2D(2, 0), new Vector2D(2, 4), new Vector2D(0, 4) });

        var local = polygon.WorldToLocal(transformer);

        Assert.Equal(new[] { new Vector2D(0, 0), new Vector2D(4, 0), new Vector2D(4, 2) }, local.OuterPoints);
        Assert.Equal(polygon.OuterPoints, local.LocalToWorld(transformer).OuterPoints);
    }

    [Fact]
    public void Value_ranges_parse_and_check_values()
    {
        // The base 10 times the factor 1.5 from the text gives the maximum 15. ChangedThreshold
        // with 12 likewise gives 12·1.5 = 18.
        var range = ValueRange.Parse("MinRange;1.5", 10, CultureInfo.InvariantCulture)!;

        Assert.Equal(15, range.Maximum, 9);
        Assert.True(range.IsValidValue(14.999, 2));
        Assert.False(range.IsValidValue(15.1, 2));
        Assert.Null(ValueRange.Parse("between", 10));
        Assert.Null(ValueRange.CreateRange(5, 1));
        Assert.Equal(18, ValueRange.ChangedThreshold(range, 12)!.Maximum, 9);
    }

    [Fact]
    public void Vector_methods_for_orientation_angles_and_common_values()
    {
        Assert.True(new Vector3D(1, 0, 0.2).IsWallOrientation());
        Assert.True(new Vector3D(0, 0.2, 1).IsFloorOrientation());
        Assert.True(new Vector3D(0, 0, -1).IsCeilingOrientation());
        // -π/2 wraps to 3π/2 and 2π wraps to 0, while 0.5 is left as it is.
        Assert.True(Vector3D.ApproxEqual(new Vector3D(1.5 * Math.PI, 0, 0.5), new Vector3D(-Math.PI / 2, 2 * Math.PI, 0.5).NormalizeAngles(), 1e-12));
        // X is 1 in both vectors and is kept, while Y differs (2 and 3), so MakeCommonVector puts
        // double.MinValue there.
        Assert.Equal(new Vector2D(1, double.MinValue), new[] { new Vector2D(1, 2), new Vector2D(1, 3) }.MakeCommonVector());
        Assert.Equal(new Vector3D(0, 1, 0), CoordSys3D.CreateCoordinateSystem(Vector3D.Zero, Vector3D.XAxis).CalculatePartVector(4, 4));
    }
}
