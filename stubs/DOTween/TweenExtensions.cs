// Stands in for DOTween's TweenExtensions: control calls on a made tween or sequence.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Tweens play as soon as they are made and nothing pauses them, so Play has nothing to start.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // complete true first jumps to the end, firing OnComplete (never for infinite loops).
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.FullDuration : t.m_Duration;
        }
    }
}
