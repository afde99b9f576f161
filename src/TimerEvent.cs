/*
 * A one-shot countdown: each UpdateTick subtracts Unity's Time.deltaTime from the remaining
 * seconds, and once the remainder is zero or below it leaves its Timer, if one is set, and then
 * runs its callback, if one is set.
 */
using UnityEngine;

namespace Garvibex
{
    public delegate void TimerCallback();

    /// <summary>
    /// A callback that fires once when its time has run down; it leaves its Timer as it fires.
    /// </summary>
    public class TimerEvent
    {
        private float m_RemainTime;
        private TimerCallback m_Callback;
        private Timer m_Timer;

        public TimerEvent(float time, TimerCallback callback)
        {
            m_RemainTime = time;
            m_Callback = callback;
        }

        public float RemainTime
        {
            get { return m_RemainTime; }
            set { m_RemainTime = value; }
        }

        public TimerCallback Callback
        {
            get { return m_Callback; }
        }

        public Timer Timer
        {
            get { return m_Timer; }
            set { m_Timer = value; }
        }

        public void UpdateTick()
        {
            m_RemainTime -= Time.deltaTime;
            // Only a strictly positive remainder keeps waiting, so an event made with zero or
            // negative time fires on its first tick.
            if (m_RemainTime > 0f)
            {
                return;
            }
            // Removal comes before the callback, so the event is already out of the Timer when the
            // callback runs, even if the callback throws.
            if (m_Timer != null)
            {
                m_Timer.RemoveTimerEvent(this);
            }
            if (m_Callback != null)
            {
                m_Callback();
            }
        }
    }
}
