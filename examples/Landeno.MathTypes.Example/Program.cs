// Builds an L-shaped floor plan with a rectangular hole and prints what Landeno.MathTypes
// computes for it.
using Landeno.MathTypes;

// By the shoelace formula, these corners enclose 12 × 5 plus the 5 × 5 arm above the left end, so
// the outer loop alone encloses 85.
var outer = new List<Vector2D>
{
    new(0, 0), new(12, 0), new(12, 5), new(5, 5), new(5, 10), new(0, 10)
};
var hole = PolyLineFactory.CreateRectangle(new Vector2D(2.5, 2.5), 2, 2);
var polygon = new Polygon<Vector2D>(outer, new[] { hole });

Console.WriteLine($"Outer loop:    {string.Join(" ", outer)}");
Console.WriteLine($"Hole:          {string.Join(" ", hole)}");
Console.WriteLine($"Area:          {polygon.GetArea(true)} (outer loop alone {polygon.GetArea(false)})");
Console.WriteLine($"Orientation:   {outer.ToLinePath(true).Orientation}");
// (8, 2) lies in the wide strip and (8, 8) in the notch outside the L; (2.5, 2.5) is the point
// given to CreateRectangle.
foreach (var point in new Vector2D[] { new(8, 2), new(2.5, 2.5), new(8, 8) })
{
    Console.WriteLine($"Inside {point}: {polygon.IsPointInside(point)}");
}
Console.WriteLine($"Convex hull:   {string.Join(" ", polygon.CalcConvexHull())}");
var center = polygon.GetVisualCenter();
Console.WriteLine($"Visual centre: ({center.X:0.###}; {center.Y:0.###})");
