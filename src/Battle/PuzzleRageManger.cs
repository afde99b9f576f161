using UnityEngine;
using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// The players' rage: each coloured block cleared in play adds one. Full rage is spent at the
    /// end of a move on the rage skill, and the rest of that round's attacks count as a skill.
    /// </summary>
    public class PuzzleRageManger : MonoBehaviour
    {
        public const int MAXRAGE = 100;

        private int m_rage;
        private bool m_used;

        public bool Used
        {
            get { return m_used; }
        }

        public void AtStart(PuzzlePanScene panScene)
        {
            Reset();
        }

        public void AddRage(int count)
        {
            m_rage = Mathf.Clamp(m_rage + count, 0, MAXRAGE);
        }

        public bool FetchRageSkill()
        {
            if (m_rage < MAXRAGE)
            {
                return false;
            }
            m_rage = 0;
            m_used = true;
            return true;
        }

        public void RoundEnd()
        {
            m_used = false;
        }

        public void Reset()
        {
            m_rage = 0;
            m_used = false;
        }
    }
}
