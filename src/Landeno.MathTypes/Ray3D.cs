namespace Landeno.MathTypes
{
    /// <summary>
    /// A ray given by its start point and direction. Two rays are equal when both are exactly equal.
    /// </summary>
    public readonly record struct Ray3D(Vector3D Origin, Vector3D Direction);
}
