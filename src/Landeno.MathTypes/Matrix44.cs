namespace Landeno.MathTypes
{
    /// <summary>
    /// A 4x4 matrix indexed [row, column]. As a transformation, columns 0-2 hold the axes and
    /// column 3 the translation; a new matrix is the identity.
    /// </summary>
    public class Matrix44
    {
        private readonly double[,] _m = new double[4, 4];

        public Matrix44()
        {
            for (var i = 0; i < 4; i++)
            {
                _m[i, i] = 1;
            }
        }

        public Matrix44(Matrix44 other)
        {
            _m = (double[,])other._m.Clone();
        }

        public double this[int row, int col]
        {
            get => _m[row, col];
            set => _m[row, col] = value;
        }

        /// <summary>
        /// Transposes the matrix in place.
        /// </summary>
        public void Trans()
        {
            for (var r = 0; r < 4; r++)
            {
                for (var c = r + 1; c < 4; c++)
                {
                    (_m[r, c], _m[c, r]) = (_m[c, r], _m[r, c]);
                }
            }
        }

        /// <summary>
        /// Multiplies a direction by the 3x3 rotation part; the translation is not applied.
        /// </summary>
        public Vector3D MultVec(Vector3D v)
        {
            return new Vector3D(
                _m[0, 0] * v.X + _m[0, 1] * v.Y + _m[0, 2] * v.Z,
                _m[1, 0] * v.X + _m[1, 1] * v.Y + _m[1, 2] * v.Z,
                _m[2, 0] * v.X + _m[2, 1] * v.Y + _m[2, 2] * v.Z);
        }

        public static Matrix44 operator *(Matrix44 a, Matrix44 b)
        {
            var res = new Matrix44();
            for (var r = 0; r < 4; r++)
            {
                for (var c = 0; c < 4; c++)
                {
                    var sum = 0.0;
                    for (var k = 0; k < 4; k++)
                    {
                        sum += a._m[r, k] * b._m[k, c];
                    }
                    res._m[r, c] = sum;
                }
            }
            return res;
        }

        /// <summary>
        /// Transforms a point: rotation part plus translation.
        /// </summary>
        public static Vector3D operator *(Matrix44 m, Vector3D p)
        {
            return m.MultVec(p) + new Vector3D(m._m[0, 3], m._m[1, 3], m._m[2, 3]);
        }
    }
}
