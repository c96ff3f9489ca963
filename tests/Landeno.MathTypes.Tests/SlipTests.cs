/*
 * Each test runs one operation of the geometry types on a small hand-built value and asserts the
 * exact result, so a dropped point, a lost coordinate, a culture-dependent format or an ignored
 * tolerance fails in a test of its own.
 */
using System.Globalization;

namespace Landeno.MathTypes.Tests;

/// <summary>
/// Edge cases of the geometry types, one test each.
/// </summary>
public class SlipTests
{
    [Fact]
    public void CalcConvexHull_keeps_every_corner_of_a_triangle()
    {
        // The middle corner lies below the line joining the other two, and the hull must still
        // keep all three corners in their given order.
        var triangle = new[] { new Vector2D(0, 0), new Vector2D(1, -1), new Vector2D(2, 0) };

        Assert.Equal(triangle, new Polygon<Vector2D>(triangle).CalcConvexHull());
    }

    [Fact]
    public void InsertPointsAtIntersection_uses_the_last_segment_of_open_paths()
    {
        // Only the path's last segment, at x = 10, crosses the line y = 5. The crossing point (10,
        // 5) must go between that segment's ends.
        var path = new LinePath2D(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 10) }, false);
        var other = new LinePath2D(new[] { new Vector2D(5, 5), new Vector2D(15, 5) }, false);

        path.InsertPointsAtIntersection(other);

        Assert.Equal(new[] { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(10, 5), new Vector2D(10, 10) }, path.Points);
    }

    [Fact]
    public void StraightLineIntersection_misses_a_line_beside_the_box_in_X()
    {
        var box = new BoundingBox3D(Vector3D.Zero, new Vector3D(1, 1, 1));

        // At x = 5 the line lies outside the cube only in X, and null means no hit.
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

        // Each point of each shape must keep the centre's Z of 2 rather than 0.
        Assert.All(shapes.SelectMany(s => s), p => Assert.Equal(2, p.Z));
    }

    [Fact]
    public void MinimumPointCount_returns_a_set_minimum_and_copies_it()
    {
        var square = new LinePath2D(PolyLineFactory.CreateRectangle(Vector2D.Zero, 2, 2), true) { MinimumPointCount = 5 };

        var copy = new LinePath2D(square);

        Assert.Equal(5, square.MinimumPointCount);
        Assert.Equal(5, copy.MinimumPointCount);
        // The copy reports Valid false, which shows that the copied minimum of five is also
        // checked and not only stored.
        Assert.False(copy.Valid);
    }

    [Fact]
    public void Polygon_without_inner_loops_has_no_cut_outs()
    {
        Assert.Empty(new Polygon<Vector2D>(PolyLineFactory.CreateRectangle(Vector2D.Zero, 2, 2), null).InnerLoops);
    }

    [Fact]
    public void CreateUniqueIdentifier_separates_coordinates_and_is_the_same_in_every_culture()
    {
        // Under de-DE, 1.5 is formatted as 1,5, so the identifier must not follow the current
        // culture.
        var points = new[] { new Vector2D(1.5, 23) };
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var invariant = points.CreateUniqueIdentifier();
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var german = points.CreateUniqueIdentifier();
        // The culture is restored before the asserts, so a failure cannot leave de-DE set.
        CultureInfo.CurrentCulture = culture;

        Assert.Equal(invariant, german);
        // Without a separator, (1, 23) and (12, 3) would both read as 123.
        Assert.NotEqual(new[] { new Vector2D(1, 23) }.CreateUniqueIdentifier(), new[] { new Vector2D(12, 3) }.CreateUniqueIdentifier());
    }

    [Fact]
    public void Tolerance_comparers_keep_vectors_and_sequences_within_the_tolerance_together()
    {
        // A HashSet calls Equals only within one hash bucket, so values 1e-6 apart under a 1e-3
        // tolerance must also hash alike.
        var comparer = new VectorEqualityComparer(1e-3);
        var sequences = new VectorEnumerableEqualityComparer(1e-3);

        Assert.Single(new HashSet<Vector2D>([new Vector2D(0.1, 0.2), new Vector2D(0.1 + 1e-6, 0.2)], comparer));
        Assert.Single(new HashSet<Vector3D>([new Vector3D(0.1, 0.2, 0.3), new Vector3D(0.1, 0.2, 0.3 + 1e-6)], comparer));
        Assert.Single(new HashSet<IEnumerable<Vector2D>>([new[] { new Vector2D(0.1, 0.2) }, new[] { new Vector2D(0.1 + 1e-6, 0.2) }], sequences));
    }

    [Fact]
    public void CalculateArcPoints_turns_the_tangents_with_the_coordinate_system()
    {
        var turned = new CoordSys3D(Vector3D.Zero, Vector3D.YAxis, -Vector3D.XAxis, Vector3D.ZAxis);

        // At angle 0, an unturned arc of radius 1 starts on world X with its tangent along world
        // Y. In this system both must be turned, to world Y and minus world X.
        var ray = VectorExtensions.CalculateArcPoints(1, 0, Math.PI, 2, turned).First();

        Assert.True(Vector3D.ApproxEqual(Vector3D.YAxis, ray.Origin));
        Assert.True(Vector3D.ApproxEqual(-Vector3D.XAxis, ray.Direction));
    }

    [Fact]
    public void BoundingBox3D_from_no_corners_is_empty_and_extends_without_the_origin()
    {
        var box = new BoundingBox3D(Enumerable.Empty<Vector3D>());
        Assert.True(box.IsEmpty);

        box.Extend(new Vector3D(1, 2, 3));

        // After the empty box is extended, its minimum must be (1, 2, 3), which shows the empty
        // box holds no default origin.
        Assert.Equal(new Vector3D(1, 2, 3), box.MinPoint);
    }

    [Fact]
    public void HasOrientationChanged_is_false_for_parallel_vectors_of_other_lengths()
    {
        // (2, 2, 0) is (1, 1, 0) doubled, so only a new direction, as with (1, 2, 0), counts as a
        // change.
        Assert.False(VectorExtensions.HasOrientationChanged(new Vector3D(1, 1, 0), new Vector3D(2, 2, 0)));
        Assert.True(VectorExtensions.HasOrientationChanged(new Vector3D(1, 1, 0), new Vector3D(1, 2, 0)));
    }
}
