// Stands in for DOTween's UI module: DOFade on a CanvasGroup or Graphic (Image, Text) and DOAnchorPos on a RectTransform.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () => target.alpha, a => target.alpha = a, endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.To(target, duration, () => target.anchoredPosition.x, x =>
            {
                Vector2 v = target.anchoredPosition;
                v.x = x;
                target.anchoredPosition = Snap(v, snapping);
            }, endValue);
        }

        private static Vector2 Snap(Vector2 v, bool snapping)
        {
            return snapping ? new Vector2((float)System.Math.Round(v.x), (float)System.Math.Round(v.y)) : v;
        }
    }
}
