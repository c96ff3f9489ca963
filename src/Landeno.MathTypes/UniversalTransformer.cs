using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Transforms points between world coordinates and the local coordinates of a frame with
    /// orthonormal axes. 2D points are taken as (x, y, 0), and the Z of the result is dropped.
    /// </summary>
    public class UniversalTransformer
    {
        private readonly Vector3D _origin;
        private readonly Vector3D _xAxis;
        private readonly Vector3D _yAxis;
        private readonly Vector3D _zAxis;

        public UniversalTransformer(ICoordSys3D localCoordSys)
        {
            _origin = localCoordSys.Origin;
            _xAxis = localCoordSys.XAxis;
            _yAxis = localCoordSys.YAxis;
            _zAxis = localCoordSys.ZAxis;
        }

        public Vector3D LocalToWorld(Vector3D point)
        {
            return _origin + point.X * _xAxis + point.Y * _yAxis + point.Z * _zAxis;
        }

        public Vector3D WorldToLocal(Vector3D point)
        {
            var rel = point - _origin;
            return new Vector3D(rel * _xAxis, rel * _yAxis, rel * _zAxis);
        }

        public Vector2D LocalToWorld(Vector2D point)
        {
            return LocalToWorld((Vector3D)point).ToVector2DXY();
        }

        public Vector2D WorldToLocal(Vector2D point)
        {
            return WorldToLocal((Vector3D)point).ToVector2DXY();
        }

        /// <summary>
        /// Transforms the points of the list in place.
        /// </summary>
        public void WorldToLocal(IList<Vector2D> points)
        {
            for (var i = 0; i < points.Count; i++)
            {
                points[i] = WorldToLocal(points[i]);
            }
        }
    }
}
