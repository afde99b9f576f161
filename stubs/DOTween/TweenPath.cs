// Stands in for DOTween's path: a Linear or CatmullRom path walked at constant speed, telling which waypoint was passed last.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenPath
    {
        /// <summary>
        /// Each CatmullRom segment is always cut into 10 straight steps here, which is the default
        /// of the resolution argument that DOTween's path calls let a caller change.
        /// </summary>
        private const int Resolution = 10;

        private readonly List<Vector3> m_Points = new List<Vector3>();
        private readonly List<float> m_Lengths = new List<float>();
        private readonly List<int> m_Waypoint = new List<int>();

        // The start is added before the waypoints only when it is not already the first of them.
        public TweenPath(Vector3 start, Vector3[] waypoints, PathType type)
        {
            List<Vector3> wps = new List<Vector3>(waypoints);
            int firstIndex = 0;
            if (wps.Count == 0 || wps[0] != start)
            {
                wps.Insert(0, start);
                firstIndex = -1;
            }
            int steps = type == PathType.CatmullRom ? Resolution : 1;
            Add(wps[0], firstIndex);
            for (int i = 0; i + 1 < wps.Count; i++)
            {
                Vector3 p0 = wps[i > 0 ? i - 1 : i];
                Vector3 p3 = wps[i + 2 < wps.Count ? i + 2 : i + 1];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps;
                    Vector3 p = type == PathType.CatmullRom ? CatmullRom(p0, wps[i], wps[i + 1], p3, t) : wps[i + 1];
                    Add(p, s == steps ? i + 1 + firstIndex : i + firstIndex);
                }
            }
        }

        public float Length
        {
            get { return m_Lengths[m_Lengths.Count - 1]; }
        }

        private void Add(Vector3 p, int waypoint)
        {
            float length = m_Points.Count == 0 ? 0f : m_Lengths[m_Lengths.Count - 1] + Distance(m_Points[m_Points.Count - 1], p);
            m_Points.Add(p);
            m_Lengths.Add(length);
            m_Waypoint.Add(waypoint);
        }

        // Point at a 0..1 share of the length, the direction of travel there and the last waypoint passed.
        public Vector3 Evaluate(float share, out Vector3 direction, out int waypoint)
        {
            float at = share * Length;
            int i = 1;
            while (i < m_Points.Count - 1 && m_Lengths[i] < at)
            {
                i++;
            }
            if (m_Points.Count == 1)
            {
                direction = Vector3.zero;
                waypoint = m_Waypoint[0];
                return m_Points[0];
            }
            float segment = m_Lengths[i] - m_Lengths[i - 1];
            float t = segment > 0f ? (at - m_Lengths[i - 1]) / segment : 1f;
            direction = m_Points[i] - m_Points[i - 1];
            waypoint = share >= 1f ? m_Waypoint[m_Waypoint.Count - 1] : m_Waypoint[i - 1];
            return m_Points[i - 1] + direction * t;
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = b - a;
            return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
        }
    }
}
