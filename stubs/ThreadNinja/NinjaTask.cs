// Stands in for Thread Ninja's task: steps the body on a pool thread until Ninja.JumpToUnity, then on the frame driver until Ninja.JumpBack.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace CielaSpike
{
    internal sealed class NinjaTask : IEnumerator
    {
        private readonly IEnumerator m_Routine;
        private Task<bool> m_Background;
        private object m_Current;

        public NinjaTask(IEnumerator routine)
        {
            m_Routine = routine;
            m_Background = Task.Run(RunInBackground);
        }

        public object Current
        {
            get { return m_Current; }
        }

        public bool MoveNext()
        {
            m_Current = null;
            if (m_Background != null)
            {
                if (!m_Background.IsCompleted)
                {
                    return true;
                }
                // An exception from the body on the pool thread is rethrown here into the frame
                // driver; Thread Ninja instead catches it and ends the task in an error state.
                bool jumped = m_Background.GetAwaiter().GetResult();
                m_Background = null;
                if (!jumped)
                {
                    return false;
                }
            }
            while (m_Routine.MoveNext())
            {
                object current = m_Routine.Current;
                if (current == Ninja.JumpBack)
                {
                    m_Background = Task.Run(RunInBackground);
                    return true;
                }
                if (current != Ninja.JumpToUnity)
                {
                    m_Current = current;
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        // Other yields on the background thread are passed over, as Thread Ninja does.
        private bool RunInBackground()
        {
            while (m_Routine.MoveNext())
            {
                if (m_Routine.Current == Ninja.JumpToUnity)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
