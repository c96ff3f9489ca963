/*
 * Builds point lists for common planar outlines: circle arcs, full circles, rectangles, an
 * I-section and a trapezium, each as 2D or 3D points placed around a given centre. Every method
 * first checks its inputs with MathTypesModule.Assert, then offsets locally computed coordinates
 * by the centre. The 3D variants use a zero Z offset, so all points share the centre's Z. The
 * full-circle helpers delegate to CreateCircleSegment with a 0 to 2PI sweep and no end point.
 * CalcMaxCirclePointCount turns a desired spacing along an arc into a step count that can be
 * passed as segmentCount.
 */
using System.Collections.Generic;

namespace Landeno.MathTypes
{
    /// <summary>
    /// This Factory class implements common Polyline creation functions.
    /// </summary>
    public static class PolyLineFactory
    {
        /// <summary>
        /// Counts how many steps of chord length minDistance fit along the arc, using arc angle =
        /// minDistance / radius. Example: radius 10, full circle, minDistance 1 gives
        /// floor(2*PI/0.1) = 62.
        /// </summary>
        public static int CalcMaxCirclePointCount(
            double radius,
            double startAngle,
            double endAngle,
            double minDistance)
        {
            // The radius must exceed 1e-5, the same tolerance the other size checks in this class
            // use.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                radius > 1e-5,
                "Der Radius muss > 0 sein");

            // Both angle bounds are inclusive, so 0 and exactly 2PI are both accepted.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                startAngle >= 0.0 && startAngle <= MathFunctions.TWO_PI,
                "Der Startwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                endAngle >= 0.0 && endAngle <= MathFunctions.TWO_PI,
                "Der Endwinkel muss zwischen 0 und 2PI liegen");

            // An end angle below the start angle means the arc wraps through 0, so a full turn is
            // added.
            if (endAngle < startAngle)
            {
                // Example: start 3PI/2 and end PI/2 becomes end 5PI/2, so the sweep is PI rather
                // than negative.
                endAngle += MathFunctions.TWO_PI;
            }

            var angleDiff = endAngle - startAngle;
            // On a circle, arc length equals radius times angle, so this is the angle covered by
            // one step of length minDistance measured along the arc.
            var angle = minDistance / radius;

            // Floor drops any partial step, so the result counts whole steps, not points. Equal
            // start and end angles give 0.
            return (int)System.Math.Floor(angleDiff / angle);
        }

        /// <summary>
        /// Walks counter-clockwise from startAngle in equal steps. This overload requires endAngle
        /// to exceed startAngle and does not wrap. The end point is included only when
        /// appendEndPoint is set, giving segmentCount + 1 points.
        /// </summary>
        public static List<Vector2D> CreateCircleSegment(
            Vector2D center,
            double radius,
            double startAngle,
            double endAngle,
            int segmentCount,
            bool appendEndPoint)
        {
            // The first three checks match CalcMaxCirclePointCount.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                radius > 1e-5,
                "Der Radius muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                startAngle >= 0.0 && startAngle <= MathFunctions.TWO_PI,
                "Der Startwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                endAngle >= 0.0 && endAngle <= MathFunctions.TWO_PI,
                "Der Endwinkel muss zwischen 0 und 2PI liegen");

            // This check rules out both equal angles and an end angle below the start, so this
            // overload never wraps through 0.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                endAngle - startAngle > 1e-5,
                "Der Endwinkel muss > als der Startwinkel sein");

            // A segment count of 0 would divide the sweep by zero below.
            MathTypesModule.Assert(typeof(PolyLineFactory), segmentCount > 0, "Die Segmentanzahl mus > 0 sein");

            // Example: 0 to PI with 4 segments gives a step of PI/4. Points lie at 0, PI/4, PI/2
            // and 3PI/4, and PI is added only if appendEndPoint is set.
            var angle = (endAngle - startAngle) / segmentCount;
            // The capacity covers the loop points. The optional end point still fits because the
            // list grows as needed.
            var polyLine = new List<Vector2D>(segmentCount);

            // i is declared outside the loop so that it equals segmentCount afterwards. The end
            // point then lands on startAngle plus the whole sweep.
            int i;
            for (i = 0; i < segmentCount; ++i)
            {
                double theta = startAngle + i * angle;

                // Angles are measured counter-clockwise from the positive X axis, using the usual
                // cos/sin parametrisation.
                polyLine.Add(center + new Vector2D(radius * System.Math.Cos(theta), radius * System.Math.Sin(theta)));
            }

            if (appendEndPoint)
            {
                // With i equal to segmentCount, theta is the end angle up to rounding.
                double theta = startAngle + i * angle;
                polyLine.Add(center + new Vector2D(radius * System.Math.Cos(theta), radius * System.Math.Sin(theta)));
            }

            return polyLine;
        }

        /// <summary>
        /// The modulo keeps the sweep in [0, 2PI), which also makes equal start and end angles give
        /// a zero step. Clockwise mode steps the angle downwards from startAngle.
        /// </summary>
        public static List<Vector3D> CreateCircleSegment(
            Vector3D center,
            double radius,
            double startAngle,
            double endAngle,
            int segmentCount,
            bool appendEndPoint,
            bool clockwise)
        {
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                radius > 1e-5,
                "Der Radius muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                startAngle >= 0.0 && startAngle <= MathFunctions.TWO_PI,
                "Der Startwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                endAngle >= 0.0 && endAngle <= MathFunctions.TWO_PI,
                "Der Endwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(typeof(PolyLineFactory), segmentCount > 0, "Die Segmentanzahl mus > 0 sein");

            var angle = 0.0;

            if (clockwise)
            {
                // Example: clockwise from PI/2 to 0 gives (PI/2 + 2PI) % 2PI = PI/2. With 2
                // segments the step is PI/4, so points fall at PI/2 and PI/4, plus 0 if appended.
                angle = (startAngle + MathFunctions.TWO_PI - endAngle) % MathFunctions.TWO_PI / segmentCount;
            }
            else
            {
                // Example: counter-clockwise from 3PI/2 to PI/2 gives (PI/2 + 2PI - 3PI/2) % 2PI =
                // PI, so the arc passes through 0.
                angle = (endAngle + MathFunctions.TWO_PI - startAngle) % MathFunctions.TWO_PI / segmentCount;
            }

            var polyLine = new List<Vector3D>(segmentCount);

            int i;
            for (i = 0; i < segmentCount; ++i)
            {
                double theta = i * angle;
                // In clockwise mode theta can become negative. Cos and sin accept any angle, so no
                // normalisation is needed.
                theta = clockwise ? startAngle - theta : theta + startAngle;

                polyLine.Add(center + new Vector3D(radius * System.Math.Cos(theta), radius * System.Math.Sin(theta), 0));
            }

            if (appendEndPoint)
            {
                // i equals segmentCount here, so theta is the start angle plus or minus the whole
                // sweep.
                double theta = i * angle ;
                theta = clockwise ? startAngle - theta : theta + startAngle;
                polyLine.Add(center + new Vector3D(radius * System.Math.Cos(theta), radius * System.Math.Sin(theta), 0));
            }

            return polyLine;
        }

        /// <summary>
        /// Unlike the 2D overload, an end angle below the start angle wraps through 0 here instead
        /// of failing the assertion.
        /// </summary>
        public static List<Vector3D> CreateCircleSegment(
            Vector3D center,
            double radius,
            double startAngle,
            double endAngle,
            int segmentCount,
            bool appendEndPoint)
        {
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                radius > 1e-5,
                "Der Radius muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                startAngle >= 0.0 && startAngle <= MathFunctions.TWO_PI,
                "Der Startwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                endAngle >= 0.0 && endAngle <= MathFunctions.TWO_PI,
                "Der Endwinkel muss zwischen 0 und 2PI liegen");

            MathTypesModule.Assert(typeof(PolyLineFactory), segmentCount > 0, "Die Segmentanzahl mus > 0 sein");

            // Example: start 3PI/2 and end PI/4 becomes end 9PI/4, a sweep of 3PI/4 through 0.
            // Equal angles are not wrapped and give a zero step.
            if (endAngle < startAngle)
            {
                endAngle += MathFunctions.TWO_PI;
            }

            // Start 0 and end 2PI gives a full-turn sweep here, which CreateCircle relies on.
            var angle = (endAngle - startAngle) / segmentCount;
            var polyLine = new List<Vector3D>(segmentCount);

            int i;
            for (i = 0; i < segmentCount; ++i)
            {
                double theta = startAngle + i * angle;

                // The zero Z offset keeps every point at the centre's Z.
                polyLine.Add(center + new Vector3D(
                    radius * System.Math.Cos(theta),
                    radius * System.Math.Sin(theta),
                    0));
            }

            if (appendEndPoint)
            {
                double theta = startAngle + i * angle;
                polyLine.Add(center + new Vector3D(radius * System.Math.Cos(theta), radius * System.Math.Sin(theta), 0));
            }

            return polyLine;
        }

        /// <summary>
        /// The end point is left out because at 2PI it would repeat the start point of the closed
        /// ring.
        /// </summary>
        public static List<Vector2D> CreateCircle(
            Vector2D center,
            double radius,
            int segmentCount)
        {
            // At least three points are needed for the ring to enclose an area.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                segmentCount > 2,
                "Es müssen mindestens 3 Segmente angegeben werden");

            // 0 and 2PI pass the 2D overload's check that the end exceeds the start. The n points
            // lie at k*2PI/n for k from 0 to n-1.
            return CreateCircleSegment(center, radius, 0.0, MathFunctions.TWO_PI, segmentCount, false);
        }

        /// <summary>
        /// Gives the same ring as the 2D version, at the centre's Z.
        /// </summary>
        public static List<Vector3D> CreateCircle(
            Vector3D center,
            double radius,
            int segmentCount)
        {
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                segmentCount > 2,
                "Es müssen mindestens 3 Segmente angegeben werden");

            // Six arguments select the wrapping counter-clockwise 3D overload, not the clockwise
            // one.
            return CreateCircleSegment(center, radius, 0.0, MathFunctions.TWO_PI, segmentCount, false);
        }

        /// <summary>
        /// Corners run counter-clockwise, starting at the lower-left corner.
        /// </summary>
        public static List<Vector2D> CreateRectangle(
            Vector2D center,
            double x,
            double y)
        {
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                x > 1e-5,
                "x muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                y > 1e-5,
                "y muss > 0 sein");

            // Example: centre (0,0), x 4 and y 2 give (-2,-1), (2,-1), (2,1), (-2,1). x and y are
            // full side lengths, so each corner is offset by half of them.
            return new List<Vector2D>() {
                center + new Vector2D(-x / 2.0, -y / 2.0),
                center + new Vector2D(x / 2.0, -y / 2.0),
                center + new Vector2D(x / 2.0, y / 2.0),
                center + new Vector2D(-x / 2.0, y / 2.0)
            };
        }

        /// <summary>
        /// Same corners and order as the 2D version, at the centre's Z.
        /// </summary>
        public static List<Vector3D> CreateRectangle(
            Vector3D center,
            double x,
            double y)
        {
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                x > 1e-5,
                "x muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                y > 1e-5,
                "y muss > 0 sein");

            return new List<Vector3D>() {
                center + new Vector3D(-x / 2.0, -y / 2.0, 0),
                center + new Vector3D(x / 2.0, -y / 2.0, 0),
                center + new Vector3D(x / 2.0, y / 2.0, 0),
                center + new Vector3D(-x / 2.0, y / 2.0, 0)
            };
        }

        /// <summary>
        /// Outline of an I-section, 12 points counter-clockwise from the lower-left flange corner.
        /// The web is centred on x.
        /// </summary>
        public static List<Vector3D> CreateIProfile(
            Vector3D center,
            double x,
            double y,
            double webThickness,
            double flangeThickness)
        {
            // x is the flange width and y the total height of the section.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                x > 1e-5,
                "x muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                y > 1e-5,
                "y muss > 0 sein");

            // The web must be narrower than the flanges by more than the tolerance, or the web
            // corners would meet the flange edges.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                webThickness < x - 1e-5,
                "webThickness muss kleiner als x sein");

            // Two flanges must leave a web of positive height between them, so each flange stays
            // below half the height.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                flangeThickness < y / 2.0 - 1e-5,
                "flangeThickness muss < als y/2 sein");

            // Example: x 10, y 20, web 2 and flange 3 give (-5,-10), (5,-10), (5,-7), (1,-7),
            // (1,7), (5,7), (5,10), (-5,10), (-5,7), (-1,7), (-1,-7), (-5,-7). The outline goes
            // across the bottom flange, up the right side of the web, around the top flange and
            // back down the left side.
            return new List<Vector3D>() {
                center + new Vector3D(-x / 2.0, -y / 2.0, 0),
                center + new Vector3D(x / 2.0, -y / 2.0, 0),
                center + new Vector3D(x / 2.0, -y / 2.0 + flangeThickness, 0),
                center + new Vector3D(webThickness / 2.0, -y / 2.0 + flangeThickness, 0),
                center + new Vector3D(webThickness / 2.0, y / 2.0 - flangeThickness, 0),
                center + new Vector3D(x / 2.0, y / 2.0 - flangeThickness, 0),
                center + new Vector3D(x / 2.0, y / 2.0, 0),
                center + new Vector3D(-x / 2.0, y / 2.0, 0),
                center + new Vector3D(-x / 2.0, y / 2.0 - flangeThickness, 0),
                center + new Vector3D(-webThickness / 2.0, y / 2.0 - flangeThickness, 0),
                center + new Vector3D(-webThickness / 2.0, -y / 2.0 + flangeThickness, 0),
                center + new Vector3D(-x / 2.0, -y / 2.0 + flangeThickness, 0),
            };
        }

        /// <summary>
        /// The bottom edge is centred. The top edge starts topXOffset from the bottom-left corner,
        /// so a topXOffset of 0 gives a vertical left side. The offset is not range-checked.
        /// </summary>
        public static List<Vector3D> CreateTrapezium(
            Vector3D center,
            double bottomXDim,
            double yDim,
            double topXDim,
            double topXOffset) 
        {
            // All three lengths must exceed the tolerance. The vertical sides may still lean
            // either way through topXOffset.
            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                bottomXDim > 1e-5,
                "bottomXDim muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                yDim > 1e-5,
                "yDim muss > 0 sein");

            MathTypesModule.Assert(
                typeof(PolyLineFactory),
                topXDim > 1e-5,
                "topXDim muss > 0 sein");

            // Example: bottom 6, height 2, top 2 and offset 1 give (-3,-1), (3,-1), (0,1), (-2,1).
            // The top right x always exceeds the top left x because topXDim is positive, so the
            // order stays lower-left, lower-right, upper-right, upper-left.
            return new List<Vector3D>() {
                center + new Vector3D(-bottomXDim / 2.0, -yDim / 2.0, 0),
                center + new Vector3D(bottomXDim / 2.0, -yDim / 2.0, 0),
                center + new Vector3D(-bottomXDim / 2.0 + topXOffset + topXDim, yDim / 2.0, 0),
                center + new Vector3D(-bottomXDim / 2.0 + topXOffset, yDim / 2.0, 0)
            };
        }
    }
}
