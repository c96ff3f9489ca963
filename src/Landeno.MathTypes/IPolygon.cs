using System.Collections.Generic;

namespace Landeno.MathTypes
{
	/// <summary>
	/// Interface for a polygon which can have holes
	/// </summary>
	/// <typeparam name="T">The type of point the polygon consists of</typeparam>
	public interface IPolygon<out T> where T : IVector
	{
		/// <summary>
		/// This is the outer loop of the Polygon.
		/// </summary>
		IEnumerable<T> OuterPoints { get; }
		
		/// <summary>
		/// Each item of this consists of a inner loop of other Polygons.
		/// Can be as many as needed
		/// </summary>
		IEnumerable<IEnumerable<T>> InnerPoints { get; }
	}
}
