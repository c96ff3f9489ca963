/*
 * Keeps an axis-aligned box in 3-D space as a minimum and a maximum corner. The empty state, with
 * the minimum above the maximum on some axis, starts from infinite sentinels so that Extend,
 * ExtendMin, ExtendMax and SetCorners can grow it point by point. Unlike BoundingBox2D, Size,
 * Center and the three face areas carry no emptiness check. The box can also clip an infinite
 * straight line to its surface and be re-boxed in another coordinate system by transforming its
 * eight corners. It can be projected to a BoundingBox2D as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
        public class BoundingBox3D
        {
                #region Fields

                /// <summary>
                /// Opposite corners. IsEmpty is true once any coordinate of _minPoint exceeds the
                /// matching one of _maxPoint.
                /// </summary>
                Vector3D _minPoint;
                Vector3D _maxPoint;

                #endregion

                #region Properties

                public static explicit operator BoundingBox2D(BoundingBox3D me)
                {

                        // Z is dropped without an emptiness check. An empty box with infinite
                        // corners becomes a 2-D box with min +∞ and max -∞, which the 2-D IsEmpty
                        // also reports as empty.
                        var srcMinPoint = new Vector2D(me._minPoint.X, me._minPoint.Y);
                        var srcMaxPoint = new Vector2D(me._maxPoint.X, me._maxPoint.Y);

                        return new BoundingBox2D(srcMinPoint, srcMaxPoint);
                }

                #endregion

                #region Methods

                /// <summary>
                /// A degenerate box at the origin, which is not empty. Extend(BoundingBox3D) grows
                /// it like any other box, so extending it by (2, 2, 2)-(3, 3, 3) gives (0, 0,
                /// 0)-(3, 3, 3). The 2-D Extend would instead take over the other box.
                /// </summary>
                public static BoundingBox3D CreateZero() => new(Vector3D.Zero, Vector3D.Zero);

                static public BoundingBox3D CreateEmpty() => new BoundingBox3D();
                public BoundingBox3D()
                {
                        // The infinite sentinels lose every comparison against a finite
                        // coordinate, so the first extended point becomes both corners.
                        _minPoint = new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
                        _maxPoint = new Vector3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="BoundingBox3D"/> class. 
                /// Instantiates the object passing a min and max point of the box.
                /// </summary>
                /// <param name="min">The min point of the box.</param>
                /// <param name="max">The max point of the box.</param>
                public BoundingBox3D(Vector3D min, Vector3D max)
                {
                        // Stored as given. Swapped corners make IsEmpty true.
                        _minPoint = min;
                        _maxPoint = max;
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="BoundingBox3D"/> class.
                /// </summary>
                /// <param name="corners">A list of corners.</param>
                public BoundingBox3D(IEnumerable<Vector3D> corners) : this()
                {
                        // this() runs first, so an empty corner list, which SetCorners ignores,
                        // leaves the box empty.
                        SetCorners(corners);
                }

                /// <summary>
                /// Gets the min point of the bounding box.
                /// </summary>
                /// <value>The min point of the Bounding Box.</value>
                public Vector3D MinPoint
                {
                        get { return _minPoint; }
                        set { _minPoint = value; }
                }

                /// <summary>
                /// Gets the max point of the bounding box.
                /// </summary>
                /// <value>The max point of the Bounding Box.</value>
                public Vector3D MaxPoint
                {
                        get { return _maxPoint; }
                        set { _maxPoint = value; }
                }

                public Vector3D Size
                {
                        // There is no emptiness check. On an empty box each component is -∞ - (+∞)
                        // = -∞, and Center below gives NaN because +∞ and -∞ cancel.
                        get { return _maxPoint - _minPoint; }
                }

                public Vector3D Center
                {
                        get { return (_maxPoint + _minPoint) / 2; }
                }

                public double AreaXY
                {
                        // Each face area multiplies two Size components. Size (2, 3, 4) gives XY
                        // 6, XZ 8 and YZ 12.
                        get { return Size.X * Size.Y; }
                }

                public double AreaXZ
                {
                        get { return Size.X * Size.Z; }
                }

                public double AreaYZ
                {
                        get { return Size.Y * Size.Z; }
                }

                /// <summary>
                /// Check if the specified point is inside this bounding box.
                /// </summary>
                /// <param name="point">The point.</param>
                /// <returns>True if inside the bounding box. Else false</returns>
                 public bool Contains(Vector3D point)
                {
                        // Inclusive on all six faces. An empty sentinel box fails here without a
                        // separate check, because its +∞ minimum is above every finite coordinate.
                        return
                                _minPoint.X <= point.X && point.X <= _maxPoint.X &&
                                _minPoint.Y <= point.Y && point.Y <= _maxPoint.Y &&
                                _minPoint.Z <= point.Z && point.Z <= _maxPoint.Z;
                }

                public bool Contains(Vector3D point, double eps)
                {
                        // Widens every face by eps, so points up to eps outside on each axis still
                        // count. A negative eps shrinks the box.
                        return
                                (_minPoint.X - eps) <= point.X && (_maxPoint.X + eps) >= point.X &&
                                (_minPoint.Y - eps) <= point.Y && (_maxPoint.Y + eps) >= point.Y &&
                                (_minPoint.Z - eps) <= point.Z && (_maxPoint.Z + eps) >= point.Z;
                }

                /// <summary>
                /// Get all the eight points of the rectangle.
                /// </summary>
                /// <returns>List of 3d points.</returns>
                public Vector3D[] GetCorners()
                {
                        // The first four corners lie on the minimum-Z face, in the same order as
                        // BoundingBox2D.GetCorners. The last four repeat them on the maximum-Z
                        // face, so corner i and corner i + 4 share X and Y.
                        return new Vector3D[] {
                        new Vector3D (_minPoint.X, _minPoint.Y, _minPoint.Z),
                        new Vector3D (_maxPoint.X, _minPoint.Y, _minPoint.Z),
                        new Vector3D (_maxPoint.X, _maxPoint.Y, _minPoint.Z),
                        new Vector3D (_minPoint.X, _maxPoint.Y, _minPoint.Z),
                        new Vector3D (_minPoint.X, _minPoint.Y, _maxPoint.Z),
                        new Vector3D (_maxPoint.X, _minPoint.Y, _maxPoint.Z),
                        new Vector3D (_maxPoint.X, _maxPoint.Y, _maxPoint.Z),
                        new Vector3D (_minPoint.X, _maxPoint.Y, _maxPoint.Z)};
                }

                public void SetCorners(IEnumerable<Vector3D> corners)
                {
                        // An empty sequence leaves the current corners untouched rather than
                        // resetting the box.
                        if (!corners.Any<Vector3D>())
                                return;

                        // Collecting into a fresh empty box and then assigning both corners
                        // replaces the old bounds, whereas Extend keeps them. A box (0, 0, 0)-(1,
                        // 1, 1) set to corners (5, 5, 5) and (6, 6, 6) becomes (5, 5, 5)-(6, 6,
                        // 6).
                        var bb = CreateEmpty();
                        foreach (var corner in corners)
                                bb.Extend(corner);

                        _minPoint = bb.MinPoint;
                        _maxPoint = bb.MaxPoint;
                }

                public void Extend(Vector3D point)
                {
                        // Each coordinate is checked on its own against both corners, so a single
                        // point added to an empty box sets min and max alike.
                        if (point.X < _minPoint.X)
                                _minPoint.X = point.X;
                        if (point.Y < _minPoint.Y)
                                _minPoint.Y = point.Y;
                        if (point.Z < _minPoint.Z)
                                _minPoint.Z = point.Z;
                        if (point.X > _maxPoint.X)
                                _maxPoint.X = point.X;
                        if (point.Y > _maxPoint.Y)
                                _maxPoint.Y = point.Y;
                        if (point.Z > _maxPoint.Z)
                                _maxPoint.Z = point.Z;
                }

                public void ExtendMin(Vector3D point)
                {
                        // Only lowers the minimum corner. The maximum is never touched, so this
                        // alone cannot grow the box upward.
                        if (point.X < _minPoint.X)
                                _minPoint.X = point.X;
                        if (point.Y < _minPoint.Y)
                                _minPoint.Y = point.Y;
                        if (point.Z < _minPoint.Z)
                                _minPoint.Z = point.Z;
                }

                public void ExtendMax(Vector3D point)
                {
                        // Mirrors ExtendMin: it only raises the maximum corner.
                        if (point.X > _maxPoint.X)
                                _maxPoint.X = point.X;
                        if (point.Y > _maxPoint.Y)
                                _maxPoint.Y = point.Y;
                        if (point.Z > _maxPoint.Z)
                                _maxPoint.Z = point.Z;
                }

                public void Extend(BoundingBox3D other)
                {
                        // Skipping an empty other matters for boxes with swapped finite corners,
                        // whose values would otherwise still move this box's corners.
                        if (other.IsEmpty)
                                return;

                        // Other's minimum can only lower this minimum and its maximum can only
                        // raise this maximum, which is enough to cover every point of other.
                        ExtendMin(other.MinPoint);
                        ExtendMax(other.MaxPoint);
                }

                /// <summary>
                /// Gets a value indicating whether this <see cref="BoundingBox3D"/> is empty.
                /// </summary>
                /// <value><c>true</c> if empty, <c>false</c> otherwise.</value>
                public bool IsEmpty
                {
                        // Single-point boxes, such as CreateZero, are not empty. Only an inverted
                        // axis makes a box empty.
                        get { return (MinPoint.X > MaxPoint.X || MinPoint.Y > MaxPoint.Y || MinPoint.Z > MaxPoint.Z); }
                }

                /// <summary>
                /// Scale this bounding box.
                /// </summary>
                public bool Scale(double scaleX, double scaleY, double scaleZ)
                {
                        // Scales about the world origin, not the box center: (1, 1, 1)-(2, 2, 2)
                        // scaled by 2 becomes (2, 2, 2)-(4, 4, 4). A negative factor puts min
                        // above max on that axis; X factor -1 gives min X -1 and max X -2, so
                        // IsEmpty turns true. The return value is always true.
                        _minPoint.X *= scaleX;
                        _minPoint.Y *= scaleY;
                        _minPoint.Z *= scaleZ;
                        _maxPoint.X *= scaleX;
                        _maxPoint.Y *= scaleY;
                        _maxPoint.Z *= scaleZ;
                        return true;
                }

                public bool Intersection(BoundingBox3D other)
                {
                        // Touching faces count as intersecting, because every comparison uses >=.
                        return
                                _maxPoint.X >= other._minPoint.X && other._maxPoint.X >= _minPoint.X &&
                                _maxPoint.Y >= other._minPoint.Y && other._maxPoint.Y >= _minPoint.Y &&
                                _maxPoint.Z >= other._minPoint.Z && other._maxPoint.Z >= _minPoint.Z;
                }

                /// <summary>
                /// Adds two bounding boxes. Returns the bounding box spawned by the two existing boxes.
                /// </summary>
                public static BoundingBox3D operator +(BoundingBox3D operand1, BoundingBox3D operand2)
                {
                        // The result starts from operand1's corners and is grown by operand2. An
                        // empty operand2 leaves those corners as they are.
                        var bb = new BoundingBox3D(operand1.MinPoint, operand1.MaxPoint);
                        bb.Extend(operand2);
                        return bb;
                }

                /// <summary>
                /// Clips the infinite line point + t * direction against the box and returns the
                /// segment between two hit points on its surface, or null when fewer than two hits
                /// are found. Example: box (0, 0, 0)-(1, 1, 1), point (-1, 0.5, 0.5) and direction
                /// (1, 0, 0) give hits at t = 1 and t = 2, and a segment from (0, 0.5, 0.5) to (1,
                /// 0.5, 0.5).
                /// </summary>
                public Line3D StraightLineIntersection(Vector3D point, Vector3D direction)
                {
                        // build intersection parameters
                        double[] t = new double[6];

                        // t[0..2] and t[3..5] are the parameters where the line meets the planes
                        // of the minimum and maximum faces. A zero direction component yields an
                        // infinite or NaN parameter for that axis.
                        t[0] = (MinPoint.X - point.X) / direction.X;
                        t[1] = (MinPoint.Y - point.Y) / direction.Y;
                        t[2] = (MinPoint.Z - point.Z) / direction.Z;

                        t[3] = (MaxPoint.X - point.X) / direction.X;
                        t[4] = (MaxPoint.Y - point.Y) / direction.Y;
                        t[5] = (MaxPoint.Z - point.Z) / direction.Z;

                        // intPt1 and intPt2 hold the indices of the two accepted hits that lie
                        // farthest apart so far, and maxDist holds their squared distance.
                        int intPt1 = -1;
                        int intPt2 = -1;
                        double maxDist = 0;

                        Vector3D[] vVals = new Vector3D[6];
                        double[] dVals = new double[6];

                        for (int i = 0; i < 6; i++)
                        {
                                // intersection point p:
                                vVals[i] = new Vector3D
                                (
                                        point.X + t[i] * direction.X,
                                        point.Y + t[i] * direction.Y,
                                        point.Z + t[i] * direction.Z
                                );

                                // The distance measures how far a plane hit lies outside the box
                                // on X, Y and Z; a hit on or inside the box gives 0.
                                dVals[i] = Math.Max(0, MinPoint.X - vVals[i].X) + Math.Max(0, vVals[i].X - MaxPoint.X)
                                         + Math.Max(0, MinPoint.Y - vVals[i].Y) + Math.Max(0, vVals[i].Y - MaxPoint.Y)
                                         + Math.Max(0, MinPoint.Z - vVals[i].Z) + Math.Max(0, vVals[i].Z - MaxPoint.Z);
                                // Math.Max propagates NaN, which arises from infinity times a zero
                                // direction component. Setting such a distance to infinity rules
                                // that plane out.
                                if (double.IsNaN(dVals[i]))
                                        dVals[i] = double.PositiveInfinity;
                                // A hit counts when its summed outside distance is below 0.00001.
                                // In the example, the X-plane hits pass, and the Y and Z planes
                                // are ruled out by infinity.
                                if (dVals[i] < 0.00001)
                                // inside the box:
                                {
                                        if (intPt1 == -1)
                                                intPt1 = i;
                                        else if (intPt2 == -1)
                                        {
                                                intPt2 = i;
                                                maxDist = (vVals[intPt2] - vVals[intPt1]).GetLengthSquared();
                                        }
                                        else
                                        {
                                                // With two hits held, a third one replaces whichever
                                                // end is nearer to it, but only if the new pair lies
                                                // farther apart than maxDist. The pair therefore
                                                // only ever changes to a longer one.
                                                double d1 = (vVals[intPt1] - vVals[i]).GetLengthSquared();
                                                double d2 = (vVals[intPt2] - vVals[i]).GetLengthSquared();
                                                if (d1 > d2)
                                                {
                                                        if (d1 > maxDist)
                                                        {
                                                                intPt2 = i;
                                                                maxDist = d1;
                                                        }
                                                }
                                                else
                                                {
                                                        if (d2 > maxDist)
                                                        {
                                                                intPt1 = i;
                                                                maxDist = d2;
                                                        }
                                                }
                                        }

                                }
                        }
                        // have we a complete intersection?
                        if (intPt1 != -1 && intPt2 != -1)
                        {
                                // build all possible options:
                                int p1 = intPt1;
                                int p2 = intPt2;

                                // Each remaining accepted hit is assigned to the nearer end and
                                // replaces that end if its outside distance is smaller. Each end
                                // thus moves to the hit lying most exactly on the surface.
                                for (int i = 0; i < 6; i++)
                                {
                                        if (i != intPt1 && i != intPt2)
                                        {
                                                if (dVals[i] < 0.00001)
                                                {
                                                        double d1 = (vVals[intPt1] - vVals[i]).GetLengthSquared();
                                                        double d2 = (vVals[intPt2] - vVals[i]).GetLengthSquared();
                                                        if (d1 < d2)
                                                        {
                                                                if (dVals[i] < dVals[p1])
                                                                        p1 = i;
                                                        }
                                                        else
                                                        {
                                                                if (dVals[i] < dVals[p2])
                                                                        p2 = i;
                                                        }
                                                }
                                        }
                                }
                                return new Line3D(vVals[p1], vVals[p2]);
                        }
                        // Reached when fewer than two plane hits lie on the box, for example when
                        // the line passes beside it.
                        return null;
                }

                public BoundingBox3D GetLocalBoundingBox(CoordSys3D localCoordSys)
                {
                        // All eight corners are transformed, not just the two extremes, because
                        // after a rotation another corner may lie farthest out. The box taken
                        // around them is axis-aligned in the target frame and can be larger than
                        // the original.
                        List<Vector3D> cornerPoints = new List<Vector3D>(GetCorners());
                        // transform all points:
                        return cornerPoints.WorldToLocal(localCoordSys).GetBoundingBox();
                }

                public BoundingBox3D GetWorldBoundingBox(CoordSys3D localCoordSys)
                {
                        // Same as GetLocalBoundingBox, but the corners are read as local
                        // coordinates of localCoordSys and passed through LocalToWorld.
                        List<Vector3D> cornerPoints = new List<Vector3D>(GetCorners());
                        // transform all points:
                        return cornerPoints.LocalToWorld(localCoordSys).GetBoundingBox();
                }

                /// <summary>
                /// Konvertiere Rechteck aus der XY-Ebene in ein BoundingBox2D aus der XY-Ebene
                /// </summary>
                public BoundingBox2D ToBoundingBox2DXY()
                {
                        return new BoundingBox2D(_minPoint.ToVector2DXY(), _maxPoint.ToVector2DXY());
                }

                /// <summary>
                /// Konvertiere Rechteck aus der XY-Ebene in ein BoundingBox2D aus der XZ-Ebene
                /// </summary>
                public BoundingBox2D ToBoundingBox2DXZ()
                {
                        // Built from ToVector2DXZ of both corners, rather than ToVector2DXY as
                        // above.
                        return new BoundingBox2D(_minPoint.ToVector2DXZ(), _maxPoint.ToVector2DXZ());
                }

                #endregion
        }
}
