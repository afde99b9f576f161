using System;
using System.Collections.Generic;
using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// A state of the puzzle scene. Each frame the scene calls Reason (which may move the machine
    /// on) and then Act on the current state.
    /// </summary>
    public abstract class PSState
    {
        protected CoreBlockPan m_pan;
        private int m_id;
        private Dictionary<Type, PSState> m_map = new Dictionary<Type, PSState>();

        protected PSState(CoreBlockPan pan, int id)
        {
            m_pan = pan;
            m_id = id;
        }

        public int ID
        {
            get { return m_id; }
        }

        public void AddTransition(PSTransition transition, PSState state)
        {
            m_map[transition.GetType()] = state;
        }

        public PSState GetOutputState(PSTransition transition)
        {
            PSState state;
            return m_map.TryGetValue(transition.GetType(), out state) ? state : null;
        }

        public virtual void DoBeforeEntering(PuzzlePanScene scene)
        {
        }

        public virtual void Reason(PuzzlePanScene scene)
        {
        }

        public virtual void Act(PuzzlePanScene scene)
        {
        }
    }
}
