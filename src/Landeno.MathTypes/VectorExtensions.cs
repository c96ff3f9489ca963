/*
 * Helpers for Vector3D and Vector2D. Some sort a surface normal into wall, ceiling or floor by its
 * dot product with the Z axis. Others wrap angle components or fold a sequence of vectors together
 * with MakeUnion. CalculateArcPoints uses GetArcLength to find its angular step, then places
 * sample rays along a circle in a target coordinate system.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
    public static class VectorExtensions
    {
        //http://computergraphics.stackexchange.com/questions/273/how-to-handle-wall-floor-ceiling-shader
        public static bool IsWallOrientation(this Vector3D surfaceNormal)
        {
            // For a unit normal, a dot product below 0.707 (about cos 45°) means the normal is
            // more than about 45 degrees from vertical, so steep surfaces count as walls whether
            // the normal points up or down.
            return Vector3D.AbsDotProduct(Vector3D.ZAxis, surfaceNormal) < 0.707;
        }

        public static bool IsCeilingOrientation(this Vector3D surfaceNormal)
        {
            // Ceilings must face within about 45 degrees of -Z; a normal whose dot product with Z
            // is exactly ±0.707 counts as none of wall, ceiling or floor.
            return Vector3D.DotProduct(-Vector3D.ZAxis, surfaceNormal) > 0.707;
        }

        public static bool IsFloorOrientation(this Vector3D surfaceNormal)
        {
            return Vector3D.DotProduct(Vector3D.ZAxis, surfaceNormal) > 0.707;
        }

        public static Vector3D FixedAngleRange(this Vector3D input)
        {
            var newVector = input;
            // C# % keeps the sign of the dividend, so each component ends up in (-2π, 2π): 7
            // becomes about 0.717 and -7 becomes about -0.717, not a positive angle.
            newVector.X = newVector.X % MathFunctions.TWO_PI;
            newVector.Y = newVector.Y % MathFunctions.TWO_PI;
            newVector.Z = newVector.Z % MathFunctions.TWO_PI;
            return newVector;
        }

        public static Vector3D NormalizeAngles(this Vector3D input)
        {
            var x = input.X;
            var y = input.Y;
            var z = input.Z;
            // Each component is copied to a local, passed by ref to MathFunctions.NormalizeAngle,
            // which sets the range, and a new vector is built from the results.
            MathFunctions.NormalizeAngle(ref x);
            MathFunctions.NormalizeAngle(ref y);
            MathFunctions.NormalizeAngle(ref z);

            return new Vector3D(x, y, z);
        }

        /// <summary>
        /// This can be used to create a Vector which includes all other Vectors specified
        /// </summary>
        public static Vector3D MakeCommonVector(this IEnumerable<Vector3D> val)
        {
            // An empty sequence returns this default vector; otherwise the first element seeds the
            // result and MakeUnion merges in each later one in order.
            var newVector = new Vector3D();
            using (var ie = val.GetEnumerator())
            {
                if (ie.MoveNext())
                {
                    newVector = ie.Current;
                    while (ie.MoveNext())
                    {
                        newVector.MakeUnion(ie.Current);
                    }
                }
            }
            return newVector;
        }

        /// <summary>
        /// This can be used to create a Vector which includes all other Vectors specified
        /// </summary>
        public static Vector2D MakeCommonVector(this IEnumerable<Vector2D> val)
        {
            var newVector = new Vector2D();
            using (var ie = val.GetEnumerator())
            {
                if (ie.MoveNext())
                {
                    newVector = ie.Current;
                    while (ie.MoveNext())
                    {
                        newVector.MakeUnion(ie.Current);
                    }
                }
            }
            return newVector;
        }

        public static double GetArcLength(double radius, double startAngle, double endAngle)
        {
            // Angles are in radians; radius 2 from 0 to π gives 2π, and the result is negative
            // when endAngle is below startAngle.
            return radius * (endAngle - startAngle);
        }

        public static IEnumerable<Ray3D> CalculateArcPoints(double radius, double startAngle, double endAngle, int number, CoordSys3D targetCoordSys)
        {
            var arcLength = GetArcLength(radius, startAngle, endAngle);

            // The radius cancels, so the step is (endAngle - startAngle) / number: from 0 to π
            // with number 4 the step is π/4.
            var angleStepSide = arcLength / number / radius;

            var points = new List<Ray3D>();
            var transformer = new UniversalTransformer(targetCoordSys);

            // Only indices 0 to number-1 are sampled, so endAngle itself is never reached; the
            // example gives 0, π/4, π/2 and 3π/4, and number 0 or less yields an empty result.
            for (int i = 0; i <= number - 1; i++)
            {
                // Points lie on a circle of the given radius around the local origin in the local
                // XY plane.
                var x = radius * Math.Cos(startAngle + angleStepSide * i);
                var y = radius * Math.Sin(startAngle + angleStepSide * i);

                // The direction (-y, x, 0) is the counter-clockwise tangent in local coordinates;
                // like the point, it is turned into world coordinates.
                var ray = new Ray3D(transformer.LocalToWorld(new Vector3D(x, y, 0)), targetCoordSys.GetGlobalDir(new Vector3D(-y, x, 0)));

                points.Add(ray);
            }

            // Rays that compare equal under Ray3D's equality are dropped, so fewer than number
            // rays can be returned.
            return points.Distinct();
        }

        /// <summary>
        /// Opposite directions give a dot product of -1 and count as a change: (1,0,0) to (2,0,0)
        /// gives false, (1,0,0) to (-1,0,0) gives true.
        /// </summary>
        public static bool HasOrientationChanged(Vector3D baseVector, Vector3D newVector)
        {
            var normBaseVector = baseVector;
            // Both vectors are normalized so only direction is compared, not length.
            normBaseVector.Normalize();

            var normNewVector = newVector;
            normNewVector.Normalize();

            // Parallel unit vectors give a dot product of 1 up to rounding, which is no change.
            return !MathFunctions.ApproxEquals(Vector3D.DotProduct(normBaseVector, normNewVector), 1);
        }

        public static Vector3D CalculatePartVector(this ICoordSys3D coordSys3D, double length, int number)
        {
            // The segment runs from -length/2 to +length/2 along the local X axis, centred on the
            // local origin, and both ends are taken to world coordinates.
            var startLocal = new Vector3D(-length / 2, 0, 0);
            var startGlobal = new UniversalTransformer(coordSys3D).LocalToWorld(startLocal);
            var endLocal = new Vector3D(length / 2, 0, 0);
            var endGlobal = new UniversalTransformer(coordSys3D).LocalToWorld(endLocal);

            // The world span is split into number equal parts: length 10 and number 5 give a fifth
            // of the span, 2 units along X when the transform keeps lengths.
            var sum = endGlobal - startGlobal;
            return Vector3D.Divide(sum, number);
        }
    }
}
