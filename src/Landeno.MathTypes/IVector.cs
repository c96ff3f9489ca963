namespace Landeno.MathTypes
{
    /// <summary>
    /// Marker for the point types a polygon can be built from (<see cref="Vector2D"/>, <see cref="Vector3D"/>).
    /// </summary>
    public interface IVector
    {
    }
}
