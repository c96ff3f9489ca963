/*
 * Checks Polygon<Vector2D> and its helpers on small shapes: a 10 by 10 square with a 2 by 2 hole
 * in its middle, an L, a U, a turned rectangle and a vertical 3D wall. The tests cover area,
 * winding, containment, convex hull, visual center, file round trip and PolyLineFactory output.
 * The static shapes are only read.
 */
namespace Landeno.MathTypes.Tests;

public class PolygonTests
{
    /// <summary>
    /// CreateRectangle takes center, width and height, so Outer spans 0..10 and Hole spans 4..6 on
    /// both axes.
    /// </summary>
    private static readonly List<Vector2D> Outer = PolyLineFactory.CreateRectangle(new Vector2D(5, 5), 10, 10);
    private static readonly List<Vector2D> Hole = PolyLineFactory.CreateRectangle(new Vector2D(5, 5), 2, 2);
    private static readonly Polygon<Vector2D> SquareWithHole = new(Outer, new[] { Hole });

    [Fact]
    public void Area_subtracts_holes_and_orientation_follows_winding()
    {
        // Subtracting the hole gives 100 − 2·2 = 96; the outer loop alone gives 100.
        Assert.Equal(96, SquareWithHole.GetArea(true), 9);
        Assert.Equal(100, SquareWithHole.GetArea(false), 9);
        // The flag flips the sense: Outer counts as clockwise under false, and its reverse counts
        // as clockwise under true.
        Assert.True(Outer.IsClockwise(false));
        Assert.True(Enumerable.Reverse(Outer).IsClockwise(true));
        Assert.Equal(LinePath2D.OrientationType.CounterClockwise, Outer.ToLinePath(true).Orientation);
        Assert.True(Outer.EnsureClockwise(true).IsClockwise(true));
    }

    /// <summary>
    /// (1, 1) lies in the solid part, (5, 5) in the hole and (11, 5) outside. With
    /// onContourIsInside set, (0, 5) on the outer edge counts as inside, but (4, 5) on the hole's
    /// edge stays outside.
    /// </summary>
    [Theory]
    [InlineData(1, 1, false, true)]
    [InlineData(5, 5, false, false)]
    [InlineData(11, 5, false, false)]
    [InlineData(0, 5, true, true)]
    [InlineData(4, 5, true, false)]
    public void IsPointInside_excludes_holes_and_outside(double x, double y, bool onContourIsInside, bool inside)
    {
        Assert.Equal(inside, SquareWithHole.IsPointInside(new Vector2D(x, y), onContourIsInside));
    }

    [Fact]
    public void Convex_hull_of_an_L_shape_drops_the_inner_corner()
    {
        var l = new Polygon<Vector2D>(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 4), new Vector2D(4, 4), new Vector2D(4, 10), new Vector2D(0, 10) });

        // (4, 4) is the inner corner of the L. The hull keeps the other five corners in their
        // order.
        var hull = l.CalcConvexHull();

        Assert.False(l.IsConvex());
        Assert.Equal(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 4), new Vector2D(4, 10), new Vector2D(0, 10) }, hull);
        Assert.True(new Polygon<Vector2D>(hull).IsConvex());
    }

    [Fact]
    public void Visual_center_of_a_rectangle_is_its_center()
    {
        var rotated = PolyLineFactory.CreateRectangle(Vector2D.Zero, 6, 2)
            .WorldToLocal(new UniversalTransformer(CoordSys3D.FromPointAndDirection2D(new Vector2D(3, 4), new Vector2D(1, 1))));

        var center = new Polygon<Vector2D>(rotated).GetVisualCenter();

        Assert.True(Vector2D.ApproxEqual(rotated.GetCenter(), center, 1e-9));
    }

    [Fact]
    public void Visual_center_keeps_away_from_the_hole()
    {
        var center = SquareWithHole.GetVisualCenter();

        // Outer 0..10, hole 4..6: the farthest points from every edge lie on the diagonals, t = 4·√2 / (1 + √2) from a corner.
        var t = 4 * Math.Sqrt(2) / (1 + Math.Sqrt(2));
        Assert.Equal(t, 5 - Math.Abs(center.X - 5), 1);
        Assert.Equal(t, 5 - Math.Abs(center.Y - 5), 1);
    }

    [Fact]
    public void Visual_center_of_a_concave_polygon_lies_inside()
    {
        var u = new Polygon<Vector2D>(new[] { new Vector2D(0, 0), new Vector2D(9, 0), new Vector2D(9, 9), new Vector2D(6, 9), new Vector2D(6, 3), new Vector2D(3, 3), new Vector2D(3, 9), new Vector2D(0, 9) });

        var center = u.GetVisualCenter();

        // The U's notch covers x 3..6, y 3..9. The average of its eight corners, (4.5, 5.25), lies
        // in that notch, outside the polygon, while the visual center must lie inside it.
        Assert.True(u.IsPointInside(center));
        Assert.True(new LinePath2D(u.OuterPoints, true).IsPointInside(center, 1.4));
    }

    [Fact]
    public void Visual_center_of_a_3D_polygon_lies_in_its_plane()
    {
        var wall = new Polygon3D(new[] { new Vector3D(0, 2, 0), new Vector3D(4, 2, 0), new Vector3D(4, 2, 3), new Vector3D(0, 2, 3) });

        Assert.True(Vector3D.ApproxEqual(new Vector3D(2, 2, 1.5), wall.GetVisualCenter(), 1e-6));
    }

    [Fact]
    public void Polygon_file_round_trip_keeps_outer_loop_and_holes()
    {
        // finally deletes the temp file even when an assert fails.
        var file = Path.GetTempFileName();
        try
        {
            SquareWithHole.WritePolygonToFile(file, false);
            var read = PolygonExtensions.ReadPolygonFromFile(file);

            Assert.Equal(Outer, read.OuterPoints);
            Assert.Equal(Hole, Assert.Single(read.InnerPoints));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void Shape_factory_builds_circles_and_rectangles()
    {
        var circle = PolyLineFactory.CreateCircle(new Vector2D(1, 1), 2, 8);

        Assert.Equal(8, circle.Count);
        Assert.All(circle, p => Assert.Equal(2, Vector2D.Distance(p, new Vector2D(1, 1)), 9));
        Assert.Equal(62, PolyLineFactory.CalcMaxCirclePointCount(10, 0, MathFunctions.TWO_PI, 1));
        // Center (2, 2), width 4 and height 2 give corners from (0, 1) to (4, 3), listed from the
        // lower-left corner along +x first.
        Assert.Equal(new[] { new Vector2D(0, 1), new Vector2D(4, 1), new Vector2D(4, 3), new Vector2D(0, 3) }, PolyLineFactory.CreateRectangle(new Vector2D(2, 2), 4, 2));
    }
}
