/*
 * Extension methods that compute bounds, center and translated copies for any IMultiPolygon2D
 * through its OuterLoops and InnerLoops sequences. Normalized chains GetCenter, which relies on
 * GetBoundingBox2D, into Move.
 */
using System.Linq;

namespace Landeno.MathTypes
{
    public static class MultiPolygon2DExtensions
    {
        /// <summary>
        /// Bounding box des Surfaces
        /// </summary>
        public static BoundingBox2D GetBoundingBox2D(
            this IMultiPolygon2D surface)
        {
            MathTypesModule.Assert(
                typeof(MultiPolygon2D),
                surface != null,
                "Ungültiges Polygon");
            // Only outer loops widen the box, so a null surface or one with no outer loops yields
            // the empty box.
            var result = BoundingBox2D.CreateEmpty();
            if (surface != null)
            {
                foreach (var outerLoop in surface.OuterLoops)
                {
                    result.Extend(new BoundingBox2D(outerLoop));
                }
            }
            return result;
        }

        public static BoundingBox3D GetBoundingBox3D(
            this IMultiPolygon2D surface)
        {
            MathTypesModule.Assert(
                typeof(MultiPolygon2D),
                surface != null,
                "Ungültiges Polygon");
            var box2D = surface.GetBoundingBox2D();
            // An empty 2D box maps to an empty 3D box instead of having its corners lifted into
            // 3D.
            if (!box2D.IsEmpty)
                return new BoundingBox3D(
                    new Vector3D(box2D.MinPoint),
                    new Vector3D(box2D.MaxPoint));
            return BoundingBox3D.CreateEmpty();
        }

        public static IMultiPolygon2D Move(this IMultiPolygon2D surface,
            Vector2D offset)
        {
            MathTypesModule.Assert(
                typeof(MultiPolygon2D),
                surface != null,
                "Ungültiges Polygon");
            // Builds a new instance and leaves surface unchanged. The constructor copies the
            // shifted points, so the per-point Select runs once, during this call.
            return new MultiPolygon2D(
                surface.OuterLoops.Select(loop =>
                    loop.Select(point => point + offset)),
                surface.InnerLoops.Select(loop =>
                    loop.Select(point => point + offset)));
        }

        /// <summary>
        /// Gibt ein zum Koordinatenursprung verschobenes Polygon
        /// </summary>
        public static IMultiPolygon2D Normalized(this IMultiPolygon2D surface)
        {
            // Moves by the negated center, so the point that GetCenter returned ends up at the
            // origin.
            return surface.Move(-surface.GetCenter());
        }

        /// <summary>
        /// Statt Surface.BoundingBox.Center, da hier alle 
        /// Loops einzeln übergeben werden müssen.
        /// </summary>
        public static Vector2D GetCenter(this IMultiPolygon2D surface)
        {
            MathTypesModule.Assert(
                typeof(MultiPolygon2D),
                surface != null,
                "Ungültiges Polygon");
            return surface.GetBoundingBox2D().Center;
        }
    }
}
