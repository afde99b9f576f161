using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// A block on the board. It keeps its own copy of its table row, so changes made during play
    /// (a crystal's colour, a bomb's countdown) touch this block only.
    /// </summary>
    public class CoreBlock : ICollectable
    {
        #region MemberVariables
        protected CoreBlockPan m_pan;
        private PuzzleBlockWrapper m_wrapper;
        private BlockInstanceData m_data = new BlockInstanceData();
        private BlockBuffData m_buffData;
        private Coordinate m_coord;
        private bool m_isActive;
        private bool m_isPicked;
        private int m_life;
        private BlockState m_state = BlockState.Free;
        private EliminateState m_eliminateState = EliminateState.Normal;
        #endregion

        public CoreBlock(BlockInitArg arg)
        {
            m_pan = arg.Pan;
            m_coord = arg.Coord;
            ChangeToType(arg.Id, arg.BuffID);
        }

        #region Properties
        public int ID
        {
            get { return m_data.Id; }
        }

        public BlockType Type
        {
            get { return (BlockType)m_data.Id; }
        }

        public BlockInstanceData Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Never null: a block without a buff has an empty buff row (Id 0).
        /// </summary>
        public BlockBuffData BuffData
        {
            get { return m_buffData; }
        }

        public bool IsBuffEffected
        {
            get { return m_buffData.Id != 0; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public Vector3 Position
        {
            get { return CoreUtility.CoordinateToPosition(m_coord); }
        }

        public string Name
        {
            get { return m_data.Name; }
        }

        public MatchType MatchType
        {
            get { return m_data.MatchData.MatchType; }
        }

        /// <summary>
        /// Hits left before the block goes; set afresh from the eliminate row on every type change.
        /// </summary>
        public int Life
        {
            get { return m_life; }
            set { m_life = value; }
        }

        public int LifeCD
        {
            get { return m_data.TurnData.LifeCD; }
        }

        /// <summary>
        /// The view drawing this block on the board, null while it has none.
        /// </summary>
        public PuzzleBlockWrapper Wrapper
        {
            get { return m_wrapper; }
        }

        public void SetWrapper(PuzzleBlockWrapper wrapper)
        {
            m_wrapper = wrapper;
        }

        /// <summary>
        /// False once the block has been taken off or pushed off its cell.
        /// </summary>
        public bool IsActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }

        public BlockState State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        public EliminateState EliminateState
        {
            get { return m_eliminateState; }
            set { m_eliminateState = value; }
        }

        public bool IsPicked
        {
            get { return m_isPicked; }
        }

        /// <summary>
        /// A buff holds its block in place: it can be matched but neither moved nor dropped.
        /// </summary>
        public bool CanFall
        {
            get { return m_data.MoveData.Fall && !IsBuffEffected; }
        }

        public bool CanSwitch
        {
            get { return m_data.MoveData.Switch && !IsBuffEffected; }
        }

        public bool CanMatch
        {
            get { return m_data.MatchData.Match; }
        }

        public bool CanPick
        {
            get { return CanSwitch; }
        }

        public bool CanRelocate
        {
            get { return m_data.Relocate && !IsBuffEffected; }
        }

        /// <summary>
        /// True while an explosion is pending on the block, so nothing else replaces it.
        /// </summary>
        public bool IsSkillEffected
        {
            get { return m_eliminateState != EliminateState.Normal; }
        }
        #endregion

        #region Methods
        public void SetCoord(Coordinate coord)
        {
            m_coord = coord;
        }

        public void ChangeToType(int id, int buffId)
        {
            ChangeToType(BlockInstanceDataManager.Instance.GetData(id));
            m_buffData = buffId == 0 ? new BlockBuffData() : BlockBuffDataManager.Instance.GetSafeData(buffId);
        }

        /// <summary>
        /// Takes the new row's values and a full life; the buff stays.
        /// </summary>
        public void ChangeToType(BlockInstanceData data)
        {
            m_data.CopyDataFrom(data);
            m_life = Mathf.Max(1, m_data.EliminateData.EliminateArg1);
            if (m_buffData == null)
            {
                m_buffData = new BlockBuffData();
            }
        }

        /// <summary>
        /// Turns into an on-battle colour that differs from the current one and makes no line here.
        /// </summary>
        public void ChangeUniqueType()
        {
            ChangeToType(m_pan.GetUniqueBattleType(m_coord), m_buffData.Id);
        }

        /// <summary>
        /// Takes one hit and tells whether the block is gone. A fan takes it at once; a block with
        /// a next stage turns into it; an energy block is charged instead of hit.
        /// </summary>
        public virtual bool Eliminate(bool useFan)
        {
            if (CoreDefine.IsEnergy(ID))
            {
                m_pan.EnergyManager.EliminateBlock(this);
                return false;
            }
            if (useFan)
            {
                m_life = 0;
                return true;
            }
            int nextId = CoreDefine.GetNextIdAfterEliminate(ID);
            if (nextId != 0)
            {
                ChangeToType(nextId, m_buffData.Id);
                return false;
            }
            m_life--;
            return m_life <= 0;
        }

        public bool IsObstacle()
        {
            return CoreDefine.IsObstacle(ID);
        }

        /// <summary>
        /// A buff on a block that cannot be matched takes the block with it.
        /// </summary>
        public bool IsDestoryAfterBuffRemove()
        {
            return !CoreDefine.IsMatchable(ID);
        }

        public void RemoveBuff()
        {
            m_buffData = new BlockBuffData();
        }

        /// <summary>
        /// A collect block is collected once it rests on a collect spot.
        /// </summary>
        public bool ShouldCollectNow()
        {
            return m_data.EliminateData.EliminateType == CoreEliminateType.Collect && m_pan.PanConfig.CollectSpots.Contains(m_coord);
        }

        public void Remove()
        {
            m_isActive = false;
            m_isPicked = false;
        }

        public void Pick()
        {
            m_isPicked = true;
        }

        public void UnPick()
        {
            m_isPicked = false;
        }
        #endregion
    }
}
