using System;

namespace Landeno.MathTypes
{
    /// <summary>
    /// A 3x3 rotation matrix built from its three columns (the rotated X, Y and Z axes).
    /// </summary>
    public class RotationMatrix
    {
        private readonly double[,] _m = new double[3, 3];

        public RotationMatrix(Vector3D column0, Vector3D column1, Vector3D column2)
        {
            var columns = new[] { column0, column1, column2 };
            for (var c = 0; c < 3; c++)
            {
                for (var r = 0; r < 3; r++)
                {
                    _m[r, c] = columns[c][r];
                }
            }
        }

        /// <summary>
        /// Angles (radians) about the fixed axes X, then Y, then Z: R = Rz(angle3) * Ry(angle2) * Rx(angle1).
        /// </summary>
        public void GetRotAnglesXYZ(out double angle1, out double angle2, out double angle3)
        {
            angle2 = Math.Asin(Math.Clamp(-_m[2, 0], -1, 1));
            if (Math.Abs(Math.Cos(angle2)) > 1e-9)
            {
                angle1 = Math.Atan2(_m[2, 1], _m[2, 2]);
                angle3 = Math.Atan2(_m[1, 0], _m[0, 0]);
            }
            else
            {
                // Gimbal lock: only the sum of angle1 and angle3 is defined, angle3 is set to 0.
                angle1 = Math.Atan2(-_m[1, 2], _m[1, 1]);
                angle3 = 0;
            }
        }

        /// <summary>
        /// Angles (radians) about Z, then the rotated X, then the rotated Y: R = Rz(angle1) * Rx(angle2) * Ry(angle3).
        /// </summary>
        public void GetRotAnglesZRXRY(out double angle1, out double angle2, out double angle3)
        {
            angle2 = Math.Asin(Math.Clamp(_m[2, 1], -1, 1));
            if (Math.Abs(Math.Cos(angle2)) > 1e-9)
            {
                angle1 = Math.Atan2(-_m[0, 1], _m[1, 1]);
                angle3 = Math.Atan2(-_m[2, 0], _m[2, 2]);
            }
            else
            {
                // Gimbal lock: only the sum of angle1 and angle3 is defined, angle3 is set to 0.
                angle1 = Math.Atan2(_m[1, 0], _m[0, 0]);
                angle3 = 0;
            }
        }
    }
}
