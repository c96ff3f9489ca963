namespace Landeno.MathTypes
{
    public static class GeometricTolerance
    {
        /// <summary>
        /// Default tolerance for point-on-line and intersection tests, the same 0.00001 that the
        /// Line2D methods use as their default.
        /// </summary>
        public const double defaultLinearTolerance = 1e-5;
    }
}
