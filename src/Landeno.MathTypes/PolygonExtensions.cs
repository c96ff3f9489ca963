using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Extensions for enumerables of <see cref="Vector3D"/> and <see cref="Vector2D"/>
    /// </summary>
    public static class PolygonExtensions
    {
        /// <summary>
        /// Transforms the given point list by the given transformation matrix
        /// </summary>
        /// <param name="points">point enumerable</param>
        /// <param name="matrix">transformation matrix</param>
        /// <returns><see cref="IEnumerable{Vector3D}"/> with transformed points</returns>
        public static IEnumerable<Vector3D> Transform(this IEnumerable<Vector3D> points, Matrix44 matrix)
        {
            return points.Select(point => matrix * point);
        }

        /// <summary>
        /// Scale the points by the scale vector.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static IEnumerable<Vector2D> Scale(this IEnumerable<Vector2D> input, Vector2D scale)
        {
            return input.Select(pnt => Vector2D.Scale(pnt, scale));
        }
        /// <summary>
        /// Scale the points by the scale vector.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static IEnumerable<Vector3D> Scale(this IEnumerable<Vector3D> input, Vector3D scale)
        {
            return input.Select(pnt => Vector3D.Scale(pnt, scale));
        }

        /// <summary>
        /// Translate the points by the offset vector.
        /// Ensure same dimesnions before you call this method!
        /// </summary>
        /// <param name="input"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static IEnumerable<Vector2D> Move(this IEnumerable<Vector2D> input, Vector2D offset)
        {
            return input.Select(pnt => pnt + offset);
        }
        /// <summary>
        /// Translate the points by the offset vector.
        /// Ensure same dimesnions before you call this method!
        /// </summary>
        /// <param name="input"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static IEnumerable<Vector3D> Move(this IEnumerable<Vector3D> input, Vector3D offset)
        {
            return input.Select(pnt => pnt + offset);
        }

        /// <summary>
        /// Determines if the given point is inside this polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="point"></param>
        /// <param name="onContourIsInside"></param>
        /// <returns></returns>
        public static bool IsPointInside(this IPolygon<Vector2D> polygon, Vector2D point, bool onContourIsInside = false)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var outer = new LinePath2D(polygon.OuterPoints, true);
            // A point passes the outer test when it is strictly inside, or on the outer contour if
            // onContourIsInside is set. It is then rejected if it is inside any hole, or on a hole
            // contour when onContourIsInside is set.
            if (!(onContourIsInside && outer.IsPointOnPath(point) || outer.IsPointInside(point)))
                return false;

            // With onContourIsInside false, a point on a hole's contour is still kept, unless
            // LinePath2D.IsPointInside counts contour points as inside.
            return !polygon.InnerPoints.Any(loop =>
            {
                var inner = new LinePath2D(loop, true);
                return onContourIsInside && inner.IsPointOnPath(point) || inner.IsPointInside(point);
            });
        }

        /// <summary>
        /// Determine the area of a polygon.
        /// </summary>
        /// <param name="polygon">polygon</param>
        /// <param name="useInnerPoints">if true, inner povygons are subtracted</param>
        /// <returns>the area(> 0)</returns>
        public static double GetArea(this IPolygon<Vector2D> polygon, bool useInnerPoints)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), polygon != null, "Das Polygon darf nicht NULL sein");

            if (useInnerPoints)
            {
                // With holes, the hole areas are subtracted from the outer area and the positivity
                // assert is skipped. A result of 0 or below, when holes cover the outline, is
                // returned as is.
                return polygon.InnerPoints.Aggregate(polygon.OuterPoints.GetArea(), (diff, innerPoints) => diff - innerPoints.GetArea());
            }

            var polyArea = polygon.OuterPoints.GetArea();

            // The positivity check only runs on the outer-only path. A degenerate outline trips
            // the assert here.
            MathTypesModule.Assert(polyArea, polyArea > 0, "Die berechnete Fläche muss größer 0 sein");

            return polyArea;
        }

        /// <summary>
        /// transform the polygon from local coords to world coords.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new 2d polygon</returns>
        public static IPolygon<Vector2D> LocalToWorld(this IPolygon<Vector2D> polygon, UniversalTransformer transformer)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), polygon != null, "Das Polygon darf nicht NULL sein");

            // Outer and inner loops are passed as factories, so the transformation runs when Wrap
            // evaluates them, not here.
            var ret = Polygon<Vector2D>.Wrap<Polygon<Vector2D>>(
                () => LocalToWorld(polygon.OuterPoints, transformer),
                () => polygon.InnerPoints.Select(loop => LocalToWorld(loop, transformer)));

            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), ret != null, "Das transformierte Polygon darf nicht NULL sein");

            return ret;
        }

        /// <summary>
        /// transform the polygon from local coords to world coords.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new 3d polygon</returns>
        public static IPolygon<Vector3D> LocalToWorld(this IPolygon<Vector3D> polygon, UniversalTransformer transformer)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var ret = Polygon<Vector3D>.Wrap<Polygon<Vector3D>>(
                () => LocalToWorld(polygon.OuterPoints, transformer),
                () => polygon.InnerPoints.Select(loop => LocalToWorld(loop, transformer)));

            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), ret != null, "Das transformierte Polygon darf nicht NULL sein");

            return ret;
        }

        /// <summary>
        /// transform the polygon from world to local coords.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new 2d polygon</returns>
        public static IPolygon<Vector2D> WorldToLocal(this IPolygon<Vector2D> polygon, UniversalTransformer transformer)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var ret = Polygon<Vector2D>.Wrap<Polygon<Vector2D>>(
                () => WorldToLocal(polygon.OuterPoints, transformer),
                () => polygon.InnerPoints.Select(loop => WorldToLocal(loop, transformer)));

            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), ret != null, "Das transformierte Polygon darf nicht NULL sein");

            return ret;
        }

        /// <summary>
        /// transform the polygon from world to local coords.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new 3d polygon</returns>
        public static IPolygon<Vector3D> WorldToLocal(this IPolygon<Vector3D> polygon, UniversalTransformer transformer)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var ret = Polygon<Vector3D>.Wrap<Polygon<Vector3D>>(
                () => WorldToLocal(polygon.OuterPoints, transformer),
                () => polygon.InnerPoints.Select(loop => WorldToLocal(loop, transformer)));

            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), ret != null, "Das transformierte Polygon darf nicht NULL sein");

            return ret;
        }

        /// <summary>
        /// Converts 2d into 3d polygon, where points get new z coordinate 0.
        /// </summary>
        /// <param name="polygon">the 2d polygon</param>
        /// <param name="zCoord">z coordinate for new points</param>
        /// <returns>new 3d polygon</returns>
        public static IPolygon<Vector3D> ToVector3D(this IPolygon<Vector2D> polygon, double zCoord = 0)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var ret = Polygon<Vector3D>.Wrap<Polygon<Vector3D>>(
                () => polygon.OuterPoints.ToVector3D(zCoord),
                () => polygon.InnerPoints.Select(loop => loop.ToVector3D(zCoord)));

            MathTypesModule.Assert(typeof(IPolygon<Vector2D>), ret != null, "Das konvertierte Polygon darf nicht NULL sein");

            return ret;
        }

        /// <summary>
        /// Converts 3d into 2d polygon, where z coordinate of the points is removed.
        /// </summary>
        /// <param name="polygon">the 3d polygon</param>
        /// <returns>new 2d polygon</returns>
        public static IPolygon<Vector2D> ToVector2D(this IPolygon<Vector3D> polygon)
        {
            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), polygon != null, "Das Polygon darf nicht NULL sein");

            var ret = Polygon<Vector2D>.Wrap<Polygon<Vector2D>>(
                () => polygon.OuterPoints.ToVector2D(),
                () => polygon.InnerPoints.Select(loop => loop.ToVector2D()));

            MathTypesModule.Assert(typeof(IPolygon<Vector3D>), ret != null, "Das konvertierte Polygon darf nicht NULL sein");

            return ret;
        }


        /// <summary>
        /// transform all points from world to local coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector2D> WorldToLocal(this IEnumerable<Vector2D> input, UniversalTransformer transformer)
        {
            return input.Select(transformer.WorldToLocal);
        }

        /// <summary>
        /// transform all points from local to world coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector2D> LocalToWorld(this IEnumerable<Vector2D> input, UniversalTransformer transformer)
        {
            return input.Select(transformer.LocalToWorld);
        }

        /// <summary>
        /// transform all points from world to local coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector3D> WorldToLocal(this IEnumerable<Vector3D> input, UniversalTransformer transformer)
        {
            return input.Select(transformer.WorldToLocal);
        }

        /// <summary>
        /// transform all points from local to world coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="transformer">transformation provider</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector3D> LocalToWorld(this IEnumerable<Vector3D> input, UniversalTransformer transformer)
        {
            return input.Select(transformer.LocalToWorld);
        }

        /// <summary>
        /// transform all points from world to local coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="localCoordSys">coord sys</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector3D> WorldToLocal(this IEnumerable<Vector3D> input, CoordSys3D localCoordSys)
        {
            return input.Select(localCoordSys.GetLocalCoords);
        }

        /// <summary>
        /// transform all points from local to world coords.
        /// </summary>
        /// <param name="input">the input</param>
        /// <param name="localCoordSys">coord sys</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector3D> LocalToWorld(this IEnumerable<Vector3D> input, CoordSys3D localCoordSys)
        {
            return input.Select(localCoordSys.GetGlobalCoords);
        }

        /// <summary>
        /// transform all input points to the lcoal sys of the bounding box min point.
        /// </summary>
        /// <param name="input">the input</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector2D> TransformToBBoxMinPoint(this IEnumerable<Vector2D> input)
        {
            // input is enumerated twice, once for the bounding box and again for the
            // transformation, so a lazy source must yield the same points both times.
            var localCoordSys = input.CreateBBoxMinPointCoordSys();

            var transformer = new UniversalTransformer(localCoordSys);

            return input.WorldToLocal(transformer);
        }

        /// <summary>
        /// transform all input points to the lcoal sys of the bounding box min point.
        /// </summary>
        /// <param name="input">the input</param>
        /// <returns>new transformed points</returns>
        public static IEnumerable<Vector3D> TransformToBBoxMinPoint(this IEnumerable<Vector3D> input)
        {
            var localCoordSys = input.CreateBBoxMinPointCoordSys();

            var transformer = new UniversalTransformer(localCoordSys);

            return input.WorldToLocal(transformer);
        }


        /// <summary>
        /// creates a coordinate system for the bounding box min point
        /// </summary>
        /// <param name="input">points</param>
        /// <returns>new coord ssystem in bbox min point</returns>
        public static CoordSys3D CreateBBoxMinPointCoordSys(this IEnumerable<Vector2D> input)
        {
            var bbox = new BoundingBox2D(input);
            var localCoordSys = CoordSys3D.Default;

            // CoordSys3D.Default is assigned to a local and then its origin is changed. Whether
            // that touches a shared default instance depends on whether CoordSys3D is a class or a
            // struct.
            localCoordSys.Origin = new Vector3D(bbox.MinPoint);

            return localCoordSys;
        }

        /// <summary>
        /// creates a coordinate system for the bounding box min point
        /// </summary>
        /// <param name="input">points</param>
        /// <returns>new coord ssystem in bbox min point</returns>
        public static CoordSys3D CreateBBoxMinPointCoordSys(this IEnumerable<Vector3D> input)
        {
            var bbox = new BoundingBox3D(input);
            var localCoordSys = CoordSys3D.Default;

            localCoordSys.Origin = bbox.MinPoint;

            return localCoordSys;
        }

        /// <summary>
        /// Returns true if all the points in the polygon are XY coordinates without the third dimension.
        /// </summary>
        /// <param name="points">the input points</param>
        /// <returns>true if all points are 2d</returns>
        public static bool Is2DXY(this IEnumerable<Vector3D> points)
        {
            return points.All(pnt => pnt.Z.ApproxZero());
        }

        /// <summary>
        /// Converts all 2d points to 3d points setting the z value to the given parameter
        /// </summary>
        /// <param name="points">2d points</param>
        /// <param name="zCoord">Z coordinate to assign (default is 0)</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector3D> ToVector3D(this IEnumerable<Vector2D> points, double zCoord = 0)
        {
            return points.Select(pnt => new Vector3D(pnt, zCoord));
        }

        /// <summary>
        /// Converts all 2d points in XY to 3d points setting the actual Y value to the given parameter
        /// </summary>
        /// <param name="points">2d points</param>
        /// <param name="yCoord">Y coordinate to assign (default is 0)</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector3D> ToVector3DXZ(this IEnumerable<Vector2D> points, double yCoord = 0)
        {
            return points.Select(pnt => new Vector3D(pnt.X, yCoord, pnt.Y));
        }

        /// <summary>
        /// Converts all 3d points to 2d points by throwing the z value away
        /// </summary>
        /// <param name="points">3d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector2D> ToVector2D(this IEnumerable<Vector3D> points)
        {
            return points.Select(pnt => new Vector2D(pnt));
        }

        /// <summary>
        /// Converts all 3d points in XY to 2d points by throwing the z value away
        /// </summary>
        /// <param name="points">3d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector2D> ToVector2DXZ(this IEnumerable<Vector3D> points)
        {
            return points.Select(pnt => new Vector2D(pnt.X, pnt.Z));
        }

        /// <summary>
        /// Converts all 3d points in YZ to 2d points by throwing the x value away
        /// </summary>
        /// <param name="points">3d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector2D> ToVector2DYZ(this IEnumerable<Vector3D> points)
        {
            return points.Select(pnt => new Vector2D(pnt.Y, pnt.Z));
        }


        /// <summary>
        /// Converts all 2d points to 3d points setting the z value to the given parameter
        /// </summary>
        /// <param name="points">2d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector2D>> ToVector2D(this IEnumerable<IEnumerable<Vector3D>> points)
        {
            return points.Select(loop => loop.ToVector2D());
        }

        /// <summary>
        /// Converts all 2d points in XY to 3d points setting the actual Y value to the given parameter
        /// </summary>
        /// <param name="points">2d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector2D>> ToVector2DXZ(this IEnumerable<IEnumerable<Vector3D>> points)
        {
            return points.Select(loop => loop.ToVector2DXZ());
        }

        /// <summary>
        /// Converts all 3d points in YZ to 2d points by throwing the x value away
        /// </summary>
        /// <param name="points">3d points</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector2D>> ToVector2DYZ(this IEnumerable<IEnumerable<Vector3D>> points)
        {
            return points.Select(loop => loop.ToVector2DYZ());
        }


        /// <summary>
        /// Replace Xcoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector3D> SetXCoord(this IEnumerable<Vector3D> points, double coord)
        {
            return points.Select(pnt => new Vector3D(coord, pnt.Y, pnt.Z));
        }

        /// <summary>
        /// Replace Ycoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector3D> SetYCoord(this IEnumerable<Vector3D> points, double coord)
        {
            return points.Select(pnt => new Vector3D(pnt.X, coord, pnt.Z));
        }

        /// <summary>
        /// Replace Zcoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<Vector3D> SetZCoord(this IEnumerable<Vector3D> points, double coord)
        {
            return points.Select(pnt => new Vector3D(pnt.X, pnt.Y, coord));
        }


        /// <summary>
        /// Replace Xcoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector3D>> SetXCoord(this IEnumerable<IEnumerable<Vector3D>> points, double coord)
        {
            return points.Select(loop => loop.SetXCoord(coord));
        }

        /// <summary>
        /// Replace Ycoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector3D>> SetYCoord(this IEnumerable<IEnumerable<Vector3D>> points, double coord)
        {
            return points.Select(loop => loop.SetYCoord(coord));
        }

        /// <summary>
        /// Replace Zcoordinate by coord.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="coord">new coord</param>
        /// <returns>converted points</returns>
        public static IEnumerable<IEnumerable<Vector3D>> SetZCoord(this IEnumerable<IEnumerable<Vector3D>> points, double coord)
        {
            return points.Select(loop => loop.SetZCoord(coord));
        }

        /// <summary>
        /// Calculates the normal via sum of crossing values
        /// </summary>
        /// <param name="points">the points</param>
        /// <returns>the normal, 0,0,0 if not planar</returns>
        public static Vector3D GetNormal(this IEnumerable<Vector3D> points)
        {
            // Newell-style sum over consecutive pairs plus the closing pair (last, first). The
            // result is an unnormalized normal whose length is twice the area. For the unit square
            // (0,0,0),(1,0,0),(1,1,0),(0,1,0) it gives (0,0,2).
            Vector3D normalVec = default;
            var enumerator = points.GetEnumerator();
            // The first MoveNext result is ignored. An empty sequence yields Current = default, so
            // the result is the zero vector. A single point crosses with itself and also gives
            // zero.
            enumerator.MoveNext();

            var first = enumerator.Current;
            var last = first;

            while (enumerator.MoveNext())
            {
                var cur = enumerator.Current;

                normalVec += Vector3D.CrossProduct(last, cur);

                last = cur;
            }

            normalVec += Vector3D.CrossProduct(last, first);

            return normalVec;
        }
        /// <summary>
        /// Calculates the normal via sum of crossing values
        /// </summary>
        /// <param name="points">the points</param>
        /// <returns>the normal, 0,0,0 if not planar</returns>
        public static double GetNormal(this IEnumerable<Vector2D> points)
        {
            // The 2D form returns the signed doubled area (shoelace formula). Counter-clockwise
            // loops are positive: unit square CCW → 2, CW → −2. GetArea halves the absolute value.
            double normalVec = 0;
            var enumerator = points.GetEnumerator();
            enumerator.MoveNext();

            var first = enumerator.Current;
            var last = first;

            while (enumerator.MoveNext())
            {
                var cur = enumerator.Current;

                normalVec += Vector2D.CrossProduct(last, cur);

                last = cur;
            }

            normalVec += Vector2D.CrossProduct(last, first);

            return normalVec;
        }

        /// <summary>
        /// Returns true if loop has wound in the expected direction
        /// </summary>
        /// <param name="points">the points</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>true if direction matches</returns>
        public static bool IsClockwise(this IEnumerable<Vector2D> points, bool clockwise)
        {
            // A negative signed area means clockwise. A zero-area loop counts as
            // counter-clockwise, so IsClockwise(true) returns false for it.
            return (GetNormal(points) < 0) == clockwise;
        }

        /// <summary>
        /// Ensures that the point sequence loop is wound in the defined direction.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<Vector2D> EnsureClockwise(this IEnumerable<Vector2D> points, bool clockwise)
        {
            if ((GetNormal(points) < 0) != clockwise)
            {
                // Reverse() is deferred and buffers the whole sequence on first enumeration. Each
                // call to GetNormal and then Reverse enumerates points again, so a lazy source is
                // read twice.
                return points.Reverse();
            }
            return points;
        }

        /// <summary>
        /// Ensures that the point sequence loop is wound in the defined direction.
        /// </summary>
        /// <param name="loops">loop points</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<IEnumerable<Vector2D>> EnsureClockwise(this IEnumerable<IEnumerable<Vector2D>> loops, bool clockwise)
        {
            return loops.Select(p => EnsureClockwise(p, clockwise));
        }

        /// <summary>
        /// Returns true if loop has wound in the expected direction
        /// </summary>
        /// <param name="points">the points</param>
        /// <param name="referenceNormal">normal vector of expected surface</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>true if direction matches</returns>
        public static bool IsClockwise(this IEnumerable<Vector3D> points, Vector3D referenceNormal, bool clockwise)
        {
            // Clockwise is decided by the angle between the loop normal and the reference normal.
            // An angle above 90° means opposite orientation. The case of a zero-length normal
            // depends on Vector3D.Angle.
            return (Vector3D.Angle(GetNormal(points), referenceNormal) > Math.PI / 2) == clockwise;
        }

        /// <summary>
        /// Ensures that the point sequence loop is wound in the defined direction.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="referenceNormal">normal vector of expected surface</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<Vector3D> EnsureClockwise(this IEnumerable<Vector3D> points, Vector3D referenceNormal, bool clockwise)
        {
            if ((Vector3D.Angle(GetNormal(points), referenceNormal) > Math.PI / 2) != clockwise)
            {
                return points.Reverse();
            }

            return points;
        }

        /// <summary>
        /// Ensures that the point sequence loop is wound in the defined direction.
        /// </summary>
        /// <param name="loops">loop points</param>
        /// <param name="referenceNormal">normal vector of expected surface</param>
        /// <param name="clockwise">if true, clockwise direction is expected</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<IEnumerable<Vector3D>> EnsureClockwise(this IEnumerable<IEnumerable<Vector3D>> loops, Vector3D referenceNormal, bool clockwise)
        {
            return loops.Select(p => EnsureClockwise(p, referenceNormal, clockwise));
        }

        /// <summary>
        /// Groups the given loops by wind direction. The result is grouped by either if they have wound clock or counter clockwise
        /// </summary>
        /// <param name="loops">the loops</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<IGrouping<bool, IEnumerable<Vector2D>>> GroupByOrientation(this IEnumerable<IEnumerable<Vector2D>> loops)
        {
            return loops.GroupBy(loop => loop.IsClockwise(true));
        }

        /// <summary>
        /// Groups the given loops by wind direction. The result is grouped by either if they have the same wind direction as the reference
        /// </summary>
        /// <param name="loops">the loops</param>
        /// <param name="referenceLoop">the reference loop</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<IGrouping<bool, IEnumerable<Vector2D>>> GroupByOrientation(this IEnumerable<IEnumerable<Vector2D>> loops, IEnumerable<Vector2D> referenceLoop)
        {
            var referenceNormal = referenceLoop.GetNormal();
            // Math.Sign makes zero-area loops (sign 0) match only a zero-area reference. Otherwise
            // loops are split by sign of signed area relative to the reference.
            return loops.GroupBy(loop => Math.Sign(loop.GetNormal()) == Math.Sign(referenceNormal));
        }

        /// <summary>
        /// Groups the given loops by their orientation relative to the reference loop. 
        /// True is returned if the orintation is the same as the reference, false otherwise
        /// </summary>
        /// <param name="loops">the loops</param>
        /// <param name="referenceLoop">the reference loop</param>
        /// <returns>points in expected orientation</returns>
        public static IEnumerable<IGrouping<bool, IEnumerable<Vector3D>>> GroupByOrientation(this IEnumerable<IEnumerable<Vector3D>> loops, IEnumerable<Vector3D> referenceLoop)
        {
            var referenceNormal = referenceLoop.GetNormal();
            return loops.GroupBy(loop => Vector3D.Angle(loop.GetNormal(), referenceNormal) < Math.PI / 2);
        }


        /// <summary>
        /// Returns the area of the polygon defined by the 2D points. 
        /// </summary>
        /// <param name="points">the points</param>
        /// <returns>area</returns>
        public static double GetArea(this IEnumerable<Vector2D> points)
        {
            return Math.Abs(points.GetNormal()) / 2;
        }

        /// <summary>
        /// Returns the area of the polygon defined by the 3D points. 
        /// </summary>
        /// <param name="points">the points</param>
        /// <returns>area</returns>
        public static double GetArea(this IEnumerable<Vector3D> points)
        {
            // The 3D area uses the length of the Newell normal, so the value is independent of
            // orientation and plane direction. It is only meaningful for planar loops.
            return Math.Abs(points.GetNormal().GetLength()) / 2;
        }

        /// <summary>
        /// Returns the boundingbox of the given points.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static BoundingBox2D GetBoundingBox(this IEnumerable<Vector2D> points)
        {
            return new BoundingBox2D(points);
        }

        /// <summary>
        /// Converts the points to a <see cref="LinePath2D"/>.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="closed">the path closed flag</param>
        /// <returns></returns>
        public static LinePath2D ToLinePath(this IEnumerable<Vector2D> points, bool closed)
        {
            return new LinePath2D(points, closed);
        }

        /// <summary>
        /// Returns the 2d boundingbox of the given xz points.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static BoundingBox2D GetBoundingBox2DXZ(this IEnumerable<Vector3D> points)
        {
            return new BoundingBox2D(points.ToVector2DXZ());
        }

        /// <summary>
        /// Returns the 2d boundingbox of the given xz points.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static BoundingBox2D GetBoundingBox2DXY(this IEnumerable<Vector3D> points)
        {
            return new BoundingBox2D(points.ToVector2D());
        }

        /// <summary>
        /// Returns the boundingbox of the given points.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static BoundingBox3D GetBoundingBox(this IEnumerable<Vector3D> points)
        {
            return new BoundingBox3D(points);
        }

        /// <summary>
        /// Returns the boundingbox of the given points.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static BoundingBox3D GetBoundingBox(this IEnumerable<Vector3D> points, Vector3D extrusion)
        {
            var ret = points.GetBoundingBox();

            // The box is grown by the same points shifted by the extrusion, so it covers the whole
            // swept prism. A zero extrusion returns the plain box.
            ret.Extend(points.Move(extrusion).GetBoundingBox());

            return ret;
        }

        /// <summary>
        /// Calculates the corners of the bounding parallelogram. The points are stored ccw starting with the start point of the first line.
        /// The best fitting base lines describe the shape of the bounding box and need be converging.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="firstBaseLine">first base line for bounding box</param>
        /// <param name="secondBaseLine">second base line for bounding box</param>
        /// <returns><see cref="IList{Vector2D}"/> with the four corners of the bounding parallelogram</returns>
        public static IList<Vector2D> GetBoundingParallelogram(this IEnumerable<Vector2D> points, Line2D firstBaseLine, Line2D secondBaseLine)
        {
            // The frame has x along the first base line, so a point's local Y is its signed
            // distance across that line. Min and max Y give the two bounding lines parallel to it.
            var firstDir = (Vector3D)firstBaseLine.Direction.GetNormalized();
            var coordSysRow = new CoordSys3D(Vector3D.Zero, firstDir, Vector3D.ZAxis % firstDir, Vector3D.ZAxis);

            var pntStart = coordSysRow.GetLocalCoords(secondBaseLine.Start);
            var pntEnd = coordSysRow.GetLocalCoords(secondBaseLine.End);

            //no directed lines required here, but faster if we revert the seconds line direction
            var secondDir = pntEnd.Y > pntStart.Y
                ? coordSysRow.GetGlobalCoords(pntEnd) - coordSysRow.GetGlobalCoords(pntStart)
                : coordSysRow.GetGlobalCoords(pntStart) - coordSysRow.GetGlobalCoords(pntEnd);

            secondDir.Normalize();

            var coordSysCol = new CoordSys3D(Vector3D.Zero, secondDir, Vector3D.ZAxis % secondDir, Vector3D.ZAxis);

            // ±1e10 stand in for infinity. Coordinates beyond 1e10 in magnitude would not update
            // the extremes, and an empty points sequence leaves them unchanged, producing far-away
            // corners.
            var minRow = +1e10;
            var maxRow = -1e10;
            var minCol = +1e10;
            var maxCol = -1e10;

            foreach (var pnt in points)
            {
                var curRow = coordSysRow.GetLocalCoords(pnt);
                if (curRow.Y < minRow) minRow = curRow.Y;
                if (curRow.Y > maxRow) maxRow = curRow.Y;

                var curCol = coordSysCol.GetLocalCoords(pnt);
                if (curCol.Y < minCol) minCol = curCol.Y;
                if (curCol.Y > maxCol) maxCol = curCol.Y;
            }

            //create 4 lines
            var firstLine = new Line2D((coordSysRow.GetGlobalCoords(new Vector3D(0, maxRow, 0))).ToVector2DXY(), (coordSysRow.GetGlobalCoords(new Vector3D(1, maxRow, 0))).ToVector2DXY());
            var secondLine = new Line2D((coordSysRow.GetGlobalCoords(new Vector3D(0, minRow, 0))).ToVector2DXY(), (coordSysRow.GetGlobalCoords(new Vector3D(1, minRow, 0))).ToVector2DXY());

            var thirdLine = new Line2D((coordSysCol.GetGlobalCoords(new Vector3D(0, maxCol, 0))).ToVector2DXY(), (coordSysCol.GetGlobalCoords(new Vector3D(1, maxCol, 0))).ToVector2DXY());
            var fourthLine = new Line2D((coordSysCol.GetGlobalCoords(new Vector3D(0, minCol, 0))).ToVector2DXY(), (coordSysCol.GetGlobalCoords(new Vector3D(1, minCol, 0))).ToVector2DXY());

            //intersect lines
            secondLine.StraightLineIntersection(thirdLine, out var firstPnt);
            secondLine.StraightLineIntersection(fourthLine, out var secondPnt);

            firstLine.StraightLineIntersection(fourthLine, out var thirdPnt);
            firstLine.StraightLineIntersection(thirdLine, out var fourthPnt);

            return new List<Vector2D>
            {
                firstPnt,
                secondPnt,
                thirdPnt,
                fourthPnt
            };
        }

        /// <summary>
        /// Returns the local coord system of a calculated bounding parallelogram, where row direction points to the second point from first and origin is the first point.
        /// </summary>
        /// <param name="parallelogram">parallelogram from <see cref="GetBoundingParallelogram"/></param>
        /// <returns><see cref="CoordSys3D"/> of given parallelogram</returns>
        public static CoordSys3D GetParallelogramCoordSys(this IList<Vector2D> parallelogram)
        {
            // The frame's x axis runs from corner 0 to corner 1, the first edge of
            // GetBoundingParallelogram's corner order. Identical corners give a zero direction.
            var firstDir = (Vector3D)(parallelogram[1] - parallelogram[0]).GetNormalized();

            return new CoordSys3D(parallelogram[0], firstDir, Vector3D.ZAxis % firstDir, Vector3D.ZAxis);
        }

        #region Inside Point

        /// <summary>
        /// Computes a point in the inside of the polygon by computing a delauney triangulation 
        /// and testing triangle centerpoints for inside property. (Delauney tesselation is misued here to test inside property.) 
        /// There are no performance improvements yet considering triangle size or polygon complexity.
        /// Currently orientation of polygon is not considered.
        /// </summary>
        /// <param name="points">the points loop</param>
        /// <returns>a point that lies in the inside of the polygon</returns>
        public static Vector2D GetInsidePoint(this IList<Vector2D> points)
        {
            //Building delauney triangulation
            //A delauney triangle is every triangle of the form (ppnt_1,pnt_2,pnt_3) ...(pnt_n-2,pnt_n-1,pnt_n)
            //This means in a polygon with n corners you have n-2 triangles

            int normalSign;
            double normalSum = 0.0;

            var triangles = new List<Vector2D[]>(points.Count);    //list of triangles

            //First: create the triangles needed for computing the polygon normal, which is the sum vector of the normals of all triangles
            //This is needed for creating a polygon containding only real triangles which lies in the xy-plane and have normals in that direction
            //This is used later for computing the inside property of all generated root points
            Vector2D lastRootPoint = points[0];
            {
                var rootpoint = lastRootPoint;
                // Every vertex i forms the ear triangle (i−1, i, i+1), including the wrap at index
                // 0. Despite the region name, this is not a Delaunay triangulation. Fewer than 2
                // points throw on points[1].
                triangles.Add(new[] { points[points.Count - 1], rootpoint, points[1] });


                for (int startPointIndex = 1; startPointIndex < points.Count; ++startPointIndex)
                {
                    Vector2D startPoint = points[startPointIndex];
                    // Shoelace accumulation over all edges. normalSign is the sign of the signed
                    // area, so only ears that turn the same way as the whole loop (convex
                    // vertices) are tried as candidates.
                    normalSum += (lastRootPoint.X * startPoint.Y -
                                  lastRootPoint.Y * startPoint.X);
                    triangles.Add(new[] { lastRootPoint, startPoint, points[(startPointIndex + 1) % points.Count] });
                    lastRootPoint = startPoint;
                }
                normalSum += lastRootPoint.X * rootpoint.Y -
                             lastRootPoint.Y * rootpoint.X;
                normalSign = Math.Sign(normalSum);
            }

            //Now find a point in the xy-plane in the inside of the polygon
            //Check for all created triangles that have a normalvector in the direction of the polygon normal if a polygon can be created through that cross product which lies inside the polygon
            foreach (var triangle in triangles.Where(triangle => Math.Sign(triangle.GetNormal()) == normalSign))
            {
                var tripoint = (triangle[0] + triangle[1] + triangle[2]) / 3.0;
                // The centroid of a convex ear is accepted only if it is strictly inside and not
                // on the contour. Reflex or clipped ears can place their centroid outside.
                if (points.IsPointInside(tripoint) && !points.IsPointOnPath(tripoint))
                {
                    return tripoint;
                }
            }

            //If it worked through the last for-loop, you shouldn't never reach this, but you never know...fallback:
            {
                // When no candidate passes, the first same-sign ear's centroid is returned even
                // though it failed the test, and the assert reports this. If no ear matches
                // normalSign (for example zero area), Find returns null and this throws.
                var firstRealTriangle = triangles.Find(triangle => Math.Sign(triangle.GetNormal()) == normalSign);
                var re = (firstRealTriangle[0] + firstRealTriangle[1] + firstRealTriangle[2]) / 3.0;
                MathTypesModule.Assert(typeof(PolygonExtensions), points.IsPointInside(re) && !points.IsPointOnPath(re), "Punkt liegt nicht innerhalb des Polygons");
                return re;
            }
        }

        /// <summary>
        /// Computes a point in the inside of the polygon by computing a delauney triangulation 
        /// and testing triangle centerpoints for inside property. (Delauney tesselation is misued here to test inside property.) 
        /// There are no performance improvements yet considering triangle size or polygon complexity.
        /// Currently orientation of polygon is not considered.
        /// </summary>
        /// <param name="points">the points loop</param>
        /// <returns>a point that lies in the inside of the polygon</returns>
        public static Vector3D GetInsidePoint(this IList<Vector3D> points)
        {
            Vector3D normalVec = default;


            //Building delauney triangulation
            //A delauney triangle is every triangle of the form (ppnt_1,pnt_2,pnt_3) ...(pnt_n-2,pnt_n-1,pnt_n)
            //This means in a polygon with n corners you have n-2 triangles

            var triangles = new List<Vector3D[]>(points.Count); //list of triangles

            //First: create the triangles needed for computing the polygon normal, which is the sum vector of the normals of all triangles
            //This is needed for creating a polygon containding only real triangles which lies parallel to the rough polygon plane (assumedly orthogonal to the normal vector) and have normals in that direction
            //This is used later for computing the inside property of all generated root points
            Vector3D lastPoint = points[0];
            {
                var point = lastPoint;
                // Ears with collinear corners are skipped because their zero normal cannot be
                // normalized. The 3D version never tests the centroid for insideness.
                if (IsRealTriangle(points[points.Count - 1], point, points[1]))
                {
                    triangles.Add(new[] { points[points.Count - 1], point, points[1] });
                }

                for (int startPointIndex = 1; startPointIndex < points.Count; ++startPointIndex)
                {
                    Vector3D startPoint = points[startPointIndex];
                    normalVec += Vector3D.CrossProduct(lastPoint, startPoint);
                    if (IsRealTriangle(lastPoint, startPoint, points[(startPointIndex + 1) % points.Count]))
                    {
                        triangles.Add(new[] { lastPoint, startPoint, points[(startPointIndex + 1) % points.Count] });
                    }

                    lastPoint = startPoint;
                }
                normalVec += Vector3D.CrossProduct(lastPoint, point);
                normalVec.Normalize();
            }

            // The first ear whose unit normal matches the loop normal within 0.001 is taken.
            // Reflex ears point the other way and are skipped. If none matches, realTriangles is
            // null and the next line throws.
            var realTriangles = triangles.Find(triangle => Vector3D.ApproxEqual(triangle.GetNormal().GetNormalized(), normalVec, 0.001));
            return (realTriangles[0] + realTriangles[1] + realTriangles[2]) / 3.0;
        }

        private static bool IsRealTriangle(Vector3D p1, Vector3D p2, Vector3D p3)
        {
            var p12 = p2 - p1;
            // Both edge vectors are taken from p2. Their cross product is zero exactly when the
            // three points are collinear or two coincide.
            var p32 = p2 - p3;
            return !MathFunctions.ApproxZero(Vector3D.CrossProduct(p12, p32).GetLength());
        }

        #endregion Inside Point

        #region On Path

        /// <summary>
        /// Is this point located on the contour. Always returns true if point is part of the contour.
        /// </summary>
        /// <param name="loop">loop</param>
        /// <param name="point">The point to test</param>
        /// <returns>True if being inside, otherwise false</returns>
        public static bool IsPointOnPath(this IEnumerable<Vector2D> loop, Vector2D point)
        {
            var loopEnum = loop.GetEnumerator();
            loopEnum.MoveNext();

            var first = loopEnum.Current;
            var last = first;

            while (loopEnum.MoveNext())
            {
                var current = loopEnum.Current;
                Line2D curveLine = new Line2D(last, current);
                if (curveLine.IsPointOnLine(point, GeometricTolerance.defaultLinearTolerance))
                    return true;

                last = current;
            }

            Line2D closingLine = new Line2D(last, first);
            return closingLine.IsPointOnLine(point, GeometricTolerance.defaultLinearTolerance);
        }

        #endregion

        #region Point In Polygon

        /// <summary>
        /// Determines whether a point is located inside the polygon or not, based on Polynom hashing.
        /// Points on contour are not included.
        /// </summary>
        /// <param name="loop">loop</param>
        /// <param name="point">The point to test</param>
        /// <returns>True if being inside, otherwise false</returns>
#pragma warning disable RCS1164,S1117
        public static bool IsPointInside(this IList<Vector2D> loop, Vector2D point)
        {
            /*
                The following implementation is a functional API refactoring and general improved code implementation based on 
                "Graphics Gems IV" Haines, Eric; Hanrahan, Pat; ... Academic Press - San Diego, CA (USA), 1994, p. 24.
                http://www.realtimerendering.com/resources/GraphicsGemsCode/Bounds.C
             */

            var xPos = point.X;
            var yPos = point.Y;

            var count = loop.Count;
            var closingPointIndex = count - 1;
            var currentPointIndex = 0;

            // Even-odd ray cast to +x. positive tracks which side of the test row (y ≥ yPos) the
            // previous vertex lies on, and each edge that changes side and crosses right of the
            // point flips inside.
            var positive = loop[closingPointIndex].Y >= yPos;
            var inside = false;

            while (currentPointIndex != count)
            {
                var currentPositive = loop[currentPointIndex].Y >= yPos;

                if (positive != currentPositive)
                {
                    var xDirPositiveClosing = loop[closingPointIndex].X >= xPos;
                    var xDirPositiveCurrent = loop[currentPointIndex].X >= xPos;
                    // When both ends of the crossing edge lie on the same x side, no intersection
                    // is needed. Fully right counts, fully left does not.
                    if (xDirPositiveClosing == xDirPositiveCurrent)
                    {
                        if (xDirPositiveClosing)
                            inside = !inside;
                    }
                    else
                    {
                        // Computes the x where the edge meets y = yPos. The denominator cannot be
                        // 0 because the two endpoints lie on opposite sides of yPos.
                        if (loop[currentPointIndex].X - (loop[currentPointIndex].Y - yPos) * (loop[closingPointIndex].X - loop[currentPointIndex].X) /
                            (loop[closingPointIndex].Y - loop[currentPointIndex].Y) >= xPos)
                        {
                            inside = !inside;
                        }
                    }
                }

                positive = currentPositive;
                closingPointIndex = currentPointIndex;
                currentPointIndex++;
            }

            // Contour points are counted as inside here despite the summary. A point the ray cast
            // misses is accepted if it lies on the path within defaultLinearTolerance.
            if (!inside)
                inside = loop.IsPointOnPath(point);

            return inside;
        }
#pragma warning restore RCS1164, S1117

        /// <summary>
        /// Determines whether a point is located inside the polygon (in 3D-space) or not, based on WindingNumber.
        /// Points on contour are not included.
        /// </summary>
        /// <param name="loop">loop</param>
        /// <param name="point">The point to test</param>
        /// <returns>True if being inside, otherwise false</returns>
        public static bool IsPointInside(this IList<Vector3D> loop, Vector3D point)
        {
            // WindingNumber method (quite simple and with scalar and vector-product, but a method based on the hit with a ray is more elegant)
            // This method is described in the "Graphics Gem IV" by Haines, Eric; Hanrahan, Pat; ... Academic Press - San Diego, CA (USA), 1994
            // http://math.stackexchange.com/questions/56784/generalisation-of-determining-if-a-point-is-within-a-polygon-to-three-dimensions

            // "However, this angle sum method only works for CONVEX polygons, and for non-convex CLOSED polygons, a Winding Number method is needed."

            var p0 = loop[0];
            var p1 = loop[1];
            var p2 = loop[2];

            // The reference normal comes from the first three vertices only. If they are
            // collinear, the normal is zero, every signed term goes to the minus branch, and the
            // sum becomes meaningless.
            var normal = (p0 - p1) % (p2 - p1);
            var wn = 0.0; //the winding number counter
            var n = loop.Count;

            var v0 = loop[n - 1] - point;

            var v0Length = v0.GetLength();

            for (var i = 0; i < n; ++i)
            {
                var v1 = loop[i] - point;

                var v1Length = v1.GetLength();

                var valuesMult = v0Length * v1Length;
                // A point within about 1e-4 (product of the distances) of a vertex counts as
                // inside immediately.
                if (valuesMult.ApproxZero(1e-4f))
                {
                    //on corner
                    return true;
                }

                // The cosine is clamped at 1 so Acos never gets NaN from rounding. The value
                // −0.99989998 is about cos(179.19°), so an edge seen at nearly 180° is treated as
                // passing through the point.
                var angleCosine = Math.Min((v0 * v1) / (valuesMult), 1.0);

                if (angleCosine < -0.9998999834060669)
                {
                    //on edge
                    return true;
                }

                if (((v0 % v1) * normal) > 0)
                {
                    wn += Math.Acos(angleCosine);
                }
                else
                {
                    wn -= Math.Acos(angleCosine);
                }

                v0 = v1;
                v0Length = v1Length;
            }

            // Accepts a total turning of ±2π within 1e-4, so a loop wound once around the point in
            // either direction counts as inside. Points off the loop's plane usually give a non-2π
            // sum.
            return Math.Abs(Math.Abs(wn) - MathFunctions.TWO_PI) < 1e-4f;
        }

        #endregion Point In Polygon  

        /// <summary>
        /// Determine the center point of a contour
        /// </summary>
        /// <param name="points">loop points</param>
        /// <returns>center point</returns>
        public static Vector2D GetCenter(this IEnumerable<Vector2D> points)
        {
            int count = 0;
            var sum = Vector2D.Zero;
            foreach (var pnt in points)
            {
                sum += pnt;
                count++;
            }
            // An empty sequence divides by count 0, and the floating-point result is NaN or
            // infinite components. This is the vertex average, not the area centroid.
            return sum / count;
        }
        /// <summary>
        /// Determine the center point of a contour
        /// </summary>
        /// <param name="points">loop points</param>
        /// <returns>center point</returns>
        public static Vector3D GetCenter(this IEnumerable<Vector3D> points)
        {
            int count = 0;
            Vector3D sum = Vector3D.Zero;
            foreach (var pnt in points)
            {
                sum += pnt;
                count++;
            }
            return sum / count;
        }

        /// <summary>
        /// For all erverz edge of a polygon this methode computes an intersection with a line.
        /// All intersections are returned sorted by the distance to the start of the given line.
        /// </summary>
        /// <param name="points">the polygon points</param>
        /// <param name="line">The line to intersect</param>
        /// <returns>all Intersections</returns>

        public static IEnumerable<KeyValuePair<double, Vector2D>> GetSortedIntersections(this IEnumerable<Vector2D> points, Line2D line)
        {
            // Intersections are keyed by squared distance from line.Start. Two hits at the same
            // distance, such as a shared vertex hit by both adjacent edges, collapse to one entry
            // with the later point kept.
            var ret = new SortedList<double, Vector2D>();

            Action<Vector2D, Vector2D> work = (cur, next) =>
            {
                var edge = new Line2D(cur, next);

                // The edge/line hit must lie within tolerance on both finite segments, so parallel
                // edges and hits beyond the segment ends are dropped.
                if (edge.StraightLineIntersection(line, out var p, GeometricTolerance.defaultLinearTolerance)
                    && edge.IsPointOnLine(p, GeometricTolerance.defaultLinearTolerance)
                    && line.IsPointOnLine(p, GeometricTolerance.defaultLinearTolerance))
                {
                    var d = Vector2D.DistanceSquared(line.Start, p);

                    ret[d] = p;
                }
            };

            var enumr = points.GetEnumerator();

            if (enumr.MoveNext())
            {
                var first = enumr.Current;
                var last = first;

                while (enumr.MoveNext())
                {
                    var cur = enumr.Current;
                    work(last, cur);
                    last = cur;
                }

                work(last, first);
            }

            return ret;
        }

        /// <summary>
        /// method, that creates a unique indentifier, from a list of points
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static string CreateUniqueIdentifier(this IEnumerable<Vector2D> points)
        {
            // points is enumerated by Any() and again by the loop, so a lazy sequence is evaluated
            // twice.
            MathTypesModule.Assert(typeof(IEnumerable<Vector2D>), points != null && points.Any(), "Die Punktliste muss gültig sein und mindestens einen Punkt enthalten");

            var builder = new StringBuilder();

            foreach (var point in points)
            {
                // Each coordinate ends with a separator and is written in the invariant culture, so
                // (1, 23) and (12, 3) differ and the identifier is the same on every machine.
                builder.Append(CultureInfo.InvariantCulture, $"{point.X};{point.Y};");
            }

            var retVal = CreateMd5(builder.ToString());

            MathTypesModule.Assert(typeof(IEnumerable<Vector2D>), !IsNullOrWhiteSpace(retVal), "Der Uniqueidentifier darf nicht null oder leer sein");

            return retVal;
        }

        /// <summary>
        /// method, that creates a unique indentifier, from a list of points
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static string CreateUniqueIdentifier(this IEnumerable<Vector3D> points)
        {
            MathTypesModule.Assert(typeof(IEnumerable<Vector3D>), points != null && points.Any(), "Die Punktliste muss gültig sein und mindestens einen Punkt enthalten");

            var builder = new StringBuilder();

            foreach (var point in points)
            {
                builder.Append(CultureInfo.InvariantCulture, $"{point.X};{point.Y};{point.Z};");
            }

            var retVal = CreateMd5(builder.ToString());

            MathTypesModule.Assert(typeof(IEnumerable<Vector3D>), !IsNullOrWhiteSpace(retVal), "Der Uniqueidentifier darf nicht null oder leer sein");

            return retVal;
        }

        private static readonly Predicate<string> IsNullOrWhiteSpace = string.IsNullOrWhiteSpace;

        /// <summary>
        /// Hashes the UTF-16 bytes of the string and returns MD5 as dash-separated hex pairs, for
        /// example "9E-10-7D-...". The result is always 47 characters long.
        /// </summary>
        private static string CreateMd5(string str)
        {
            Byte[] buffer = new System.Text.UnicodeEncoding().GetBytes(str);
            return BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(buffer));
        }

        /// <summary>
        /// Calculate the grid leader lines
        /// </summary>
        /// <param name="polygonPoints"></param>
        /// <param name="firstLeaderLiner"></param>
        /// <param name="secondLeaderLine"></param>
        public static void CalculateGridLeaderLines(this IEnumerable<Vector2D> polygonPoints, out Line2D firstLeaderLiner, out Line2D secondLeaderLine)
        {
            // For each edge, the points are put into a frame aligned with that edge and their
            // bounding box is scored. The lowest score wins, and the leader lines are built from
            // that box's min corner and size.
            var path = new LinePath2D(polygonPoints, true);
            double area = double.MaxValue;

            Line2D line = null;
            Vector2D bboxSize = default;
            Line2D baseLine = new Line2D();

            var lines = path.Lines.ToList();
            for (var i = 0; i < lines.Count; i++)
            {
                Line2D cur = lines[i];
                Line2D next = lines[(i + 1) % lines.Count];
                Line2D prev = lines[(i - 1 + lines.Count) % lines.Count];

                var moveX = Math.Abs(Math.Sin(cur.Rotation)) * 5.0;
                // The 5.01 factor keeps moveX and moveY from being equal at 45°, so the minimum
                // point does not lie exactly on the line (per the German note).
                var moveY = Math.Abs(Math.Cos(cur.Rotation)) * 5.01; //wichtig: sonst liegt minPoint auf der Linie

                var moveSum = Math.Max(moveX, moveY);

                var sinDiffNext = Math.Abs(Math.Sin(cur.Rotation - next.Rotation)) * 5.0;
                var sinDiffPrev = Math.Abs(Math.Sin(cur.Rotation - prev.Rotation)) * 5.0;

                var coordSys = CoordSys3D.FromPointAndDirection2D(cur.Start, cur.Direction);
                var transformer = new UniversalTransformer(coordSys);
                var bbox = new BoundingBox2D(path.Points.Select(d => transformer.WorldToLocal(d)));

                // The score is the box area divided by the edge length, by the sines of the angles
                // to the neighbouring edges, and by the axis projection. Long edges with sharp
                // corners therefore score lower. A neighbour edge parallel to cur makes a sine 0,
                // the division gives +Infinity, and that edge can never be picked.
                var tmpArea = bbox.Size.X * bbox.Size.Y / cur.Length / sinDiffNext / sinDiffPrev / moveSum;

                // A later edge replaces the current best only when it is smaller and not
                // approximately equal. On near-ties the earliest edge is kept.
                if (tmpArea < area && !MathFunctions.ApproxEquals(tmpArea, area))
                {
                    area = tmpArea;
                    // The line starts at the bounding box min corner converted back to world
                    // coordinates, so both leader lines start from a corner of the rotated box.
                    line = new Line2D(transformer.LocalToWorld(bbox.MinPoint), cur.Direction);
                    bboxSize = bbox.Size;
                    baseLine = cur;
                }
            }
            // If every score is infinite or NaN, no edge is ever chosen, line stays null, and this
            // throws NullReferenceException.
            var localCoordSys = CoordSys3D.FromPointAndDirection2D(line.Start, baseLine.Direction);
            var xVecLocalCoordinateSys = localCoordSys.XAxis * bboxSize.X;
            var yVecLocalCoordinateSys = localCoordSys.YAxis * bboxSize.Y;

            //x-line
            firstLeaderLiner = new Line2D(line.Start, line.Start + (Vector2D)xVecLocalCoordinateSys);

            // y-line
            secondLeaderLine = new Line2D(firstLeaderLiner.End, firstLeaderLiner.End + (Vector2D)yVecLocalCoordinateSys);
        }

        #region Approx Helper

        /// <summary>
        /// Returns a value indicating whether the specified number evaluates to a value that is not equal to zero within a given precission range
        /// </summary>
        /// <param name="polygonPoints">first polygon</param>
        /// <param name="otherPoints">other polygon</param>
        /// <param name="eps"></param>
        /// <returns></returns>
        public static bool ApproxEqual(this IEnumerable<Vector2D> polygonPoints, IEnumerable<Vector2D> otherPoints, double eps)
        {
            // Reference equality short-circuits, so a sequence compared with itself is equal
            // without enumeration, including when both are null.
            if (polygonPoints == otherPoints)
            {
                return true;
            }

            var polyPntsArr = polygonPoints.ToArray();
            var otherPntsArr = otherPoints.ToArray();

            if (polyPntsArr.Length != otherPntsArr.Length)
            {
                return false;
            }

            // Tries every cyclic offset diffCnt of the other array. Each mismatch restarts polyCnt
            // at 0 with the next offset. This makes loops equal when they hold the same points in
            // the same order starting at different indices. Reversed order does not match. Worst
            // case is O(n²).
            var polyCnt = 0;
            var diffCnt = 0;
            var len = polyPntsArr.Length;
            // Two empty sequences leave the loop immediately, and polyCnt == len == 0 returns
            // true.
            while (polyCnt < len && diffCnt < len)
            {
                if (Vector2D.ApproxEqual(polyPntsArr[polyCnt], otherPntsArr[(polyCnt + diffCnt) % len], eps))
                {
                    polyCnt++;
                }
                else
                {
                    polyCnt = 0;
                    diffCnt++;
                }
            }

            return polyCnt == len;
        }

        #endregion Approx Helper

        #region Rectangular

        /// <summary>
        /// method,that returns true if the polygon is rectangular, otherwise false
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static bool IsRectangular(this IPolygon<Vector2D> polygon)
        {
            var helper = new PolygonExtensionsHelper(polygon);
            return helper.IsRectangular();
        }
        #endregion

        #region ConvexHull

        /// <summary>
        /// calculates the convex hull of the polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static List<Vector2D> CalcConvexHull(this IPolygon<Vector2D> polygon)
        {
            var helper = new PolygonExtensionsHelper(polygon);
            return helper.CalcConvexHull();
        }
        #endregion

        #region IsConvex

        /// <summary>
        /// returns true if the polygon is convex, otherwise false
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static bool IsConvex(this IPolygon<Vector2D> polygon)
        {
            var helper = new PolygonExtensionsHelper(polygon);
            return helper.IsConvex();
        }
        #endregion

        #region VisualCenter
        /// <summary>
        /// returns the visual center of a polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static Vector2D GetVisualCenter(this IPolygon<Vector2D> polygon)
        {
            var helper = new PolygonExtensionsHelper(polygon);
            return helper.GetVisualCenter();
        }

        /// <summary>
        /// returns the visual center of a 3d polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static Vector3D GetVisualCenter(this IPolygon<Vector3D> polygon)
        {
            // The 3D polygon is flattened into its own plane frame, the 2D visual center is found
            // there, and that center is lifted back with z = 0 in local coordinates.
            var poly2D = polygon.GetPolygon2D(out var coordSys);
            var visualCenter = poly2D.GetVisualCenter();
            return coordSys.GetGlobalCoords(new Vector3D(visualCenter));
        }
        #endregion

        #region To2D

        /// <summary>
        /// determines the local coordinate system of a 3D point loop
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static CoordSys3D GetLocalCoordSys(this IEnumerable<Vector3D> points)
        {
            // Normal
            Vector3D viewDirVec = default;
            // Sum of cross products of consecutive position vectors (Newell-style). Its direction
            // is the loop normal and its length is twice the enclosed area. A zero length means
            // the points are collinear or the loop is degenerate, which returns null.
            var enumerator = points.GetEnumerator();
            enumerator.MoveNext();
            var firstVec = enumerator.Current;
            Vector3D lastVec = firstVec;
            Vector3D curVec = default;
            if (enumerator.MoveNext())
            {
                curVec = enumerator.Current;
                viewDirVec += Vector3D.CrossProduct(lastVec, curVec);
                lastVec = curVec;
                while (enumerator.MoveNext())
                {
                    var nextVec = enumerator.Current;
                    viewDirVec += Vector3D.CrossProduct(lastVec, nextVec);
                    lastVec = nextVec;
                }
            }
            viewDirVec += Vector3D.CrossProduct(lastVec, firstVec);

            // check for singularity
            var length = viewDirVec.GetLength();
            if (length < GeometricTolerance.defaultLinearTolerance)
            {
                return null;
            }

            // create the local coordiante system
            viewDirVec.Normalize();
            // The local x axis runs from the first point towards the last point seen, not the
            // second point. It is only truly perpendicular to the normal when the loop is planar.
            // With exactly one point, curVec stays default, but the zero normal already returns
            // null above.
            var xTemp = (curVec - firstVec).GetNormalized();
            var yTemp = Vector3D.CrossProduct(viewDirVec, xTemp).GetNormalized();
            return new CoordSys3D(firstVec, xTemp, yTemp, viewDirVec);
        }

        /// <summary>
        /// transforms the 3D polygon to a local 2D polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="coordSys"></param>
        /// <returns></returns>
        public static IPolygon<Vector2D> GetPolygon2D(this IPolygon<Vector3D> polygon, out CoordSys3D coordSys)
        {
            // A degenerate outer loop gives a null frame. This method then returns null, and
            // GetVisualCenter on a 3D polygon dereferences that null.
            coordSys = polygon.OuterPoints.GetLocalCoordSys();

            if (coordSys == null)
            {
                return null;
            }

            var transformer = new UniversalTransformer(coordSys);

            var poly2d = polygon.OuterPoints.WorldToLocal(transformer).ToVector2D();

            var holes = polygon.InnerPoints.Select(hole => hole.WorldToLocal(transformer).ToVector2D());

            // holes is a lazy Select over the 3D inner loops. The transformation runs whenever the
            // new polygon enumerates them.
            return new Polygon<Vector2D>(poly2d, holes);
        }

        /// <summary>
        /// transforms the 3D polygon to a local 2D polygon
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static IPolygon<Vector2D> GetPolygon2D(this IPolygon<Vector3D> polygon)
        {
            return polygon.GetPolygon2D(out var _);
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Remove all points too close to their predecessor
        /// </summary>
        /// <param name="points">original point enumerable</param>
        /// <param name="minDistance">minimal allowed distance</param>
        /// <returns>new point enumerable</returns>
        public static IEnumerable<Vector2D> CleanupEqualPoints(this IEnumerable<Vector2D> points, double minDistance)
        {
            // Whether the closing pair (last, first) is checked, and whether cur or next is
            // dropped, is decided by WhereInLoop2.
            return points.WhereInLoop2((cur, next) => !Vector2D.ApproxEqual(cur, next, minDistance));
        }

        /// <summary>
        /// Remove all points too close to their predecessor
        /// </summary>
        /// <param name="points">original point enumerable</param>
        /// <param name="minDistance">minimal allowed distance</param>
        /// <returns>new point enumerable</returns>
        public static IEnumerable<Vector3D> CleanupEqualPoints(this IEnumerable<Vector3D> points, double minDistance)
        {
            return points.WhereInLoop2((cur, next) => !Vector3D.ApproxEqual(cur, next, minDistance));
        }

        #endregion

        #region Length

        /// <summary>
        /// calulates the length of a sequnce of point. Can also consider a closed loop.
        /// </summary>
        /// <param name="points">enumerable of 3d points</param>
        /// <param name="isClosed">take into account points[0] to points[last]</param>
        /// <returns>the total length</returns>
        public static double CalculateLength(this IEnumerable<Vector3D> points, bool isClosed)
        {
            double dist = 0;
            using var enumerator = points.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return 0;
            }

            var first = enumerator.Current;
            var last = first;

            while (enumerator.MoveNext())
            {
                var cur = enumerator.Current;
                var curLen = (cur - last).GetLength();
                dist += curLen;
                last = cur;
            }

            if (isClosed)
            {
                // For a closed loop whose last point repeats the first, the closing segment adds
                // 0.
                dist += (first - last).GetLength();
            }

            return dist;
        }
        #endregion

        #region Save&Load

        /// <summary>
        /// Write list of polygons to given path
        /// </summary>
        /// <param name="polygons">the polygons</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonsToFile(this IEnumerable<IPolygon<Vector2D>> polygons, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            // The file is written as ASCII. The en-US number formatting only produces ASCII
            // characters, but a custom formatter returning non-ASCII text would have those
            // characters replaced.
            using var file = new StreamWriter(filename, append, Encoding.ASCII);
            foreach (var polygon in polygons)
            {
                polygon.WritePolygonToStream(file, formatter);
            }

        }
        /// <summary>
        /// Write list of polygons to given path
        /// </summary>
        /// <param name="polygons">the polygons</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonsToFile(this IEnumerable<IEnumerable<IEnumerable<Vector2D>>> polygons, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            using var file = new StreamWriter(filename, append, Encoding.ASCII);
            foreach (var polygon in polygons)
            {
                polygon.WritePolygonToStream(file, formatter);
            }
        }

        /// <summary>
        /// Write the given polygon to path.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonToFile(this IPolygon<Vector2D> polygon, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            using var outstr = new StreamWriter(filename, append, Encoding.ASCII);
            polygon.WritePolygonToStream(outstr, formatter);
        }

        /// <summary>
        /// Write the given polygon to path.
        /// </summary>
        /// <param name="polygon">the polygon</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonToFile(this IEnumerable<IEnumerable<Vector2D>> polygon, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            using var outstr = new StreamWriter(filename, append, Encoding.ASCII);
            polygon.WritePolygonToStream(outstr, formatter);
        }

        /// <summary>
        /// Write a list of contour points to the given filepath.
        /// </summary>
        /// <param name="contours">a list of contours</param>
        /// <param name="isOuter">all contours are cosider to be inner or outer</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WriteContoursToFile(this IEnumerable<IEnumerable<Vector2D>> contours, bool isOuter, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            using var file = new StreamWriter(filename, append, Encoding.ASCII);
            contours.WriteContoursToStream(isOuter, file, formatter);
        }

        /// <summary>
        /// Write single contour to file.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="isOuter">if true, written as outer contour</param>
        /// <param name="filename">filepath</param>
        /// <param name="append">open in append mode</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WriteContourToFile(this IEnumerable<Vector2D> points, bool isOuter, string filename, bool append, Func<IEnumerable<Vector2D>, bool, string> formatter = null)
        {
            using var file = new StreamWriter(filename, append, Encoding.ASCII);
            points.WriteContourToStream(isOuter, file, formatter);
        }

        /// <summary>
        /// Write this polygon to the given stream.
        /// </summary>
        /// <param name="polygon">polygon</param>
        /// <param name="streamWriter">output</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonToStream(this IPolygon<Vector2D> polygon, StreamWriter streamWriter, Func<IEnumerable<Vector2D>, bool, string> formatter)
        {
            polygon.OuterPoints.WriteContourToStream(true, streamWriter, formatter);
            foreach (var inner in polygon.InnerPoints)
            {
                inner.WriteContourToStream(false, streamWriter, formatter);
            }
        }

        /// <summary>
        /// Write this polygon to the given stream.
        /// </summary>
        /// <param name="polygon">polygon</param>
        /// <param name="streamWriter">output</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WritePolygonToStream(this IEnumerable<IEnumerable<Vector2D>> polygon, StreamWriter streamWriter, Func<IEnumerable<Vector2D>, bool, string> formatter)
        {
            // The first loop is written as outer and all later ones as inner. An empty outer
            // sequence makes First() throw InvalidOperationException.
            polygon.First().WriteContourToStream(true, streamWriter, formatter);
            foreach (var inner in polygon.Skip(1))
            {
                inner.WriteContourToStream(false, streamWriter, formatter);
            }
        }


        /// <summary>
        ///  Write a list of contour points to the given filepath.
        /// </summary>
        /// <param name="contours">a list of contours</param>
        /// <param name="isOuter">all contours are cosider to be inner or outer</param>
        /// <param name="streamWriter">output</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WriteContoursToStream(this IEnumerable<IEnumerable<Vector2D>> contours, bool isOuter, StreamWriter streamWriter, Func<IEnumerable<Vector2D>, bool, string> formatter)
        {
            foreach (var points in contours)
            {
                points.WriteContourToStream(isOuter, streamWriter, formatter);
            }
        }

        /// <summary>
        ///  Write single contour to file.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="isOuter">if true, written as outer contour</param>
        /// <param name="streamWriter">output</param>
        /// <param name="formatter">for contour formatting</param>
        public static void WriteContourToStream(this IEnumerable<Vector2D> points, bool isOuter, StreamWriter streamWriter, Func<IEnumerable<Vector2D>, bool, string> formatter)
        {
            // A null formatter falls back to the tab-separated format, which is the only format
            // the Read methods can parse back. The array-code format has no reader.
            if (formatter == null)
                formatter = ConvertContourToTextLine;

            streamWriter.WriteLine(formatter(points, isOuter));
        }

        /// <summary>
        /// Create a text line with the contour points.
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="isOuter">if true, the first number is a one</param>
        /// <returns>the formated text line</returns>
        public static string ConvertContourToTextLine(IEnumerable<Vector2D> points, bool isOuter)
        {
            var cultureinfo = new System.Globalization.CultureInfo("en-US");

            //interleaved x y with tab
            var builder = new StringBuilder();

            // The leading "1"/"0" flag is the outer/inner marker that TryReadContourFromLine
            // expects in the first token.
            builder.Append(isOuter ? "1" : "0");
            builder.Append("\t");

            foreach (var point in points)
            {
                // Formatting uses the en-US culture so the reader, which parses with en-US, gets
                // '.' as decimal separator.
                builder.Append(point.X.ToString(cultureinfo));
                builder.Append("\t");
                builder.Append(point.Y.ToString(cultureinfo));
                builder.Append("\t");
            }

            // remove last tab
            return builder.ToString().TrimEnd('\t');
        }

        /// <summary>
        /// Create a text line with the contour points formated as c# array. 
        /// </summary>
        /// <param name="points">points</param>
        /// <param name="isOuter">not used</param>
        /// <returns>the formated text line</returns>
#pragma warning disable S1172 // Unused method parameters should be removed
        public static string ConvertContourToArrayCode(IEnumerable<Vector2D> points, bool isOuter)
#pragma warning restore S1172 // Unused method parameters should be removed
        {
            var cultureinfo = new System.Globalization.CultureInfo("en-US");

            // per point
            var builder = new StringBuilder();
            builder.Append("new[]{ ");
            foreach (var point in points)
            {
                builder.Append("new Vector2D(");
                builder.Append(point.X.ToString(cultureinfo));
                builder.Append(", ");
                builder.Append(point.Y.ToString(cultureinfo));
                builder.Append("), ");
            }
            builder.Append("},");

            return builder.ToString();
        }


        /// <summary>
        /// Read a list of polygon from given path. First contour column will be read. Empty list on error. This method opens the file readonly.
        /// Identifies inner and outer contours and creates correct structures.
        /// </summary>
        /// <param name="filename">filepath</param>
        /// <returns>list of polygons</returns>
        public static List<IPolygon<Vector2D>> ReadPolygonsFromFile(string filename)
        {
            // The whole file is read at once. A missing file throws, so no empty list is returned
            // in that case.
            var lines = File.ReadAllLines(filename);

            var resultContours = new List<IPolygon<Vector2D>>();

            Polygon<Vector2D> currentContour = null;

            foreach (var line in lines)
            {
                if (TryReadContourFromLine(line, out var points, out var outer))
                {
                    if (outer)
                    {
                        if (currentContour != null)
                        {
                            resultContours.Add(currentContour);
                        }

                        currentContour = new Polygon<Vector2D>(points);

                    }
                    else
                    {
                        // An inner line is attached to the most recent outer polygon. If the first
                        // parsed line is an inner contour, currentContour is still null and this
                        // throws NullReferenceException.
                        currentContour.InnerLoops.Add(points);
                    }
                }
            }

            if (currentContour != null)
            {
                resultContours.Add(currentContour);
            }

            return resultContours;
        }

        /// <summary>
        /// Read a list of polygon loops from given path. First contour column will be read. Empty list on error. This method opens the file readonly.
        /// Does not distinguish between inner and outer contours.
        /// </summary>
        /// <param name="filename">filepath</param>
        /// <returns>list of polygons</returns>
        public static IEnumerable<IEnumerable<IEnumerable<Vector2D>>> ReadPolygonsAsContoursFromFile(string filename)
        {
            var lines = File.ReadAllLines(filename);
            var resultContours = new List<IEnumerable<IEnumerable<Vector2D>>>();

            List<IEnumerable<Vector2D>> currentContour = null;

            foreach (var line in lines)
            {
                if (TryReadContourFromLine(line, out var points, out var outer))
                {
                    if (outer)
                    {
                        currentContour = new List<IEnumerable<Vector2D>>();
                        resultContours.Add(currentContour);
                    }

                    // An inner line that appears before any outer line leaves currentContour null,
                    // and this throws NullReferenceException.
                    currentContour.Add(points);
                }
            }

            return resultContours;
        }

        /// <summary>
        /// Read the given polygon from path. First contour column will be read. Empty list on error. This method opens the file readonly.
        /// Identifies inner and outer contours and creates correct structures.
        /// </summary>
        /// <param name="filename">filepath</param>
        /// <returns>the polygon</returns>
        public static IPolygon<Vector2D> ReadPolygonFromFile(string filename)
        {
            var lines = File.ReadAllLines(filename);
            Polygon<Vector2D> currentContour = null;

            foreach (var line in lines)
            {
                if (TryReadContourFromLine(line, out var points, out var outer))
                {
                    if (outer)
                    {
                        currentContour = new Polygon<Vector2D>(points);
                    }
                    else
                    {
                        // Each new outer line replaces currentContour, so only the last polygon in
                        // the file is returned, with the inner loops that follow it.
                        currentContour.InnerLoops.Add(points);
                    }
                }
            }

            return currentContour;
        }

        /// <summary>
        /// Read the given polygon from path. First contour column will be read. Empty list on error. This method opens the file readonly.
        /// Does not distinguish between inner and outer contours.
        /// </summary>
        /// <param name="filename">filepath</param>
        /// <returns>the polygon as list of contours</returns>
        public static IEnumerable<IEnumerable<Vector2D>> ReadPolygonAsContoursFromFile(string filename)
        {
            var lines = File.ReadAllLines(filename);
            var resultContours = new List<IEnumerable<Vector2D>>(lines.Length);

            var firstContourLoaded = false;

            foreach (var line in lines)
            {
                if (TryReadContourFromLine(line, out var points, out var outer))
                {
                    if (outer)
                    {
                        if (firstContourLoaded)
                        {
                            // Reading stops at the second outer contour, so only the first polygon
                            // (its outer loop plus the inner loops that follow it) is returned.
                            break;
                        }
                        firstContourLoaded = true;
                    }

                    resultContours.Add(points);
                }
            }

            return resultContours;
        }

        /// <summary>
        /// Read a single contour from file. If the file contains a list of contours, only the first column is read.
        /// </summary>
        /// <param name="filename">filepath</param>
        /// <returns></returns>
        public static (List<Vector2D> points, bool isOuter) ReadContourFromFile(string filename)
        {
            var lines = File.ReadAllLines(filename);

            // Only the first line is tried. If it is a comment or too short, the result is (null,
            // false) even when later lines hold contours.
            return lines.Length > 0 && TryReadContourFromLine(lines[0], out var points, out var outer) ? (points, outer) : (null, false);
        }


        /// <summary>
        /// Parses one contour line: a flag ("1" means outer, anything else inner) followed by x/y
        /// pairs, with tabs or spaces as separators. Text after ';' is ignored. Lines under 13
        /// characters or with fewer than 7 tokens (a flag plus three points) return false, so blank
        /// lines, comment lines and degenerate loops are skipped silently.
        /// </summary>
        private static bool TryReadContourFromLine(string line, out List<Vector2D> points, out bool outer)
        {
            // Parsing uses the en-US culture to match ConvertContourToTextLine. With the current
            // culture, a decimal comma culture would misread "1.5".
            var cultureinfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            points = null;
            outer = false;

            var ln = line;

            var cmt = line.IndexOf(";");
            if (cmt != -1)
            {
                ln = line.Substring(0, cmt);
            }

            // 13 characters is enough for a minimal "1" plus three single-digit points separated
            // by tabs, e.g. "1\t0\t0\t1\t0\t1" is 11 characters. Shorter lines cannot hold a
            // usable loop and are rejected before splitting.
            if (ln.Length < 13)
            {
                return false;
            }

            var numbers = ln.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (numbers.Length < 7)
            {
                return false;
            }

            outer = Convert.ToInt32(numbers[0]) == 1;
            points = new List<Vector2D>((numbers.Length - 1) / 2);

            // Each pass consumes two tokens. An even token count after the flag leaves the last x
            // without a y, and numbers[++i] then throws IndexOutOfRangeException. Non-numeric
            // tokens throw FormatException from Convert. Neither is caught here.
            for (var i = 1; i < numbers.Length; ++i)
            {
                var x = Convert.ToDouble(numbers[i], cultureinfo);
                var y = Convert.ToDouble(numbers[++i], cultureinfo);
                points.Add(new Vector2D(x, y));
            }

            return true;
        }

        #endregion Save&Load
    }

}
