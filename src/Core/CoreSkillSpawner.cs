using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex.Core
{
    /// <summary>
    /// Sums a turn's cleared blocks by colour; at the end of the falls the sums go to the battle as
    /// one command, largest first.
    /// </summary>
    public class CoreSkillSpawner
    {
        private Dictionary<BlockType, int> m_colourCount = new Dictionary<BlockType, int>();

        public CoreSkillSpawner(CoreBlockPan pan)
        {
        }

        public void Reset()
        {
            m_colourCount.Clear();
        }

        public void RoundEnd()
        {
            m_colourCount.Clear();
        }

        /// <summary>
        /// Adds counted ids that have a colour under that colour's plain block.
        /// </summary>
        public void AddBlockRange(Dictionary<int, int> counter)
        {
            foreach (KeyValuePair<int, int> pair in counter)
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(pair.Key);
                if (data == null || !CoreDefine.IsMatchable(data.MatchData.MatchType))
                {
                    continue;
                }
                BlockType type = (BlockType)CoreDefine.MatchTypeToBlockType(data.MatchData.MatchType);
                int count;
                m_colourCount.TryGetValue(type, out count);
                m_colourCount[type] = count + pair.Value;
            }
        }

        /// <summary>
        /// The turn's sums so far, counted as a skill attack when the rage skill was used.
        /// </summary>
        public CoreEliminateInfoCommand FetchCommands(bool isRageUsed)
        {
            CoreEliminateInfoCommand command = new CoreEliminateInfoCommand();
            foreach (KeyValuePair<BlockType, int> pair in m_colourCount)
            {
                if (pair.Value > 0)
                {
                    BlockEliminateInfo info = new BlockEliminateInfo();
                    info.type = pair.Key;
                    info.count = pair.Value;
                    info.attackType = isRageUsed ? CoreAttackType.Skill : CoreAttackType.Normal;
                    command.info.Add(info);
                }
            }
            command.info.Sort();
            m_colourCount.Clear();
            return command;
        }
    }
}
