namespace Landeno.MathTypes.VisualCenter
{
    /// <summary>
    /// The minimum-area rectangle enclosing a polygon, as a planar frame: the origin is the
    /// rectangle's min corner, the x axis runs along one of its edges and the y axis is the x axis
    /// turned 90 degrees counter-clockwise.
    /// </summary>
    public class MinAreaEnclosingRectangle2D
    {
        public MinAreaEnclosingRectangle2D(Vector2D origin, Vector2D xAxis, Vector2D yAxis)
        {
            LocalCoordSys3D = new CoordSys3D(origin, xAxis, yAxis, Vector3D.ZAxis);
        }

        public CoordSys3D LocalCoordSys3D { get; }
    }
}
