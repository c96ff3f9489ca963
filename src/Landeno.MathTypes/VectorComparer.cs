using System.Linq;
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// This comparer is an extension allowing to compare vectors with tolerance
    /// The default .Net comparer doesn't allow us to make there Equals method with tolerance
    /// </summary>
    public struct VectorEqualityComparer : IEqualityComparer<Vector2D>, IEqualityComparer<Vector3D>
    {
        /// <summary>
        /// Tolerance that will be used while comparing
        /// </summary>
        public double Tolerance;

        public VectorEqualityComparer(double tolerance)
        {
            Tolerance = tolerance;
        }

        public bool Equals(Vector2D x, Vector2D y)
        {
            // A default-constructed struct has Tolerance 0, so this assert flags a comparer that
            // was never given a tolerance.
            MathTypesModule.Assert(this, Tolerance != 0, "Toleranz nicht initialisiert");
            return Vector2D.ApproxEqual(x, y, Tolerance);
        }

        /// <summary>
        /// Equality within Tolerance has no coordinate-based hash that keeps equal vectors
        /// together, so every vector hashes alike, as in the coordinate-system comparer.
        /// </summary>
        public int GetHashCode(Vector2D obj)
        {
            return 0;
        }

        public bool Equals(Vector3D x, Vector3D y)
        {
            MathTypesModule.Assert(this, Tolerance != 0, "Toleranz nicht initialisiert");
            return Vector3D.ApproxEqual(x, y, Tolerance);
        }

        public int GetHashCode(Vector3D obj)
        {
            return 0;
        }
    }

    public class VectorEnumerableEqualityComparer : IEqualityComparer<IEnumerable<Vector2D>>, IEqualityComparer<IEnumerable<Vector3D>>
    {
        /// <summary>
        /// Tolerance that will be used while comparing
        /// </summary>
        public double Tolerance;

        public VectorEnumerableEqualityComparer(double tolerance)
        {
            Tolerance = tolerance;
        }

        public bool Equals(IEnumerable<Vector2D> x, IEnumerable<Vector2D> y)
        {
            // Element by element in order: a different count or order of points makes the
            // sequences unequal.
            return x.SequenceEqual(y, new VectorEqualityComparer(Tolerance));
        }

        public int GetHashCode(IEnumerable<Vector2D> obj)
        {
            // Sequences equal within the tolerance have the same count, whatever their coordinates.
            return obj.Count();
        }

        public bool Equals(IEnumerable<Vector3D> x, IEnumerable<Vector3D> y)
        {
            return x.SequenceEqual(y, new VectorEqualityComparer(Tolerance));
        }

        public int GetHashCode(IEnumerable<Vector3D> obj)
        {
            return obj.Count();
        }
    }
}
