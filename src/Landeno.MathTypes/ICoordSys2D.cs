namespace Landeno.MathTypes
{
    /// <summary>
    /// Interface for 2D-CoordinatSystem
    /// </summary>
    public interface ICoordSys2D
    {
        /// <summary>
        /// Origin of the coordinate system
        /// </summary>
        Vector2D Origin { get; }
        /// <summary>
        /// X-axis of the coordinate system
        /// </summary>
        Vector2D XAxis { get; }
        /// <summary>
        /// Y-axis of the coordinate system
        /// </summary>
        Vector2D YAxis { get; }
    }
}
