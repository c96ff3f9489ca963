namespace Landeno.MathTypes
{
    /// <summary>
    /// Ebenes Polygon, see <see cref="Polygon2D"/>.
    /// </summary>
    public interface IPolygon2D : IPolygon<Vector2D>
    {
    }
}
