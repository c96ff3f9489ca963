using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Ein MultiPolygon2D, dessen Daten nach Bedarf geladen werden
    /// </summary>
    /// <typeparam name="T">Der Typ der zum Laden verwendet werden soll</typeparam>
    public class OuterLoopMultiPolygon2D<T>: IMultiPolygon2D
    {
        /// <summary>
        /// Holds the source data. The rings are read from it each time they are requested.
        /// </summary>
        private readonly T _data;
        private readonly Func<T, IEnumerable<Vector2D>> _func;
        
        public OuterLoopMultiPolygon2D(T data, Func<T, IEnumerable<Vector2D>> func)
        {
            _data = data;
            _func = func;
        }
        
        /// <summary>
        /// Calls the function on every access, so results are never cached. There is always exactly
        /// one outer ring and no cut-outs.
        /// </summary>
        public IEnumerable<IEnumerable<Vector2D>> OuterLoops => Enumerable.Repeat(_func.Invoke(_data), 1);

        public IEnumerable<IEnumerable<Vector2D>> InnerLoops => Enumerable.Empty<IEnumerable<Vector2D>>();
    }
}
