using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Blocks queued to explode once the board has settled: waiting skills (turn end, last bonus)
    /// and the second blast of a combo. Each goes off as a skill unit over the cells its queued
    /// explode rule reaches, itself included.
    /// </summary>
    public class CorePreExplodeManager
    {
        private CoreBlockPan m_pan;
        private List<WaitForExplodeBlock> m_waitBlocks = new List<WaitForExplodeBlock>();
        private List<WaitForExplodeBlock> m_comboBlocks = new List<WaitForExplodeBlock>();

        public CorePreExplodeManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            m_waitBlocks.Clear();
            m_comboBlocks.Clear();
        }

        public void AddWaitForExplodeBlock(WaitForExplodeBlock block)
        {
            m_waitBlocks.Add(block);
        }

        public void AddComboExplodeBlock(WaitForExplodeBlock block)
        {
            m_comboBlocks.Add(block);
        }

        public bool IsInComboBlocks(CoreBlock block)
        {
            return m_comboBlocks.Exists(w => w.Block == block);
        }

        public bool CheckPreExplodeBlock()
        {
            DropGone(m_waitBlocks);
            return m_waitBlocks.Count > 0;
        }

        public bool CheckComboBlocks()
        {
            DropGone(m_comboBlocks);
            return m_comboBlocks.Count > 0;
        }

        public void ExplodeAll()
        {
            Explode(m_waitBlocks);
        }

        public void ExplodeCombo()
        {
            Explode(m_comboBlocks);
        }

        private void Explode(List<WaitForExplodeBlock> blocks)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                CoreBlock block = blocks[i].Block;
                CoreExplodeData data = blocks[i].ExplodeData;
                block.EliminateState = EliminateState.PreEliminate;
                CoreMatchListUnit unit = new CoreMatchListUnit(block, TriggerType.Skill);
                List<Coordinate> coords = m_pan.GetTriggerExplodeBlocks(new TriggerInput(block, data.ExplodeArg1), data.ExplodeType);
                for (int j = 0; j < coords.Count; j++)
                {
                    if (!unit.Coords.Contains(coords[j]))
                    {
                        unit.Coords.Add(coords[j]);
                    }
                }
                m_pan.AddMatchedUnit(unit);
            }
            blocks.Clear();
        }

        /// <summary>
        /// A queued block that has left the board no longer explodes.
        /// </summary>
        private void DropGone(List<WaitForExplodeBlock> blocks)
        {
            blocks.RemoveAll(w => !w.Block.IsActive || m_pan[w.Block.Coord] != w.Block);
        }
    }
}
