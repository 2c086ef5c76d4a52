/*
 * Gives world-space rectangles for RectTransforms and overlap tests between them, which the
 * minigame uses to space holes and detect weld contact.
 */
using UnityEngine;

namespace Ralmevan.WeldingSmeltingSoldering
{
    public static class RectTransformExtensions
    {
        public static bool Overlaps(this RectTransform a, RectTransform b)
        {
            return a.WorldRect().Overlaps(b.WorldRect());
        }

        public static bool Overlaps(this RectTransform a, RectTransform b, bool allowInverse)
        {
            return a.WorldRect().Overlaps(b.WorldRect(), allowInverse);
        }

        /// <summary>
        /// Uses the first world corner as the origin and the local size times lossyScale as the
        /// size. For example, a 64x32 rect with lossyScale 0.5 gives a 32x16 rectangle.
        /// </summary>
        public static Rect WorldRect(this RectTransform rectTransform) {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            Vector3 bottomLeft = corners[0];
            Vector2 size = new(
                rectTransform.lossyScale.x * rectTransform.rect.size.x,
                rectTransform.lossyScale.y * rectTransform.rect.size.y
            );
            return new Rect(bottomLeft, size);
        }
    }
}
