using System;
using UnityEngine;
using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// The moving parts of the board: MoveBlock holds the block wrappers and MovePan the cell
    /// backgrounds. On a week battle's pan the board climbs one row each time the player's
    /// moves have used up the rows below.
    /// </summary>
    [Serializable]
    public class MoveVariables
    {
        public Transform MoveBlock;
        public Transform MovePan;

        private bool m_isWeekBattle;
        private bool m_isMoving;

        public bool IsWeekBattle
        {
            get { return m_isWeekBattle; }
        }

        public void Init(LevelPanData panData, PuzzlePanScene panScene)
        {
            m_isWeekBattle = CoreDefine.IsWeekBattle(panData.Id);
        }

        public void BeginMovePan()
        {
            m_isMoving = m_isWeekBattle;
        }

        /// <summary>
        /// While the week board moves, the rows follow the blocks' current places.
        /// </summary>
        public void CheckMoveNext()
        {
            if (m_isMoving && MovePan != null && MoveBlock != null)
            {
                MovePan.localPosition = MoveBlock.localPosition;
            }
        }

        public void Reset(bool isMoving)
        {
            m_isMoving = isMoving;
            if (MoveBlock != null)
            {
                MoveBlock.localPosition = Vector3.zero;
            }
            if (MovePan != null)
            {
                MovePan.localPosition = Vector3.zero;
            }
        }
    }
}
