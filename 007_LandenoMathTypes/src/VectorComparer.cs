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
        /// Returns the exact hash, so two vectors that are equal within Tolerance can hash
        /// differently; hash-based collections may keep both.
        /// </summary>
        public int GetHashCode(Vector2D obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(Vector3D x, Vector3D y)
        {
            MathTypesModule.Assert(this, Tolerance != 0, "Toleranz nicht initialisiert");
            return Vector3D.ApproxEqual(x, y, Tolerance);
        }

        public int GetHashCode(Vector3D obj)
        {
            return obj.GetHashCode();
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
            // XOR ignores position, so the same points in any order give the same hash; an empty
            // sequence hashes to 0.
            return obj.Aggregate(0, (current, vec) => current ^ (vec.GetHashCode() * 397));
        }

        public bool Equals(IEnumerable<Vector3D> x, IEnumerable<Vector3D> y)
        {
            return x.SequenceEqual(y, new VectorEqualityComparer(Tolerance));
        }

        public int GetHashCode(IEnumerable<Vector3D> obj)
        {
            return obj.Aggregate(0, (current, vec) => current ^ (vec.GetHashCode() * 397));
        }
    }
}
