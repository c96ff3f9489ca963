/*
 * Declares a contract that exposes a shape's outline as a sequence of 2D points.
 */
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    public interface IContour
    {
        IEnumerable<Vector2D> ContourPoints { get; }
    }
}
