using System.Collections.Generic;
using Garvibex.Core;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// The puzzle scene's state machine. The first state added is where it starts and where
    /// Reset puts it back; a transition the current state does not know is logged and ignored.
    /// State ids: 1 idle, 2 switching, 3 eliminate, 4 falling, 5 relocate, 6 lock.
    /// </summary>
    public class PSFSMSystem
    {
        private List<PSState> m_states = new List<PSState>();
        private PSState m_currentState;

        public PSState CurrentState
        {
            get { return m_currentState; }
        }

        public int CurrentStateID
        {
            get { return m_currentState.ID; }
        }

        public void AddState(PSState state)
        {
            m_states.Add(state);
            if (m_currentState == null)
            {
                m_currentState = state;
            }
        }

        public void PerformTransition(PSTransition transition, PuzzlePanScene scene)
        {
            PSState next = m_currentState.GetOutputState(transition);
            if (next == null)
            {
                GameDebug.LogError("State " + m_currentState.ID + " has no " + transition.GetType().Name);
                return;
            }
            m_currentState = next;
            next.DoBeforeEntering(scene);
        }

        public void Reset()
        {
            m_currentState = m_states[0];
        }
    }
}
