/*
 * Answers geometric questions about a polygon's outer ring: whether it is a rectangle, whether it
 * is convex, what its convex hull is, and where its visual center lies. GetVisualCenter drives
 * most of the code. It picks a minimum-area enclosing rectangle, using the convex hull when the
 * polygon is not convex, and moves the outer and inner rings into that rectangle's local frame.
 * There it runs a cell-subdivision search that uses a sorted list as a priority queue, then maps
 * the winning point back to world coordinates. The only shared state is the polygon passed to the
 * constructor, which is never reassigned.
 */
using System.Collections.Generic;
using System.Linq;
using Landeno.MathTypes.VisualCenter;

namespace Landeno.MathTypes
{
    internal class PolygonExtensionsHelper
    {
        private readonly IPolygon<Vector2D> _polygon;

        public PolygonExtensionsHelper(IPolygon<Vector2D> polygon)
        {
            _polygon = polygon;
        }

        public bool IsRectangular()
        {
            if (_polygon.OuterPoints.Count() != 4)
            {
                return false;
            }

            var points = _polygon.OuterPoints.ToArray();

            // The four edges are taken in ring order, so only the corner at points[1] is tested
            // for a right angle; the other corners are implied by the equal-opposite-sides test
            // below. Example: (0,0),(2,0),(2,1),(0,1) gives edges (2,0) and (0,1), whose dot
            // product is 0, and lengths 2=2 and 1=1, so the result is true.
            var lineOneXDirection = points[1] - points[0];
            var lineTwoXDirection = points[2] - points[1];

            if (MathFunctions.ApproxZero(MathFunctions.Abs(Vector2D.DotProduct(lineOneXDirection, lineTwoXDirection))))
            {
                var lineThreeXDirection = points[3] - points[2];
                var lineFourXDirection = points[0] - points[3];

                return
                    MathFunctions.ApproxEquals(
                        lineOneXDirection.GetLength(),
                        lineThreeXDirection.GetLength()) &&
                    MathFunctions.ApproxEquals(
                        lineTwoXDirection.GetLength(),
                        lineFourXDirection.GetLength());
            }

            return false;
        }

        /// <summary>
        /// Tries every edge direction as a rectangle axis, which costs O(n²). For each
        /// non-degenerate edge it projects all points into a frame based at the edge's start and
        /// takes their axis-aligned bounding box. It collects every rectangle whose area ties the
        /// minimum within 1e-6, then picks the one whose corner lies furthest left and then lowest.
        /// </summary>
        private MinAreaEnclosingRectangle2D GetMinAreaEnclosingRectangle(IPolygon<Vector2D> polygon)
        {
            var minArea = double.MaxValue;

            var points = polygon.OuterPoints.ToArray();
            var n = points.Length;

            var minRectangles = new List<MinAreaEnclosingRectangle2D>();

            for (var i = 0; i < n; i++)
            {
                var polyPoint = points[i];
                var vector = points[(i + 1) % n] - polyPoint;

                // Edges shorter than 0.001 are skipped because normalizing a near-zero vector
                // would give an unstable axis.
                if (vector.GetLength() < 0.001)
                {
                    continue;
                }

                vector.Normalize();

                var xAxis = vector;
                // The y axis is the x axis rotated 90° counterclockwise, so the frame stays
                // right-handed; an x axis of (1,0) gives a y axis of (0,1).
                var yAxis = new Vector2D(-xAxis.Y, xAxis.X);

                // Captures the current iteration's axes. It maps the bounding box's minimum corner
                // back to world coordinates as origin + minX·xAxis + minY·yAxis.
                MinAreaEnclosingRectangle2D CreateRectangle(BoundingBox2D bBox, CoordSys2D localCoordSys)
                {
                    return new MinAreaEnclosingRectangle2D(
                        localCoordSys.Origin + bBox.MinPoint.X * localCoordSys.XAxis +
                        bBox.MinPoint.Y * localCoordSys.YAxis, xAxis, yAxis);
                }

                var localCoordSys = new CoordSys2D(polyPoint, xAxis, yAxis);
                var transformedPoints = new Vector2D[n];

                for (var j = 0; j < n; j++)
                {
                    var p = points[j] - localCoordSys.Origin;

                    // The two scalar products of the unit axes with the offset give the point's
                    // coordinates along each local axis.
                    transformedPoints[j] = new Vector2D(localCoordSys.XAxis * p, localCoordSys.YAxis * p);
                }

                var bbox = new BoundingBox2D(transformedPoints);
                var area = bbox.Area;

                // The tie test comes before the smaller-than test, so an equal area adds a
                // candidate instead of replacing the list. On the first valid edge minArea is
                // still double.MaxValue, so the else branch seeds the list.
                if (MathFunctions.ApproxEquals(area, minArea, 1e-6))
                {
                    minRectangles.Add(CreateRectangle(bbox, localCoordSys));
                }
                else if (area < minArea)
                {
                    minRectangles.Clear();

                    minRectangles.Add(CreateRectangle(bbox, localCoordSys));

                    minArea = area;
                }
            }

            if (minRectangles.Count == 1)
            {
                return minRectangles.First();
            }

            // Ties are broken by the rectangle origin: the smallest X wins, and X values within
            // 0.001 count as equal, in which case the smaller Y wins.
            var globalCoordSys = new CoordSys2D();
            var leftBottomGlobalCorner = minRectangles.First();
            var globalLeftBottomCornerPos =
                globalCoordSys.GetGlobalCoords(leftBottomGlobalCorner.LocalCoordSys3D.Origin.ToVector2DXY());

            for (var i = 1; i < minRectangles.Count; i++)
            {
                var curr = minRectangles[i];

                var globalCurrPos =
                    globalCoordSys.GetGlobalCoords(curr.LocalCoordSys3D.Origin.ToVector2DXY());

                if (MathFunctions.ApproxEquals(globalCurrPos.X, globalLeftBottomCornerPos.X, 0.001))
                {
                    if (!MathFunctions.ApproxEquals(globalCurrPos.Y, globalLeftBottomCornerPos.Y, 0.001) &&
                        globalCurrPos.Y < globalLeftBottomCornerPos.Y)
                    {
                        globalLeftBottomCornerPos = globalCurrPos;
                        leftBottomGlobalCorner = curr;
                    }
                }
                else if (globalCurrPos.X < globalLeftBottomCornerPos.X)
                {
                    globalLeftBottomCornerPos = globalCurrPos;
                    leftBottomGlobalCorner = curr;
                }
            }

            return leftBottomGlobalCorner;
        }

        /// <summary>
        /// A monotone-chain hull over the points sorted by X and then Y. It builds the lower chain
        /// from the bottom-left point to the bottom-right point, then the upper chain from the
        /// top-right point back to the top-left point, and drops collinear points. A unit square
        /// gives (0,0),(1,0),(1,1),(0,1), which is counterclockwise.
        /// </summary>
        public List<Vector2D> CalcConvexHull()
        {
            var points = _polygon.OuterPoints.ToList();
            var numOfPoints = points.Count;

            var resPoints = new List<Vector2D>();

            points.Sort(
                (left, right) =>
                {
                    var result = left.X.CompareTo(right.X);
                    if (result == 0)
                    {
                        result = left.Y.CompareTo(right.Y);
                    }

                    return result;
                });

            // This is the cross product of (end-start) and (curr-start). It is true when curr is
            // collinear with start and end within tolerance.
            bool IsCollinear(Vector2D start, Vector2D end, Vector2D curr)
            {
                return MathFunctions.ApproxZero((end.X - start.X) * (curr.Y - start.Y) - (curr.X - start.X) * (end.Y - start.Y));
            }

            // Because of the collinearity check, near-collinear triples count as "not left". The
            // pop loops therefore remove middle points that lie on a hull edge.
            bool TurnsLeft(Vector2D start, Vector2D end, Vector2D curr) => !IsCollinear(start, end, curr) && (end.X - start.X) * (curr.Y - start.Y) - (curr.X - start.X) * (end.Y - start.Y) > 0;

            var firstIndex = 0;

            var x = points.First().X;

            var otherIndex = 1;

            for (; otherIndex < numOfPoints; otherIndex++)
            {
                if (points[otherIndex].X != x)
                {
                    break;
                }
            }

            // lastMinIndex is the topmost point in the leftmost column. If that column holds every
            // point, the hull is one point, or a vertical segment from the lowest to the highest
            // point; a single input point returns just itself.
            var lastMinIndex = otherIndex - 1;
            if (lastMinIndex == numOfPoints - 1)
            {
                resPoints.Add(points.First());

                if (!MathFunctions.ApproxEquals(points[numOfPoints - 1].Y, points.First().Y))
                {
                    resPoints.Add(points.Last());
                }

                return resPoints;
            }

            var lastMaxIndex = 0;
            var secondIndex = numOfPoints - 1;

            var maxX = points.Last().X;
            var oldIdx = numOfPoints - 2;

            for (; oldIdx >= 0; oldIdx--)
            {
                if (points[oldIdx].X != maxX)
                {
                    break;
                }
            }

            // lastMaxIndex is the bottommost point of the rightmost column. secondIndex is the
            // topmost point of that column.
            lastMaxIndex = oldIdx + 1;

            var start = points[firstIndex];
            var end = points[lastMaxIndex];

            resPoints.Add(points[firstIndex]);

            var convexHullIdx = -1;

            for (var i = lastMinIndex + 1; i <= lastMaxIndex; i++)
            {
                var curr = points[i];

                // Points on the bottom-left to bottom-right line are skipped, except the final
                // endpoint, which must stay in the chain.
                if (IsCollinear(start, end, curr) && i < lastMaxIndex)
                {
                    continue;
                }

                // Pops the last hull point while the turn from its predecessor to curr is not
                // counter-clockwise. The chain keeps at least two points.
                while ((convexHullIdx = resPoints.Count) >= 2 && !TurnsLeft(resPoints[convexHullIdx - 2], resPoints[convexHullIdx - 1], curr))
                {
                    resPoints.RemoveAt(convexHullIdx - 1);
                }

                resPoints.Add(curr);
            }

            var secondStart = points[secondIndex];
            var secondEnd = points[lastMinIndex];

            // The top-right point starts the upper chain unless it is the same point as the
            // bottom-right point, which is already in the list.
            if (secondIndex != lastMaxIndex)
            {
                resPoints.Add(points[secondIndex]);
            }

            var oldCount = resPoints.Count;

            for (var i = lastMaxIndex - 1; i >= lastMinIndex; i--)
            {
                var curr = points[i];

                if (IsCollinear(secondStart, secondEnd, curr) && i > lastMinIndex)
                {
                    continue;
                }

                // Requiring more than oldCount points keeps the lower chain and the upper chain's
                // first point from being popped.
                while ((convexHullIdx = resPoints.Count) > oldCount && !TurnsLeft(resPoints[convexHullIdx - 2], resPoints[convexHullIdx - 1], curr))
                {
                    resPoints.RemoveAt(convexHullIdx - 1);
                }

                resPoints.Add(curr);
            }

            // With a single leftmost point the upper chain ends on points[0] again, so that
            // duplicate is removed. With a leftmost column, the chain ends at its top point
            // instead.
            if (lastMinIndex == firstIndex)
            {
                resPoints.RemoveAt(resPoints.Count - 1);
            }

            return resPoints;
        }

        /// <summary>
        /// Computes the cross product of (p_i − p_j) and (p_k − p_j) at each vertex j and records
        /// which signs occur. The polygon is reported as not convex as soon as both signs have been
        /// seen. Zero products from collinear vertices are ignored, comparisons are exact, and an
        /// empty ring returns true.
        /// </summary>
        public bool IsConvex()
        {
            var points = _polygon.OuterPoints.ToArray();
            var numPoints = points.Length;
            bool isCounterClockwise = false;
            bool isClockwise = false;

            for (int i = 0; i < numPoints; i++)
            {
                int j = (i + 1) % numPoints;
                int k = (j + 1) % numPoints;
                double x1 = points[i].X - points[j].X;
                double y1 = points[i].Y - points[j].Y;
                double x2 = points[k].X - points[j].X;
                double y2 = points[k].Y - points[j].Y;
                double crossProduct = x1 * y2 - y1 * x2;

                if (crossProduct < 0.0)
                {
                    isCounterClockwise = true;
                }
                else if (crossProduct > 0.0)
                {
                    isClockwise = true;
                }

                if (isCounterClockwise && isClockwise)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds copies of the outer ring and each inner ring in the rectangle's local frame. It
        /// also returns the transformer so the caller can map local results back with LocalToWorld.
        /// </summary>
        private (IPolygon<Vector2D>, UniversalTransformer) CreateTransformedPolygon(MinAreaEnclosingRectangle2D rect)
        {
            var localCoordSys = rect.LocalCoordSys3D;
            var transformer = new UniversalTransformer(localCoordSys);

            var transformedPolyOuterPoints = _polygon.OuterPoints.ToList();

            transformer.WorldToLocal(transformedPolyOuterPoints);

            var innerPointList = new List<List<Vector2D>>();
            var innerPointsEnumerator = _polygon.InnerPoints.GetEnumerator();

            while (innerPointsEnumerator.MoveNext())
            {
                var innerPoints = innerPointsEnumerator.Current.ToList();

                transformer.WorldToLocal(innerPoints);

                innerPointList.Add(innerPoints);
            }

            var res = new Polygon<Vector2D>(transformedPolyOuterPoints, innerPointList);

            return (res, transformer);
        }

        /// <summary>
        /// Keeps the queue sorted ascending by the comparer, so index 0 holds the cell that
        /// GetVisualCenter takes next. A cell comparing less than or equal to the front is inserted
        /// first, and one comparing greater than or equal to the back is appended.
        /// </summary>
        private void InsertInListWithPriority(Cell2D insertCell, List<Cell2D> queue, MaxDistanceCellCenterToPolygonComparer comparer)
        {
            if (queue.Count == 0 || comparer.Compare(insertCell, queue[0]) <= 0)
            {
                queue.Insert(0, insertCell);
            }
            else if (comparer.Compare(insertCell, queue[queue.Count - 1]) >= 0)
            {
                queue.Insert(queue.Count, insertCell);
            }
            else
            {
                var left = 0;
                var right = queue.Count - 1;

                // The loop keeps insertCell > queue[left] and ≤ queue[right] until the two indices
                // are adjacent. Example: for keys [1,3,5,7] and insert 4, middle 1 sets left=1,
                // middle 2 sets right=2, and the cell is inserted at 2.
                while (left < right - 1)
                {
                    var middle = (left + right) / 2;

                    var comparingResult = comparer.Compare(insertCell, queue[middle]);
                    if (comparingResult > 0)
                    {
                        left = middle;
                    }
                    else
                    {
                        right = middle;
                    }
                }

                queue.Insert(left + 1, insertCell);
            }
        }

        public Vector2D GetVisualCenter()
        {
            MinAreaEnclosingRectangle2D rect;

            // For a rectangle without holes, the answer is the bounding-box center in the
            // rectangle's own frame.
            if (!_polygon.InnerPoints.Any() && IsRectangular())
            {
                rect = GetMinAreaEnclosingRectangle(_polygon);

                var (transformedPoly, transformer) = CreateTransformedPolygon(rect);

                return transformer.LocalToWorld(transformedPoly.OuterPoints.GetBoundingBox().Center);
            }

            if (_polygon.IsConvex())
            {
                rect = GetMinAreaEnclosingRectangle(_polygon);
            }
            else
            {
                var convexPoly = new Polygon<Vector2D>(_polygon.CalcConvexHull());

                rect = GetMinAreaEnclosingRectangle(convexPoly);
            }

            var (p, localCoodSys) = CreateTransformedPolygon(rect);

            // In the local frame the bounding box is aligned with the enclosing rectangle.
            var bbox = p.OuterPoints.GetBoundingBox();

            var minDim = System.Math.Min(bbox.Size.X, bbox.Size.Y);

            // If either side of the box is below 0.01, the box center is returned without
            // searching.
            if (minDim < 0.01)
            {
                return localCoodSys.LocalToWorld(bbox.Center);
            }

            // The initial cells are squares with side minDim. A 10×4 box gives minDim 4 and three
            // cells along X with half-size 2; the last cell reaches past the box.
            var halfCellSize = minDim / 2.0;

            var cellQueue = new List<Cell2D>();
            var comparer = new MaxDistanceCellCenterToPolygonComparer();

            for (var x = bbox.MinPoint.X; x < bbox.MaxPoint.X; x += minDim)
            {
                for (var y = bbox.MinPoint.Y; y < bbox.MaxPoint.Y; y += minDim)
                {
                    var cell = new Cell2D(new Vector2D(x + halfCellSize, y + halfCellSize), halfCellSize, p);

                    InsertInListWithPriority(cell, cellQueue, comparer);
                }
            }

            // Computes the polygon centroid. Each f weights both the coordinate sums and the area,
            // so its sign convention cancels. The sum of f is twice the signed area, so
            // multiplying by 3 gives the 6A divisor of the centroid formula.
            var np = p.OuterPoints.ToArray();
            var area = 0.0;
            var resPoint = Vector2D.Zero;
            int j = 0, len = np.Length, k = len - 1;
            for (; j < len; k = j++)
            {
                var p0 = np[j];
                var p1 = np[k];
                var f = Vector2D.CrossProduct(p0, p1);
                resPoint.X += (p0.X + p1.X) * f;
                resPoint.Y += (p0.Y + p1.Y) * f;
                area += f * 3;
            }

            if (area != 0.0)
            {
                resPoint /= area;
            }
            else
            {
                resPoint = np[0];
            }

            // Zero-size cells are only candidate points. The better of the centroid and the box
            // center seeds the best cell, so the search starts with a good lower bound.
            var maxPointCell = new Cell2D(resPoint, 0, p);
            var boundingBoxCenterCell = new Cell2D(bbox.MinPoint + (bbox.Size / 2.0), 0, p);

            if (boundingBoxCenterCell.DistanceCellCenterToPolygon > maxPointCell.DistanceCellCenterToPolygon)
            {
                maxPointCell = boundingBoxCenterCell;
            }

            // maxPointCells[0] is always the current best cell. Every Clear is followed by adding
            // maxPointCell first, and the tie branch only appends.
            var maxPointCells = new List<Cell2D>() { maxPointCell };

            while (cellQueue.Count > 0)
            {
                var cell = cellQueue.First();
                cellQueue.Remove(cell);

                if (cell.DistanceCellCenterToPolygon > maxPointCell.DistanceCellCenterToPolygon)
                {
                    maxPointCell = cell;
                    maxPointCells.Clear();
                    maxPointCells.Add(maxPointCell);
                }
                else if ((maxPointCell.DistanceCellCenterToPolygon - cell.DistanceCellCenterToPolygon) < 2.220446049250313e-16)
                {
                    maxPointCells.Add(cell);
                }

                // A cell is dropped when even its largest possible distance cannot beat the best
                // by more than 0.01. This precision is what makes the loop terminate.
                if (cell.MaxDistanceCellCenterToPolygon - maxPointCell.DistanceCellCenterToPolygon <= 0.01)
                {
                    continue;
                }

                // Each surviving cell is split into four quadrants with half the half-size.
                halfCellSize = cell.HalfCellSize / 2.0;

                var innerCell1 = new Cell2D(
                    new Vector2D(cell.Center.X - halfCellSize, cell.Center.Y - halfCellSize),
                    halfCellSize,
                    p);
                var innerCell2 = new Cell2D(
                    new Vector2D(cell.Center.X + halfCellSize, cell.Center.Y - halfCellSize),
                    halfCellSize,
                    p);
                var innerCell3 = new Cell2D(
                    new Vector2D(cell.Center.X - halfCellSize, cell.Center.Y + halfCellSize),
                    halfCellSize,
                    p);
                var innerCell4 = new Cell2D(
                    new Vector2D(cell.Center.X + halfCellSize, cell.Center.Y + halfCellSize),
                    halfCellSize,
                    p);

                InsertInListWithPriority(innerCell1, cellQueue, comparer);
                InsertInListWithPriority(innerCell2, cellQueue, comparer);
                InsertInListWithPriority(innerCell3, cellQueue, comparer);
                InsertInListWithPriority(innerCell4, cellQueue, comparer);
            }

            // With more than two tied cells, if the best cell and the second share an X value, the
            // leading run of cells with that X is sorted. The middle one is then chosen; for
            // example, a run of 5 picks index 2. Otherwise the same is done for a shared Y value.
            if (maxPointCells.Count > 2)
            {
                if (MathFunctions.ApproxEquals(maxPointCells[1].Center.X, maxPointCell.Center.X))
                {
                    var i = 2;

                    for (; i < maxPointCells.Count; i++)
                    {
                        if (!MathFunctions.ApproxEquals(maxPointCell.Center.X, maxPointCells[i].Center.X))
                        {
                            break;
                        }
                    }

                    var comparerXY = new CellXYComparer();

                    maxPointCells.Sort(0, i, comparerXY);

                    var centerIndex = i / 2;

                    maxPointCell = maxPointCells[centerIndex];
                }
                else if (MathFunctions.ApproxEquals(maxPointCells[1].Center.Y, maxPointCell.Center.Y))
                {
                    var i = 2;

                    for (; i < maxPointCells.Count; i++)
                    {
                        if (!MathFunctions.ApproxEquals(maxPointCell.Center.Y, maxPointCells[i].Center.Y))
                        {
                            break;
                        }
                    }

                    var comparerYX = new CellYXComparer();

                    maxPointCells.Sort(0, i, comparerYX);

                    var centerIndex = i / 2;

                    maxPointCell = maxPointCells[centerIndex];
                }
            }

            return localCoodSys.LocalToWorld(maxPointCell.Center);
        }
    }
}
