/*
 * Numeric helpers shared by the vector types: pass-throughs to Math, angle normalisation into [0,
 * 2π), and comparisons with an inclusive absolute tolerance that defaults to 1e-9.
 */
using System;

namespace Landeno.MathTypes
{
    public static class MathFunctions
    {
        public const double TWO_PI = 2 * Math.PI;

        public static double Sqrt(double value) => Math.Sqrt(value);

        public static double Abs(double value) => Math.Abs(value);

        /// <summary>
        /// Brings the angle (radians) into [0, 2PI).
        /// </summary>
        public static void NormalizeAngle(ref double angle)
        {
            // % keeps the sign of the dividend, so -π/2 stays -π/2 here and becomes 3π/2 below.
            angle %= TWO_PI;
            if (angle < 0)
            {
                angle += TWO_PI;
            }
            // A tiny negative angle can round up to exactly 2PI.
            if (angle >= TWO_PI)
            {
                angle = 0;
            }
        }

        /// <summary>
        /// Written as an extension method, so callers can write x.ApproxZero().
        /// </summary>
        public static bool ApproxZero(this double value, double eps = 1e-9)
        {
            return Math.Abs(value) <= eps;
        }

        public static bool ApproxEquals(double a, double b, double tolerance = 1e-9)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }
}
