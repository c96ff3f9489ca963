/*
 * Provides fixed sets of unit direction vectors: one spread over the whole sphere and one around a
 * circle in the XY plane. Each set is built by its factory method the first time its property is
 * read. After that, the same list is handed back on every read.
 */
using System;
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    public static class VectorSamples
    {
        /// <summary>
        /// With Lazy's default mode, the factory runs at most once, even when several threads read
        /// the property for the first time at once.
        /// </summary>
        private static readonly Lazy<List<Vector3D>> _uniformSphereVectors = new Lazy<List<Vector3D>>(CreateUniformSphereSamples);

        private static readonly Lazy<List<Vector3D>> _uniformCircleVectors = new Lazy<List<Vector3D>>(CreateUniformCircleSamples);

        public static IEnumerable<Vector3D> UniformSphere
        {
            get => _uniformSphereVectors.Value;
        }

        public static IEnumerable<Vector3D> UniformCircleZ
        {
            get => _uniformCircleVectors.Value;
        }

        private static List<Vector3D> CreateUniformSphereSamples()
        {
            var list = new List<Vector3D>();

            const int u = 20;
            const int v = 20;
            const double du = 1d / u;
            const double dv = 1d / v;

            // The outer loop walks bands of z and the inner loop walks azimuth, each stepping by a
            // twentieth of its range.
            for (double i = 0; i < 1; i += du)
            {
                for (double j = 0; j < 1; j += dv)
                {
                    // Stepping z evenly from 1 down to -1 with a matching azimuth gives equal area
                    // per sample, which is the Archimedes cylinder projection; each z is the middle
                    // of its band, so neither pole is sampled twenty times over.
                    var z = 1 - (2 * (i + (du / 2)));
                    // Math.Max stops rounding from making 1 - z² slightly negative, which would
                    // make Math.Sqrt return NaN.
                    var r = Math.Sqrt(Math.Max(0, 1 - (z * z)));
                    var theta = MathFunctions.TWO_PI * j;
                    var x = r * Math.Cos(theta);
                    var y = r * Math.Sin(theta);

                    var vector = new Vector3D(x, y, z);
                    // Here r² + z² is already 1, so normalizing only trims rounding error.
                    vector.Normalize();
                    list.Add(vector);
                }
            }

            return list;
        }

        private static List<Vector3D> CreateUniformCircleSamples()
        {
            var list = new List<Vector3D>();

            const int u = 20;
            const double du = 1d / u;

            // Steps of a twentieth of a turn give directions 18 degrees apart, starting at (1, 0,
            // 0).
            for (double j = 0; j < 1; j += du)
            {
                // Theta runs from 0 toward 2π, and each direction has z = 0.
                var theta = MathFunctions.TWO_PI * j;
                var x = Math.Cos(theta);
                var y = Math.Sin(theta);

                var vector = new Vector3D(x, y, 0);
                vector.Normalize();
                list.Add(vector);
            }

            return list;
        }
    }
}
