/*
 * A mutable 3D value type for points and directions. Operators and static helpers always build new
 * values, while Normalize and MakeUnion change the instance they are called on. GetNormalized
 * normalises a copy, so the caller's vector keeps its length. Equals compares components exactly,
 * while ApproxEqual compares each component within an absolute tolerance.
 */
using System;
using System.Globalization;

namespace Landeno.MathTypes
{
    /// <summary>
    /// A mutable 3D point or direction. Being a struct, every assignment copies it.
    /// </summary>
    [Serializable]
    public struct Vector3D : IVector, IEquatable<Vector3D>
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3D(Vector3D other)
            : this(other.X, other.Y, other.Z)
        {
        }

        /// <summary>
        /// The 2D vector is placed in the Z = 0 plane.
        /// </summary>
        public Vector3D(Vector2D other)
            : this(other.X, other.Y, 0)
        {
        }

        public Vector3D(Vector2D other, double z)
            : this(other.X, other.Y, z)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// 0 is X, 1 is Y, 2 is Z.
        /// </summary>
        public double this[int index] => index switch
        {
            0 => X,
            1 => Y,
            2 => Z,
            _ => throw new ArgumentOutOfRangeException(nameof(index))
        };

        public static Vector3D Zero => new(0, 0, 0);

        public static Vector3D XAxis => new(1, 0, 0);

        public static Vector3D YAxis => new(0, 1, 0);

        public static Vector3D ZAxis => new(0, 0, 1);

        public static bool ApproxEqual(Vector3D a, Vector3D b) => ApproxEqual(a, b, 1e-9);

        /// <summary>
        /// The tolerance is absolute per component.
        /// </summary>
        public static bool ApproxEqual(Vector3D a, Vector3D b, double tolerance)
        {
            // Because each component is tested on its own, two vectors can be up to tolerance × √3
            // apart and still count as equal.
            return Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance && Math.Abs(a.Z - b.Z) <= tolerance;
        }

        public static double DotProduct(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static double AbsDotProduct(Vector3D a, Vector3D b) => Math.Abs(DotProduct(a, b));

        /// <summary>
        /// Right-handed cross product: XAxis x YAxis = ZAxis.
        /// </summary>
        public static Vector3D CrossProduct(Vector3D a, Vector3D b)
        {
            // Trace: XAxis × YAxis = (0·0 − 0·1, 0·0 − 1·0, 1·1 − 0·0) = (0, 0, 1).
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>
        /// The unsigned angle between the vectors in radians, in [0, PI]. A zero vector gives NaN.
        /// </summary>
        public static double Angle(Vector3D a, Vector3D b)
        {
            var cos = DotProduct(a, b) / (a.GetLength() * b.GetLength());
            // For parallel vectors, rounding can push the quotient just past ±1, where Acos would
            // give NaN. The clamp turns that case into 0 or π.
            return Math.Acos(Math.Clamp(cos, -1, 1));
        }

        public static Vector3D Divide(Vector3D v, double divisor) => v / divisor;

        public static Vector3D Scale(Vector3D v, Vector3D scale) => new(v.X * scale.X, v.Y * scale.Y, v.Z * scale.Z);

        public double GetLength() => Math.Sqrt(GetLengthSquared());

        public double GetLengthSquared() => X * X + Y * Y + Z * Z;

        public bool IsNormalized() => MathFunctions.ApproxEquals(GetLength(), 1);

        public void Normalize()
        {
            // For a zero vector this divides 0 by 0, so every component becomes NaN.
            this /= GetLength();
        }

        public Vector3D GetNormalized()
        {
            // Assigning this copies the struct, so normalising res leaves the original unchanged.
            var res = this;
            res.Normalize();
            return res;
        }

        /// <summary>
        /// Keeps the components that agree with other (within 1e-7) and sets the others to
        /// double.MinValue, as for a multi-selection in a property grid.
        /// </summary>
        public void MakeUnion(Vector3D other)
        {
            if (!MathFunctions.ApproxEquals(X, other.X, 1e-7))
            {
                // Example: (1; 2; 3) with (1; 2.5; 3) leaves (1; double.MinValue; 3). The 1e-7
                // tolerance here is looser than the default 1e-9.
                X = double.MinValue;
            }
            if (!MathFunctions.ApproxEquals(Y, other.Y, 1e-7))
            {
                Y = double.MinValue;
            }
            if (!MathFunctions.ApproxEquals(Z, other.Z, 1e-7))
            {
                Z = double.MinValue;
            }
        }

        public Vector2D ToVector2DXY() => new(X, Y);

        /// <summary>
        /// Drops Y, giving the projection onto the XZ plane as a 2D vector.
        /// </summary>
        public Vector2D ToVector2DXZ() => new(X, Z);

        public static Vector3D operator +(Vector3D a, Vector3D b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3D operator -(Vector3D a, Vector3D b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3D operator -(Vector3D v) => new(-v.X, -v.Y, -v.Z);

        /// <summary>
        /// Dot product.
        /// </summary>
        public static double operator *(Vector3D a, Vector3D b) => DotProduct(a, b);

        /// <summary>
        /// Cross product.
        /// </summary>
        public static Vector3D operator %(Vector3D a, Vector3D b) => CrossProduct(a, b);

        /// <summary>
        /// A scalar times a vector gives a vector, but vector * vector gives the dot product and %
        /// gives the cross product. So (direction * z) * z in IfcFileReader scales z by a dot
        /// product.
        /// </summary>
        public static Vector3D operator *(double f, Vector3D v) => new(f * v.X, f * v.Y, f * v.Z);

        public static Vector3D operator *(Vector3D v, double f) => new(v.X * f, v.Y * f, v.Z * f);

        public static Vector3D operator /(Vector3D v, double d) => new(v.X / d, v.Y / d, v.Z / d);

        /// <summary>
        /// Exact comparison through double.Equals, which, unlike ==, treats NaN as equal to NaN.
        /// </summary>
        public bool Equals(Vector3D other) => X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);

        public override bool Equals(object? obj) => obj is Vector3D other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(X, Y, Z);

        /// <summary>
        /// The invariant culture keeps '.' as the decimal point, and "; " separates the components,
        /// as in (1; 2.5; 0).
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}; {1}; {2})", X, Y, Z);
    }
}
