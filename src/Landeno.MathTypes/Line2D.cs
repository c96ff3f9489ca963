using System;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Defines a finite line in 2D space by two points
    /// </summary>
    public class Line2D
    {
        private Vector2D[] _points = new Vector2D[2];
        

        /// <summary>
        /// Initializes an empty instance of the Line2D-class, points will be initialized to Vector2D.Zero
        /// and Vector2D.XAxis respectively
        /// </summary>
        public Line2D()
        {
            _points[0] = Vector2D.Zero;
            _points[1] = Vector2D.XAxis;
        }

        /// <summary>
        /// Initializes an instance of the Line2D-class with a starting and an ending point
        /// </summary>
        /// <param name="start">Starting point of the line</param>
        /// <param name="end">Ending point of the line</param>
        public Line2D(Vector2D start, Vector2D end)
        {
            _points[0] = start;
            _points[1] = end;
        }
        
        /// <summary>
        /// Initializes an instance of the Line2D class as a copy from another instance
        /// </summary>
        /// <param name="other">Line2D to create a copy from</param>
        public Line2D(Line2D other)
        {
            _points[0] = other.Start;
            _points[1] = other.End;
        }

        /// <summary>
        /// Initializes a Line2D class with two points, one defined with a point, the other defined with a length and direction
        /// </summary>
        /// <param name="startPosition">The start of the line</param>
        /// <param name="length">The length of the line from startPosition</param>
        /// <param name="rotation">The direction of the line from startPosition</param>
        public Line2D(Vector2D startPosition, double length, double rotation)
        {
            _points[0] = startPosition;
            // End is placed at length along angle rotation in radians from the X-axis. For
            // example, length 2 at π/2 from (1,1) gives about (1,3).
            _points[1].X = startPosition.X + Math.Cos(rotation) * length;
            _points[1].Y = startPosition.Y + Math.Sin(rotation) * length;
        }
        

        /// <summary>
        /// Gets or sets the points defining the line
        /// </summary>
        /// <remarks>
        /// Use of this property may lead to undefined behavior if not used properly
        /// </remarks>
        public Vector2D[] Points
        {
            get => _points;
            // This replaces the whole array. Start and End read indices 0 and 1, so any array
            // assigned here needs at least two entries.
            set => _points = value;
        }

        /// <summary>
        /// Gets or sets the defining starting point of the line
        /// </summary>
        public Vector2D Start
        {
            get => _points[0];
            set => _points[0] = value;
        }

        /// <summary>
        /// Gets or sets the defining ending point of the line
        /// </summary>
        public Vector2D End
        {
            get => _points[1];
            set => _points[1] = value;
        }

        /// <summary>
        /// Gets the defining center point of the line
        /// </summary>
        public Vector2D Center => (_points[0] + _points[1]) / 2.0;

        /// <summary>
        /// Gets or sets the X-Coordinate of the starting point of the line
        /// </summary>
        public double StartX
        {
            get => _points[0].X;
            set => _points[0].X = value;
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the starting point of the line
        /// </summary>
        public double StartY
        {
            get => _points[0].Y;
            set => _points[0].Y = value;
        }

        /// <summary>
        /// Gets or sets the X-Coordinate of the ending point of the line
        /// </summary>
        public double EndX
        {
            get => _points[1].X;
            set => _points[1].X = value;
        }

        /// <summary>
        /// Gets or sets the Y-Coordinate of the ending point of the line
        /// </summary>
        public double EndY
        {
            get => _points[1].Y;
            set => _points[1].Y = value;
        }

        /// <summary>
        /// Gets the direction of the line from the first to the secons point as a vector
        /// </summary>
        public Vector2D Direction => _points[1] - _points[0];

        /// <summary>
        /// Returns true if the line is valid (not a point) and false otherwise
        /// </summary>
        public bool Valid => !Vector2D.ApproxEqual(Direction, Vector2D.Zero);

        /// <summary>
        /// Gets the length of the line
        /// </summary>
        public double Length
        {
            get
            {
                var dir = _points[1] - _points[0];
                // The product is a dot product, so this is the square root of dx² + dy².
                return Math.Sqrt(dir * dir);
            }
        }

        /// <summary>
        /// Gets the rotation of the line relative the X-Axis
        /// </summary>
        public double Rotation
        {
            get
            {
                // A zero-length line has no direction, so it reports a rotation of 0.
                if (Length == 0) return 0;

                var dir = Direction;
                // This equals atan2(Y, X) written with swapped arguments, and the result lies in
                // (-π/2, 3π/2]. For example, direction (0,-1) gives π/2 - π = -π/2, and direction
                // (-1,0) gives π/2 + π/2 = π.
                return Math.PI / 2 - Math.Atan2(dir.X, dir.Y);
            }
        }

        /// <summary>
        /// Gets the smallest X-value of the line
        /// </summary>
        public double MinX => Math.Min(_points[0].X, _points[1].X);

        /// <summary>
        /// Gets the smallest Y-value of the line
        /// </summary>
        public double MinY => Math.Min(_points[0].Y, _points[1].Y);

        /// <summary>
        /// Gets the highest X-value of the line
        /// </summary>
        public double MaxX => Math.Max(_points[0].X, _points[1].X);

        /// <summary>
        /// Gets the highest Y-value of the line
        /// </summary>
        public double MaxY => Math.Max(_points[0].Y, _points[1].Y);

        /// <summary>
        /// Calculates the distance from this line to the given segment
        /// </summary>
        /// <param name="segment1">The segment to calculate distance to</param>
        /// <param name="intersectionPoint">Intersectionpoint between this line and segment1</param>
        /// <param name="epsilon">Percision</param>
        /// <returns></returns>
        public double DistanceToSegment(Line2D segment1, out Vector2D intersectionPoint, double epsilon = 2.220446049250313e-16)
        {
            // The 2D segments are lifted into 3D so the 3D closest-point routine can be reused,
            // and the result is cast back to 2D.
            var segment0 = new Line3D((Vector3D)Start, (Vector3D)End);
            var seg1 = new Line3D((Vector3D)segment1.Start, (Vector3D)segment1.End);
            var ret = segment0.DistanceToSegment(seg1, out var inter, epsilon);
            // The returned point lies on this line, not on segment1, and is the closest point to
            // segment1 rather than necessarily a crossing point.
            intersectionPoint = (Vector2D)inter;
            return ret;
        }

        /// <summary>
        /// Calculates the equation for the inifinite line with points from calculations
        /// y = ax + b
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool Equation(out double a, out double b, double tolerance)
        {
            // Lines that are vertical within tolerance have no slope form. In that case a and b
            // are set to 0 and false is returned, so callers must check the result before using a
            // or b.
            if (MathFunctions.ApproxEquals(_points[1].X, _points[0].X, tolerance))
            {
                a = 0;
                b = 0;
                return false;
            }

            // For example, (0,1) to (2,5) gives a = 4/2 = 2 and b = 1 - 2*0 = 1.
            a = (_points[1].Y - _points[0].Y) / (_points[1].X - _points[0].X);
            b = _points[0].Y - a * _points[0].X;
            return true;
        }

        /// <summary>
        /// Check if two 2D lines touch
        /// </summary>
        /// <param name="other">The line to test against</param>
        /// <param name="pos">Position of intersection if they touch</param>
        /// <param name="tolerance">Tolerance of the test</param>
        /// <returns></returns>
        public bool Touches(Line2D other, out Vector2D pos, double tolerance = 2.220446049250313e-16)
        {
            // Check straight line intersection
            if (!StraightLineIntersection(other, out pos, tolerance)) return false;

            // Check x and y values of intersection are within the bounding boxes
            if (MinX - pos.X > tolerance || pos.X - MaxX > tolerance || other.MinX - pos.X > tolerance || pos.X - other.MaxX > tolerance ||
                MinY - pos.Y > tolerance || pos.Y - MaxY > tolerance || other.MinY - pos.Y > tolerance || pos.Y - other.MaxY > tolerance) return false;

            return true;
        }

        /// <summary>
        /// Naive straight line intersection test
        /// </summary>
        /// <param name="other">The line to test against</param>
        /// <param name="pos">Position of intersection point</param>
        /// <param name="tolerance">Tolerance of the test</param>
        /// <returns>True or False</returns>
        /// <remarks>If the lines are overlapping will always return true</remarks>
        public bool StraightLineIntersection(Line2D other, out Vector2D pos, double tolerance = GeometricTolerance.defaultLinearTolerance)
        {
            // hasSlope and otherHasSlope are false for vertical lines, and each branch below
            // handles one mix of vertical and sloped lines.
            var hasSlope = Equation(out var a1, out var b1, tolerance);
            var otherHasSlope = other.Equation(out var a2, out var b2, tolerance);

            // Overlapping segments is inclusive
            if (hasSlope && otherHasSlope && MathFunctions.ApproxEquals(a1, a2, tolerance))
            {
                // Equal slopes with different intercepts mean distinct parallel lines, so there is
                // no intersection.
                if (!MathFunctions.ApproxEquals(b1, b2, tolerance))
                {
                    pos = default;
                    return false;
                }

                // If overlapping we will return the center of the overlapping segment
                var xVal = (Math.Max(MinX, other.MinX) + Math.Min(MaxX, other.MaxX)) / 2.0;
                var yVal = a1 * xVal + b1;
                pos = new Vector2D(xVal, yVal);
                return true;
            }

            if (!hasSlope)
            {
                if (!otherHasSlope)
                {
                    // Check if its a point
                    if (MathFunctions.ApproxEquals(_points[0].X, other.Points[0].X, tolerance))
                    {
                        // Check overlapping on y axis
                        var yMid = (Math.Max(MinY, other.MinY) + Math.Min(MaxY, other.MaxY)) / 2.0;
                        pos = new Vector2D(_points[0].X, yMid);
                        return true;
                    }

                    pos = default;
                    return false;
                }

                // This line is vertical, so the other line's equation is evaluated at this line's
                // x.
                pos = new Vector2D(_points[0].X, _points[0].X * a2 + b2);
                return true;
            }

            if (!otherHasSlope)
            {
                pos = new Vector2D(other.Start.X, other.Start.X * a1 + b1);
                return true;
            }

            // This is where two sloped lines cross. For y = x and y = -x + 2: x = (2 - 0)/(1 + 1)
            // = 1, giving (1,1). The segment bounds are not checked here; Touches does that.
            var xCross = (b2 - b1) / (a1 - a2);
            pos = new Vector2D(xCross, xCross * a1 + b1);

            return true;
        }

        /// <summary>
        /// Gets the orthogonal projection of a given point onto this line
        /// </summary>
        /// <param name="p">The point to get orthogonal projection for</param>
        /// <returns></returns>
        public Vector2D OrthogonalProjection(Vector2D p)
        {
            var dir = Direction;
            // The direction is normalized so the dot product below is a distance along the line.
            dir.Normalize();

            var v0P = p - _points[0];

            // Scalar is how far from _points[0] we need to move in the direction of the line
            var scalar = dir * v0P;
            return _points[0] + scalar * dir;
        }

        /// <summary>
        /// Gets the shortest orthogonal distance from a given point to this line
        /// </summary>
        /// <param name="p">The point to test</param>
        /// <param name="ret">Distance to return</param>
        /// <returns></returns>
        public bool OrthogonalDistanceToPoint(Vector2D p, out double ret)
        {
            // Get line direction vector normalized
            var dir = Direction;
            dir.Normalize();

            // Get v0 and P in a vector
            var v0P = p - _points[0];

            // Scalar is how far from _points[0] we need to move in the direction of the line
            var scalar = dir * v0P;

            // A projection that falls before Start or past End is rejected with -1 and false.
            if (scalar < 0 || scalar > Length)
            {
                ret = -1;
                return false;
            }

            // Calculate the distance from direction vector to P
            var distanceSquared = v0P.GetLengthSquared();

            // This uses Pythagoras: |v0P|² minus the along-line part squared. Abs guards against a
            // small negative value from rounding. For (0,0)-(4,0) and p = (1,3): scalar = 1, 10 -
            // 1 = 9, giving 3.
            ret = Math.Sqrt(Math.Abs(distanceSquared - scalar * scalar));
            return true;
        }

        /// <summary>
        /// Gets the shortest ORTHOGONAL distance from a given point to this line
        /// </summary>
        /// <remarks>
        /// The value returned will also be less than distance X (where X might be infinity):
        /// The distance from point A to point B, where new Line2D(A, B)
        /// </remarks>
        /// <param name="p">The point to test</param>
        /// <param name="tolerance">Tolerance of the test</param>
        /// <returns></returns>
        public double OrthogonalDistanceToPoint(Vector2D p, double tolerance = 0.00001)
        {
            // A degenerate line is handled as a point, since the projection needs a nonzero
            // direction.
            if (MathFunctions.ApproxEquals(Length, 0, tolerance))
                return (p - _points[0]).GetLength();
            var projPoint = OrthogonalProjection(p);
            return (p - projPoint).GetLength();
        }

        /// <summary>
        /// Tests if a point is on this line, within given tolerance (default epsilon)
        /// </summary>
        /// <param name="point">Point to test</param>
        /// <param name="epsilon">The tolerance to use for floating point comparison</param>
        /// <returns>True if point was on the line, false otherwise</returns>
        public bool IsPointOnLine(Vector2D point, double epsilon = GeometricTolerance.defaultLinearTolerance)
        {
            // Being close to the infinite line is not enough. Both endpoint distances must also
            // stay within the length, which keeps the point between Start and End.
            if (OrthogonalDistanceToPoint(point) > epsilon) return false;
            
            var d1 = (point - _points[0]).GetLength();
            var d2 = (point - _points[1]).GetLength();
            var len = Length + epsilon;

            return d1 <= len && d2 <= len;
        }

        /// <summary>
        /// Tests if a point intersects this segment, ignores endpoints
        /// </summary>
        /// <param name="point">Point to test</param>
        /// <param name="tolerance">The tolerance to use for floating point comparison</param>
        /// <returns>True if point was on the line, false otherwise</returns>
        public bool IsPointInLine(Vector2D point, double tolerance = GeometricTolerance.defaultLinearTolerance)
        {
            if (OrthogonalDistanceToPoint(point) > tolerance) return false;

            var d1 = (point - _points[0]).GetLength();
            // Points within tolerance of either endpoint are excluded on purpose.
            if (d1 < tolerance) return false;
            var d2 = (point - _points[1]).GetLength();
            if (d2 < tolerance) return false;

            var len = Length;
            return d1 < len && d2 < len;
        }

        /// <summary>
        /// Gets the distance from Start along the line. 
        /// </summary>
        /// <param name="point">Point to return the distance to</param>
        /// <returns>Positive distance if the point was between start and end, if small enough. Negative if before </returns>
        public double GetDirectionalDistanceOnLine(Vector2D point)
        {
            var d1 = Vector2D.Distance(point, Start);
            var d2 = Vector2D.Distance(point, End);
            // A point closer to Start while farther than Length from End lies behind Start, so its
            // distance is negated. For (0,0)-(4,0) and (-1,0): d1 = 1 and d2 = 5 > 4, giving -1.
            // Points past End return a value above Length.
            if (d1 < d2 && d2 > Length) return -d1;
            return d1;
        }

        /// <summary>
        /// Tests if a given point lies before the start of this segment
        /// </summary>
        /// <param name="point">Point to test</param>
        /// <param name="tolerance">Tolerance</param>
        /// <returns>True if the directional distance is negative beyond margin, false otherwise</returns>
        public bool IsPointBeyondStart(Vector2D point, double tolerance = 0.00001)
        {
            return GetDirectionalDistanceOnLine(point) < -tolerance;
        }

        /// <summary>
        /// Tests if a given point lies past the end of this segment
        /// </summary>
        /// <param name="point">Point to test</param>
        /// <param name="tolerance">Tolerance</param>
        /// <returns>True if the directional distance exceeds the length beyond margin, false otherwise</returns>
        public bool IsPointBeyondEnd(Vector2D point, double tolerance = 0.00001)
        {
            return GetDirectionalDistanceOnLine(point) > Length + tolerance;
        }

        /// <summary>
        /// Offsets this line to the left by some distance
        /// </summary>
        /// <param name="dist"></param>
        /// <returns></returns>
        public Line2D OffsetToLeft(double dist)
        {
            var dir = Direction;

            // rotate 90 degrees c.c.w
            var ortDir = new Vector2D(-dir.Y, dir.X);

            // Normalize
            ortDir.Normalize();

            // Get new line
            return new Line2D(_points[0] + dist * ortDir,
                _points[1] + dist * ortDir);
        }

        /// <summary>
        /// Offsets this line to the right by some distance
        /// </summary>
        /// <param name="dist"></param>
        /// <returns></returns>
        public Line2D OffsetToRight(double dist)
        {
            // Right is expressed as a negative left offset.
            return OffsetToLeft(-dist);
        }

        /// <summary>
        /// Returns true if the points defining each line approximately match
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance">Tolerance of the test</param>
        /// <returns></returns>
        public bool ApproxEquals(Line2D other, double tolerance = 2.220446049250313e-16)
        {
            // The lines match in either orientation, so a line equals its reverse.
            return Vector2D.ApproxEqual(other.Points[0], _points[0],
                    tolerance) && Vector2D.ApproxEqual(other.Points[1], _points[1], tolerance) ||
                   Vector2D.ApproxEqual(other.Points[0], _points[1], tolerance) &&
                   Vector2D.ApproxEqual(other.Points[1], _points[0], tolerance);
        }

        /// <summary>
        /// Returns true if this line IsParallel to another
        /// </summary>
        /// <param name="other"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public bool IsParallel(Line2D other, double tolerance = 0.00001)
        {
            var hasSlope = Equation(out var a1, out var b1, tolerance);
            var otherHasSlope = other.Equation(out var a2, out var b2, tolerance);

            // Overlapping segments is inclusive
            if (hasSlope && otherHasSlope && MathFunctions.ApproxEquals(a1, a2, tolerance))
                return true;

            // Both vertical lines are parallel
            return !hasSlope && !otherHasSlope;
        }
    }
}
