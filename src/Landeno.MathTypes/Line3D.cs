using System;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Defines a finite line in 3D space by two points
    /// </summary>
    public class Line3D
    {
        private Vector3D _start;
        private Vector3D _end;

        /// <summary>
        /// Initializes an empty instance of the Line3D-class, points will be initialized to Vector3D.Zero
        /// and Vector3D.XAxis respectively
        /// </summary>
        public Line3D()
        {
            _start = Vector3D.Zero;
            _end = Vector3D.XAxis;
        }

        /// <summary>
        /// Initializes an instance of the Line3D-class with a starting and an ending point
        /// </summary>
        /// <param name="start">Starting point of the line</param>
        /// <param name="end">Ending point of the line</param>
        public Line3D(Vector3D start, Vector3D end)
        {
            _start = start;
            _end = end;
        }

        /// <summary>
        /// Initializes an instance of the Line3D-class as a copy from another instance
        /// </summary>
        /// <param name="other">Line3D to create a copy from</param>
        public Line3D(Line3D other)
        {
            _start = other.Start;
            _end = other.End;
        }

        
        /// <summary>
        /// Gets or sets the defining starting point of the line
        /// </summary>
        public Vector3D Start
        {
            get => _start;
            set => _start = value;
        }

        /// <summary>
        /// Gets or sets the defining ending point of the line
        /// </summary>
        public Vector3D End
        {
            get => _end;
            set => _end = value;
        }

        /// <summary>
        /// Gets or sets the X-Coordinate of the starting point of the line
        /// </summary>
        public double StartX
        {
            get => _start.X;
            set => _start.X = value;
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the starting point of the line
        /// </summary>
        public double StartY
        {
            get => _start.Y;
            set => _start.Y = value;
        }

        /// <summary>
        /// Gets or sets the Z-Coordinate of the starting point of the line
        /// </summary>
        public double StartZ
        {
            get => _start.Z;
            set => _start.Z = value;
        }

        /// <summary>
        /// Gets or sets the X-Coordinate of the ending point of the line
        /// </summary>
        public double EndX
        {
            get => _end.X;
            set => _end.X = value;
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the ending point of the line
        /// </summary>
        public double EndY
        {
            get => _end.Y;
            set => _end.Y = value;
        }

        /// <summary>
        /// Gets or sets the Z-Coordinate of the ending point of the line
        /// </summary>
        public double EndZ
        {
            get => _end.Z;
            set => _end.Z = value;
        }

        /// <summary>
        /// Gets the direction of the line from the first to the secons point as a vector
        /// </summary>
        public Vector3D Direction => _end - _start;

        /// <summary>
        /// Returns true if the line is valid (not a point) and false otherwise
        /// </summary>
        public bool Valid => !Vector3D.ApproxEqual(Direction, Vector3D.Zero);

        /// <summary>
        /// Gets the length of the line
        /// </summary>
        public double Length
		{
			get
			{
                var dir = _end - _start;
                // The product is a dot product, so this is the square root of dx² + dy² + dz².
                return Math.Sqrt(dir * dir);
            }
		}

        /// <summary>
        /// Calculates the distance from this 3D line to a segment
        /// </summary>
        /// <param name="segment1">The segment to calculate the distance to</param>
        /// <param name="intersectionPoint">The intersection point between the 3D lines</param>
        /// <param name="epsilon">Percision to use</param>
        /// <returns></returns>
        public double DistanceToSegment(Line3D segment1, out Vector3D intersectionPoint, double epsilon = 2.220446049250313e-16)
        {
            // a, b, c, d and e are the dot products of the closest-point formulation. s is the
            // parameter along this segment and t the parameter along segment1. Each is kept as a
            // numerator over a denominator (f1 for s, f0 for t), and both parameters end up
            // clamped to the range 0 to 1.
            var diff = Start - segment1.Start;
            var a = Direction * Direction;
            var b = Direction * segment1.Direction;
            var c = segment1.Direction * segment1.Direction;
            var d = Direction * diff;
            var e = segment1.Direction * diff;

            // f is a*c - b*b, which equals |dir0|²|dir1|²sin² of the angle between the lines.
            // Below epsilon the lines are treated as parallel, so s is pinned to the start and t
            // is solved on its own with c as the denominator.
            var f = a * c - b * b;
            var f1 = f;
            var f0 = f;

            double s;
            double t;

            if (f < epsilon)
            {
                s = 0.0;
                f1 = 1.0;
                t = e;
                f0 = c;
            }
            else
            {
                s = b * e - c * d;
                t = a * e - b * d;

                // The unconstrained s falls outside the segment, so s is clamped to an end and t
                // is recomputed for that end: e over c at s = 0, or (e + b) over c at s = 1.
                if (s < 0.0)
                {
                    s = 0.0;
                    t = e;
                    f0 = c;
                }
                else if (s > f1)
                {
                    s = f1;
                    t = e + b;
                    f0 = c;
                }
            }

            // Once t is clamped to an end of segment1, s is re-solved against that end point and
            // clamped again. When it falls strictly inside, its denominator changes to a.
            if (t < 0.0)
            {
                t = 0.0;

                if (-d < 0.0) 
                    s = 0.0;
                else if (-d > a)
                    s = f1;
                else
                {
                    s = -d;
                    f1 = a;
                }

            }
            else if (t > f0)
            {
                t = f0;

                if (-d + b < 0.0) 
                    s = 0;
                else if (-d + b > a) 
                    s = f1;
                else
                {
                    s = -d + b;
                    f1 = a;
                }
            }

            // Numerators below epsilon snap to 0 so the division is skipped for near-zero values.
            var sN = Math.Abs(s) < epsilon ? 0.0 : s / f1;
            var tN = Math.Abs(t) < epsilon ? 0.0 : t / f0;

            var p1 = Start + sN * Direction;
            var p2 = segment1.Start + tN * segment1.Direction;

            intersectionPoint = new Vector3D(p1);

            return (p2 - p1).GetLength();
        }
        
        /// <summary>
        /// Gets the intersection between this line and a plane
        /// </summary>
        /// <param name="planePnt">Point on the plane</param>
        /// <param name="planeNorm">Normal of the plane</param>
        /// <param name="intersectionPnt">Return value, intersection point between the line and the plane</param>
        /// <returns></returns>
        public bool IntersectPlane(Vector3D planePnt, Vector3D planeNorm, out Vector3D intersectionPnt)
        {
            var dir = Direction;
            // The plane is taken as n·x + d = 0, with d derived from the given point on the plane.
            var d = -Vector3D.DotProduct(planeNorm, planePnt);
            var denom = Vector3D.DotProduct(dir, planeNorm);
            // A direction almost perpendicular to the normal means the line runs parallel to the
            // plane. The fixed 1e-5 threshold depends on the lengths of both vectors.
            if (Math.Abs(denom) < 0.00001)
            {
                intersectionPnt = Vector3D.Zero;
                return false;
            }

            // param is not clamped, so the point may lie beyond Start or End on the infinite line.
            // For Start (0,0,0), End (0,0,2) and the plane through (0,0,1) with normal (0,0,1): d
            // = -1, denom = 2, param = 0.5, giving (0,0,1).
            var param = -(d + Vector3D.DotProduct(_start, planeNorm)) / denom;
            intersectionPnt = _start + (dir * param);

            return true;
        }
        
        /// <summary>
        /// Returns true if the points defining the other line approximately match this line
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance">Tolerance of the test</param>
        /// <returns></returns>
        public bool ApproxEquals(Line3D other, double tolerance = 2.220446049250313e-16)
        {
            // Orientation matters here, so a line and its reverse do not compare equal.
            return Vector3D.ApproxEqual(_start, other.Start, tolerance) &&
                Vector3D.ApproxEqual(_end, other.End, tolerance);
        }
    }
}
