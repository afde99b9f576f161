/*
 * Holds the results of one clearing step on the board and the board geometry those results are
 * checked against. Results flow from CoreEliminateUnit into EliminatedTargets. EliminatedTargets
 * records each cleared coordinate's EliminatedCoordInfo, counts its elements through a
 * CoreBlockCounter, and keeps TriggerExplodePair maps from a TriggerInfo to the coordinates it set
 * off. CoreEnvelop scans the CoreBlockPan in Init and records, per column and per row, the
 * outermost cells that are neither Empty nor Wall; its bounds queries read only those tables.
 * FallPath collects the cells a falling block passes through in parallel node, coordinate and
 * position lists, then DoBeforeHandler splices in transporter hops and reverses the path.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// 触发类的消除信息
    /// </summary>
    public class TriggerInfo
    {
        public Coordinate Coord;
        public FindBlockMethods Method; //判定引爆的方式

        /// <summary>
        /// 特效类的match方式，默认None
        /// </summary>
        public MatchType Match; //判定match的方式
        /// <summary>
        /// Match defaults to MatchType.None, so callers that pass only a coordinate and a method
        /// get a trigger that takes part in no match.
        /// </summary>
        public TriggerInfo(Coordinate coord, FindBlockMethods method, MatchType match = MatchType.None)
        {
            Coord = coord;
            Method = method;
            Match = match;
        }
    }
    /// <summary>
    /// 触发类消除节点，可以依次包含下面的消除
    /// </summary>
    public class TriggerExplodePair
    {
        /// <summary>
        /// TriggerInfo overrides neither Equals nor GetHashCode, so keys compare by reference: two
        /// TriggerInfo objects with the same Coord are separate entries.
        /// </summary>
        Dictionary<TriggerInfo, List<Coordinate>> m_pair = new Dictionary<TriggerInfo, List<Coordinate>>();	//触发类道具Key 依次引爆节点Value
        /// <summary>
        /// Shares the list passed to the constructor rather than copying it, so later changes to
        /// the caller's list show here.
        /// </summary>
        List<TriggerInfo> m_parents = new List<TriggerInfo>();
        public TriggerExplodePair(Dictionary<TriggerInfo, List<Coordinate>> pair , List<TriggerInfo> parent)
        {
            m_pair = pair;    
            m_parents = parent;
        }
        public Dictionary<TriggerInfo, List<Coordinate>> Pair
        {
            get { return m_pair; }
        }
        public List<TriggerInfo> Parents
        {
            get { return m_parents; }
        }
        /// <summary>
        /// Reduces each info to its coordinate, then appends those coordinates to the key's
        /// existing list or starts a new list. For example, calling it twice for the same key with
        /// one info at (1,2) and then one at (1,3) leaves that key mapped to [(1,2),(1,3)].
        /// </summary>
        public void AddLink(TriggerInfo key, List<EliminatedCoordInfo> values)
        {
            List<Coordinate> coords = new List<Coordinate>();
            for (int i = 0; i < values.Count; i++)
            {
                coords.Add(values[i].Coord);
            }

            if (m_pair.ContainsKey(key))
            {
                m_pair[key].AddRange(coords);
            }
            else
            {
                m_pair.Add(key, coords);
            }
        }

    }

    public class EliminatedTargets
    {
        public SwitchType m_switchType;
        /// <summary>
        /// Filled only through AddInfo, so it counts every element of every info that is recorded,
        /// whether the info came from a normal clear or a trigger.
        /// </summary>
        private CoreBlockCounter m_counter;    //查看每个道具的消除数量
        public List<CoreBlock>                      GenerateBlocks = new List<CoreBlock>();		//产生
        public Dictionary<Coordinate, EliminatedCoordInfo> EliminatedInfos = new Dictionary<Coordinate, EliminatedCoordInfo>(); //存储该消除道具的信息
        public List<Coordinate> NormalPairs = new List<Coordinate>();
        /// <summary>
        /// Only AddTriggerInfo with addDirectly false appends here, which keeps each pair in the
        /// list once even when later cascades extend it.
        /// </summary>
        public List<TriggerExplodePair> TriggerExpPairs = new List<TriggerExplodePair>();	//触发类消除物
        public EliminatedTargets(CoreBlockPan pan)
        {
            m_counter = new CoreBlockCounter(pan);
        }
        public CoreBlockCounter Counter
        {
            get { return m_counter; }
        }
        /// <summary>
        /// Counts every element first and only then stores the info by coordinate. Dictionary.Add
        /// throws ArgumentException if the coordinate is already stored, so each coordinate may be
        /// recorded once per EliminatedTargets, and on a repeat the counter has already taken the
        /// elements.
        /// </summary>
        public void AddInfo(EliminatedCoordInfo info)
        {
            for (int i = 0; i < info.EliminatedElements.Count; i++ )
            {
                BlockStatePair bpair = info.EliminatedElements[i];  //取出blockStatePair

                // The third argument is always false from this class.
                m_counter.AddBlock(bpair.Block, bpair.IsDestroy, false); 
            }
            EliminatedInfos.Add(info.Coord, info);
        }
        /// <summary>
        /// Every info is counted and stored. The pair itself is appended only when addDirectly is
        /// false; the true case is for a pair that is already in TriggerExpPairs and has just been
        /// extended.
        /// </summary>
        public void AddTriggerInfo(TriggerExplodePair pair, List<EliminatedCoordInfo> infos, bool addDirectly)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                 AddInfo(infos[i]);   
            }
            if (!addDirectly)
            {
                TriggerExpPairs.Add(pair);
            }
            
        }
        /// <summary>
        /// The coordinate goes into NormalPairs before AddInfo runs, so a duplicate coordinate is
        /// still appended to NormalPairs even though AddInfo then throws.
        /// </summary>
        public void AddNormalInfo(EliminatedCoordInfo info)
        {
            NormalPairs.Add(info.Coord);
            AddInfo(info);
        }
    }
    /// <summary>
    /// 消除的物，攻击buff、技能、blocks等
    /// </summary>
    public class BlockStatePair
    {
        public ICollectable Block;
        public bool IsDestroy;
        public BlockStatePair(ICollectable b, bool destory)
        {
            Block = b;
            IsDestroy = destory;
        }
        /// <summary>
        /// IsDestroy keeps its default of false with this constructor.
        /// </summary>
        public BlockStatePair(ICollectable b)
        {
            Block = b;
        }
    } 
    public class EliminatedCoordInfo
    {
        public Coordinate Coord;
        public List<BlockStatePair> EliminatedElements;
        public TriggerInfo          TriggerInfo;     //若非触发，则此对象空
        public EliminatedCoordInfo(Coordinate c, List<BlockStatePair> e, TriggerInfo info)
        {
            Coord = c;
            EliminatedElements = e;
            this.TriggerInfo = info;
        }
        /// <summary>
        /// Walks the elements in order and returns the first whose ID passes CoreDefine.IsBlock. A
        /// null or empty list gives null.
        /// </summary>
        public CoreBlock  GetBlock()//返回第一个在消除list中的Block，如果没有，则返回null
        {
            if (EliminatedElements == null)
            {
                return null;
            }
            for (int i = 0; i < EliminatedElements.Count; i++)
            {
                BlockStatePair blockState = EliminatedElements[i];
                if (CoreDefine.IsBlock(blockState.Block.ID))
                {
                    // The as cast yields null when the element passes IsBlock but is not a
                    // CoreBlock instance, and in that case the search stops here rather than
                    // trying later elements.
                    return blockState.Block as CoreBlock;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first element whose ID is not a pan block, or null if every element is a pan
        /// block or the list is null or empty.
        /// </summary>
        public ICollectable GetExceptPanBlock()//返回除去PanBlock后的BlockState
        {
            if (EliminatedElements == null)
            {
                return null;
            }
            for (int i = 0; i < EliminatedElements.Count; i++)
            {
                BlockStatePair blockState = EliminatedElements[i];
                if (!CoreDefine.IsPanBlock(blockState.Block.ID))
                {
                    return blockState.Block;
                }
            }
            return null;
        }
    }
    //Switch：单独切换，包括两个独立道具可以切换，以及处于某道具上，是否可以切换
    //多道具组合切换，多道具同时作用

    public class GroupSwitchNode
    {
        private SwitchType Type;
        private CoreBlock Block;

    }
    /// <summary>
    /// 组合道具（包括单独道具）的消除，包括消除节点（普通，特效，皮肤包，buff）
    /// </summary>
    public class CoreEliminateUnit
    {
        /// <summary>
        /// Created in the constructor from the pan, so every unit has its own counter.
        /// </summary>
        private EliminatedTargets m_eliminatedTargets;		//是否为消除道具
        private SwitchType m_switchType;                        //消除结果交换方式
        private CoreBlock m_generateBlock = null;				//生成道具（在某次消除后生成的道具）
        private MatchMethod m_matchMethod;						//该消除节点是什么次的消除，若为MatchNone，则特效不会match
        private TriggerType m_triggerType;						//若启动消除的物体不为null，则此为启用Block的消除类型
        private BlockProperType m_triggerProperType;		    //该组消除是由于blocktype如：Blast，Fan
        /// <summary>
        /// A two-slot array that starts with both slots null. IsUseFan reads slot 0.
        /// </summary>
        private CoreBlock[] m_triggerBlock = new CoreBlock[2];				//启动该节点消除的物体，若为null，则已经为技能或者特效
        /// <summary>
        /// Holds either the block itself or a CoreBlockBuff built from it; AddFiveMatchedBlocks
        /// decides which.
        /// </summary>
        private List<ICollectable> m_fiveMatchableCoords = new List<ICollectable>();	//五符match后自动生成的特效

        //=======层级概念=======
        //普通普消除为第0级，其他的为临近的消除节点，可以任意往下引申
        private List<Coordinate> m_normalPairs = new List<Coordinate>();
        /// <summary>
        /// GetTriggerBlockCoord searches only this list, which is filled by AddTriggerPair. The
        /// pairs built by AddTriggerInfos go to m_eliminatedTargets and do not appear here.
        /// </summary>
        private List<TriggerExplodePair> m_triggerPairs = new List<TriggerExplodePair>();
        public CoreEliminateUnit(TriggerType triggerType, BlockProperType triggerProperType, CoreBlockPan pan)
        {
            m_matchMethod = MatchMethod.MatchNone;
            m_triggerType = triggerType;
            m_triggerProperType = triggerProperType;
            m_switchType = SwitchType;
            m_eliminatedTargets = new EliminatedTargets(pan);
        }
        public List<Coordinate> NormalPairs
        {
            get { return m_normalPairs; }
        }
        public List<TriggerExplodePair> TriggerPairs
        {
            get { return m_triggerPairs; }
        }
        public EliminatedTargets EliTarget
        {
            get { return m_eliminatedTargets; }
        }
        public CoreBlockCounter Counter
        {
            get { return m_eliminatedTargets.Counter;  }
        }
        public MatchMethod Method
        {
            get { return m_matchMethod;}
            set { m_matchMethod = value; }
        }

        public CoreBlock[] TriggerBlock
        {
            get { return m_triggerBlock;}
            set { m_triggerBlock = value; }
        }
        public CoreBlock GeneratedBlock
        {
            get { return m_generateBlock; }
            set { m_generateBlock = value; }
        }
        public TriggerType TriggerType
        {
            get { return m_triggerType; }
        }
        public BlockProperType TriggerProperType
        {
            get { return m_triggerProperType; }
        }
        public SwitchType SwitchType
        {

            get { return m_switchType;}
            set { m_switchType = value; }
        }
        public List<ICollectable> FiveMatchableBlocks
        {
            get { return m_fiveMatchableCoords; }
        }
        public void AddTriggerPair(TriggerExplodePair pair)
        {
            m_triggerPairs.Add(pair);
        }
        public void AddNormalPair(Coordinate coord)
        {
            m_normalPairs.Add(coord);
        }
        /// <summary>
        /// Each info goes through EliminatedTargets.AddNormalInfo, so its coordinate joins
        /// EliTarget.NormalPairs, not this unit's own m_normalPairs.
        /// </summary>
        public void AddNormalInfos(List<EliminatedCoordInfo> infos)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                m_eliminatedTargets.AddNormalInfo(infos[i]);
            }
        }
        /// <summary>
        /// Turns a trigger-to-infos map into one TriggerExplodePair that shares the parents list.
        /// It also flattens every info into one list so that all of them are counted and stored.
        /// For example, a trigger at (2,3) with infos at (2,3), (2,4) and (2,5) maps to
        /// [(2,4),(2,5)], but all three infos are recorded.
        /// </summary>
        public void AddTriggerInfos( List<TriggerInfo> parents, Dictionary<TriggerInfo, List<EliminatedCoordInfo>> triggerPair)
        {

            Dictionary<TriggerInfo, List<Coordinate>> triggerPairTemp = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<EliminatedCoordInfo> infos = new List<EliminatedCoordInfo>();

            foreach (var trigger in triggerPair)
            {
                TriggerInfo key = trigger.Key;

                // Each key gets a list even if all of its infos sit on the trigger's own
                // coordinate, so an empty list still marks the trigger.
                triggerPairTemp.Add(key, new List<Coordinate>());
                
                for (int i = 0; i < trigger.Value.Count; i++)
                {
                    var info = trigger.Value[i];

                    infos.Add(info);
                    
                    // The trigger's own info is still added to infos above, so it is counted even
                    // though its coordinate is left out of the link list.
                    if ( info.Coord != key.Coord)//触发类引爆本身不包含在内，不存储
                    {
                        triggerPairTemp[trigger.Key].Add(info.Coord);
                    }
                }
                
            }
            // False makes EliminatedTargets append this new pair to TriggerExpPairs.
            TriggerExplodePair pair = new TriggerExplodePair(triggerPairTemp, parents);
                m_eliminatedTargets.AddTriggerInfo(pair, infos, false);
        }

        /// <summary>
        /// 所调用的处在同一消除节点的级联
        /// </summary>
        public void AddEliTargetTriggerInfos(TriggerExplodePair pairInEliTarget, TriggerInfo key, List<EliminatedCoordInfo> targetsInfos)
        {
            // Extends a pair that EliminatedTargets already holds, then records the infos with
            // addDirectly true so that the pair is not appended a second time. The key must be the
            // same TriggerInfo object already in the pair for its list to grow, because keys
            // compare by reference.
            pairInEliTarget.AddLink(key, targetsInfos);
            m_eliminatedTargets.AddTriggerInfo(pairInEliTarget, targetsInfos, true);
        }
        public void AddFiveMatchedBlocks(CoreBlock block)
        {
            // Blocks with no match type contribute nothing.
            if (block.MatchType == MatchType.None)
            {
                return;
            }
            if (!block.IsBuffEffected)
            {
                m_fiveMatchableCoords.Add(block);
            }
            else
            {
                // A buffed block is replaced by a new CoreBlockBuff made from its buff id and
                // coordinate.
                CoreBlockBuff buff = new CoreBlockBuff(block.BuffData.Id, block.Coord);
                m_fiveMatchableCoords.Add(buff);
            }
        }
        /// <summary>
        /// 查看此coord是否为触发类道具的触发节点 or 触发类道具的被触发节点。不考虑级联
        /// </summary>
        /// <param name="coord"> </param>
        /// <returns></returns>
        public TriggerInfo GetTriggerBlockCoord(Coordinate coord)
        {
            // Returns the first key whose own coordinate equals coord or whose linked coordinates
            // contain it, scanning pairs in list order and each pair's dictionary in enumeration
            // order. Returns null when no pair mentions coord.
            TriggerInfo triggerInfo = null;
            for (int i = 0; i < m_triggerPairs.Count; i++)
            {
                TriggerExplodePair pair = m_triggerPairs[i];
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> keyValue in pair.Pair)
                {
                    TriggerInfo key = keyValue.Key;
                    List<Coordinate> coords = keyValue.Value;
                    if (keyValue.Key.Coord == coord || keyValue.Value.Contains(coord))
                    {
                        triggerInfo = keyValue.Key;
                        break;
                    }
                }
                if (triggerInfo != null)
                {
                    break;
                }
            }
            return triggerInfo;
        }
        public bool IsUseFan()
        {
            // The && chain reads m_triggerBlock[0].ID only when the trigger is a Fan proper type,
            // so slot 0 must be set in that case.
            return TriggerType == TriggerType.Proper && TriggerProperType == BlockProperType.Fan && !CoreDefine.IsSkill(m_triggerBlock[0].ID);
        }
    }

    /// <summary>
    /// 包络计算，引入四条边界，来计算出小格子的可移动范围
    /// </summary>
    public class CoreEnvelop
    {
        // left,right,up,down,
        private int m_left;
        private int m_right;
        private int m_down;
        private int m_up;        


        private CoreBlockPan m_pan;

        /// <summary>
        /// The value stores the leftmost occupied column in x and the rightmost in y; a row is
        /// present only if it has at least one cell that is neither Empty nor Wall.
        /// </summary>
        private Dictionary<int, Coordinate> m_rows = new Dictionary<int, Coordinate>();  // <x, y> 记录每一行可容纳的区域
        /// <summary>
        /// The value stores the highest occupied row index in x and the lowest in y, with the same
        /// rule for which columns are present.
        /// </summary>
        private Dictionary<int, Coordinate> m_column = new Dictionary<int, Coordinate>();	//<y, x>

        public CoreEnvelop(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<int, Coordinate> Rows
        {
            get { return m_rows; }
        }
        public Dictionary<int, Coordinate> Columns
        {
            get { return m_column;}
        }
        public int Left
        {
            get { return m_left; }
        }
        public int Right
        {
            get { return m_right; }
        }
        public int Down
        {
            get { return m_down; }
        }
        public int Up
        {
            get { return m_up; }
        }



        /// <summary>
        /// Must run before any query. It only adds to the tables, so a second call on the same
        /// instance throws on Dictionary.Add for rows or columns already present. Every cell of
        /// PanBlockArray must be non-null, because Type is read without a check.
        /// </summary>
        public void Init()
        {
            // Starting outside the board makes the first occupied cell found always replace these
            // bounds; if no cell qualifies, Left stays PANWIDTH and Right stays -1.
            m_left = CoreDefine.PANWIDTH;
            m_right = -1;// coord.MIN_COORD
            m_up = -1;
            m_down = CoreDefine.PANHEIGHT;

            // For each column, scans from the highest row index down to find the largest occupied
            // index, then from zero up to find the smallest.
            for (int i = 0; i < CoreDefine.PANWIDTH; i ++)//列数
            {
                Coordinate coord = Coordinate.Default;
                //up
                for (int j = CoreDefine.PANHEIGHT - 1; j >= 0; --j)
                {
                    Coordinate c = new Coordinate(i, j);
                    
                    CorePanBlock block = m_pan.PanBlockArray[c.x, c.y];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        //someone
                        
                        coord.x = j;
                        // Tracks the largest occupied row index over all columns.
                        m_up = j > m_up ? j : m_up;
                        
                        break;
                    }
                }
                //down
                for (int j = 0; j < CoreDefine.PANHEIGHT; ++j)
                {
                    Coordinate c = new Coordinate(i, j);
                    CorePanBlock block = m_pan.PanBlockArray[c.x, c.y];

                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        // Tracks the smallest occupied row index over all columns.
                        coord.y = j;
                        m_down = j < m_down ? j : m_down;
                        
                        break;
                    }   
                }

                // A column is recorded only if the scans changed coord from Coordinate.Default.
                if (coord != Coordinate.Default)
                {
                    m_column.Add(i, coord);
                }
            }
            // The same two scans across each row, from column zero up for the leftmost occupied
            // cell and from the last column down for the rightmost.
            for (int i = 0; i < CoreDefine.PANHEIGHT; i++ )
            {
                Coordinate coord = Coordinate.Default;
                //left
                for (int j = 0; j < CoreDefine.PANWIDTH; j++)
                {
                    Coordinate c = new Coordinate(j, i);
                    
                    CorePanBlock block = m_pan.PanBlockArray[c.x, c.y];
                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        coord.x = j;
                        m_left = j < m_left ? j : m_left;
                        //someone
                        break;
                    }
                }
                //right
                for (int j = CoreDefine.PANWIDTH - 1; j >= 0; j--)
                {
                    Coordinate c = new Coordinate(j, i);
                    CorePanBlock block = m_pan.PanBlockArray[c.x, c.y];

                    if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                    {
                        //someone
                        
                        coord.y = j;
                        // Tracks the largest occupied column index over all rows.
                        m_right = j > m_right ? j : m_right;
                        break;
                    }
                }
                if (coord != Coordinate.Default)
                {
                    m_rows.Add(i, coord);
                }
            }
        }
        /// <summary>
        /// Needs the column to have occupied cells. It is true when coord is inside the envelope,
        /// or when the row at y + 1 has any occupied cell, whatever its x.
        /// </summary>
        public bool UnderEnvelop(Coordinate coord)
        {
            if (!m_column.ContainsKey(coord.x))
            {
                return false;
            }

			if (InEnvelop(coord) == true)
            {
                return true;
            }
            if ( m_rows.ContainsKey(coord.y + 1) )
            {
                return true;
            }
            return false;
        }
        public bool InEnvelop(Coordinate coord)
        {
            bool horizontal = false;
            bool vertical = false;

			if (m_rows.ContainsKey(coord.y) == true)
            {
                // Checks that x lies between the row's leftmost (x) and rightmost (y) occupied
                // columns, inclusive.
                if (m_rows[coord.y].y >= coord.x && m_rows[coord.y].x <= coord.x)
                {
                    horizontal = true;
                }
            }
			if (m_column.ContainsKey(coord.x) == true)
            {
                // Checks that y lies between the column's lowest (y) and highest (x) occupied row
                // indices, inclusive. For example, a column with cells in rows 1 to 6 stores
                // (6,1), so (3,4) passes and (3,7) fails.
                if (m_column[coord.x].x >= coord.y && m_column[coord.x].y <= coord.y)
                {
                    vertical = true;
                }
            }
            // Both the row span and the column span must contain the point, so cells in a notch of
            // an irregular board fail even if one axis fits.
            return horizontal && vertical;
        }
        /// <summary>
        /// 只需要z方向的
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        public bool UponEnvelop(Coordinate coord)
        {
            // True only for a recorded column when y is above that column's largest occupied row
            // index.
            return m_column.ContainsKey( coord.x)  && m_column[coord.x].x < coord.y;
        }
        public bool XCrossEnvelop(Coordinate coord)
        {
            return m_rows.ContainsKey(coord.y);
        }
        public bool YCrossEnvelop(Coordinate coord)
        {
            return m_column.ContainsKey(coord.x);
        }
        public List<int> GetValidRows()
        {
            List<int> validRows = new List<int>(m_rows.Keys);
            return validRows;
        }
        public List<int> GetValidColumns()
        {
            List<int> validColumns = new List<int>(m_column.Keys);
            return validColumns;
        }
        /// <summary>
        /// Each result pairs a column with the largest occupied row index in it.
        /// </summary>
        public List<Coordinate> GetTopCoords()
        {
            List<Coordinate> tops = new List<Coordinate>();
            foreach (var vary in m_column)
            {
                Coordinate coord = new Coordinate(vary.Key, vary.Value.x);
                tops.Add(coord);
            }
            return tops;
        }
        public List<Coordinate> GetDownCoords()
        {
            List<Coordinate> downs = new List<Coordinate>();
            foreach(var vary in m_column)
            {
                // Each result pairs a column with the smallest occupied row index in it.
                Coordinate coord = new Coordinate(vary.Key, vary.Value.y);
                downs.Add(coord);
            }
            return downs;
        }

        /// <summary>
        /// 从表内仅返回存储的合法坐标中的某一个
        /// </summary>
        /// <param name="row">倒数第几</param>
        /// <param name="downToUp">true为由上至下</param>
        /// <returns></returns>
        public int RowToCoordinate(int row,bool downToUp)
        {
            // Sorts the recorded row indices ascending and picks by position. downToUp true counts
            // from the smallest index, false from the largest. For example, rows {2,3,5,7} with
            // row 1 give 3 when true and 5 when false.
            List<int> nodes = new List<int>(m_rows.Keys);
            nodes.Sort();
            int index = -1;
            if (downToUp)
            {
                index = row;
            }
            else
            {
                index = nodes.Count - row - 1;
            }
            if (index < nodes.Count && index >= 0)
            {
                return nodes[index];
            }
            // Out-of-range positions log an error and return 0, which is also a valid board row
            // index.
            Debug.LogError("Row to Coordinates Error");
            return 0;
        }

        /// <summary>
        /// 从表内仅返回存储的合法坐标中的某一个
        /// </summary>
        /// <param name="column">倒数第几</param>
        /// <param name="leftToRight">true为左至右</param>
        /// <returns></returns>
        public int ColumnToCoordinate(int column, bool leftToRight)
        {
            // Same lookup as RowToCoordinate over the sorted recorded column indices; leftToRight
            // true counts from the smallest.
            List<int> nodes = new List<int>(m_column.Keys);
            nodes.Sort();
            int index = -1;
            if (leftToRight)
            {
                index = column;
            }
            else
            {
                index = nodes.Count - column - 1;
            }
            if (index < nodes.Count && index >= 0)
            {
                return nodes[index];
            }
            Debug.LogError("Error to convert column to coord");
            return 0;
        }

    }

    public class FallPathNode
    {
        public Coordinate Coord;
        public Direction Dir;
        public FallPathNode(Coordinate coord, Direction dir)
        {
            Coord = coord;
            Dir = dir;
        }
    }


    /// <summary>
    /// Records the cells a falling block moves through. Nodes, positions and coordinates are added
    /// together by AddNode; DoBeforeHandler then adds transporter hops and reverses everything, so
    /// it should run once the path is complete.
    /// </summary>
    public class FallPath
    {
        private CoreBlockPan m_pan;
        private int m_depth = 0;

        private List<FallPathNode> m_nodes = new List<FallPathNode>();
        private List<Vector3> m_vectors = new List<Vector3>();
        private List<Coordinate> m_coords = new List<Coordinate>();		//对象实例化时将coordinate翻转
        /// <summary>
        /// Each entry holds three indices into the reversed node list: the transporter entry cell,
        /// the cell above it, and the cell below the exit.
        /// </summary>
        private List<int[]> m_transPair = new List<int[]>();      // 传送带进口 + 最末端传送带强制落下的 coords     
        public CoreBlock FromBlock;//block

        public Coordinate RootCoord;//block父pan上的坐标

        public FallPath(CoreBlockPan pan)
        {
            m_pan = pan;
        }
        public List<FallPathNode> Nodes
        {
            get { return m_nodes;}
        }
        public int Depth
        {
            get { return m_depth; }
            set { m_depth = value; }
        }
        public List<Vector3> Vector3s
        {
            get { return m_vectors; }
        }
        public List<Coordinate> Coords
        {
            get { return m_coords; }
        }
        public List<int[]> TransPair
        {
            get { return m_transPair; }
        }
        /// <summary>
        /// The position list must stay index-aligned with the node list, because RemoveNode and
        /// DoBeforeHandler rely on one index for both.
        /// </summary>
        public void AddNode(FallPathNode node)
        {
            m_nodes.Add(node);
            m_vectors.Add(CoreUtility.CoordinateToPosition(node.Coord));
            m_coords.Add(node.Coord);
        }
        /// <summary>
        /// Removes by one shared index from the node and position lists. The node must be in the
        /// path; IndexOf gives -1 otherwise and RemoveAt throws.
        /// </summary>
        public void RemoveNode(FallPathNode node)
        {
            int index = m_nodes.IndexOf(node);
            m_nodes.RemoveAt(index);
            m_vectors.RemoveAt(index);
        }
        public bool IsDownTransIn(Coordinate coord)
        {
            // A +1 step in y is treated as down here, and -1 as up in IsUpTransOut.
            Coordinate down = coord + new Coordinate(0, 1);
            if (CoreUtility.ValidCoordinate(down))
            {
                CorePanBlock block = m_pan.PanBlockArray[down.x, down.y];
                if (block != null && CoreDefine.IsTransporterIn(block.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True only when the cell at y - 1 is a transporter exit whose type
        /// CoreDefine.IsTransporterMatch pairs with the given type.
        /// </summary>
        public bool IsUpTransOut(TransporterType type, Coordinate coord)
        {
            Coordinate up = coord + new Coordinate(0, -1);
            if (CoreUtility.ValidCoordinate(up))
            {
                CorePanBlock block = m_pan.PanBlockArray[up.x, up.y];
                if (block != null && CoreDefine.IsTransporterOut(block.TransporterType) && 
                    CoreDefine.IsTransporterMatch(type, block.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsTransIn(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock block = m_pan.PanBlockArray[coord.x, coord.y];
                if (block != null && CoreDefine.IsTransporterIn(block.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsTransOut(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock block = m_pan.PanBlockArray[coord.x, coord.y];
                if (block != null && CoreDefine.IsTransporterOut(block.TransporterType))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The step from the last node to coord must be allowed at both ends, and the pan must
        /// allow coord itself. An empty path skips the end checks, so its first node needs only the
        /// pan's check.
        /// </summary>
        public bool CanFallCross(Coordinate coord)
        {
            bool bFrom = false;
            bool bTo = false;
            bool bFull = false;
            Coordinate to = coord;
            if (m_nodes.Count == 0)
            {
                bFrom = true;
                bTo = true;
            }
            else
            {
                Coordinate from = m_nodes[m_nodes.Count - 1].Coord;
                // When both cells are inside the pan's envelope, the coordinate chains decide
                // whether this particular move is allowed.
                if (m_pan.InEnvelop(from) && m_pan.InEnvelop(to))
                {
                    CoreCoordChain chainFrom = m_pan.CoordChain[from.x, from.y];
                    CoreCoordChain chainTo = m_pan.CoordChain[to.x, to.y];
                    bFrom = chainFrom.CanFallFrom(to);
                    bTo = chainTo.CanFallTo(from);
                }
                else if (m_pan.InEnvelop(from) && !m_pan.InEnvelop(to))
                {
                    bFrom = true;
                    // Leaving the envelope is allowed only as a straight +1 step in y.
                    bTo = to - from == new Coordinate(0, 1);
                }
                else
                {
                    // Any other case, such as starting outside the envelope, skips the end checks.
                    bFrom = bTo = true;
                }
            }
            bFull = m_pan.CanFallCross(to);
            return bFrom && bTo && bFull;
        }
        /// <summary>
        /// Each place where a transporter exit is followed by a transporter entry gets two extra
        /// nodes, the cell below the exit and the cell above the entry. The positions of the new
        /// nodes are inserted at the same indices, and the three nodes are remembered for
        /// TransPair.
        /// </summary>
        public void DoBeforeHandler()
        {
            List<FallPathNode[]> belt = new List<FallPathNode[]>();
            for (int i = 0; i < m_nodes.Count - 1; )
            {
                Coordinate from = m_nodes[i].Coord;
                Coordinate to = m_nodes[i + 1].Coord;
                // For example, nodes [A, B] with A an exit and B an entry become [A, A+(0,1),
                // B+(0,-1), B].
                if (m_pan.IsTransporterOutCoord(from) && m_pan.IsTransporterInCoord(to))
                {
                    FallPathNode[] nodes = new FallPathNode[3];
                    Coordinate over = to + new Coordinate(0, -1);
                    FallPathNode overNode = new FallPathNode(over, Direction.Up);

                    Coordinate shortCoord = from + new Coordinate(0, 1);
                    FallPathNode shortNode = new FallPathNode(shortCoord, Direction.Up);
                    nodes[0] = m_nodes[i + 1];
                    nodes[1] = overNode;
                    nodes[2] = shortNode;
                    belt.Add(nodes);

                    m_nodes.Insert(i + 1, shortNode);
                    m_vectors.Insert(i + 1, CoreUtility.CoordinateToPosition(shortNode.Coord));

                    m_nodes.Insert(i + 2, overNode);
                    m_vectors.Insert(i + 2, CoreUtility.CoordinateToPosition(overNode.Coord));

                    // After the two inserts the entry node sits at i + 3, so the scan resumes at
                    // the node after it.
                    i += 4;    //调整下个变量点                
                }
                else
                {
                    i++;
                }
            }

            // Reversing puts the path in the order it is played. Indices are looked up only after
            // this, so TransPair refers to the reversed order.
            m_nodes.Reverse();
            m_vectors.Reverse();
            m_coords.Reverse();
            for (int i = 0; i < belt.Count; i++)
            {
                int[] listIndex = new int[3];
                listIndex[0] = m_nodes.IndexOf(belt[i][0]);//传送带出口
                listIndex[1] = m_nodes.IndexOf(belt[i][1]);//传送带下一个坐标单元（下落跃迁）
                listIndex[2] = m_nodes.IndexOf(belt[i][2]);//正常下落点 
                m_transPair.Add(listIndex);
            }
            // The belts were found in build order; reversing the list makes the entries follow the
            // reversed path.
            m_transPair.Reverse();
        }
        /// <summary>
        /// Appends the other path's nodes and positions and takes its FromBlock, replacing this
        /// path's own.
        /// </summary>
        public void MergePath(FallPath path)
        {
            m_nodes.AddRange(path.Nodes);
            m_vectors.AddRange(path.Vector3s);
            FromBlock = path.FromBlock;
        }
        /// <summary>
        /// Builds the text from the coordinate list, which keeps only the cells added through
        /// AddNode.
        /// </summary>
        public void Print()
        {
            string s = "Path: ";
            for (int i = 0; i < m_coords.Count; i++)
            {
                s += m_coords[i];
            }
            GameDebug.Log(s);
        }
    }
}
