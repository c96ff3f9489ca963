using System;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Vektorgleichung:
    ///
    /// (x - p0) * n = 0 mit
    /// x: allgemeiner Punkt       p0: bekannte Koordinaten (Ortsvektor)
    ///
    /// Koordinatengleichung (x - p0) * n = 0
    ///
    ///x1 * n1 + x2 * n2 + x3 * n3 = p01 * n1 + p02 * n2 + p03 * n3
    /// </summary>
    public class Plane3D
    {
        //--------------------------------------------------------------------------
        #region Data

        private Vector3D _normal;
        /// <summary>
        /// The d in n·x + d = 0. It is measured along the unit normal only after an Init has
        /// normalized it.
        /// </summary>
        private double _distance;

        #endregion

        //--------------------------------------------------------------------------
        #region Construction/Destruction

        public Plane3D()
        {
            _normal = Vector3D.ZAxis;
            _distance = 0.0;
        }

        public Plane3D(Plane3D other)
        {
            _normal = other.Normal;
            _distance = other.Distance;
        }

        public Plane3D(Vector3D normal, Vector3D point)
        {
            _normal = normal;
            // This constructor does not normalize the normal. Distances are true lengths only if
            // the caller passes a unit vector.
            _distance = -(_normal * point);
        }

        public Plane3D(Vector3D p1, Vector3D p2, Vector3D p3)
        {
            Init(p1, p2, p3);
        }

        public Plane3D(Vector3D normal, double distance)
        {
            Init(normal, distance);
        }

        #endregion

        //--------------------------------------------------------------------------
        #region Properties
        // ==============
        // PROPERTIES
        // ==============

        // normal vector, perpendicular to plane
        public Vector3D Normal => _normal;

        public double Distance => _distance;

        #endregion

        //--------------------------------------------------------------------------
        #region methods

        // ==============
        // METHODS
        // ==============

        public void Init(Vector3D p1, Vector3D p2, Vector3D p3)
        {
            // The cross product of two edges. Collinear points give a zero normal, and normalizing
            // it then has no defined direction.
            _normal = (p2 - p1) % (p3 - p1);
            _normal.Normalize();
            _distance = -(_normal * p1);
        }

        public void Init(Vector3D normal, Vector3D point)
        {
            _normal = normal.GetNormalized();
            _distance = -(_normal * point);
        }

        public void Init(Vector3D normal, double distance)
        {
            _normal = normal;
            _distance = distance;
            var len = _normal.GetLength();
            _normal.Normalize();
            // Dividing by the original length keeps the same plane. For example, normal (0,0,2)
            // with d -4 becomes (0,0,1) with d -2.
            _distance /= len;
        }

        /// <summary>
        /// A signed distance. It is positive on the side the normal points to.
        /// </summary>
        public double GetDistanceTo(Vector3D point) => _normal * point + _distance;

        /// <summary>
        /// The point of the plane closest to the origin. It is correct only for a unit normal.
        /// </summary>
        public Vector3D GetPointOnPlane() => _normal * -_distance;

        public bool VectorLiesInside(
            Vector3D vector,
            double eps = 2.220446049250313e-16) =>
            MathFunctions.ApproxZero(vector * _normal, eps);

        public bool PointLiesInside(
            Vector3D point,
            double eps = 2.220446049250313e-16) =>
            VectorLiesInside(point - GetPointOnPlane(), eps);

        /// <summary>
        /// Planes with opposite normals describe the same surface but compare as unequal here.
        /// </summary>
        public bool IsEqual(
            Plane3D other,
            double eps = 2.220446049250313e-16) =>
            (_normal - other._normal).GetLength() < eps &&
            Math.Abs(_distance - other._distance) < eps;

        /// <summary>
        /// Plane projection operator
        /// </summary>
        public Vector3D ProjectVector(Vector3D vector) =>
            vector - GetDistanceTo(vector) * _normal;

        /// <summary>
        /// Line-plane intersection test using coordinates
        ///
        /// arguments:
        /// point         - point
        /// vector        - direction vector
        /// intersectionPoint   - variable where intersection point is stored
        ///
        /// return values:
        ///
        /// false  : no intersection found (line parallel to plane)
        /// true   : intersection found
        /// </summary>
        public bool IntersectLine(
            Vector3D point,
            Vector3D vector,
            ref Vector3D intersectionPoint)
        {
            var denom = vector * _normal;
            if (Math.Abs(denom) < 2.220446049250313e-16)
                return false;
            // Solves n·(p + t·v) + d = 0 for t. Since t may be negative, this tests the whole
            // line, not a ray.
            var t = -(_distance + point * _normal) / denom;
            intersectionPoint = point + vector * t;
            return true;
        }

        /// <summary>
        /// Line-plane intersection test using vectors
        ///
        /// arguments:
        /// point          - point
        /// direction      - direction vector
        /// intersectionPoint    - variable where intersection point is stored
        ///
        /// return values:
        ///
        /// false  : no intersection found
        /// true   : intersection found
        /// </summary>
        public bool TryIntersectVector(
            Vector3D point,
            Vector3D direction,
            ref Vector3D intersectionPoint)
        {
            var denom = direction * _normal;

            if (Math.Abs(denom) < 2.220446049250313e-16)
                return false;

            var t = -(_distance + point * _normal) / denom;

            // A negative t lies behind the start point, so this treats the input as a ray.
            if (t < 0)
                return false;

            intersectionPoint = point + direction * t;
            return true;
        }

        #endregion
    }
}
