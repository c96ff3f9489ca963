/*
 * Specializes Polygon for Vector3D points: the public constructors pass their loops to the base
 * class, which copies them, while the private one keeps the given LoopWrapper.
 */
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Räumliches Polygon <see cref="Polygon{T}"/>
    /// </summary>
    public class Polygon3D: Polygon<Vector3D>, IPolygon3D
    {
        public Polygon3D()
        {
        }

        public Polygon3D(IEnumerable<Vector3D> outerLoop)
            :base(outerLoop)
        {
        }

        public Polygon3D(IEnumerable<Vector3D> outerLoop, IEnumerable<IEnumerable<Vector3D>> innerLoops)
            :base(outerLoop, innerLoops)
        {
        }

        private Polygon3D(LoopWrapper loopWrapper)
            :base(loopWrapper)
        {
        }
    }
}
