// Stands in for DG.Tweening.DOTween: the playing tweens, stepped each frame by a hidden DontDestroyOnLoad component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> m_Tweens = new List<Tween>();
        private static DOTweenComponent m_Component;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // Only tweens whose target is this exact object are matched here, while DOTween's Kill
            // also matches tweens whose id equals the argument.
            return KillWhere(t => ReferenceEquals(t.m_Target, targetOrId), complete);
        }

        public static int KillAll(bool complete = false)
        {
            return KillWhere(t => true, complete);
        }

        private static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (t.m_Active && !t.m_Sequenced && match(t))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        // A tween plays from the frame after it is made. When the engine has been torn down (the
        // component destroyed), the tweens of that world are dropped.
        internal static void Add(Tween t)
        {
            if (m_Component == null)
            {
                if (!ReferenceEquals(m_Component, null))
                {
                    m_Tweens.Clear();
                }
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_Component = go.AddComponent<DOTweenComponent>();
            }
            m_Tweens.Add(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (t.m_Active && !t.m_Sequenced)
                {
                    t.Update(deltaTime);
                }
            }
            m_Tweens.RemoveAll(t => !t.m_Active || t.m_Sequenced);
        }

        internal static void Fire(TweenCallback callback)
        {
            try
            {
                if (callback != null)
                {
                    callback();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Fire(TweenCallback<int> callback, int value)
        {
            Fire(callback == null ? null : (TweenCallback)(() => callback(value)));
        }
    }
}
