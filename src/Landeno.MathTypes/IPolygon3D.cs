namespace Landeno.MathTypes
{
    /// <summary>
    /// Räumliches Polygon, see <see cref="Polygon3D"/>.
    /// </summary>
    public interface IPolygon3D : IPolygon<Vector3D>
    {
    }
}
