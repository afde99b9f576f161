// Stands in for DG.Tweening.Sequence: tweens, intervals and callbacks laid on one timeline and played in time order.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Step
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        private List<Step> m_Steps = new List<Step>();
        private float m_LastInsert;

        internal Sequence() : base(Ease.Linear)
        {
        }

        #region building
        public Sequence Append(Tween t)
        {
            return Insert(m_Duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_LastInsert, t);
        }

        // The tween leaves independent play; its delay becomes part of its place, infinite loops become one.
        public Sequence Insert(float atPosition, Tween t)
        {
            t.m_Sequenced = true;
            t.m_SpeedBased = false;
            atPosition += t.m_Delay;
            t.m_Delay = 0f;
            if (t.m_Loops < 0)
            {
                t.m_Loops = 1;
            }
            m_LastInsert = atPosition;
            m_Steps.Add(new Step { Start = atPosition, Tween = t });
            m_Duration = System.Math.Max(m_Duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Steps.Add(new Step { Start = m_Duration, Callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_LastInsert = m_Duration;
            m_Duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Step step in m_Steps)
            {
                step.Start += interval;
            }
            m_LastInsert = 0f;
            m_Duration += interval;
            return this;
        }
        #endregion

        internal override void Startup()
        {
            m_Steps = m_Steps.OrderBy(s => s.Start).ToList();
        }

        internal override void Apply(bool sequenceCallbacks)
        {
            foreach (Step step in m_Steps)
            {
                if (m_Position < step.Start)
                {
                    break;
                }
                if (step.Tween != null)
                {
                    step.Tween.Goto(m_Position - step.Start, sequenceCallbacks);
                }
                else if (!step.Fired)
                {
                    // Fired is never cleared in this stub, so each callback fires at most once per
                    // Sequence object, while DOTween fires sequence callbacks again on each loop.
                    step.Fired = true;
                    if (sequenceCallbacks)
                    {
                        DOTween.Fire(step.Callback);
                    }
                }
            }
        }
    }
}
