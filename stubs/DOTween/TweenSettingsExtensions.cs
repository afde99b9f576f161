// Stands in for DOTween's TweenSettingsExtensions: chained settings and callbacks of a tween or sequence.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        // -1 loops forever; 0 means once.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            t.m_SpeedBased = isSpeedBased;
            return t;
        }

        public static Tweener SetLookAt(this Tweener t, float lookAhead)
        {
            // The lookAhead argument is ignored here and only the look-at flag is set, while
            // DOTween uses it as the share of the path ahead at which the target looks.
            t.m_LookAt = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            t.m_OnWaypointChange = action;
            return t;
        }
    }
}
