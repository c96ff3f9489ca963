/*
 * Keeps an axis-aligned rectangle in the XY plane as a minimum and a maximum corner, and derives
 * size, center, area and containment from those two corners. A box counts as empty while its
 * minimum exceeds its maximum on either axis. The parameterless constructor and CreateEmpty start
 * in that state, and Extend and the point-list constructor then pull the corners outward point by
 * point. Size, Center, MinSize, MaxSize and Area check through MathTypesModule.Assert that the box
 * is not empty. The explicit conversion lifts the rectangle into a flat BoundingBox3D at Z = 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
        /// <summary>
        /// 2-D Rechteck in der XY-Ebene.
        /// </summary>
        public class BoundingBox2D
        {
                #region Fields

                /// <summary>
                /// Opposite corners of the rectangle. Nothing keeps _minPoint below _maxPoint, and
                /// an inverted axis is what IsEmpty reads as empty.
                /// </summary>
                private Vector2D _minPoint;
                private Vector2D _maxPoint;

                #endregion

                #region Properties

                /// <summary>
                /// Both corners get Z = 0, so the result is a box of zero height. The source must
                /// pass the Assert by being neither null nor empty.
                /// </summary>
                public static explicit operator BoundingBox3D(BoundingBox2D me)
                {
                        MathTypesModule.Assert(typeof(BoundingBox3D), me != null && !me.IsEmpty, $"Quell-BoundingBox darf nicht null oder leer sein");

                        var srcMinPoint = new Vector3D(me._minPoint.X, me._minPoint.Y, 0);
                        var srcMaxPoint = new Vector3D(me._maxPoint.X, me._maxPoint.Y, 0);

                        return new BoundingBox3D(srcMinPoint, srcMaxPoint);
                }
                public bool IsEmpty
                {
                        // A single-point box, with MinPoint equal to MaxPoint, is not empty. Min
                        // (1, 5) with max (3, 4) is empty, because Y is inverted.
                        get { return MinPoint.X > MaxPoint.X || MinPoint.Y > MaxPoint.Y; }
                }

                #endregion

                #region Methods

                static public BoundingBox2D CreateEmpty() => new BoundingBox2D();
                public BoundingBox2D()
                {
                        // These sentinels lie above and below every finite coordinate, so the
                        // first Extend moves all four values onto that point.
                        _minPoint = new Vector2D(double.MaxValue, double.MaxValue);
                        _maxPoint = new Vector2D(double.MinValue, double.MinValue);
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="BoundingBox2D"/> class. 
                /// Instantiates the object passing a min and max point of the box.
                /// </summary>
                /// <param name="min">The min point of the box.</param>
                /// <param name="max">The max point of the box.</param>
                public BoundingBox2D(Vector2D min, Vector2D max)
                {
                        // The corners are stored as given, without ordering them. A swapped pair
                        // yields a box that IsEmpty reports as empty.
                        _minPoint = min;
                        _maxPoint = max;
                }

                public BoundingBox2D(IEnumerable<Vector2D> points)
                {
                        // Starts from the same empty sentinels as the parameterless constructor,
                        // so an empty sequence leaves an empty box.
                        _minPoint = new Vector2D(double.MaxValue, double.MaxValue);
                        _maxPoint = new Vector2D(double.MinValue, double.MinValue);

                        MathTypesModule.Assert<BoundingBox2D>(this, points != null, "Die Punktliste darf nicht 'null' sein.");
                        // Die Eckpunkte sollen jetzt berechnet werden
                        if (points.Any<Vector2D>())
                        {
                                foreach (Vector2D pt in points)
                                {
                                        // Each coordinate is compared on its own, so the first
                                        // point sets both minimum and maximum. Points (1, 4) and
                                        // (3, 2) give (1, 2) to (3, 4).
                                        if (pt.X > _maxPoint.X)
                                                _maxPoint.X = pt.X;
                                        if (pt.Y > _maxPoint.Y)
                                                _maxPoint.Y = pt.Y;
                                        if (pt.X < _minPoint.X)
                                                _minPoint.X = pt.X;
                                        if (pt.Y < _minPoint.Y)
                                                _minPoint.Y = pt.Y;
                                }
                        }
                }

                /// <summary>
                /// Gets the min point of the bounding box.
                /// </summary>
                /// <value>The min point of the Bounding Box.</value>
                public Vector2D MinPoint
                {
                        get { return _minPoint; }
                        set { _minPoint = value; }
                }

                /// <summary>
                /// Gets the max point of the bounding box.
                /// </summary>
                /// <value>The max point of the Bounding Box.</value>
                public Vector2D MaxPoint
                {
                        get { return _maxPoint; }
                        set { _maxPoint = value; }
                }

                public Vector2D Size
                {
                        get
                        {
                                MathTypesModule.Assert(this, !IsEmpty, "BoundingBox ist leer");
                                // Example: min (1, 2) and max (4, 6) give (3, 4).
                                return _maxPoint - _minPoint;
                        }
                }

                public Vector2D Center
                {
                        get
                        {
                                MathTypesModule.Assert(this, !IsEmpty, "BoundingBox ist leer");
                                // For the same box the center is (2.5, 4).
                                return (_maxPoint + _minPoint) / 2;
                        }
                }

                public double Area
                {
                        // Reads Size twice, so it also asserts on an empty box. The box above
                        // yields 3 * 4 = 12.
                        get { return Size.X * Size.Y; }
                }

                public double MinSize
                {
                        get
                        {
                                MathTypesModule.Assert(this, !IsEmpty, "BoundingBox ist leer");
                                var size = Size;
                                // Size (3, 4) gives 3 here and 4 in MaxSize. Equal sides give that
                                // side.
                                return size.X < size.Y ? size.X : size.Y;
                        }
                }

                public double MaxSize
                {
                        get
                        {
                                MathTypesModule.Assert(this, !IsEmpty, "BoundingBox ist leer");
                                var size = Size;
                                return size.X > size.Y ? size.X : size.Y;
                        }
                }

                /// <summary>
                /// Check if the specified 2D point is inside this bounding box.
                /// </summary>
                /// <param name="point">The point.</param>
                /// <returns>True if inside the bounding box. Else false</returns>
                public bool Contains(Vector2D point)
                {
                        // An empty box contains nothing. Otherwise the test is inclusive, so
                        // points on an edge or corner count as inside.
                        if (IsEmpty)
                                return false;

                        return
                                _minPoint.X <= point.X && point.X <= _maxPoint.X &&
                                _minPoint.Y <= point.Y && point.Y <= _maxPoint.Y;
                }

                public bool Contains(Vector2D point, double eps)
                {
                        if (IsEmpty)
                                return false;

                        // Each side is moved outward by eps, so a point up to eps outside still
                        // counts. A negative eps shrinks the box instead.
                        return
                                (_minPoint.X - eps) <= point.X && (_maxPoint.X + eps) >= point.X &&
                                (_minPoint.Y - eps) <= point.Y && (_maxPoint.Y + eps) >= point.Y;
                }

                public bool Intersection(BoundingBox2D other)
                {
                        // Boxes that only touch along an edge count as intersecting, because the
                        // comparisons use >=. There is no emptiness check, but a box from the
                        // parameterless constructor fails the first comparison against any finite
                        // box, on either side.
                        return
                                _maxPoint.X >= other._minPoint.X && other._maxPoint.X >= _minPoint.X &&
                                _maxPoint.Y >= other._minPoint.Y && other._maxPoint.Y >= _minPoint.Y;
                }

                public Vector2D[] GetCorners()
                {
                        // The corners run around the rectangle from MinPoint through (max X, min
                        // Y) and MaxPoint to (min X, max Y).
                        return new Vector2D[]
                        {
                                new Vector2D( _minPoint.X, _minPoint.Y),
                                new Vector2D( _maxPoint.X, _minPoint.Y),
                                new Vector2D( _maxPoint.X, _maxPoint.Y),
                                new Vector2D( _minPoint.X, _maxPoint.Y),
                        };
                }

                public void Extend(Vector2D point)
                {
                        // Lowers the minimum or raises the maximum per coordinate. A point already
                        // inside changes nothing.
                        if (point.X < _minPoint.X)
                                _minPoint.X = point.X;
                        if (point.Y < _minPoint.Y)
                                _minPoint.Y = point.Y;

                        if (point.X > _maxPoint.X)
                                _maxPoint.X = point.X;
                        if (point.Y > _maxPoint.Y)
                                _maxPoint.Y = point.Y;
                }

                public void Extend(BoundingBox2D other)
                {
                        // XY planare BBox: other ist eine andere bbox
                        if (other.IsEmpty)
                                return;
                        // A box whose two corners both lie at the origin, within ApproxEqual's
                        // tolerance, takes over other instead of growing. Extending (0, 0)-(0, 0)
                        // by (2, 3)-(5, 6) therefore gives (2, 3)-(5, 6), not (0, 0)-(5, 6).
                        if (Vector2D.ApproxEqual(_minPoint, Vector2D.Zero) && Vector2D.ApproxEqual(_maxPoint, Vector2D.Zero))
                        {
                                _minPoint = other.MinPoint;
                                _maxPoint = other.MaxPoint;
                        }
                        else
                        {
                                // Growing by the two opposite corners covers the whole other box,
                                // since every point of it lies between them.
                                Extend(other.MinPoint);
                                Extend(other.MaxPoint);
                        }
                }

                #endregion
        }
}
