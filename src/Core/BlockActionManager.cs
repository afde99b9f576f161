/*
 * Groups helper managers that each hold a reference to the same CoreBlockPan and keep their own
 * lists of special blocks: bats, belts, big blocks, crystals and energy blocks. Each manager is
 * filled by Add calls, reports through a Check method returning a bool, and is emptied with Reset.
 * The bat, belt and big-block managers compute moves or placements and write them back through the
 * pan's indexer, PlaceBlock, RemoveBlock and GenerateBlock. The crystal manager rewrites block
 * data in place, while the energy manager tracks a flag per block and queues coordinates whose
 * sound is played later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.Core
{//==============================================  BAT  ==============================================
    /// <summary>
    /// Moves bats upward: a step either records bats whose cell above passes the envelope's
    /// UponEnvelop check, or plans swaps with a switchable block above, leaving the results in
    /// FliedCoords or MovedPairs until Clear.
    /// </summary>
    public class CoreBatManager
    {
        private CoreBlockPan m_pan;

        /// <summary>
        /// Bats registered by AddBat; entries stay after a bat leaves its cell, so each pass first
        /// checks that the pan still holds the bat at its Coord.
        /// </summary>
        private List<CoreBlock> m_batBlocks = new List<CoreBlock>();
        /// <summary>
        /// Planned destination map: the key is a cell and the value is the original cell of the
        /// block that will end there; a cell maps to itself until a swap touches it.
        /// </summary>
        private Dictionary<Coordinate, Coordinate> m_movedPairs = new Dictionary<Coordinate, Coordinate>();
        /// <summary>
        /// Bats recorded as flown this step; CheckMove appends without clearing, so a step starts
        /// empty only after Clear.
        /// </summary>
        private List<Coordinate> m_fliedCoords = new List<Coordinate>();

        public CoreBatManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> BatBlocks { get { return m_batBlocks; } }
        public Dictionary<Coordinate, Coordinate> MovedPairs { get { return m_movedPairs; } }
        public List<Coordinate> FliedCoords { get { return m_fliedCoords; } }

        public void AddBat(CoreBlock block)
        {
            m_batBlocks.Add(block);
        }

        public void RemoveBat(CoreBlock block)
        {
            m_batBlocks.Remove(block);
        }

        /// <summary>
        /// Unlike Clear, this also forgets the registered bats.
        /// </summary>
        public void Reset()
        {
            Clear();
            m_batBlocks.Clear();
        }

        public void Clear()
        {
            m_movedPairs.Clear();
            m_fliedCoords.Clear();
        }

        /// <summary>
        /// Seeds the identity mapping so TrySwitchCoord can read both ends with the indexer, which
        /// throws KeyNotFoundException for an absent key.
        /// </summary>
        private void LazyInitPair(Coordinate c)
        {
            if (!m_movedPairs.ContainsKey(c))
                m_movedPairs[c] = c;
        }

        /// <summary>
        /// Swaps the original owners of two cells when the block that would move into from is a
        /// non-bat, otherwise changes nothing and returns false. Example: a bat at (2,3) and a
        /// normal block at (2,4) give MovedPairs[(2,3)] = (2,4) and MovedPairs[(2,4)] = (2,3), so
        /// the bat ends at (2,4).
        /// </summary>
        private bool TrySwitchCoord(Coordinate from, Coordinate to)
        {
            bool ret = false;
            Coordinate fromOri = m_movedPairs[from];
            Coordinate toOri = m_movedPairs[to];

            // Looks at the block that will occupy to after earlier swaps, not only the current
            // content, so a bat cannot swap into a cell another bat already claimed in this pass.
            CoreBlock block = m_pan[toOri];
            if(block != null && !CoreDefine.IsBat(block.ID))
            {
                m_movedPairs[from] = toOri;
                m_movedPairs[to] = fromOri;
                ret = true;
            }
            else
            {
                Debug.Log("Info: a bat tries to climb above another bat");
            }

            return ret; 
        }

        /// <summary>
        /// Records each bat still on its cell whose next cell up satisfies UponEnvelop; returns
        /// true if at least one was recorded.
        /// </summary>
        private bool GenerateFliedCoords()
        {
            bool ret = false;

            for (int i = 0; i < m_batBlocks.Count; i++ )
            {
                CoreBlock block = m_batBlocks[i];
                if (m_pan[block.Coord] == block)
                {
                    Coordinate coord = block.Coord;
                    coord.y = coord.y + 1;
                    if (m_pan.Envelop.UponEnvelop(coord))
                    {
                        m_fliedCoords.Add(block.Coord);
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Plans one upward swap per remaining bat with the first switchable block found by the
        /// Upward pattern, skipping bats already recorded as flown; returns true if any swap was
        /// planned.
        /// </summary>
        private bool GenerateMovedPairs()
        {
            bool ret = false;

            for(int i = 0; i < m_batBlocks.Count; i++ )
            {
                CoreBlock block = m_batBlocks[i];
                if (m_pan[block.Coord] == block &&
                    !m_fliedCoords.Contains(block.Coord))
                {
                    List<Coordinate> moveCoords = m_pan.AutoMoveManager.GetAutomoveCoords(block.Coord, MovePattern.Upward);
                    if(moveCoords.Count > 0)
                    {
                        Coordinate from = block.Coord;
                        Coordinate to = moveCoords[0];

                        LazyInitPair(from);
                        LazyInitPair(to);

                        if(TrySwitchCoord(from, to))
                        {
                            ret = true; 
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Flying has priority: swaps are planned only when no bat was recorded as flown in this
        /// call. Returns false with no bats, and true when either phase produced a result.
        /// </summary>
        public bool CheckMove()
        {
            if(m_batBlocks.Count == 0)
            {
                return false;
            }
            // Sorting first lets higher bats claim their target cells before lower ones, which the
            // bat check in TrySwitchCoord relies on.
            SortBatBlocks();
            bool ret = GenerateFliedCoords();
            if(!ret)
            {
                ret = GenerateMovedPairs();
            }
            return ret;
        }

        private void SortBatBlocks()
        {
            // Descending by y: b1 is placed after b2 when it is lower. Ties return 0 and List.Sort
            // is not stable, so bats on one row may change order.
            m_batBlocks.Sort((b1, b2) =>
            {
                int ret = 0;
                if (b1.Coord.y < b2.Coord.y)
                    ret = 1;
                else if (b1.Coord.y > b2.Coord.y)
                    ret = -1;
                return ret; 
            });
        }

        public void PerformMove()
        {

        }

        public void RoundEnd()
        {

        }
    }

    //==============================================  BELT  ==============================================
    public class CoreBeltManager
    {
        private CoreBlockPan m_pan;

        /// <summary>
        /// Belt cells grouped into closed chains by SortBeltBlock; each dictionary is one chain
        /// keyed by cell.
        /// </summary>
        private List<Dictionary<Coordinate, CoreBlockExtra>> m_circles = new List<Dictionary<Coordinate, CoreBlockExtra>>();
        /// <summary>
        /// All belt cells by coordinate; AddBeltBlock uses Dictionary.Add, so a second belt on the
        /// same cell throws.
        /// </summary>
        private Dictionary<Coordinate, CoreBlockExtra> m_blockExtraDic = new Dictionary<Coordinate, CoreBlockExtra>();

        /// <summary>
        /// Blocks carried by PerformBeltMove; it appends without clearing, and only Reset empties
        /// the list.
        /// </summary>
        private List<CoreBlock> m_beltMovedBlocks = new List<CoreBlock>();

        public CoreBeltManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> BeltMovedBlocks { get { return m_beltMovedBlocks; } }
        public List<Dictionary<Coordinate, CoreBlockExtra>> Circle { get { return m_circles; } }
        public Dictionary<Coordinate, CoreBlockExtra> BlockExtraDic { get { return m_blockExtraDic; } }

        public void Reset()
        {
            m_blockExtraDic.Clear();
            m_circles.Clear();
            m_beltMovedBlocks.Clear();
        }

        public void AddBeltBlock(CoreBlockExtra block)
        {
            m_blockExtraDic.Add(block.Coord, block);
        }

        /// <summary>
        /// Runs after all AddBeltBlock calls and before PerformBeltMove, which moves only cells
        /// already grouped into m_circles.
        /// </summary>
        public void SortBeltBlock()
        {
            if(m_blockExtraDic.Count == 0)
            {
                return;
            }
            foreach(var pair in m_blockExtraDic)
            {
                SortSingle(pair.Key); 
            }
        }

        /// <summary>
        /// True whenever any belt cell exists, whatever those cells hold.
        /// </summary>
        public bool CheckBeltMove()
        {
            bool ret = false;
            if(m_blockExtraDic.Count > 0)
            {
                ret = true; 
            }
            return ret;
        }

        /// <summary>
        /// Shifts every cell of each chain one step to its NextCoord. temp_dic keeps the block
        /// taken from a target cell before PlaceBlock overwrites it, so the next cell in the walk
        /// moves the right block. Example, walking chain A→B→C→A with blocks a, b, c in chain
        /// order: b is saved and a placed at B, then the saved b goes to C after c is saved, then c
        /// goes to A.
        /// </summary>
        public void PerformBeltMove()
        {
            Dictionary<Coordinate, CoreBlock> temp_dic = new Dictionary<Coordinate, CoreBlock>();

            for(int i = 0; i < m_circles.Count; i++ )
            {
                var circle = m_circles[i];
                foreach(var pair in circle)
                {
                    Coordinate coord = pair.Key;
                    CoreBlockExtra blockExtra = pair.Value;
                    CoreBlock block = null;
                    if (temp_dic.ContainsKey(coord))
                    {
                        block = temp_dic[coord];
                        temp_dic.Remove(coord);
                    }
                    else
                    {
                        block = m_pan[coord];
                    }

                    if (!m_pan.IsValidCoord(blockExtra.NextCoord))
                    {
                        Debug.LogError("Invalid coord:" + blockExtra.NextCoord);
                    }
                    var temp = m_pan[blockExtra.NextCoord];
                    temp_dic.Add(blockExtra.NextCoord, temp);
                    m_pan.PlaceBlock(block, blockExtra.NextCoord);

                    // Empty cells move as null but are not reported.
                    if (block != null)
                    {
                        m_beltMovedBlocks.Add(block);
                    }
                }
            }
        }

        /// <summary>
        /// From a cell not yet in any chain, follows NextCoord links until a cell repeats and
        /// stores the visited cells as a new chain. For A→B→C→A, starting at A visits A, B, C and
        /// stops at A, giving one chain of three; B and C are then skipped as already contained. A
        /// link to a non-belt cell logs an error and the partial chain is still kept.
        /// </summary>
        private void SortSingle(Coordinate coord)
        {
            bool isContains = false;
            for (int i = 0; i < m_circles.Count; i++ )
            {
                var circle = m_circles[i];
                if(circle.ContainsKey(coord))
                {
                    isContains = true;
                    break;
                }
            }
            if(!isContains)
            {
                var tempDic = new Dictionary<Coordinate, CoreBlockExtra>();
                Coordinate temp = coord;
                while(!tempDic.ContainsKey(temp))
                {
                    if(m_blockExtraDic.ContainsKey(temp))
                    {
                        CoreBlockExtra blockExtra = m_blockExtraDic[temp];
                        tempDic.Add(temp, blockExtra); 
                        temp = blockExtra.NextCoord;
                    }
                    else
                    {
                        Debug.LogError("Belt Setting Error !"); break;
                    }
                }
                if(tempDic.Count != 0)
                {
                    m_circles.Add(tempDic);
                }
                else
                {
                    Debug.LogError("Belt Setting Error !");
                }
            }
        }
    }

    //==============================================  BIG BLOCK  ==============================================
    public class CoreBigBlockManager
    {
        private CoreBlockPan m_pan;

        /// <summary>
        /// Registered big blocks keyed by their anchor Coord; BlankBlocks uses the same key for the
        /// blank cells each one covers.
        /// </summary>
        public Dictionary<Coordinate, CoreBigBlock> BigBlocks = new Dictionary<Coordinate, CoreBigBlock>(); 
        public Dictionary<Coordinate, List<CoreBlankBlock>> BlankBlocks = new Dictionary<Coordinate, List<CoreBlankBlock>>();
        /// <summary>
        /// Big blocks created while their lowest covered row is below 0; PanMoveY generates them
        /// once they come into range.
        /// </summary>
        public List<CoreBigBlock> NeedGenerateBigBlocks = new List<CoreBigBlock>();

        public CoreBigBlockManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// Config rows are flipped with y = PANHEIGHT - y - 1, so on a pan H rows high config row 0
        /// becomes row H - 1. BigblockLifes[id] is read with the same index as the coordinate list
        /// and must be at least as long.
        /// </summary>
        public void InitBigBlocks()
        {
            Dictionary<int, List<Coordinate>> bigBlocks = m_pan.PanConfig.BigBlocks;

            foreach (int id in bigBlocks.Keys)
            {
                for (int i = 0; i < bigBlocks[id].Count; i++ )
                {
                    Coordinate temp = bigBlocks[id][i];
                    temp.y = CoreDefine.PANHEIGHT - temp.y - 1;
                    AddBigBlock(id, temp, m_pan.PanConfig.BigblockLifes[id][i]);
                }
            }
        }

        //创建
        public void AddBigBlock(int id, Coordinate coord, int life)
        {
            BlockInitArg arg = new BlockInitArg(m_pan);
            arg.Id = id;
            arg.Coord = coord;
            CoreBigBlock bigBlock = new CoreBigBlock(arg);
            bigBlock.Life = life;
            // Rect.yMax + 1 is the lowest row SetBlankBlocks fills, since its loop runs y down
            // from yMin to just above yMax; while that row is negative the block is only queued.
            if(bigBlock.Rect.yMax + 1 < 0)
            {
                NeedGenerateBigBlocks.Add(bigBlock);
            }
            else
            {
                GenerateBigBlock(bigBlock);
            }
        }

        public void AddBigBlock(CoreBigBlock bigBlock)
        {
            // Same deferral rule as above, for a block built by the caller.
            if (bigBlock.Rect.yMax + 1 < 0)
            {
                NeedGenerateBigBlocks.Add(bigBlock);
            }
            else
            {
                GenerateBigBlock(bigBlock);
            }
        }
        //销毁
        public void RemoveBigBlock(Coordinate coord)
        {
            // Frees every covered cell by placing null there, then drops the blank list for this
            // anchor.
            if(BlankBlocks.ContainsKey(coord))
            {
                for(int i = 0; i < BlankBlocks[coord].Count; i++ )
                {
                    Coordinate blankCoord = BlankBlocks[coord][i].Coord;
                    m_pan.PlaceBlock(null, blankCoord);
                }
                BlankBlocks.Remove(coord);
            }

			if (BigBlocks.ContainsKey (coord)) {
				CoreBigBlock temp = (CoreBigBlock)BigBlocks [coord];
				// At most one gift: an id is drawn at random from GenerateBlockIds and the list is
				// cleared, so it cannot yield a second gift.
				if (temp.Data.GenerateBlockIds.Count > 0) {
					var argGift = new BlockInitArg (m_pan);
					argGift.Id = temp.Data.GenerateBlockIds.RandomSelectList ();
					temp.Data.GenerateBlockIds.Clear ();
					var dataGift = BlockInstanceDataManager.Instance.GetData (argGift.Id);
					// Asks the pan for one cell for the gift's match type; when none is returned
					// the gift goes two rows below the big block's anchor.
					var giftCoords = m_pan.GetRandomCountCoords (coord, 1, dataGift.MatchData.MatchType);
					if (giftCoords.Count > 0) {
						argGift.Coord = giftCoords[0];
					} else {
						argGift.Coord = temp.Coord;
						argGift.Coord.y -= 2;
					}
					// Whatever occupies the chosen cell is removed before the gift is generated
					// there, and the new block is kept as GiftBlock.
					m_pan.RemoveBlock(m_pan[argGift.Coord]);
					m_pan.GenerateBlock (argGift, true);
					temp.GiftBlock = m_pan [argGift.Coord];
					GameDebug.Log ("Generate Gift:"+argGift.Coord);
				}
			}
			// Runs for any coord, including one with no registered big block.
			BigBlocks.Remove(coord);
		}

        //设置挖空的块
        private void SetBlankBlocks(CoreBigBlock bigBlock)
        {
            // Covers x from xMin up to xMax exclusive and y from yMin down to yMax exclusive.
            // Example: xMin 2, xMax 4, yMin 5, yMax 3 fills (2,5), (2,4), (3,5) and (3,4).
            for (int x = (int)bigBlock.Rect.xMin; x < (int)bigBlock.Rect.xMax; x++)
            {
                for (int y = (int)bigBlock.Rect.yMin; y > (int)bigBlock.Rect.yMax; y--)
                {
                    try
                    {
                        Coordinate coord = new Coordinate(x, y);
                        CoreBlankBlock blankBlock = m_pan[coord] as CoreBlankBlock;
                        //先将该块设为null
                        
                        if(blankBlock == null)
                        {
                            // A cell without a blank block has its block removed and is refilled
                            // by GenerateBlock with id 140114; the cast on the next read decides
                            // whether the result is linked.
                            m_pan.RemoveBlock(m_pan[coord]);
                            BlockInitArg arg = new BlockInitArg(m_pan);
                            arg.Coord = coord;
                            arg.Id = 140114;
                            m_pan.GenerateBlock(arg, true);
                        }

                        //再进行处理
                        blankBlock = m_pan[coord] as CoreBlankBlock;
                        if (blankBlock != null)
                        {
                            // Each blank points back to its big block and is listed under the big
                            // block's Coord, where RemoveBigBlock and PanMoveY look it up.
                            blankBlock.BigBlock = bigBlock;
                            if (!BlankBlocks.ContainsKey(bigBlock.Coord))
                            {
                                BlankBlocks.Add(bigBlock.Coord, new List<CoreBlankBlock>());
                            }
                            BlankBlocks[bigBlock.Coord].Add(blankBlock);
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure on one cell is logged with the block's coord and rect, and the
                        // loop goes on with the next cell.
                        GameDebug.LogError(e.ToString());
                        GameDebug.Log(bigBlock.Coord.ToString() + "  " + bigBlock.Rect.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Shifts every registered and queued big block by offsetY rows and rebuilds both maps
        /// under the new anchors. Blocks whose anchor reaches PANHEIGHT or above are dropped from
        /// both maps. Every registered block needs a BlankBlocks entry, since the lookup uses the
        /// indexer. Returns the queued blocks that came into range and were generated in this call.
        /// </summary>
        public List<CoreBigBlock> PanMoveY(int offsetY)
        {
            //坐标发生变化可能引起原来大块中后面的块产生坐标冲突
            //为了解决这个 问题 制作一个临时的记录字典
            Dictionary<Coordinate, CoreBigBlock> temp_dic = new Dictionary<Coordinate, CoreBigBlock>();
            Dictionary<Coordinate, List<CoreBlankBlock>> temp_dic2 = new Dictionary<Coordinate, List<CoreBlankBlock>>();

            List<CoreBlankBlock> temp_list = null;

            foreach (CoreBigBlock block in BigBlocks.Values)
            {
                // Read before CoordMoveY, because the list is keyed by the old anchor.
                temp_list = BlankBlocks[block.Coord];
                block.CoordMoveY(offsetY);
                if (block.Coord.y < CoreDefine.PANHEIGHT)
                {
                    temp_dic.Add(block.Coord, block);
                    temp_dic2.Add(block.Coord, temp_list);
                }
            }

            BigBlocks.Clear();
            BlankBlocks.Clear();
            BigBlocks = temp_dic;
            BlankBlocks = temp_dic2;

            //LogicCore把坐标移动到目标位置表现层去做表现
            List<CoreBigBlock> needGenerateBigBlcoks = new List<CoreBigBlock>();

            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = NeedGenerateBigBlocks.Count - 1; i >= 0; i--)
            {
                CoreBigBlock block = NeedGenerateBigBlocks[i];
                block.CoordMoveY(offsetY);
                if (block.Rect.yMax  + 1 >= 0)
                {
                    // GenerateBigBlock adds to BigBlocks, which by now refers to the rebuilt map.
                    GenerateBigBlock(block);
                    needGenerateBigBlcoks.Add(block);
                    NeedGenerateBigBlocks.RemoveAt(i);
                }
            }
            return needGenerateBigBlcoks;
        }


        /// <summary>
        /// Registers under the current Coord with Dictionary.Add, so two big blocks on one anchor
        /// throw, then covers their cells.
        /// </summary>
        private void GenerateBigBlock(CoreBigBlock block)
        {
            //施加影响面板 注册此块
            BigBlocks.Add(block.Coord, block);
            //初始化周围块
            SetBlankBlocks(block);
        }

        /// <summary>
        /// Preview with no side effects: lists queued blocks that would be in range after rows more
        /// rows of movement, in reverse queue order. Example: yMax -4 and rows 3 give -4 + 1 + 3 =
        /// 0, so the block is included; nothing leaves the queue.
        /// </summary>
        public List<CoreBigBlock> GetNextBigBlocks(int rows)
        {
            List<CoreBigBlock> needGenerateBigBlcoks = new List<CoreBigBlock>();

			for (int i = NeedGenerateBigBlocks.Count - 1; i >= 0; i--) {
				CoreBigBlock block = NeedGenerateBigBlocks [i];
				if (block.Rect.yMax + 1 + rows >= 0) {
					needGenerateBigBlcoks.Add (block);
				}
			}
            return needGenerateBigBlcoks;
        }
				

        public void Reset()
        {
            Clear();
        }

        public void Clear()
        {
            BigBlocks.Clear();
            BlankBlocks.Clear();
            NeedGenerateBigBlocks.Clear();
        }

        public bool CheckPerformBigBlock()
        {
            bool ret = true;
            return ret;
        }

        public void PerformBigBlock()
        {
            
        }

		public void ChangeTypeSound(bool isidle, Coordinate coord){
			
		}
    }

    //==============================================  CRYSTAL  ==============================================
    public class CoreCrystalManager
    {
        private CoreBlockPan m_pan;

        /// <summary>
        /// Crystals registered by AddCrystal; entries stay after a crystal leaves its cell, so
        /// HandlerAllCrystal checks the pan first.
        /// </summary>
        private List<CoreBlock> m_crystalList = new List<CoreBlock>();

        public CoreCrystalManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<CoreBlock> CrystalList { get { return m_crystalList; } }

        public void Reset()
        {
            m_crystalList.Clear();
        }

        public void AddCrystal(CoreBlock block)
        {
            m_crystalList.Add(block);
        }

        public void RemoveCrystal(CoreBlock block)
        {
            m_crystalList.Remove(block);
        }

        /// <summary>
        /// Asks the pan for a unique battle type for the block's cell and copies that type's match
        /// and effect data into the block's own data, so the same block object now matches as that
        /// type; Name and AniName follow the new MatchType.
        /// </summary>
        public void ChangeToUniqueType(CoreBlock block)
        {
            int id = m_pan.GetUniqueBattleType(block.Coord);

            var data = BlockInstanceDataManager.Instance.GetData(id);
            block.Data.MatchData.CopyDataFrom(data.MatchData);
            block.Data.EffectData.CopyDataFrom(data.EffectData);

            block.Data.Name = "Block_Crystal_" + data.MatchData.MatchType;
            block.Data.AniName = "Ani_Crystal_" + data.MatchData.MatchType;
        }

        public void HandlerAllCrystal()
        {
            for(int i = 0; i < m_crystalList.Count; i++ )
            {
                var block = m_crystalList[i];
                if (m_pan[block.Coord] == block)
                    ChangeToUniqueType(block);
            }
        }

        public bool CheckCrystal()
        {
            return CrystalList.Count != 0;
        }
    }

    //==============================================  ENERGY  ==============================================
    public class CoreEnergyManager
    {
        private CoreBlockPan m_pan;
        /// <summary>
        /// Flag per energy block: true once it has been eliminated since the last PerformEnergy.
        /// </summary>
        private Dictionary<CoreBlock, bool> m_energyDic = new Dictionary<CoreBlock, bool>();
        /// <summary>
        /// Coordinates waiting for a sound; filled by elimination and by PerformEnergy, drained by
        /// ChangeTypeSound, and not cleared by Reset.
        /// </summary>
        private List<Coordinate> m_NeedChangeType = new List<Coordinate>();

        public CoreEnergyManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public Dictionary<CoreBlock, bool> EnergyDic { get { return m_energyDic; } }

        public List<Coordinate> NeedChangeType { get { return m_NeedChangeType; } }

        public void Reset()
        {
            m_energyDic.Clear();
        }

        public void AddEnergyBlock(CoreBlock block)
        {
            // Dictionary.Add: registering the same block twice throws.
            m_energyDic.Add(block, false);
        }

        public void EliminateBlock(CoreBlock block)
        {
            // Only the first elimination of a block since its last reset counts; later ones leave
            // both flag and queue unchanged.
            if(m_energyDic.ContainsKey(block) && !m_energyDic[block])
            {
                AddBlockChangeType(block.Coord);
                m_energyDic[block] = true;
            }
        }

        //判断是否触发能量转换
        public bool CheckPerformEnergy()
        {
            // True only when there is at least one energy block, every flag is set and none of
            // their cells is rolling; the first failing entry ends the scan.
            bool ret = true;
            //长度为零直接返回
            if (m_energyDic.Count == 0)
            {
                ret = false;
            }
            else
            {
                foreach (var pair in m_energyDic)
                {
                    CoreBlock key = pair.Key;
                    bool value = pair.Value;
                    if (!value || m_pan.PanRollManager.GetPanRollState(key.Coord) == PanRollState.RollIng)
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        //执行能量块变化  逻辑层 改变数据 表现层播放音效
        public void PerformEnergy()
        {
            if (m_energyDic.Count == 0)
            {
                return;
            }
            // Keys are copied to a list so the loop writes flags without enumerating the
            // dictionary it changes. Every block is queued for a sound and set back to false,
            // restarting the cycle.
            List<CoreBlock> tempDic = new List<CoreBlock>(m_energyDic.Keys);
            for (int i = 0; i < tempDic.Count; i++)
            {
                AddBlockChangeType(tempDic[i].Coord);
                m_energyDic[tempDic[i]] = false;
            }
        }

        private void AddBlockChangeType(Coordinate pos)
        {
            if (!m_NeedChangeType.Contains(pos))
            {
                m_NeedChangeType.Add(pos);
            }
        }

        /// <summary>
        /// Plays a sound only for a queued coordinate and dequeues it: the reset sound when isidle,
        /// the active sound otherwise.
        /// </summary>
        public void ChangeTypeSound(bool isidle, Coordinate coord)
        {   
            if (m_NeedChangeType.Contains(coord))
            {
                m_NeedChangeType.Remove(coord);
                if (isidle)
                    PelviRio.Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyReset);
                else
                    PelviRio.Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyActive);
            }
        }
    }
}
