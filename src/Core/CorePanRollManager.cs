using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Rolling cells turn over every RoundCD + 1 turns. On the Block side a cell holds a block; on
    /// the Pan side it holds none, and the block it had waits underneath until it turns back.
    /// </summary>
    public class CorePanRollManager
    {
        private const int ROUNDCD = 2;

        private CoreBlockPan m_pan;
        private List<PanRollBlock> m_rollBlockList = new List<PanRollBlock>();
        private int m_currentCD;

        public CorePanRollManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<PanRollBlock> RollBlockList
        {
            get { return m_rollBlockList; }
        }

        /// <summary>
        /// Turns left before the next roll, counting this one.
        /// </summary>
        public int CurrentCD
        {
            get { return m_currentCD; }
        }

        public int RoundCD
        {
            get { return ROUNDCD; }
        }

        public void Reset()
        {
            m_rollBlockList.Clear();
        }

        public void AddRollBlock(CorePanBlock panBlock)
        {
            m_rollBlockList.Add(new PanRollBlock(panBlock));
        }

        public void Init()
        {
            m_currentCD = ROUNDCD + 1;
        }

        public bool CheckPanRoll()
        {
            return m_rollBlockList.Count > 0;
        }

        /// <summary>
        /// Counts the turn down; true when it reaches the roll, and the count starts again.
        /// </summary>
        public bool CheckShouldPerformPanRoll()
        {
            m_currentCD--;
            if (m_currentCD > 0)
            {
                return false;
            }
            m_currentCD = ROUNDCD + 1;
            return true;
        }

        public void RollToOtherSide()
        {
            for (int i = 0; i < m_rollBlockList.Count; i++)
            {
                PanRollBlock roll = m_rollBlockList[i];
                Coordinate coord = roll.PanBlock.Coord;
                CoreBlock up = m_pan[coord];
                if (up != null)
                {
                    m_pan.RemoveBlock(up);
                }
                if (roll.HiddenBlock != null)
                {
                    m_pan.PlaceBlock(roll.HiddenBlock, coord);
                }
                roll.HiddenBlock = up;
                roll.State = roll.State == PanRollState.Block ? PanRollState.Pan : PanRollState.Block;
                roll.PanBlock.PanData.CanPlaceBlock = roll.State == PanRollState.Block;
            }
        }

        public PanRollState GetPanRollState(Coordinate coord)
        {
            for (int i = 0; i < m_rollBlockList.Count; i++)
            {
                if (m_rollBlockList[i].PanBlock.Coord == coord)
                {
                    return m_rollBlockList[i].State;
                }
            }
            return PanRollState.None;
        }

        public void RoundEnd()
        {
        }
    }
}
