namespace Landeno.MathTypes.Tests;

/// <summary>
/// One test for each mended slip; each fails on the first commit's code.
/// </summary>
public class SlipTests
{
    [Fact]
    public void CalcConvexHull_keeps_every_corner_of_a_triangle()
    {
        var triangle = new[] { new Vector2D(0, 0), new Vector2D(1, -1), new Vector2D(2, 0) };

        Assert.Equal(triangle, new Polygon<Vector2D>(triangle).CalcConvexHull());
    }

    [Fact]
    public void InsertPointsAtIntersection_uses_the_last_segment_of_open_paths()
    {
        var path = new LinePath2D(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 10) }, false);
        var other = new LinePath2D(new[] { new Vector2D(5, 5), new Vector2D(15, 5) }, false);

        path.InsertPointsAtIntersection(other);

        Assert.Equal(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 5), new Vector2D(10, 10) }, path.Points);
    }

    [Fact]
    public void StraightLineIntersection_misses_a_line_beside_the_box_in_X()
    {
        var box = new BoundingBox3D(Vector3D.Zero, new Vector3D(1, 1, 1));

        Assert.Null(box.StraightLineIntersection(new Vector3D(5, 0.5, 0.5), Vector3D.YAxis));
    }

    [Fact]
    public void PolyLineFactory_3D_builders_keep_center_Z()
    {
        var center = new Vector3D(1, 1, 2);
        var shapes = new[]
        {
            PolyLineFactory.CreateCircleSegment(center, 1, 0, Math.PI, 4, true, false),
            PolyLineFactory.CreateCircleSegment(center, 1, 0, Math.PI, 4, true),
            PolyLineFactory.CreateRectangle(center, 2, 1),
            PolyLineFactory.CreateIProfile(center, 2, 4, 0.5, 0.5),
            PolyLineFactory.CreateTrapezium(center, 4, 2, 2, 1),
        };

        Assert.All(shapes.SelectMany(s => s), p => Assert.Equal(2, p.Z));
    }

    [Fact]
    public void MinimumPointCount_returns_a_set_minimum_and_copies_it()
    {
        var square = new LinePath2D(PolyLineFactory.CreateRectangle(Vector2D.Zero, 2, 2), true) { MinimumPointCount = 5 };

        var copy = new LinePath2D(square);

        Assert.Equal(5, square.MinimumPointCount);
        Assert.Equal(5, copy.MinimumPointCount);
        Assert.False(copy.Valid);
    }
}
