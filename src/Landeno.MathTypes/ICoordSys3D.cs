namespace Landeno.MathTypes
{
    /// <summary>
    /// Interface for 3D-CoordSys
    /// </summary>
    public interface ICoordSys3D
    {
        /// <summary>
        /// Origin of the coordinate system
        /// </summary>
        Vector3D Origin { get; }
        /// <summary>
        /// X-axis of the coordinate system
        /// </summary>
        Vector3D XAxis { get; }
        /// <summary>
        /// Y-axis of the coordinate system
        /// </summary>
        Vector3D YAxis { get; }
        /// <summary>
        /// Z-axis of the coordinate system
        /// </summary>
        Vector3D ZAxis { get; }
    }
}
