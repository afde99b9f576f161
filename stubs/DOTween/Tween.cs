// Stands in for DG.Tweening.Tween: the timing shared by tweeners and sequences (delay, loops, ease, completion).
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        #region fields
        internal float m_Duration;
        internal float m_Delay;
        internal float m_ElapsedDelay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease;
        internal bool m_SpeedBased;
        internal UnityEngine.Object m_Target;
        internal TweenCallback m_OnComplete;
        internal TweenCallback<int> m_OnWaypointChange;
        internal bool m_Active = true;
        internal bool m_Sequenced;
        internal bool m_Started;
        internal bool m_Complete;
        internal float m_Position;
        #endregion

        internal Tween(Ease ease)
        {
            m_Ease = ease;
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; }
        }

        // A tween whose target was destroyed stops without callbacks, as DOTween's safe mode does.
        private bool TargetLost
        {
            get { return !ReferenceEquals(m_Target, null) && m_Target == null; }
        }

        internal void DoKill(bool complete)
        {
            if (!m_Active || m_Sequenced)
            {
                return;
            }
            m_Active = false;
            if (complete && m_Loops >= 0)
            {
                Goto(FullDuration, false);
            }
        }

        // One frame of a tween that is not inside a sequence: the delay first, then the tween itself.
        internal void Update(float deltaTime)
        {
            if (m_ElapsedDelay < m_Delay)
            {
                m_ElapsedDelay += deltaTime;
                if (m_ElapsedDelay < m_Delay)
                {
                    return;
                }
                deltaTime = m_ElapsedDelay - m_Delay;
            }
            Goto(m_Position + deltaTime, true);
            if (m_Complete)
            {
                m_Active = false;
            }
        }

        // Moves to a time after the delay, the start values being taken on the first move.
        // sequenceCallbacks false skips a sequence's AppendCallback steps (a completing Kill).
        internal void Goto(float position, bool sequenceCallbacks)
        {
            if (m_Complete)
            {
                return;
            }
            if (TargetLost)
            {
                m_Active = false;
                return;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            if (position >= FullDuration)
            {
                position = FullDuration;
                m_Complete = true;
            }
            m_Position = position;
            Apply(sequenceCallbacks);
            if (m_Complete)
            {
                DOTween.Fire(m_OnComplete);
            }
        }

        // Eased 0..1 progress within the current loop; odd Yoyo loops run backwards.
        internal float Progress()
        {
            int loop = 0;
            float t = 1f;
            if (m_Complete)
            {
                loop = m_Loops - 1;
            }
            else if (m_Duration > 0f)
            {
                loop = (int)Math.Floor(m_Position / m_Duration);
                t = (m_Position - loop * m_Duration) / m_Duration;
            }
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            return EaseManager.Evaluate(m_Ease, t);
        }

        internal abstract void Startup();

        internal abstract void Apply(bool sequenceCallbacks);
    }
}
