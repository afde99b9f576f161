/*
 * A read-only record of one character's battle position, id, full move cooldown and current
 * cooldown. All four are set once in the constructor and exposed only through getters.
 */
using UnityEngine;

namespace Garvibex.Core
{
    public class CharacterMoveShow
    {
        private Coordinate m_BattlePos;
        private uint m_CharId;
        private int m_MoveCD;
        private int m_NowMoveCD;

        /// <summary>
        /// Arguments are stored as given. Nothing checks that nowcd lies within movecd.
        /// </summary>
        public CharacterMoveShow(Coordinate battlepos, uint charid, int movecd, int nowcd)
        {
            m_BattlePos = battlepos;
            m_CharId = charid;
            m_MoveCD = movecd;
            m_NowMoveCD = nowcd;
        }

        public Coordinate BattlePos
        {
            get
            {
                return m_BattlePos;
            }
        }

        public uint CharId 
        {
            get
            {
                return m_CharId;
            }
        }

        public int MoveCD
        {
            get
            {
                return m_MoveCD;
            }
        }

        public int NowMoveCD
        {
            get
            {
                return m_NowMoveCD;
            }
        }
        

    }
}
