/*
 * Holds 2D outer loops and inner cut-out loops as lists owned by the instance, and copies each
 * loop from the caller's sequence whenever it is constructed, added or replaced. Index-based
 * methods edit outer loops and their points in place. An out-of-range index makes them return
 * false and change nothing. BoundingBox and Center look at outer loops only, while Scale and
 * MirrorX rewrite every point of both kinds of loop. The static From overloads build an instance
 * from loops grouped outer-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Outer and inner loops sit in separate lists, and nothing here links an inner loop to a
    /// particular outer loop.
    /// </summary>
    public class MultiPolygon2D : IMultiPolygon2D
    {
        private readonly List<List<Vector2D>> _outerLoops = [];
        private readonly List<List<Vector2D>> _innerLoops = [];

        /// <summary>
        /// Each given loop is copied into its own list, so later changes to the caller's sequences
        /// don't reach this instance. A null argument leaves that side with no loops.
        /// </summary>
        public MultiPolygon2D(
            IEnumerable<IEnumerable<Vector2D>>? outerPoints,
            IEnumerable<IEnumerable<Vector2D>>? innerPoints)
        {
            _outerLoops.Clear();
            _innerLoops.Clear();

            if (outerPoints != null)
            {
                MathTypesModule.Assert(
                    this,
                    outerPoints.All(p => p != null),
                    "null-Wert in OuterLoopliste");

                _outerLoops.AddRange(
                    outerPoints.Select(l =>
                        l
                            .ToList()
                    )
                );
            }

            if (innerPoints != null)
            {
                MathTypesModule.Assert(
                    this,
                    innerPoints.All(p => p != null),
                    "null-Wert in InnerLoopliste");

                _innerLoops.AddRange(
                    innerPoints.Select(l =>
                        l
                            .ToList()
                    )
                );
            }
        }

        public MultiPolygon2D(
            IEnumerable<Vector2D> points)
            : this(Enumerable.Repeat(points, 1), null)
        {
        }

        /// <summary>
        /// Erstellt eine Kopie von <paramref name="surface"/>
        /// </summary>
        public MultiPolygon2D(IMultiPolygon2D surface)
            : this(surface.OuterLoops, surface.InnerLoops)
        {
        }

        /// <summary>
        /// Erzeugt ein leeres Surface
        /// </summary>
        public MultiPolygon2D()
            : this(null, null)
        {
        }

        #region Properties
        /// <summary>
        /// Returns the stored lists themselves, not copies, so edits made later through the index
        /// methods show up in any sequence obtained here.
        /// </summary>
        public IEnumerable<IEnumerable<Vector2D>> OuterLoops
        {
            get { return _outerLoops; }
        }

        public IEnumerable<IEnumerable<Vector2D>> InnerLoops
        {
            get { return _innerLoops; }
        }

        /// <summary>
        /// Fügt am Ende der Liste außen eine Polylinie hinzu.
        /// </summary>
        public bool AddOuterLoop(IEnumerable<Vector2D> polygon)
        {
            // A null polygon adds nothing and returns false. Otherwise the points are copied into
            // a new list that is appended after the existing loops.
            var success = polygon != null;
            if (polygon != null)
                _outerLoops.Add(new List<Vector2D>(polygon));
            return success;
        }

        /// <summary>
        /// Entfernt am Index <paramref name="index"/> eine Outerloop
        /// </summary>
        public bool RemoveOuterLoop(int index)
        {
            // Valid indexes run from 0 to Count - 1. Any other index leaves the list unchanged and
            // returns false, and on removal the later loops shift down by one.
            var success = index >= 0 && index < _outerLoops.Count;
            if (success)
                _outerLoops.RemoveAt(index);
            return success;
        }

        /// <summary>
        /// Ersetzt am Index <paramref name="index"/> eine Outerloop
        /// </summary>
        public bool SetOuterLoop(int index, IEnumerable<Vector2D> polygon)
        {
            var success = index >= 0 && index < _outerLoops.Count;
            if (success)
                _outerLoops[index] = new List<Vector2D>(polygon);
            return success;
        }

        /// <summary>
        /// Ersetzt an der Position <paramref name="pointIndex"/> in Polygon
        /// <paramref name="polygonIndex"/> den aktuellen Punkt
        /// mit <paramref name="position"/>
        /// </summary>
        public bool SetOuterLoopPoint(
            int polygonIndex,
            int pointIndex,
            Vector2D position)
        {
            // Both indexes must be in range, and a bad polygonIndex fails before the point list is
            // looked at.
            var success = polygonIndex >= 0 && polygonIndex < _outerLoops.Count;
            if (success)
            {
                var polygon = _outerLoops[polygonIndex];
                success = pointIndex >= 0 && pointIndex < polygon.Count;
                if (success)
                    polygon[pointIndex] = position;
            }
            return success;
        }

        /// <summary>
        /// Fügt im Polygon <paramref name="polygonIndex"/> 
        /// an der Position <paramref name="pointIndex"/> den 
        /// Punkt <paramref name="position"/> ein.
        /// </summary>
        public bool InsertOuterLoopPoint(
            int polygonIndex,
            int pointIndex,
            Vector2D position)
        {
            var success = polygonIndex >= 0 && polygonIndex < _outerLoops.Count;
            if (success)
            {
                var polygon = _outerLoops[polygonIndex];
                // Unlike set and remove, pointIndex may equal Count, which appends: for a 4-point
                // loop, index 4 adds a fifth point at the end and index 5 returns false.
                success = pointIndex >= 0 && pointIndex <= polygon.Count;
                if (success)
                    polygon.Insert(pointIndex, position);
            }
            return success;
        }

        /// <summary>
        /// Entfernt im Polygon <paramref name="polygonIndex"/> 
        /// den Punkt an der Stelle <paramref name="pointIndex"/>
        /// </summary>
        public bool RemoveOuterLoopPoint(int polygonIndex, int pointIndex)
        {
            var success = polygonIndex >= 0 && polygonIndex < _outerLoops.Count;
            if (success)
            {
                var polygon = _outerLoops[polygonIndex];
                // Removing may leave a loop with fewer than three points, or none, because no
                // minimum size is enforced here.
                success = pointIndex >= 0 && pointIndex < polygon.Count;
                if (success)
                    polygon.RemoveAt(pointIndex);
            }
            return success;
        }
        #endregion

        #region Cutout

        public int InnerLoopCount
        {
            get { return _innerLoops.Count; }
        }

        public bool AddInnerLoop(IEnumerable<Vector2D> cutout)
        {
            var success = cutout != null;
            if (cutout != null)
                _innerLoops.Add(new List<Vector2D>(cutout));
            return success;
        }

        public bool RemoveInnerLoop(int index)
        {
            var success = index >= 0 && index < _innerLoops.Count;
            if (success)
                _innerLoops.RemoveAt(index);
            return success;
        }
        #endregion

        /// <summary>
        /// Bounding box von allen PolygonalChains im MultiPolygon
        /// </summary>
        public BoundingBox2D BoundingBox
        {
            get
            {
                // Starts from an empty box and widens it by one box per outer loop. With no outer
                // loops the empty box is returned, and inner loops never affect the result.
                var result = BoundingBox2D.CreateEmpty();
                foreach (var box in
                    from polygon in _outerLoops
                    select new BoundingBox2D(polygon))
                {
                    result.Extend(box);
                }
                return result;
            }
        }

        /// <summary>
        /// Scales about the origin, not about the center: with scaleX 2 and scaleY 0.5, the point
        /// (2, 3) becomes (4, 1.5).
        /// </summary>
        public void Scale(double scaleX, double scaleY)
        {
            foreach (var outerLoop in _outerLoops)
            {
                for (var i = 0; i < outerLoop.Count; i++)
                {
                    outerLoop[i] = new Vector2D(
                        outerLoop[i].X * scaleX,
                        outerLoop[i].Y * scaleY);
                }
            }

            foreach (var loop in _innerLoops)
            {
                for (var i = 0; i < loop.Count; i++)
                {
                    loop[i] = new Vector2D(
                        loop[i].X * scaleX,
                        loop[i].Y * scaleY);
                }
            }
        }

        /// <summary>
        /// Builds one box over the points of all outer loops together. With no outer loops it falls
        /// back to Vector2D.EmptyValues instead of a box center.
        /// </summary>
        public Vector2D Center =>
            _outerLoops.Any()
                ? new BoundingBox2D(
                    _outerLoops.SelectMany(loop => loop)).Center
                : Vector2D.EmptyValues;

        /// <summary>
        /// Reflects each x across the vertical line at xCoordinate and leaves y unchanged: with
        /// xCoordinate 5, x = 7 gives delta 2 and a new x of 3.
        /// </summary>
        public void MirrorX(double xCoordinate)
        {
            foreach (var outer in _outerLoops)
            {
                for (var i = 0; i < outer.Count; i++)
                {
                    var p = outer[i];
                    var delta = p.X - xCoordinate;
                    p.X = xCoordinate - delta;
                    outer[i] = p;
                }
                // A reflection turns the loop's winding direction around, and reversing the point
                // order turns it back, so outer and inner loops keep their original orientation.
                outer.Reverse();
            }
            foreach (var inner in _innerLoops)
            {
                for (var i = 0; i < inner.Count; i++)
                {
                    var p = inner[i];
                    var delta = p.X - xCoordinate;
                    p.X = xCoordinate - delta;
                    inner[i] = p;
                }
                inner.Reverse();
            }
        }

        public void MirrorX()
        {
            MirrorX(Center.X);
        }


        /// <summary>
        /// Treats the first loop as the only outer loop and every later loop as an inner loop. A
        /// null or empty sequence returns null, and no point-count check is made here.
        /// </summary>
        public static MultiPolygon2D? From(
            IEnumerable<IEnumerable<Vector2D>>? surfaceLoops)
        {
            MultiPolygon2D? result = null;

            if (surfaceLoops != null && surfaceLoops.Any())
            {
                // erste Outerloop
                // (Fehlerhafte Geometrien werden hier zusammen gefasst)
                var outerLoops = new List<IEnumerable<Vector2D>>();

                using var ol = surfaceLoops.GetEnumerator();
                if (ol.MoveNext())
                {
                    // The list named outerLoops collects the loops after the first, and they are
                    // passed on as inner loops.
                    var currOuterLoop = ol.Current;
                    while (ol.MoveNext())
                    {
                        var currInnerLoop = ol.Current;
                        outerLoops.Add(currInnerLoop);
                    }
                    result = new MultiPolygon2D(
                        Enumerable.Repeat(
                            currOuterLoop, 1),
                        outerLoops);
                }
            }
            return result;
        }


        /// <summary>
        /// Each element is one surface whose first loop is its outer loop and whose remaining loops
        /// are cut-outs, and all surfaces are pooled into one outer list and one inner list. Null
        /// returns null, while an empty sequence returns an empty instance.
        /// </summary>
        public static MultiPolygon2D? From(
            IEnumerable<IEnumerable<IEnumerable<Vector2D>>>? surfaceLoops)
        {
            MultiPolygon2D? result = null;
            if (surfaceLoops != null)
            {
                // erste Outerloop
                // (Fehlerhafte Geometrien werden hier zusammen gefasst)
                var outerLoops = new List<IEnumerable<Vector2D>>();
                var innerLoops = new List<IEnumerable<Vector2D>>();
                foreach (var sl in surfaceLoops)
                {
                    using var lop = sl.GetEnumerator();
                    if (lop.MoveNext())
                    {
                        var currOuterLoop = lop.Current;
                        MathTypesModule.Assert(
                            typeof(MultiPolygon2D),
                            currOuterLoop != null && currOuterLoop.Count() >= 3);
                        // An outer loop needs at least three points. If it is null or shorter, the
                        // whole surface is dropped, including its inner loops.
                        if (currOuterLoop != null && currOuterLoop.Count() >= 3)
                        {
                            outerLoops.Add(currOuterLoop);
                            while (lop.MoveNext())
                            {
                                var currInnerLoop = lop.Current;
                                MathTypesModule.Assert(
                                    typeof(MultiPolygon2D),
                                    currInnerLoop != null && currInnerLoop.Count() >= 3);
                                // Inner loops are filtered one by one by the same three-point
                                // rule, so a short cut-out is dropped without affecting its outer
                                // loop.
                                if (currInnerLoop != null && currInnerLoop.Count() >= 3)
                                {
                                    innerLoops.Add(currInnerLoop);
                                }
                            }
                        }
                    }
                }
                result = new MultiPolygon2D(outerLoops, innerLoops);
            }
            return result;
        }
    }
}
