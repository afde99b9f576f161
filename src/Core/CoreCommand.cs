/*
 * Abstract base for core commands. It fixes the command type at construction and carries a turn
 * number and several public flags that any holder can set.
 */
using UnityEngine;

namespace Garvibex.Core
{
    public abstract class CoreCommand
    {
        private CoreCommandType m_type;

        public int DoCommandBattleTurn;

        public bool IsSwtiched;

        public bool IsMoLiCanUseSkill;

        public bool IsSendUnLockPan;

        public CoreCommand(CoreCommandType type)
        {
            m_type = type;
        }

        public CoreCommandType Type
        {
            get
            {
                return m_type;
            }
        }
    }
}
