using System;
using System.ComponentModel;
using System.Globalization;

namespace Landeno.MathTypes
{
    /// <summary>
    /// A mutable 2D point or direction. Being a struct, every assignment copies it.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Vector2DConverter))]
    public struct Vector2D : IVector, IEquatable<Vector2D>
    {
        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vector2D(Vector2D other)
            : this(other.X, other.Y)
        {
        }

        /// <summary>
        /// Takes X and Y and drops Z.
        /// </summary>
        public Vector2D(Vector3D other)
            : this(other.X, other.Y)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public static Vector2D Zero => new(0, 0);

        public static Vector2D XAxis => new(1, 0);

        public static Vector2D YAxis => new(0, 1);

        /// <summary>
        /// Marks "no value": every component is double.MinValue, the marker that MakeUnion and
        /// EnumerableExtensions.MakeCommonDouble use.
        /// </summary>
        public static Vector2D EmptyValues => new(double.MinValue, double.MinValue);

        public static bool ApproxEqual(Vector2D a, Vector2D b) => ApproxEqual(a, b, 1e-9);

        /// <summary>
        /// The tolerance is absolute per component.
        /// </summary>
        public static bool ApproxEqual(Vector2D a, Vector2D b, double tolerance)
        {
            return Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance;
        }

        public static double Distance(Vector2D a, Vector2D b) => (a - b).GetLength();

        public static double DistanceSquared(Vector2D a, Vector2D b) => (a - b).GetLengthSquared();

        public static double DotProduct(Vector2D a, Vector2D b) => a.X * b.X + a.Y * b.Y;

        /// <summary>
        /// Z of the 3D cross product: positive when b lies counter-clockwise of a.
        /// </summary>
        public static double CrossProduct(Vector2D a, Vector2D b) => a.X * b.Y - a.Y * b.X;

        public static Vector2D Scale(Vector2D v, Vector2D scale) => new(v.X * scale.X, v.Y * scale.Y);

        public double GetLength() => Math.Sqrt(GetLengthSquared());

        public double GetLengthSquared() => X * X + Y * Y;

        public bool IsZero() => ApproxEqual(this, Zero);

        public void Normalize()
        {
            this /= GetLength();
        }

        public Vector2D GetNormalized()
        {
            var res = this;
            res.Normalize();
            return res;
        }

        /// <summary>
        /// Keeps the components that agree with other (within 1e-7) and sets the others to
        /// double.MinValue, as for a multi-selection in a property grid.
        /// </summary>
        public void MakeUnion(Vector2D other)
        {
            if (!MathFunctions.ApproxEquals(X, other.X, 1e-7))
            {
                X = double.MinValue;
            }
            if (!MathFunctions.ApproxEquals(Y, other.Y, 1e-7))
            {
                Y = double.MinValue;
            }
        }

        public static Vector2D operator +(Vector2D a, Vector2D b) => new(a.X + b.X, a.Y + b.Y);

        public static Vector2D operator -(Vector2D a, Vector2D b) => new(a.X - b.X, a.Y - b.Y);

        public static Vector2D operator -(Vector2D v) => new(-v.X, -v.Y);

        /// <summary>
        /// Dot product.
        /// </summary>
        public static double operator *(Vector2D a, Vector2D b) => DotProduct(a, b);

        public static Vector2D operator *(double f, Vector2D v) => new(f * v.X, f * v.Y);

        public static Vector2D operator *(Vector2D v, double f) => new(v.X * f, v.Y * f);

        public static Vector2D operator /(Vector2D v, double d) => new(v.X / d, v.Y / d);

        public static implicit operator Vector3D(Vector2D v) => new(v.X, v.Y, 0);

        public static explicit operator Vector2D(Vector3D v) => new(v.X, v.Y);

        public bool Equals(Vector2D other) => X.Equals(other.X) && Y.Equals(other.Y);

        public override bool Equals(object? obj) => obj is Vector2D other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(X, Y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}; {1})", X, Y);
    }
}
