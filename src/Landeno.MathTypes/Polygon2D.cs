using System;
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Ebenes Polygon <see cref="Polygon{T}"/>
    /// </summary>
    public class Polygon2D: Polygon<Vector2D>, IPolygon2D
    {
        /// <summary>
        /// Umschließt ein Polygon, dessen OuterPoints von der angegebenen
        /// Funktion zurückgegeben werden.
        /// </summary>
        public static IPolygon2D Wrap(
            Func<IEnumerable<Vector2D>> outerLoopFunc)
        {
            // The generic Wrap repeats this check. This one reports it against Polygon2D.
            MathTypesModule.Assert(typeof(Polygon2D), outerLoopFunc != null);
            return Wrap<Polygon2D>(outerLoopFunc);
        }

        /// <summary>
        /// Umschließt ein Polygon, dessen OuterPoints und InnerPoints 
        /// von den angegebenen Funktionen zurückgegeben werden. 
        /// Die Inner-Funktion muss eine Liste an Listen von Vector2D
        /// zurückgeben.
        /// </summary>
        public static IPolygon2D Wrap(
            Func<IEnumerable<Vector2D>> outerLoopFunc,
            Func<IEnumerable<IEnumerable<Vector2D>>> innerLoopsFunc)
        {
            MathTypesModule.Assert(typeof(Polygon2D), outerLoopFunc != null);
            MathTypesModule.Assert(typeof(Polygon2D), innerLoopsFunc != null);
            // Both functions are called again on every read of the points, so the wrapped polygon
            // always reflects their current results.
            return Wrap<Polygon2D>(outerLoopFunc, innerLoopsFunc);
        }
    }
}
