// Stands in for DOTween's ShortcutExtensions: the DO... tweens of a Transform, and DOKill on any component.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region transform
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, x =>
            {
                Vector3 v = target.localPosition;
                v.x = x;
                target.localPosition = v;
            }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                v.y = y;
                target.localPosition = v;
            }, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        // Each angle turns the short way round, as DOTween's default RotateMode.Fast.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 change = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
                return p => target.localEulerAngles = from + change * p;
            });
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            return Path(target, path, duration, pathType, pathMode, false);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            return Path(target, path, duration, pathType, pathMode, true);
        }
        #endregion

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        #region helpers
        internal static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return new Tweener(target, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // A speed-based path takes its duration as units per second; OnWaypointChange hears every
        // waypoint passed, in order. With SetLookAt in TopDown2D the x axis points along the path.
        private static Tweener Path(Transform target, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode, bool local)
        {
            Tweener tween = null;
            tween = new Tweener(target, duration, () =>
            {
                TweenPath path = new TweenPath(local ? target.localPosition : target.position, waypoints, pathType);
                if (tween.m_SpeedBased && tween.m_Duration > 0f)
                {
                    tween.m_Duration = path.Length / tween.m_Duration;
                }
                int reached = -1;
                return p =>
                {
                    Vector3 direction;
                    int waypoint;
                    Vector3 pos = path.Evaluate(p, out direction, out waypoint);
                    if (local)
                    {
                        target.localPosition = pos;
                    }
                    else
                    {
                        target.position = pos;
                    }
                    // SetLookAt has an effect here only in TopDown2D mode, while DOTween also
                    // turns the target along the path in its other path modes.
                    if (tween.m_LookAt && pathMode == PathMode.TopDown2D && direction != Vector3.zero)
                    {
                        target.rotation = Quaternion.Euler(0f, 0f, (float)Math.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
                    }
                    while (reached < waypoint)
                    {
                        reached++;
                        DOTween.Fire(tween.m_OnWaypointChange, reached);
                    }
                };
            });
            return tween;
        }
        #endregion
    }
}
