using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex
{
    public static class TweenUtility
    {
        private const int BEZIER_POINT_COUNT = 10;

        /// <summary>
        /// Points along a curve from from to to that bows out sideways by a third of the distance,
        /// to the left of the way when left is true, else to the right; the last point is to.
        /// </summary>
        public static Vector3[] GetBezierMovePath(Vector3 from, Vector3 to, bool left)
        {
            Vector3 dir = to - from;
            Vector3 side = new Vector3(-dir.y, dir.x, 0) / 3f;
            Vector3 control = (from + to) / 2f + (left ? side : -side);
            Vector3[] path = new Vector3[BEZIER_POINT_COUNT];
            for (int i = 1; i <= BEZIER_POINT_COUNT; i++)
            {
                float t = (float)i / BEZIER_POINT_COUNT;
                path[i - 1] = (1 - t) * (1 - t) * from + 2 * (1 - t) * t * control + t * t * to;
            }
            return path;
        }

        /// <summary>
        /// Moves trans through the positions of path, easing in and out, then calls callback.
        /// </summary>
        public static void DoEaseMove(Transform trans, Transform[] path, float time, Callback callback)
        {
            Vector3[] points = new Vector3[path.Length];
            for (int i = 0; i < path.Length; i++)
            {
                points[i] = path[i].position;
            }
            trans.DOPath(points, time, PathType.CatmullRom).SetEase(Ease.InOutQuint).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
