using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Shields on the board by the colour they guard. While a colour has a shield, cleared blocks
    /// of that colour are absorbed instead of reaching the battle.
    /// </summary>
    public class CoreShieldManager
    {
        private Dictionary<MatchType, List<CoreBlock>> m_shieldDict = new Dictionary<MatchType, List<CoreBlock>>();

        public CoreShieldManager(CoreBlockPan pan)
        {
        }

        public Dictionary<MatchType, List<CoreBlock>> ShieldDict
        {
            get { return m_shieldDict; }
        }

        public void Reset()
        {
            m_shieldDict.Clear();
        }

        public void AddShield(CoreBlock block)
        {
            MatchType type = CoreDefine.ShieldTypeToMatchType(block.Type);
            if (!m_shieldDict.ContainsKey(type))
            {
                m_shieldDict.Add(type, new List<CoreBlock>());
            }
            if (!m_shieldDict[type].Contains(block))
            {
                m_shieldDict[type].Add(block);
            }
        }

        public void RemoveShield(CoreBlock block)
        {
            MatchType type = CoreDefine.ShieldTypeToMatchType(block.Type);
            if (m_shieldDict.ContainsKey(type))
            {
                m_shieldDict[type].Remove(block);
            }
        }

        /// <summary>
        /// True when the id's colour has a shield on the board.
        /// </summary>
        public bool IsBlockedByShield(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            if (data == null || !CoreDefine.IsMatchable(data.MatchData.MatchType))
            {
                return false;
            }
            List<CoreBlock> shields;
            return m_shieldDict.TryGetValue(data.MatchData.MatchType, out shields) && shields.Count > 0;
        }
    }
}
