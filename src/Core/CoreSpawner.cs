using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Makes the blocks that drop in from above the board, and maps colours a level's config uses
    /// but the battle does not onto colours in play. Collect blocks drop while fewer than the
    /// level's count for them are on the board and not all have come yet.
    /// </summary>
    public class CoreSpawner
    {
        private CoreBlockPan m_pan;
        private BlockType[] m_onBattleTypes;
        private List<MatchType> m_onMatchTypes = new List<MatchType>();
        private List<BlockType> m_onBattleAddType = new List<BlockType>();
        private Dictionary<MatchType, int> m_panConfigToOnBattleType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, int> m_panConfigToAddType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, int> m_panConfigToBombType = new Dictionary<MatchType, int>();
        private Dictionary<MatchType, List<int>> m_panConfigToGiftType = new Dictionary<MatchType, List<int>>();
        private Dictionary<MatchType, int> m_panConfigToShieldType = new Dictionary<MatchType, int>();
        private Dictionary<Coordinate, SpawnRestrictArg> m_restrictions = new Dictionary<Coordinate, SpawnRestrictArg>();
        private List<CoreBlock> m_collectBlocks = new List<CoreBlock>();
        private Dictionary<int, int> m_collectCome = new Dictionary<int, int>();
        private SpawnMode m_spawnMode = SpawnMode.Normal;

        public CoreSpawner(CoreBlockPan pan)
        {
            m_pan = pan;
            Reset();
        }

        #region Properties
        /// <summary>
        /// The colours in play.
        /// </summary>
        public BlockType[] OnBattleTypes
        {
            get { return m_onBattleTypes; }
        }

        public List<MatchType> OnMatchTypes
        {
            get { return m_onMatchTypes; }
        }

        public List<BlockType> OnBattleAddType
        {
            get { return m_onBattleAddType; }
        }

        public Dictionary<MatchType, int> PanConfigToOnBattleType
        {
            get { return m_panConfigToOnBattleType; }
        }

        public Dictionary<MatchType, int> PanConfigToAddType
        {
            get { return m_panConfigToAddType; }
        }

        public Dictionary<MatchType, int> PanConfigToBombType
        {
            get { return m_panConfigToBombType; }
        }

        public Dictionary<MatchType, List<int>> PanConfigToGiftType
        {
            get { return m_panConfigToGiftType; }
        }

        public Dictionary<MatchType, int> PanConfigToShieldType
        {
            get { return m_panConfigToShieldType; }
        }

        public SpawnMode SpawnMode
        {
            get { return m_spawnMode; }
            set { m_spawnMode = value; }
        }
        #endregion

        public void Reset()
        {
            m_onBattleTypes = (BlockType[])CoreDefine.NORMALTYPES.Clone();
            m_onMatchTypes.Clear();
            m_onBattleAddType.Clear();
            for (int i = 0; i < m_onBattleTypes.Length; i++)
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData((int)m_onBattleTypes[i]);
                if (data != null)
                {
                    m_onMatchTypes.Add(data.MatchData.MatchType);
                    m_onBattleAddType.Add(CoreDefine.MatchTypeToAddMove(data.MatchData.MatchType));
                }
            }
            m_panConfigToOnBattleType.Clear();
            m_panConfigToAddType.Clear();
            m_panConfigToBombType.Clear();
            m_panConfigToGiftType.Clear();
            m_panConfigToShieldType.Clear();
            m_restrictions.Clear();
            m_collectBlocks.Clear();
            m_collectCome.Clear();
            m_spawnMode = SpawnMode.Normal;
        }

        /// <summary>
        /// Picks an in-play colour not yet standing for another config colour (any in-play colour
        /// once all are taken) and maps the config colour's kinds onto it.
        /// </summary>
        public void ConfigTypeToOnBattleType(MatchType configType)
        {
            List<MatchType> free = new List<MatchType>(m_onMatchTypes);
            foreach (KeyValuePair<MatchType, int> pair in m_panConfigToOnBattleType)
            {
                free.Remove(BlockInstanceDataManager.Instance.GetData(pair.Value).MatchData.MatchType);
            }
            if (free.Count == 0)
            {
                free.AddRange(m_onMatchTypes);
            }
            MatchType target = free[Random.Range(0, free.Count)];
            m_panConfigToOnBattleType[configType] = CoreDefine.MatchTypeToBlockType(target);
            m_panConfigToAddType[configType] = (int)CoreDefine.MatchTypeToAddMove(target);
            m_panConfigToBombType[configType] = (int)CoreDefine.MatchTypeToBomb(target);
            m_panConfigToGiftType[configType] = CoreDefine.MatchTypeToGift(target);
            m_panConfigToShieldType[configType] = (int)CoreDefine.MatchTypeToShield(target);
        }

        /// <summary>
        /// A collect block set in the config counts among those of its kind that have come.
        /// </summary>
        public void AddPreConfigBlock(int id)
        {
            if (CoreDefine.IsCollectBlock(id))
            {
                CountCome(id);
            }
        }

        public void AddCollectBlock(CoreBlock block)
        {
            if (!m_collectBlocks.Contains(block))
            {
                m_collectBlocks.Add(block);
            }
        }

        public void RemoveCollectBlock(CoreBlock block)
        {
            m_collectBlocks.Remove(block);
        }

        /// <summary>
        /// The next block made for toCoord follows arg.
        /// </summary>
        public void AddSpawnRestriction(Coordinate coord, SpawnRestrictArg arg)
        {
            m_restrictions[coord] = arg;
        }

        /// <summary>
        /// A new block at fromCoord, above the board, that will fall to toCoord; a collect block
        /// comes only down a column with a collect spot, where it can reach the spot.
        /// </summary>
        public CoreBlock Spawn(Coordinate fromCoord, Coordinate toCoord)
        {
            BlockInitArg arg = new BlockInitArg(m_pan);
            arg.Coord = fromCoord;
            arg.Id = m_spawnMode == SpawnMode.Normal && m_pan.PanConfig.CollectSpots.Exists(s => s.x == toCoord.x) ? GetCollectId() : 0;
            if (arg.Id == 0)
            {
                arg.Id = GetColourId(toCoord);
            }
            CoreBlock block = new CoreBlock(arg);
            if (CoreDefine.IsCollectBlock(arg.Id))
            {
                CountCome(arg.Id);
                AddCollectBlock(block);
            }
            return block;
        }

        private int GetCollectId()
        {
            foreach (KeyValuePair<int, List<int>> pair in m_pan.PanConfig.CollectBlocks)
            {
                if (pair.Value.Count != 2)
                {
                    continue;
                }
                int come;
                m_collectCome.TryGetValue(pair.Key, out come);
                int onBoard = m_collectBlocks.FindAll(b => b.ID == pair.Key).Count;
                if (onBoard < pair.Value[0] && come < pair.Value[1])
                {
                    return pair.Key;
                }
            }
            return 0;
        }

        /// <summary>
        /// A random in-play colour; under a NotMatch rule one that makes no line at toCoord.
        /// </summary>
        private int GetColourId(Coordinate toCoord)
        {
            List<BlockType> types = new List<BlockType>(m_onBattleTypes);
            SpawnRestrictArg restrict;
            if (m_restrictions.TryGetValue(toCoord, out restrict))
            {
                m_restrictions.Remove(toCoord);
                List<BlockType> notMatch = types.FindAll(t => !m_pan.CheckCanMatchSingle(toCoord, BlockInstanceDataManager.Instance.GetData((int)t).MatchData.MatchType));
                if (restrict.Type == SpawnRestrictType.NotMatch && notMatch.Count > 0)
                {
                    types = notMatch;
                }
            }
            return (int)types[Random.Range(0, types.Count)];
        }

        private void CountCome(int id)
        {
            int come;
            m_collectCome.TryGetValue(id, out come);
            m_collectCome[id] = come + 1;
        }
    }
}
