using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Interface for a polygon which consists of multiple other polygon
    /// (It may have holes or be a curve or diffrent Surface)
    /// </summary>
    public interface IMultiPolygon2D
    {
        /// <summary>
        /// Each item of this consists of a outer loop of other polygon.
        /// </summary>
        IEnumerable<IEnumerable<Vector2D>> OuterLoops { get; }

        /// <summary>
        /// Each item of this consists of a inner loop of other polygon.
        /// Can be as many as needed
        /// </summary>
        IEnumerable<IEnumerable<Vector2D>> InnerLoops { get; }
    }
}
