using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Delayed calls run as coroutines: on the timer itself (stopped by StopALL or Stop), or on an
    /// owner so that they die with it.
    /// </summary>
    public class UnityTimer : Singleton<UnityTimer>
    {
        #region private
        private int m_NextPID = 0;
        private Dictionary<int, Coroutine> m_PIDTimers = new Dictionary<int, Coroutine>();

        private static IEnumerator DelayCall(float seconds, Callback callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }

        private static IEnumerator FrameCall(int frames, Callback callback)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            callback();
        }

        private IEnumerator PIDCall(int pid, float seconds, Callback callback)
        {
            yield return new WaitForSeconds(seconds);
            m_PIDTimers.Remove(pid);
            callback();
        }
        #endregion

        #region public
        public static Coroutine Start(MonoBehaviour owner, float seconds, Callback callback)
        {
            return owner.StartCoroutine(DelayCall(seconds, callback));
        }

        public Coroutine StartTimer(float seconds, Callback callback)
        {
            return StartCoroutine(DelayCall(seconds, callback));
        }

        public Coroutine StartTimer(MonoBehaviour owner, float seconds, Callback callback)
        {
            return Start(owner, seconds, callback);
        }

        /// <summary>
        /// Returns an id that Stop takes to cancel the call before it runs.
        /// </summary>
        public int StartTimerInPID(float seconds, Callback callback)
        {
            int pid = ++m_NextPID;
            m_PIDTimers[pid] = StartCoroutine(PIDCall(pid, seconds, callback));
            return pid;
        }

        public void Stop(int pid)
        {
            Coroutine timer;
            if (m_PIDTimers.TryGetValue(pid, out timer))
            {
                StopCoroutine(timer);
                m_PIDTimers.Remove(pid);
            }
        }

        /// <summary>
        /// Cancels every call started on the timer; calls on owners keep running.
        /// </summary>
        public void StopALL()
        {
            StopAllCoroutines();
            m_PIDTimers.Clear();
        }

        public Coroutine WaitForFrame(int frames, Callback callback)
        {
            return StartCoroutine(FrameCall(frames, callback));
        }
        #endregion
    }
}
