/*
 * Represents square cells over a polygon. Each cell knows the signed distance from its center to
 * the nearest polygon edge, positive inside and negative outside, and the largest distance any
 * point of the cell could reach. Three comparers order cells by center X then Y, by center Y then
 * X, or by that largest reachable distance in descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
        internal class CellXYComparer : IComparer<Cell2D>
        {
                public int Compare(Cell2D left, Cell2D right)
                {
                        int result = left.Center.X.CompareTo(right.Center.X);
                        if (result == 0)
                                result = left.Center.Y.CompareTo(right.Center.Y);
                        return result;
                }
        }

        internal class CellYXComparer : IComparer<Cell2D>
        {
                public int Compare(Cell2D left, Cell2D right)
                {
                        int result = left.Center.Y.CompareTo(right.Center.Y);
                        if (result == 0)
                                result = left.Center.X.CompareTo(right.Center.X);
                        return result;
                }
        }

        internal class MaxDistanceCellCenterToPolygonComparer : IComparer<Cell2D>
        {
                public int Compare(Cell2D left, Cell2D right)
                {
                        // Returns +1 when left has the smaller bound, so sorting puts the largest
                        // MaxDistanceCellCenterToPolygon first. For example, bounds 3 and 5 sort
                        // as 5, 3.
                        if (left.MaxDistanceCellCenterToPolygon < right.MaxDistanceCellCenterToPolygon)
                                return +1;
                        if (left.MaxDistanceCellCenterToPolygon > right.MaxDistanceCellCenterToPolygon)
                                return -1;
                        return 0;
                }
        }

        internal class Cell2D
        {
                #region Properties

                public Vector2D Center { get; private set; }
                public double HalfCellSize { get; private set; }
                public double DistanceCellCenterToPolygon { get; private set; }
                public double MaxDistanceCellCenterToPolygon { get; private set; }

                #endregion

                #region Constructor

                public Cell2D(Vector2D cellCenter, double halfCellSize, IPolygon<Vector2D> polygon)
                {
                        Center = cellCenter;
                        HalfCellSize = halfCellSize;
                        // Center must be assigned before this call, because PointToPolygonDistance
                        // and CalcSegmentDistanceSquared measure from it.
                        DistanceCellCenterToPolygon = PointToPolygonDistance(polygon);
                        //  max distance from center of cell to its farthest possible polygon : ist maximaler Radius des Kreises, der die Zelle vollständig einschließt
                        MaxDistanceCellCenterToPolygon = DistanceCellCenterToPolygon + (HalfCellSize * MathFunctions.Sqrt(2));
                }

                #endregion

                #region Methods

                private double PointToPolygonDistance(IPolygon<Vector2D> polygon)
                {
                        // Starts at +∞, so the first edge always lowers it. A polygon without any
                        // edges keeps +∞ and yields an infinite distance.
                        var minSquaredDistance = double.PositiveInfinity;
                        foreach (Vector2D[] innerContour in polygon.InnerPoints.Select(entry => entry.ToArray()))
                        {
                                // for each polygon points
                                int j = innerContour.Length;
                                // h trails i by one and starts at the last index, so the closing
                                // edge from the last point back to the first is included. For 4
                                // points the (i, h) pairs are (0, 3), (1, 0), (2, 1) and (3, 2).
                                for (int i = 0, h = j - 1; i < j; h = i++)
                                {
                                        Vector2D current = innerContour[i];
                                        Vector2D previous = innerContour[h];
                                        // distance to line segment
                                        var squaredDistance = CalcSegmentDistanceSquared(current, previous);
                                        minSquaredDistance = Math.Min(minSquaredDistance, squaredDistance);

                                }
                        }

                        // Holes and the outer ring are treated alike. Only the nearest edge of
                        // either matters.
                        var outerContour = polygon.OuterPoints.ToArray();
                        // for each polygon points
                        int stop = outerContour.Length;
                        for (int i = 0, h = stop - 1; i < stop; h = i++)
                        {
                                Vector2D current = outerContour[i];
                                Vector2D previous = outerContour[h];
                                // distance to line segment
                                var squaredDistance = CalcSegmentDistanceSquared(current, previous);
                                minSquaredDistance = Math.Min(minSquaredDistance, squaredDistance);
                        }
                        // The sign comes from IsPointInside, so a center outside the polygon gets
                        // a negative distance.
                        if (!polygon.IsPointInside(Center, false))
                                return -Math.Sqrt(minSquaredDistance);
                        return Math.Sqrt(minSquaredDistance);
                }

                /// <summary>
                /// Quadrat des minimalen Abstands des Zellmittelpunkts zur Strecke von point1 nach point2
                /// </summary>
                /// <param name="point1">Startpunkt der Strecke</param>
                /// <param name="point2">Endpunkt der Strecke</param>
                /// <returns>Quadrierter Abstand</returns>
                private double CalcSegmentDistanceSquared(Vector2D point1, Vector2D point2)
                {
                        var x = point1.X;
                        var y = point1.Y;
                        var dx = point2.X - x;
                        var dy = point2.Y - y;
                        // A zero-length segment skips the projection and measures to point1.
                        if (dx != 0 || dy != 0)
                        {
                                // t places the projection of Center on the segment line, 0 at
                                // point1 and 1 at point2. Values beyond either end are clamped to
                                // that end. Example: segment (0, 0)-(2, 0) with Center (1, 1)
                                // gives t = 0.5, foot (1, 0) and squared distance 1.
                                var t = ((Center.X - x) * dx + (Center.Y - y) * dy) / (dx * dx + dy * dy);
                                if (t > 1)
                                {
                                        x = point2.X;
                                        y = point2.Y;
                                }
                                else if (t > 0)
                                {
                                        x += dx * t;
                                        y += dy * t;
                                }
                        }
                        dx = Center.X - x;
                        dy = Center.Y - y;
                        return dx * dx + dy * dy;
                }

                #endregion
        }
}
