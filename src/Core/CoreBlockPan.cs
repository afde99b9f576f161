/*
 * Owns the grid of a match-three board and runs each step of a turn on it. It builds blocks and
 * floor tiles from the level config, checks that a move exists, finds and merges line matches,
 * expands them into eliminate units, removes blocks, and computes the fall paths that refill empty
 * cells. Two parallel grids indexed [x, y] hold the block layer and the pan (floor) layer; y grows
 * upward, since config rows are read flipped and blocks are searched for and spawned above. Each
 * helper manager is built with this object and reads the grids back through its properties.
 * Matches flow from m_matchedUnits through PreEliminate into m_eliminateUnits, Eliminate applies
 * them, Generate moves blocks along fall paths and EndFalling settles them.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    public class CoreBlockPan
    {
        /// <summary>
        /// Block layer indexed [x, y]. A null entry means the cell holds no block. PlaceBlock and
        /// RemoveBlock keep each entry in step with the block's own Coord, so other code should go
        /// through them rather than writing the array.
        /// </summary>
        private CoreBlock[,] m_blockArray = null;
        /// <summary>
        /// Pan layer, one tile per cell. InitPan creates a tile even for Empty and Wall cells,
        /// which is why most readers index it without a null check. PanBlockChangeToType clears and
        /// refills a cell in a single call.
        /// </summary>
        private CorePanBlock[,] m_panBlockArray = null;
        /// <summary>
        /// Snapshot of the blocks removed during the current elimination pass.
        /// RecordEliminatedBlock copies each one out of the live grid just before removal, and
        /// PreEliminate wipes the snapshot first. GetFirstBoneCoordinate searches it, so it can
        /// still see blocks that are already gone from m_blockArray.
        /// </summary>
        private CoreBlock[,] m_eliminatedBlockArray;

        private LevelPanData m_panConfig = null;
        private CoreSkillSpawner m_skillSpawn = null;
        /// <summary>
        /// One chain object per cell. CalculatePath asks it for the next coordinate to try and for
        /// the parent coordinate in each direction when a block cannot simply come from straight
        /// above.
        /// </summary>
        private CoreCoordChain[,] m_coordChain = null;
        private CoreInjectionManager m_injectionManager = null;
        private CoreBeltManager m_beltManager = null;
        private CorePanRollManager m_panRollManager = null;
        private CoreMoleManager m_moleManager = null;
        private CoreBatManager m_batManager = null;
        private CoreCrystalManager m_crystalManager = null;
        private CorePreExplodeManager m_preExpManager = null;
        private CoreEnergyManager m_energyManager = null;
        private CoreShieldManager m_shieldManager = null;
        private CoreAutoMoveManager m_autoMoveManager = null;
        private CoreJuiceManager m_juiceManager = null;
        private CoreBigBlockManager m_bigBlockManager = null;

        private PuzzleBlocksManager m_blocksManager = null;

        /// <summary>
        /// Four slots written by the move search. Slots 0 and 1 hold the pair that proves a move
        /// exists. When the proof needs a third block, slot 2 is the block that slides in and slot
        /// 3 is the block it swaps with. CheckValidMove replaces the whole array on every call, so
        /// stale entries never survive a new search.
        /// </summary>
        private CoreBlock[] m_validMatchPair = new CoreBlock [4];

        /// <summary>
        /// Match groups found in the current step. AddMatchedUnit merges any groups that share a
        /// block, and PreEliminate turns each remaining group into an eliminate unit.
        /// </summary>
        private List<CoreMatchListUnit> m_matchedUnits = new List<CoreMatchListUnit>();

        /// <summary>
        /// Blocks whose turn effect has already fired in this step, each mapped to a list of blocks
        /// that effect produced. Membership is the guard that keeps a turn from firing twice.
        /// CheckMatched rechecks the keys for new matches and then clears the dictionary.
        /// </summary>
        private Dictionary<CoreBlock, List<CoreBlock>> m_turnBlockDic = new Dictionary<CoreBlock, List<CoreBlock>>();

        /// <summary>
        /// Eliminate units built by PreEliminate and consumed by Eliminate. Each unit records what
        /// to remove and also carries the per-unit counters that Eliminate merges into the skill
        /// spawner.
        /// </summary>
        private List<CoreEliminateUnit> m_eliminateUnits = new List<CoreEliminateUnit>();

        private CoreSpawner m_spawner = null;

        private CoreEnvelop m_envelop = null;

        private CoreRelocator m_relocator = null;

        /// <summary>
        /// Playable coordinates, meaning every cell whose pan tile is neither Empty nor Wall when
        /// InitPan runs. They are listed column by column, bottom to top. Most searches and every
        /// explode shape consider only these cells.
        /// </summary>
        private List<Coordinate> m_validCoords = new List<Coordinate>();

        /// <summary>
        /// Every coordinate on the board, row by row from the bottom row upward, built by
        /// InitAllCoords.
        /// </summary>
        private List<Coordinate> m_allCoords = new List<Coordinate>();

        /// <summary>
        /// Set by InitPan when any tile is a Juice tile. In Eliminate it gates whether a Proper
        /// unit that uses a fan forces juice preparation on its trigger's tile.
        /// </summary>
        private bool m_IsJuicePan;

        /// <summary>
        /// Transporter entrance mapped to its exit. Together with the reverse map on the next line,
        /// a pair is registered only when both ends of the same index exist.
        /// </summary>
        private Dictionary<Coordinate,Coordinate> m_TransporterIOPair = new Dictionary<Coordinate, Coordinate>();
        private Dictionary<Coordinate,Coordinate> m_TransporterOIPair = new Dictionary<Coordinate, Coordinate>();


        /// <summary>
        /// Skill blocks waiting to be queued for explosion by TurnPreturnBlockToPreExplode.
        /// </summary>
        private List<CoreBlock> m_preTurnSkillList = new List<CoreBlock>();

        private List<WaitForExplodeBlock> m_comboBlockList = new List<WaitForExplodeBlock>();

        private List<CoreSpecialBlock> m_specialBlocks = new List<CoreSpecialBlock>();

        /// <summary>
        /// Blocks spawned above the envelope in the current refill, keyed by their spawn
        /// coordinate. CanFallFrom refuses to spawn twice at a key, CheckDepth counts keys as
        /// occupied, and EndFalling clears the dictionary.
        /// </summary>
        private Dictionary<Coordinate, CoreBlock> m_generatedBlocks = new Dictionary<Coordinate, CoreBlock>();

        /// <summary>
        /// Fallen block mapped to the path it travels. Generate rebuilds it, CalculatePath merges
        /// entries into longer paths and drops the merged ones, and CheckMatched clears it after
        /// each match check.
        /// </summary>
        private Dictionary<CoreBlock, FallPath> m_falledBlocks = new Dictionary<CoreBlock, FallPath>();

        /// <summary>
        /// Bomb blocks on the board. OnBlockGenerated gives each one the level's countdown, and
        /// CheckBomb decrements every countdown once per call.
        /// </summary>
        private List<CoreBlock> m_bombBlocks = new List<CoreBlock>();

        /// <summary>
        /// Cells hit by square-shaped skill explosions. PreEliminateBlockInUnit adds each cell at
        /// most once.
        /// </summary>
        private List<Coordinate> m_ExplodeSquareCoords = new List<Coordinate>();
        #region Properties
        /// <summary>
        /// Builds the empty grids sized by CoreDefine's fixed board width and height, and creates
        /// every manager with a back reference to this pan. No cell is filled here; Init has to run
        /// before the board can be read.
        /// </summary>
        public CoreBlockPan(LevelPanData panConfig,PuzzleBlocksManager blocksManager)
        {
            m_panConfig = panConfig;
            m_blocksManager = blocksManager;

            // The spawner is created before the grids because several properties, such as
            // OnBattleTypes, read from it during InitPan.
            m_spawner = new CoreSpawner(this);

            m_blockArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_eliminatedBlockArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_panBlockArray = new CorePanBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_coordChain = new CoreCoordChain[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            m_skillSpawn = new CoreSkillSpawner(this);
            m_envelop = new CoreEnvelop(this);
            m_moleManager = new CoreMoleManager(this);
            m_batManager = new CoreBatManager(this);
            m_crystalManager = new CoreCrystalManager(this);
            m_injectionManager = new CoreInjectionManager(this);
            m_preExpManager = new CorePreExplodeManager(this);

            m_beltManager = new CoreBeltManager(this);
            m_panRollManager = new CorePanRollManager(this);
            m_energyManager = new CoreEnergyManager(this);
            m_shieldManager = new CoreShieldManager(this);

            m_autoMoveManager = new CoreAutoMoveManager(this);

            m_juiceManager = new CoreJuiceManager(this);

            m_bigBlockManager = new CoreBigBlockManager(this);

            m_relocator = new CoreRelocator(this);
        }

        public CoreBlock[] ValidMatchPair
        {
            get { return m_validMatchPair; }
            set { m_validMatchPair = value;}
        }

        public List<WaitForExplodeBlock> ComboList
        {
            get{ return m_comboBlockList; }
        }

        public List<CoreMatchListUnit> MatchedUnit
        {
            get { return m_matchedUnits; }
        }

        public CoreEnvelop Envelop
        {
            get { return m_envelop; }
        }

        public Dictionary<CoreBlock,List<CoreBlock>> TurnedBlockDic
        {
            get { return m_turnBlockDic; }
        }

        public CoreBlock[,] BlockArray
        {
            get { return m_blockArray; }
        }

        public CorePanBlock[,] PanBlockArray
        {
            get { return m_panBlockArray; }
        }

        /// <summary>
        /// Belt extras live in the belt manager; this property only exposes that manager's
        /// dictionary.
        /// </summary>
        public Dictionary<Coordinate,CoreBlockExtra> BlockExtraDic
        {
            get { return m_beltManager.BlockExtraDic; }
        }

        public List<CoreBlock> BombBlocks
        {
            get { return m_bombBlocks; }
        }

        public CoreSkillSpawner SkillSpawner
        {
            get { return m_skillSpawn; }
        }

        public List<CoreBlock> PreTurnSkillList
        {
            get { return m_preTurnSkillList; }
        }

        public List<CoreSpecialBlock> SpecialBlocks
        {
            get { return m_specialBlocks; }
        }

        public Dictionary<CoreBlock, FallPath> FalledBlocks
        {
            get { return m_falledBlocks; }
        }

        public List<Coordinate> ExplodeSquareCoords
        {
            get { return m_ExplodeSquareCoords; }
        }

        /// <summary>
        /// Also owned by the belt manager and passed through unchanged.
        /// </summary>
        public List<CoreBlock> BeltMovedBlocks
        {
            get {  return m_beltManager.BeltMovedBlocks; }
        }

        public Dictionary<Coordinate, CoreBlock> GeneratedBlocks
        {
            get { return m_generatedBlocks; }
        }

        public CoreCoordChain[,] CoordChain
        {
            get{ return m_coordChain; }
        }

        public CorePreExplodeManager ExplodeManager
        {
            get{ return m_preExpManager; }
        }

        public CoreCrystalManager CrystalManager
        {
            get{ return m_crystalManager; }
        }

        public CoreMoleManager MoleManager
        {
            get{ return m_moleManager; }
        }

        public CoreBatManager BatManager
        {
            get{ return m_batManager; }
        }

        public CoreBeltManager BeltManager
        {
            get{ return m_beltManager; }
        }

        public CorePanRollManager PanRollManager
        {
            get{ return m_panRollManager; }
        }

        public CoreEnergyManager EnergyManager
        {
            get{ return m_energyManager; }
        }

        public CoreShieldManager ShieldManager
        {
            get{ return m_shieldManager; }
        }

        public CoreAutoMoveManager AutoMoveManager
        {
            get{ return m_autoMoveManager; }
        }

        public CoreInjectionManager InjectManager
        {
            get{ return m_injectionManager; }
        }

        public CoreBigBlockManager BigBlockManager
        {
            get{ return m_bigBlockManager; }
        }
        public PuzzleBlocksManager BlocksManager
        {
            get { return m_blocksManager; }
        }

        public LevelPanData PanConfig 
        {
            get{ return m_panConfig; }
        }

        /// <summary>
        /// The colors in play for this battle. Random fills in InitPan, TriggerBlockTurn and
        /// TriggerFive all draw from this array.
        /// </summary>
        public BlockType[] OnBattleTypes
        {
            get { return m_spawner.OnBattleTypes; }
        }

        public List<MatchType> OnMatchTypes
        {
            get{ return m_spawner.OnMatchTypes; }
        }

        public List<Coordinate> ValidCoords
        {
            get { return m_validCoords; }
        }

        public List<Coordinate> AllCoords
        {
            get{ return m_allCoords; }
        }

        public List<BlockType> OnBattleAddType
        {
            get { return m_spawner.OnBattleAddType; }
        }

        public CoreSpawner Spawner
        {
            get { return m_spawner; }
        }

        public List<CoreEliminateUnit> EliminateUnits
        {
            get { return m_eliminateUnits; }
        }

        /// <summary>
        /// Read-only access to the block layer with no bounds check. Callers test
        /// CoreUtility.ValidCoordinate first. Writes must go through PlaceBlock so the block's own
        /// Coord stays in step.
        /// </summary>
        public CoreBlock this[Coordinate coord]
        {
            get { return m_blockArray[coord.x, coord.y]; }
        }
        #endregion


        /// <summary>
        /// Runs the set-up in order: InitPan fills both grids, InitSpecialBlocks then looks for jam
        /// tiles to cover, InitBigBlocks follows, and the envelope is initialised last on the
        /// finished grids.
        /// </summary>
        public void Init()
        {
            InitPan();
            InitSpecialBlocks();
            InitBigBlocks();
            m_envelop.Init();

        }

        /// <summary>
        /// Only swaps the config reference. The board keeps its current state until Reset rebuilds
        /// it from the new config.
        /// </summary>
        public void ResetPanConfig(LevelPanData panConfig)
        {
            m_panConfig = panConfig;
        }

        /// <summary>
        /// Returns the pan to a fresh level. Every per-level list and manager is cleared, then the
        /// same three build steps as Init run again.
        /// </summary>
        public void Reset()
        {
            m_matchedUnits.Clear();
            m_eliminateUnits.Clear();
            m_turnBlockDic.Clear();
            m_falledBlocks.Clear();
            m_generatedBlocks.Clear();
            m_preTurnSkillList.Clear();
            m_specialBlocks.Clear();
            m_skillSpawn.Reset();
            // These two lists must be emptied before InitPan, because InitPan and InitAllCoords
            // append to them without clearing. Skipping this would duplicate every coordinate.
            m_validCoords.Clear();
            m_allCoords.Clear();
            m_TransporterIOPair.Clear();
            m_TransporterOIPair.Clear();
            m_bombBlocks.Clear();
            m_comboBlockList.Clear();

            m_spawner.Reset();
            m_moleManager.Reset();
            m_batManager.Reset();
            m_crystalManager.Reset();
            m_preExpManager.Reset();
            m_injectionManager.Reset();
            m_beltManager.Reset();
            m_panRollManager.Reset();
            m_energyManager.Reset();
            m_shieldManager.Reset();
            m_juiceManager.Reset();
            m_relocator.Reset();
            m_bigBlockManager.Reset();
            InitPan();
            InitSpecialBlocks();
            InitBigBlocks();
        }

        /// <summary>
        /// Builds both layers cell by cell from the config tables, registers blocks, extras,
        /// transporters and rolling tiles with their managers, initialises the coordinate chains,
        /// and then alters colors until the board has no ready-made match and at least one legal
        /// move.
        /// </summary>
        private void InitPan()
        {
            List<Coordinate> onBattleBlocks = new List<Coordinate>();

            List<List<int>> panConfig = m_panConfig.BlockConfig;

            List<List<int>> buffConfig = m_panConfig.BuffConfig;

            Dictionary<int,Coordinate[]> transporterPair = new Dictionary<int, Coordinate[]>();

            InitAllCoords();

            m_IsJuicePan = false;

            for (int c = 0; c < CoreDefine.PANWIDTH; c++)
            {
                for (int r = 0; r < CoreDefine.PANHEIGHT; r++)
                {
                    Coordinate coord = new Coordinate(c, r);
                    m_blockArray[c, r] = null;
                    m_panBlockArray[c, r] = null;
                    // Config tables list rows top first while y counts from the bottom, so the row
                    // index is flipped. With a board height of 9, cell y = 0 reads config row 8
                    // and y = 8 reads row 0.
                    int type = m_panConfig.PanConfig[(CoreDefine.PANHEIGHT - 1) - r][c];
                    List<List<int>> transporterConfig = m_panConfig.TransporterConfig;
                    // Fixed transporter data used when the level has no transporter table. It is
                    // overwritten by the table entry when one exists.
                    int data = 240000;
                    if (transporterConfig != null && transporterConfig.Count > 0)
                    {
                        data = transporterConfig[(CoreDefine.PANHEIGHT - 1) - r][c];
                    }
                    CorePanBlock panBlock = new CorePanBlock(type,data,coord);
                    m_panBlockArray[c, r] = panBlock;

                    CoreCoordChain currCoordChain = new CoreCoordChain(this, coord);
                    m_coordChain[c, r] = currCoordChain;

                    // Empty and Wall cells get neither a block nor a place in m_validCoords.
                    if (panBlock.Type == PanBlockType.Empty)
                    {

                    }
                    else if (panBlock.Type == PanBlockType.Wall)
                    {

                    }
                    else if (panBlock.Type == PanBlockType.SpaceEmpty || panBlock.Type == PanBlockType.Spacex1 || panBlock.Type == PanBlockType.Spacex2)
                    {
                        // Space tiles are playable, so they join m_validCoords, but they start
                        // without a block.
                        m_validCoords.Add(coord);

                    }
                    else
                    {
                        if (panBlock.Type == PanBlockType.Juice)
                        {
                            m_IsJuicePan = true;
                        }
                        m_validCoords.Add(coord);
                        // A missing block or buff table counts as 0 everywhere. A block id of 0
                        // below means the cell takes a random battle color.
                        int blockId = panConfig == null ? 0: panConfig[(CoreDefine.PANHEIGHT - 1) - r][c];
                        int buffid = buffConfig == null ? 0: buffConfig[(CoreDefine.PANHEIGHT - 1) - r][c];
               
                        BlockInitArg arg = new BlockInitArg(this);
                        arg.Coord = new Coordinate(c,r);
                        if(blockId == 0)
                        {
                            //When the block is Null , we will GetRandomID
                            BlockType[] OnBattle = OnBattleTypes;
                            // Unity's integer Random.Range excludes the upper bound, so the index
                            // always falls inside the array.
                            int index = Random.Range(0, OnBattle.Length);
                            arg.Id = (int)OnBattle[index];
                            // Cells that were given random colors are remembered so that only they
                            // get the re-roll pass after the loop.
                            onBattleBlocks.Add(new Coordinate(c,r));
                        }
                        else
                        {
                            arg.Id = blockId;
                        }

                        arg.BuffID = buffid;

                        CoreBlock block = null;
                        // The original config id is tested here, not arg.Id, so a randomly colored
                        // cell is never a blank block.
                        if (CoreDefine.IsBlankBlock(blockId))
                        {
                            block = new CoreBlankBlock(arg);
                        }
                        else
                        {
                            block = new CoreBlock(arg);
                        }
                        // The block is registered with its manager (mole, bat, crystal and so on)
                        // before it is put into the grid.
                        OnBlockGenerated(block,BlockGenerateFromType.Init);
                        PlaceBlock(block, arg.Coord);

                        // A non-zero extra entry puts a belt extra over the cell. The belt manager
                        // sorts all extras after the loop.
                        int extraType = m_panConfig.ExtraBlocks[(CoreDefine.PANHEIGHT - 1) - r][c];
                        if (extraType != 0)
                        {
                            CoreBlockExtra extra = new CoreBlockExtra(this, extraType, coord);
                            m_beltManager.AddBeltBlock(extra);
                        }
                        // The spawner hears about every configured id, including 0 for cells that
                        // were filled at random.
                        m_spawner.AddPreConfigBlock(blockId);
                    }

                    // Transporter ends are paired by their index. Slot 0 holds the entrance and
                    // slot 1 the exit. A second end of the same kind logs an error and replaces
                    // the first.
                    if (CoreDefine.IsTransporter((TransporterType)panBlock.TransporterType))
                    {
                        int index = panBlock.TransporterData.Index;
                        if (!transporterPair.ContainsKey(index))
                            transporterPair.Add(index, new Coordinate[] { Coordinate.Default, Coordinate.Default });
                        if (CoreDefine.IsTransporterIn((TransporterType)panBlock.TransporterType))
                        {
                            if (transporterPair[index][0] != Coordinate.Default)
                            {
                                Debug.LogError("Place TransporterIn Error ");
                            }
                          
                            transporterPair[index][0] = coord;
                        }
                        else if (CoreDefine.IsTransporterOut((TransporterType)panBlock.TransporterType))
                        {
                            if (transporterPair[index][1] != Coordinate.Default)
                            {
                                Debug.LogError("Place TransporterOut Error");
                            }
                            transporterPair[index][1] = coord;
                        }
                    }

                    if (CoreDefine.IsPanRoll(panBlock.ID))
                    {
                        m_panRollManager.AddRollBlock(panBlock);
                    }
                }
            }

            // Only indexes with both ends present are registered. A lone entrance or exit is
            // dropped without a message.
            foreach (KeyValuePair<int , Coordinate[]> pair in transporterPair)
            {
                if (pair.Value[0] != Coordinate.Default && pair.Value[1] != Coordinate.Default)
                {
                    m_TransporterIOPair.Add(pair.Value[0], pair.Value[1]);
                    m_TransporterOIPair.Add(pair.Value[1], pair.Value[0]);
                }

            }

            // Chains initialise only after the loop, so every cell already has its pan tile and
            // chain object when any chain sets itself up.
            foreach (CoreCoordChain coord in m_coordChain)
            {
                coord.Init();
            }

            // Only randomly colored cells are changed here. Cells that are empty by this point are
            // logged and skipped.
            for (int i = 0; i < onBattleBlocks.Count; i++)
            {
                Coordinate coord = onBattleBlocks[i];
                if (this[coord] == null)
                {
                    PelviRio.GameDebug.Log("This is an empty Block");
                    continue;
                }
                
                this[coord].ChangeUniqueType();
            }

            // Configured colors that are not in this battle's color set are mapped onto battle
            // colors.
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                if (block != null)
                {
                    AdjustTheConfigColor(block);
                }
            }

            m_crystalManager.HandlerAllCrystal();

            m_beltManager.SortBeltBlock();

            m_panRollManager.Init();

            // Gives any cell that currently sits in a line of three or more a new color through
            // ChangeUniqueType, so the board does not open with a match.
            PelviRio.Callback AdjustBlocks = delegate ()
            {
                for (int i = 0;i < m_validCoords.Count; i++ )
                {
                    Coordinate coord = m_validCoords[i];
                    if (this[coord] != null)
                    {
                        CoreMatchListUnit unit = CheckMatchSingle(coord);
                        if (unit.Method != MatchMethod.None)
                            this[coord].ChangeUniqueType();
                    }
                }
            };

            AdjustBlocks.Invoke();
            int relocateCount = 0;
            // Shuffles and re-adjusts until a legal move exists. The counter stops the loop after
            // the sixth relocation (count 6 > 5), logging an error and keeping that board.
            while (!CheckValidMove())
            {
                Relocate();
                ApplyRelocateArray();
                AdjustBlocks.Invoke();
                relocateCount++;
                if (relocateCount > 5)
                {
                    Debug.LogError("relocate too much times but still fail");
                    break;
                }
                    
            }

        }

        /// <summary>
        /// Row-major order from the bottom row up. With width 3, the list starts
        /// (0,0),(1,0),(2,0),(0,1). It appends without clearing, so Reset empties the list first.
        /// </summary>
        private void InitAllCoords()
        {
            for (int r = 0; r < CoreDefine.PANHEIGHT; r++)
            {
                for (int c = 0; c < CoreDefine.PANWIDTH; c++)
                {
                    Coordinate coord = new Coordinate(c, r);
                    m_allCoords.Add(coord);
                }
            }
        }

        /// <summary>
        /// Rewrites a configured block whose color is not among this battle's colors into the
        /// matching block of a battle color, keeping its family: normal, skill, add, bomb, gift or
        /// shield. The color mapping is created lazily the first time a color is seen.
        /// </summary>
        private void AdjustTheConfigColor(CoreBlock block)
        {
            int oldId = block.ID;
            int newId = oldId;
            if (CoreDefine.IsMatchable(oldId) == false)
                return;

            // Crystals keep their configured id.
            if (CoreDefine.IsCrystal(oldId) || CoreDefine.IsCrystal(oldId))
                return;

            MatchType curMatchType = BlockInstanceDataManager.Instance.GetData(oldId).MatchData.MatchType;

            if (OnMatchTypes.Contains(curMatchType) == false)
            {
                // ConfigTypeToOnBattleType fills every PanConfigTo table for this color at once,
                // so the lookups below can index them directly.
                if (m_spawner.PanConfigToOnBattleType.ContainsKey(curMatchType) == false)
                    m_spawner.ConfigTypeToOnBattleType(curMatchType);

                if (CoreDefine.IsNormal(oldId))
                {
                    newId = m_spawner.PanConfigToOnBattleType[curMatchType];
                }
                else if (CoreDefine.IsSkillAndNotFive(oldId))
                {
                    // A skill keeps its explosion shape but takes the mapped color. NormalToSkill
                    // combines the color of the mapped normal block with the old explode method.
                    int newBaseNormalId = m_spawner.PanConfigToOnBattleType[curMatchType];

                    FindBlockMethods explodeMethod = BlockInstanceDataManager.Instance.GetData(oldId).ExplodeData.ExplodeType;

                    MatchType newNormalMatchType = BlockInstanceDataManager.Instance.GetData(newBaseNormalId).MatchData.MatchType;

                    newId = (int)CoreDefine.NormalToSkill(newNormalMatchType, explodeMethod);
                }
                else if (CoreDefine.IsAdd(oldId))
                {
                    newId = m_spawner.PanConfigToAddType[curMatchType];
                }
                else if (CoreDefine.IsBomb(oldId))
                {
                    newId = m_spawner.PanConfigToBombType[curMatchType];
                }
                else if (CoreDefine.IsGift(oldId))
                {
                    // Gifts map to a list of candidates, and one is picked at random for each
                    // block.
                    newId = m_spawner.PanConfigToGiftType[curMatchType].RandomSelectList();
                }
                else if (CoreDefine.IsShield(oldId))
                {
                    newId = m_spawner.PanConfigToShieldType[curMatchType];
                }

      

            }

            //可能会变回原ID，但由于代码复用还是走改变模块
            if(newId != block.ID)
            {
                // The shield manager's entry is dropped before the change and added again after
                // it, so the registration follows the block's new data.
                if(CoreDefine.IsShield(newId))
                {
                    ShieldManager.RemoveShield(block);
                }

                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(newId);
                block.ChangeToType(data);

                if (CoreDefine.IsShield(newId))
                {
                    ShieldManager.AddShield(block);
                }
            }
        }

        /// <summary>
        /// Expands the config's type-to-count table into one entry per special block and places
        /// them all at once by backtracking. A type's copies sit next to each other in the list,
        /// which the placement routine relies on when it counts how many of a type it needs. If
        /// placement fails, nothing is placed and a warning is logged.
        /// </summary>
        private void InitSpecialBlocks()
        {
            List<CoreSpecialBlock> doSpecialBlocks = new List<CoreSpecialBlock>();

             foreach (KeyValuePair<int,int> pair in m_panConfig.SpecialBlocks)
             {
                for (int i = 0; i < pair.Value; i++ )
                {
                    CoreSpecialBlock block = new CoreSpecialBlock(this, (BlockSpecialType)pair.Key);
                    doSpecialBlocks.Add(block);
                }
             }

             if (doSpecialBlocks.Count != 0)
             {
                 if (!TryLocateSpecialBlocks(doSpecialBlocks, 0, doSpecialBlocks.Count))
                 {
                     Debug.LogWarning("Can't locate the special block");
                 }
             }
        }

        private void InitBigBlocks()
        {
            m_bigBlockManager.InitBigBlocks();
        }

        /// <summary>
        /// Turns the block at coord into a random four-type skill of its color, using the buff-id
        /// argument of 0, and queues it to explode through the pre-explode manager.
        /// </summary>
        public void TurnToLastBonusSkill(Coordinate coord)
        {
            CoreBlock block = this[coord];
            if(block == null)
            {
                Debug.LogError("Change block should exist !");
                return;
            }

            List<BlockType> lastFourDirect = CoreDefine.NormalToFour(block.ID);

            int index = Random.Range(0, lastFourDirect.Count);

            int type = (int)lastFourDirect[index];

            block.ChangeToType(type, 0);

            WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);

            m_preExpManager.AddWaitForExplodeBlock(waitBlock);
        }

        //暂时只有SkillSpawner会调用到,别的很多地方调用会导致颜色十分的不平衡
        public int GetUniqueBattleType(Coordinate coord)
        {
            //可能在出其它颜色的时候外面包了英雄的颜色会造成不平衡？所以还是来个做硬性的保护？
            List<BlockType> availTypes = new List<BlockType>(OnBattleTypes);
            // The cell's current color is removed from the candidates first, so the result always
            // differs from it when a block is present.
            if (this[coord] != null)
            {
                MatchType curMatchType = this[coord].MatchType;
                for (int i = 0; i < availTypes.Count; i++)
                {
                    if (BlockInstanceDataManager.Instance.GetData((int)availTypes[i]).MatchData.MatchType == curMatchType)
                    {
                        availTypes.RemoveAt(i);
                        break;
                    }
                }
            }

            int randomNum = 0;
            int id = 0;
            MatchType result = MatchType.None;
            // Draws a random color and retries while that color would complete a line of three at
            // coord, discarding each rejected id. Example: battle colors red, blue and green with
            // red at coord; blue is drawn and would match, so it is removed and green is drawn. If
            // the candidates run out, the last drawn id is returned even if it would match, or 0
            // if nothing was ever drawn.
            do
            {
                if (availTypes.Count == 0)
                {
                    Debug.Log("Error to Change Unique Type Error");
                    break;
                }

                if(id != 0)
                {
                    availTypes.Remove((BlockType)id);
                    if (availTypes.Count == 0)
                    {
                        Debug.Log("Error to Change Unique Type Error");
                        break;
                    }
                }
                //选择
                randomNum = Random.Range(0, availTypes.Count);
                id = (int)availTypes[randomNum];
                
                result = BlockInstanceDataManager.Instance.GetData(id).MatchData.MatchType;

            } while (CheckCanMatchSingle(coord, result));

            return id;
        }

        /// <summary>
        /// Changes the block's type and then registers it with the manager for its new family,
        /// tagged with where it came from.
        /// </summary>
        public void BlockChangeToType(CoreBlock block, int id, int buffid, BlockGenerateFromType fromType)
        {
            block.ChangeToType(id, buffid);
            OnBlockGenerated(block, fromType);
        }

         public void BlockChangeToType(CoreBlock block,BlockInstanceData data, BlockGenerateFromType fromType)
         {
             block.ChangeToType(data);
             OnBlockGenerated(block, fromType);
         }

        /// <summary>
        /// Replaces the tile object at its coordinate with a new tile of the given id. The old
        /// tile's transporter type is passed into the new one.
        /// </summary>
        public void PanBlockChangeToType(CorePanBlock panBlock, int id)
        {
            Coordinate coord = panBlock.Coord;
            TransporterType tt = panBlock.TransporterType;
            RemovePanBlock(panBlock);

            CorePanBlock changedPanBlock = new CorePanBlock(id,(int)tt,coord);
            PlacePanBlock(changedPanBlock, coord);
        }
        //Careful to use the method
        public void GenerateBlock(BlockInitArg arg, bool isSpawn)
        {
            CoreBlock block = null;
            if (CoreDefine.IsBlankBlock(arg.Id))
            {
                block = new CoreBlankBlock(arg);
            }
            else
            {
                block = new CoreBlock(arg);
            }
            PlaceBlock(block, arg.Coord);

            OnBlockGenerated(block, BlockGenerateFromType.Spawn);
        }

        /// <summary>
        /// Routes a newly created block to the single manager of its family. The first matching
        /// family wins, so each block is registered at most once. Bombs also get their countdown
        /// from the level config here.
        /// </summary>
        public void OnBlockGenerated(CoreBlock block,BlockGenerateFromType fromType)
        {
            if (CoreDefine.IsMole(block.ID))
            {
                // Moles and injections record whether a character threw them in.
                bool isCharacter = fromType == BlockGenerateFromType.CharacterThrow;
                m_moleManager.AddMole(block, isCharacter);

            }
            else if(CoreDefine.IsBat(block.ID))
            {
                m_batManager.AddBat(block);
            }
            else if(CoreDefine.IsCrystal(block.ID))
            {
                m_crystalManager.AddCrystal(block);
            }
            else if(CoreDefine.IsBomb(block.ID))
            {
                block.Data.TurnData.LifeCD = m_panConfig.BombCD;
                m_bombBlocks.Add(block);
            }
            else if(CoreDefine.IsInjection(block.ID))
            {
                bool isCharacter = fromType == BlockGenerateFromType.CharacterThrow;
                m_injectionManager.AddInjection(block, isCharacter);
            }
            else if (CoreDefine.IsCollectBlock(block.ID) && fromType != BlockGenerateFromType.Spawn)
            {
                m_spawner.AddCollectBlock(block);
            }
            else if(CoreDefine.IsEnergy(block.ID))
            {
                m_energyManager.AddEnergyBlock(block);
            }
            else if(CoreDefine.IsShield(block.ID))
            {
                m_shieldManager.AddShield(block);
            }

        }



        //for character's hero switch
        public void SwitchTwoBlock(CoreBlock from, CoreBlock to)
        {
            Coordinate old = from.Coord;
            PlaceBlock(from, to.Coord);
            PlaceBlock(to, old);
        }

        public bool IsTransporterOutCoord(Coordinate coord)
        {
            return m_TransporterOIPair.ContainsKey(coord);
        }

        public bool IsTransporterInCoord(Coordinate coord)
        {
            return m_TransporterIOPair.ContainsKey(coord);
        }

        /// <summary>
        /// Returns the partner end of a transporter in either direction. A coordinate that is not a
        /// registered end logs an error and returns Coordinate.Default.
        /// </summary>
        public Coordinate GetTransportedCoord(Coordinate coord)
        {
            if(m_TransporterIOPair.ContainsKey(coord))
            {
                return m_TransporterIOPair[coord];
            }
            else if(m_TransporterOIPair.ContainsKey(coord))
            {
                return m_TransporterOIPair[coord];
            }
            else
            {
                Debug.LogError("Error , Not A Transporter coord");
                return Coordinate.Default;
            }
        }

        /// <summary>
        /// Detaches the block from wherever the grid holds it, found by reference scan, and then
        /// places it at coord. The scan means a block whose own Coord is stale is still found. A
        /// null block skips the scan, and PlaceBlock(null, coord) then empties the target cell.
        /// </summary>
        public void MoveBlock(CoreBlock block,Coordinate coord)
        {

          if(block != null)
          {
              bool removed = false;
              CoreBlock cachedBlock = null;
              CoreBlock[,] array = m_blockArray;
              // GetLength(0) is the width and GetLength(1) the height, so r walks x and c walks y
              // despite their names.
              int row = array.GetLength(0);
              int col = array.GetLength(1);
              for (int r = 0; r < row && !removed; r++)
              { 
                  for (int c = 0; c < col; c++)
                  {
                      cachedBlock = array[r,c];
                      if (cachedBlock == block)
                      {
                          RemoveBlock(block);
                          removed = true;
                          break;
                      }
                  }
              }
          }

           PlaceBlock(block, coord);
        }

        /// <summary>
        /// Puts a block into a cell while keeping the grid and the block's Coord in agreement.
        /// Placing a block where it already is does nothing.
        /// </summary>
        public void PlaceBlock(CoreBlock block, Coordinate coord)
        {
            CoreBlock oldBlock = m_blockArray[coord.x, coord.y];
            if (block == oldBlock)
                return;
            if (oldBlock != null)
            {
                // The previous occupant is only deactivated. It stays registered with its
                // managers, and its Coord is left as it was.
                oldBlock.IsActive = false;
            }
            m_blockArray[coord.x, coord.y] = block;
            if (block != null)
            {
                // An active block that moves clears its old cell, without checking what is there
                // now. An inactive block, such as one that was just displaced, leaves its old cell
                // alone.
                if (block.IsActive && CoreUtility.ValidCoordinate(block.Coord))
                {
                    if (coord != block.Coord)
                    {
                        m_blockArray[block.Coord.x, block.Coord.y] = null;

                    }
          
                }
                block.SetCoord(coord);
                block.IsActive = true;
            }
        }

        public void PlacePanBlock(CorePanBlock block, Coordinate coord)
        {
            m_panBlockArray[coord.x, coord.y] = block;
            if (block != null)
            {
                block.PlacePanBlock(coord);
            }
        }

        /// <summary>
        /// Lets the block run its own removal, then clears the cell named by the block's Coord,
        /// which has to be accurate for the right cell to be emptied.
        /// </summary>
        public void RemoveBlock(CoreBlock block)
        {
            if(block != null)
            {
                block.Remove();
                if (CoreUtility.ValidCoordinate(block.Coord))
                {
                    m_blockArray[block.Coord.x, block.Coord.y] = null;
                }
            }
           
        }

        public void RemovePanBlock(CorePanBlock block)
        {
            if (block != null)
            {
                m_panBlockArray[block.Coord.x, block.Coord.y] = null;
            }
        }

        /// <summary>
        /// Copies from the live grid, so it has to run before RemoveBlock. EliminateBlockArg and
        /// Eliminate call it in that order.
        /// </summary>
        public void RecordEliminatedBlock(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                m_eliminatedBlockArray[coord.x, coord.y] = m_blockArray[coord.x, coord.y];
            }
            else
            {
                Debug.LogError("coord is out of range");
            }

        }

        public void ClearEliminatedBlockArray()
        {
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                m_eliminatedBlockArray[coord.x, coord.y] = null;
            }
        }

        //For Level Quest#24 , The method to calculate num of the particular block
        public int GetParticularBlockCount(System.Predicate<int> predicate)
        {
            int count = 0;
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CoreBlock block = this[coord];
                if (block != null)
                {
                    bool isParticular = predicate.Invoke(block.ID);
                    if (isParticular)
                        count++;
                }
            }
            return count;

        }

        /// <summary>
        /// The relocator only fills its own array here. The grid is unchanged until
        /// ApplyRelocateArray runs.
        /// </summary>
        public bool Relocate()
        {
            return m_relocator.Perform();
        }

        public CoreBlock GetRelocatedBlock(Coordinate coord)
        {
            return m_relocator.RelocateArray[coord.x, coord.y];
        }

        /// <summary>
        /// Moves each block to the cell the relocator chose, then empties the relocator's array.
        /// Cells whose entry is null keep their current block.
        /// </summary>
        public void ApplyRelocateArray()
        {
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CoreBlock block = m_relocator.RelocateArray[coord.x, coord.y];
                if (block != null)
                {
                    PlaceBlock(block, coord);
                }
            }
            m_relocator.ClearArray();
        }

        /// <summary>
        /// Picks up to count distinct normal-block coordinates at random, without replacement. When
        /// there are no more candidates than count, every one is returned in board order.
        /// </summary>
        public List<Coordinate> GetLBRewardBaseMove(int count)
        {
            List<Coordinate> coords = GetAllNormalBlockCoords();
            List<Coordinate> selected = new List<Coordinate>();

            if (coords.Count <= count)
            {
                selected = coords;
            }
            else
            {
                while (selected.Count < count)
                {
                    int index = Random.Range(0, coords.Count);
                    selected.Add(coords[index]);
                    coords.RemoveAt(index);
                    if (coords.Count == 0)
                    {
                        break;
                    }
                }
            }

            return selected;
        }

        public List<Coordinate> GetLBRewardBaseTime(float time)
        {
            // One coordinate per started five units of time. For example, 12 becomes ceil(2.4) =
            // 3, and 0 gives none.
            int count = Mathf.CeilToInt(time / 5);
            return GetLBRewardBaseMove(count);
        }
        #region Get GeneralInfo of CoreBlock
        /// <summary>
        /// In bounds and sitting on a tile that is neither Empty nor Wall. Unlike membership in
        /// m_validCoords, this reflects the current pan layer.
        /// </summary>
        public bool IsValidCoord(Coordinate coord)
        {
            bool result = false;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if(panBlock != null && panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Only cells inside the envelope can count, and then either a block or the tile beneath it
        /// may report itself as an obstacle.
        /// </summary>
        private bool IsObstacleCoord(Coordinate coord)
        {
            bool result = false;
            if (InEnvelop(coord))
            {
                CoreBlock block = this[coord];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                result = (block != null && block.IsObstacle()) || (panBlock != null && panBlock.IsObstacle());
            }
            return result;
        }

        private bool IsNormalBlockCoord(Coordinate coord)
        {
            CoreBlock block = this[coord];
            return block != null && CoreDefine.IsNormal(block.ID);
        }

        private bool IsNormalPanBlockCoord(Coordinate coord)
        {
            CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
            if (panBlock != null && panBlock.Type == PanBlockType.Normal)
            {
                return true;
            }
            return false;
        }

        private bool IsBlockCoord(Coordinate coord)
        {
            CoreBlock block = m_blockArray[coord.x, coord.y];
            return block != null;
        }

        private bool IsNormalSkillNoBuffCoord(Coordinate coord)
        {
            CoreBlock block = m_blockArray[coord.x, coord.y];
            bool result = block != null && (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID)) && block.IsBuffEffected == false;
            return result;
        }

        /// <summary>
        /// Keeps the coordinates that pass the predicate, in input order.
        /// </summary>
        private List<Coordinate> GetCoordsGeneral(List<Coordinate> inputCoords,System.Predicate<Coordinate> predicate)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i < inputCoords.Count; i++)
            {
                Coordinate coord = inputCoords[i];
                if (predicate.Invoke(coord))
                {
                    result.Add(coord);
                }
            }
            return result;
        }

        public List<Coordinate> GetAllNormalBlockCoords()
        {
            return GetCoordsGeneral(m_validCoords, IsNormalBlockCoord);
        }

        public List<Coordinate> GetAllNormalPanCoords()
        {
            return GetCoordsGeneral(m_allCoords, IsNormalPanBlockCoord);
        }

        public List<Coordinate> GetAllBlockCoordinates()
        {
            return GetCoordsGeneral(m_allCoords, IsBlockCoord);
        }

        public List<Coordinate> GetAllObstacleCoords()
        {
            return GetCoordsGeneral(m_validCoords, IsObstacleCoord);
        }

        public List<Coordinate> GetAllNormalSkillNoBuffCoords()
        {
            return GetCoordsGeneral(m_validCoords, IsNormalSkillNoBuffCoord);
        }

        public List<Coordinate> GetAllBuffableCoords()
        {
            return GetCoordsGeneral(m_validCoords, CanPlaceBuff);
        }

        /// <summary>
        /// With shouldFindAll the result is a copy of every playable cell. Otherwise only cells
        /// with an unaffected normal or skill block are kept.
        /// </summary>
        public List<Coordinate> GetAllBlockableCoords(bool shouldFindAll)
        {
            List<Coordinate> result = null;
            if (shouldFindAll)
            {
                result = new List<Coordinate>(m_validCoords);
            }
            else
            {
                result = GetCoordsGeneral(m_validCoords, CanPlaceBlock);
            }
            return result;
        }

        public List<Coordinate> GetAllPanBlockableCoords(bool shouldFindAll)
        {
            List<Coordinate> result = null;
            if (shouldFindAll)
            {
                result = new List<Coordinate>(m_validCoords);
            }
            else
            {
                result = GetCoordsGeneral(m_validCoords, CanPlacePanBlock);
            }
            return result;
        }

        public List<Coordinate> GetAllBigBlockCoords()
        {
            List<Coordinate> result = new List<Coordinate>(m_bigBlockManager.BigBlocks.Keys);
            return result;
        }

        /// <summary>
        /// Draws up to count distinct playable cells at random. With no color and no predicate,
        /// every playable cell can be chosen. Otherwise a cell qualifies by passing the predicate
        /// or by holding a block of matchType. Fewer are returned when fewer qualify.
        /// </summary>
        public List<Coordinate> GetRandomCountCoords(Coordinate coord, int count, MatchType matchType, System.Predicate<Coordinate> predicate = null)
        {
            List<Coordinate> crowd = new List<Coordinate>();
            List<Coordinate> result = new List<Coordinate>();
            if (matchType == MatchType.None && predicate == null)
            {
                crowd.AddRange(m_validCoords.ToArray());
            }
            else
            {
                for (int i = 0; i < m_validCoords.Count; i++)
                {
                    Coordinate c = m_validCoords[i];
                    if (predicate != null && predicate.Invoke(c))
                    {
                        crowd.Add(c);
                    }
                    else if (matchType != MatchType.None && this[c] != null && this[c].MatchType == matchType)
                    {
                        crowd.Add(c);
                    }
                    else
                    {
                        //不满足条件
                    }
                }
            }


            while (result.Count < count)
            {
                if (crowd.Count == 0)
                {
                    break;
                }
                int index = Random.Range(0, crowd.Count);
                result.Add(crowd[index]);
                crowd.RemoveAt(index);
            }

            return result;
        }

        #endregion

        #region Actions
        /// <summary>
        /// Finds the layer an id belongs to. Families are tested in this order and the first hit
        /// wins; an unknown id gives None.
        /// </summary>
        public PanLayer GetPanlayer(int id)
        {
            if (CoreDefine.IsBlock(id))
            {
                return PanLayer.Block;
            }
            else if (CoreDefine.IsPanBlock(id))
            {
                return PanLayer.PanBlock;
            }
            else if (CoreDefine.IsBuff(id))
            {
                return PanLayer.Buff;
            }
            else if (CoreDefine.IsBelt(id))
            {
                return PanLayer.Extra;
            }
            else if (CoreDefine.IsSpecial(id))
            {
                return PanLayer.Special;
            }
            return PanLayer.None;
        }

        /// <summary>
        /// Keeps the coordinates whose layer holds priorID. Any jam tile matches any jam id. The
        /// special layer matches cells covered by any special block. A priorID of 0 returns an
        /// empty list.
        /// </summary>
        public List<Coordinate> GetPriorCoords(List<Coordinate> list,int priorID)
        {
            List<Coordinate> result = new List<Coordinate>();
            if (priorID == 0)
                return result;
            for (int i = 0; i < list.Count; i++)
            {
                Coordinate coord = list[i];
                if (CoreUtility.ValidCoordinate(coord))
                {
                    CoreBlock block = this[coord];
                    CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                    PanLayer layer = GetPanlayer(priorID);
                    if (layer == PanLayer.Block)
                    {
                        if (block != null && priorID == block.ID)
                            result.Add(coord);
                    }
                    else if (layer == PanLayer.Buff)
                    {
                        if (block != null && priorID == block.BuffData.Id)
                            result.Add(coord);
                    }
                    else if (layer == PanLayer.PanBlock)
                    {
                        if(panBlock !=null)
                        {
                            if (CoreDefine.IsJam(priorID))
                            {
                                if (CoreDefine.IsJam(panBlock.ID))
                                    result.Add(coord);
                            }
                            else if (priorID == panBlock.ID)
                            {
                                result.Add(coord);
                            }
                        }

                    }
                    else if (layer == PanLayer.Extra)
                    {
                        if (m_beltManager.BlockExtraDic.ContainsKey(coord))
                            result.Add(coord);
                    }
                    else if (layer == PanLayer.Special)
                    {
                        for (int x = 0; x < m_specialBlocks.Count; x++)
                        {
                            if (m_specialBlocks[x].CoverCoords.Contains(coord))
                            {
                                result.Add(coord);
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion
        /// <summary>
        /// A buff can go only on a normal block or a skill that is not a five, inside the envelope,
        /// and only if the block carries no buff yet.
        /// </summary>
        public bool CanPlaceBuff(Coordinate coord)
        {
            if (InEnvelop(coord))
            {
                CoreBlock block = this[coord];
                if (block != null)
                {
                    if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID))
                    {
                        if (block.IsBuffEffected == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool CanPlacePanBlock(Coordinate coord)
        {
            if (InEnvelop(coord))
            {
                var panBlock = m_panBlockArray[coord.x, coord.y];
                if (panBlock.Type == PanBlockType.Normal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike CanPlaceBuff, this has no envelope test and accepts every skill, fives included,
        /// unless a skill effect is already on the block.
        /// </summary>
        public bool CanPlaceBlock(Coordinate coord)
        {
            if(m_validCoords.Contains(coord))
            {
                CoreBlock block = this[coord];
                if (block != null)
                {
                    if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkill(block.ID))
                    {
                        if (block.IsSkillEffected == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Answers whether the player has any legal move, and records the proof in
        /// m_validMatchPair. It tries the cheap cases first: a five next to any matchable block,
        /// then two adjacent skills, and only then the full pattern search.
        /// </summary>
        public bool CheckValidMove()
        {
            m_validMatchPair = new CoreBlock[4];

            List<CoreBlock> normalBlocks = new List<CoreBlock>();
            List<CoreBlock> skillBlocks = new List<CoreBlock>();

            bool isValid = false;

            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                if (block != null)
                {
                    // Despite the list's name, it collects fives; other skills go to skillBlocks.
                    if (CoreDefine.IsFive(block.ID))
                    {
                        normalBlocks.Add(block);
                    }
                    else if (CoreDefine.IsSkill(block.ID))
                    {
                        skillBlocks.Add(block);
                    }

                }
            }

            for (int i = 0; i < normalBlocks.Count; i++)
            {

                CoreBlock five = normalBlocks[i];
                // The four Direction values are walked as 0 to 3.
                for (int j = 0; j < 4; j++)
                {
                    Coordinate target = CoreUtility.GetCoordBaseDirection(five.Coord, (Direction)j, 1);
                    if (CoreUtility.ValidCoordinate(target))
                    {
                        CoreBlock block = this[target];
                        // A five swaps with any neighbor of a matchable color, and that swap is
                        // always a move.
                        if (CanSwitch(target) && CanSwitch(five.Coord) && CanMatch(target) && CoreDefine.IsMatchable(block.Data.MatchData.MatchType))
                        {
                            m_validMatchPair[0] = five;
                            m_validMatchPair[1] = block;
                            isValid = true;
                            break;
                        }
                    }

                }

                if (isValid)
                {
                    break;
                }
            }

            if (!isValid)
            {
                for (int i = 0; i < skillBlocks.Count; i++)
                {
                    CoreBlock skill = skillBlocks[i];
                    for (int j = 0; j < 4; j++)
                    {
                        Coordinate target = CoreUtility.GetCoordBaseDirection(skill.Coord, (Direction)j, 1);
                        if (CoreUtility.ValidCoordinate(target))
                        {
                            CoreBlock block = this[target];
                            // Two adjacent skill blocks can always be swapped into a combo.
                            if (CanSwitch(target) && CanSwitch(skill.Coord) && CanMatch(target) && CoreDefine.IsSkill(block.ID))
                            {
                                m_validMatchPair[0] = skill;
                                m_validMatchPair[1] = block;
                                isValid = true;
                                break;
                            }
                            if (isValid)
                            {
                                break;
                            }
                        }
                    }

                }
            }


            if (!isValid)
            {
                // Blocks already scanned go into this buffer, so each nearby same-color pair is
                // examined only from its first member.
                List<CoreBlock> blockBuffer = new List<CoreBlock>();
                for (int i = 0; i < m_validCoords.Count; i++)
                {
                    Coordinate coord = m_validCoords[i];
                    CoreBlock block = this[coord];
                    if (block != null)
                    {
                        List<CoreBlock[]> matchPairList = new List<CoreBlock[]>();

                        // Finds same-color partners up to two cells away in the same row or
                        // column, then asks whether a third block of that color can be swapped in
                        // to finish the line.
                        if (FetchMatchBlockPair(block, matchPairList, blockBuffer))
                        {
                            for (int index = 0; index < matchPairList.Count; index++)
                            {
                                if (FetchPossibleSwitchBlock(matchPairList[index]))
                                {
                                    isValid = true;
                                    break;
                                }
                            }
                        }
                        if (isValid)
                        {
                            break;
                        }
                        blockBuffer.Add(block);
                    }

                }
            }
            return isValid;
        }

        /// <summary>
        /// Given two same-color blocks in one line, lists every cell a third block of that color
        /// could slide in from, paired with the cell it would land on. The first switchable,
        /// matching candidate proves a move.
        /// </summary>
        private bool FetchPossibleSwitchBlock(CoreBlock[] matchPair)
        {
            bool result = false;
            List<Coordinate[]> neighborCoords = new List<Coordinate[]>();
            if (matchPair[0] != null && matchPair[1] != null)
            {

                Coordinate c1 = matchPair[0].Coord;
                Coordinate c2 = matchPair[1].Coord;
                if (c1.x == c2.x)
                {
                    // Same column. Adjacent blocks need the cell just past either end; blocks with
                    // one cell between them need that middle cell. Example: c1 (3,5) and c2 (3,4)
                    // give delta 1. Above, (3,6) can take a block from (2,6), (4,6) or (3,7).
                    // Below, (3,3) can take one from (2,3), (4,3) or (3,2).
                    int delta = c1.y - c2.y;
                    Coordinate c31 = default(Coordinate);
                    Coordinate c32 = default(Coordinate);
                    Coordinate c4 = default(Coordinate);
                    if (delta == 1)
                    {
                        c31 = new Coordinate(c1.x, c1.y + 1); 
                        // The landing cell must hold a block that can be swapped away.
                        if(CanSwitch(c31) && CanMatch(c31))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 1, c1.y + 1), c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 1, c1.y + 1), c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x, c1.y + 2), c31 });
                        }

                        c32 = new Coordinate(c2.x, c2.y - 1);
                        if(CanSwitch(c32) && CanMatch(c32))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x - 1, c2.y - 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x + 1, c2.y - 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x, c2.y - 2), c32 });
                        }
                    }
                    else if (delta == -1)
                    {

                        c31 = new Coordinate(c1.x, c1.y - 1);
                        if(CanSwitch(c31) && CanMatch(c31))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 1, c1.y - 1), c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 1, c1.y - 1), c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x, c1.y - 2), c31 });
                        }

                        c32 = new Coordinate(c2.x, c2.y + 1);
                        if(CanSwitch(c32) && CanMatch(c32))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x - 1, c2.y + 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x + 1, c2.y + 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x, c2.y + 2), c32 });
                        }
                    }
                    else if (delta == 2 || delta == -2)
                    {
                        // Gap case: the pair sits two apart, so only the middle cell can complete
                        // the line, fed from its left or right neighbor.
                        c4 = new Coordinate(c1.x, (c1.y + c2.y) / 2);
                        if(CanSwitch(c4) && CanMatch(c4))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 1, (c1.y + c2.y) / 2),c4 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 1, (c1.y + c2.y) / 2), c4 });
                        }
                    }
                    else
                    {
                        for (int i = 0; i < matchPair.Length; i++)
                        {
                            Debug.Log(matchPair[i].Coord.ToString());
                        }
                        Debug.LogError("Not an match pair");
                    }
                }
                else if (c1.y == c2.y)
                {
                    // Same row, mirrored: the landing cell lies past the left or right end, or
                    // between the pair, and sources come from above, below or further along the
                    // row.
                    int delta = c1.x - c2.x;
                    Coordinate c31 = default(Coordinate );
                    Coordinate c32 = default(Coordinate );
                    Coordinate c4 = default(Coordinate );
                    if (delta == -1)
                    {
                        c31 = new Coordinate(c1.x - 1, c1.y);
                        if(CanMatch(c31) && CanSwitch(c31))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 1, c1.y + 1),c31  });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 1, c1.y - 1),c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x - 2, c1.y), c31 });
                        }

                        c32 = new Coordinate(c2.x + 1, c2.y);
                        if(CanMatch(c32) && CanSwitch(c32))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x + 1, c2.y + 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x + 1, c2.y - 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x + 2, c2.y), c32 });
                        }

                    }
                    else if (delta == 1)
                    {
                        c31 = new Coordinate(c1.x + 1, c1.y);
                        if(CanMatch(c31) && CanSwitch(c31))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 1, c1.y - 1),c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 1, c1.y + 1), c31 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c1.x + 2, c1.y), c31 });
                        }

                        c32 = new Coordinate(c2.x - 1, c2.y);
                        if(CanMatch(c32) && CanSwitch(c32))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x - 1, c2.y + 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x - 1, c2.y - 1), c32 });
                            neighborCoords.Add(new Coordinate[] { new Coordinate(c2.x - 2, c2.y), c32 });
                        }

                    }
                    else if (delta == 2 || delta == -2)
                    {
                        c4 = new Coordinate((c1.x + c2.x) / 2, c1.y);
                        if (CanMatch(c4) && CanSwitch(c4))
                        {
                            neighborCoords.Add(new Coordinate[] { new Coordinate((c1.x + c2.x) / 2, c1.y + 1), c4});
                            // c2.y equals c1.y in this branch, so this is the cell below the
                            // middle one.
                            neighborCoords.Add(new Coordinate[] { new Coordinate((c1.x + c2.x) / 2, c2.y - 1),c4 });
                        }
                    }
                    else
                    {
                        Debug.LogError("Not a Match pair ");
                    }

                }
                else
                {
                    Debug.LogError("Not a matchPair ");
                }
            }
            else
            {
                Debug.LogWarning("Empty match pair ");
            }

            // Sources may fall off the board, so each is bounds-checked. A hit fills all four
            // slots of m_validMatchPair and ends the search.
            for (int i = 0; i < neighborCoords.Count; i++)
            {
                Coordinate[] targetCoords = neighborCoords[i];
                if (CoreUtility.ValidCoordinate(targetCoords[0]))
                {
                    CoreBlock targetBlock = this[targetCoords[0]];
                    if (targetBlock != null && CanSwitch(targetBlock.Coord) && CanMatch(targetBlock.Coord)
                     && CheckTwoBlockMatched(targetBlock, matchPair[0]))
                    {
                        m_validMatchPair[0] = matchPair[0];
                        m_validMatchPair[1] = matchPair[1];
                        m_validMatchPair[2] = targetBlock;
                        m_validMatchPair[3] = this[targetCoords[1]];
                        result = true;
                        break;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Looks at the neighbors of toCoord, except the one in excludeDir, for a block of
        /// baseBlock's color that could be swapped into toCoord. The first one found goes into
        /// blockPair[0].
        /// </summary>
        private bool CheckCanMoveThenMatch(Coordinate toCoord, CoreBlock baseBlock, Direction excludeDir, CoreBlock[] blockPair)
        {
            List<Coordinate> targetCoords = new List<Coordinate>();
            Coordinate left = new Coordinate(toCoord.x - 1, toCoord.y);
            Coordinate right = new Coordinate(toCoord.x + 1, toCoord.y);
            Coordinate up = new Coordinate(toCoord.x, toCoord.y + 1);
            Coordinate down = new Coordinate(toCoord.x, toCoord.y - 1);
            targetCoords.Add(left);
            targetCoords.Add(right);
            targetCoords.Add(up);
            targetCoords.Add(down);

            switch (excludeDir)
            {
                case Direction.Down:
                    targetCoords.Remove(down);
                    break;
                case Direction.Up:
                    targetCoords.Remove(up);
                    break;
                case Direction.Left:
                    targetCoords.Remove(left);
                    break;
                case Direction.Right:
                    targetCoords.Remove(right);
                    break;
            }

            for (int i = 0; i < targetCoords.Count; i++)
            {
                Coordinate co = targetCoords[i];
                if (CoreUtility.ValidCoordinate(co))
                {
                    CoreBlock block = this[co];
                    if (block == null)
                    {
                        GameDebug.Log("Empty Block");
                    }
                    else if (CheckTwoBlockMatched(baseBlock, block) && CheckTwoBlockCanSwitch(toCoord, block.Coord))
                    {
                        blockPair[0] = block;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Two blocks match when both exist, share a match type, both allow matching at their cells
        /// and both ids are matchable. Passing a null never counts as a match.
        /// </summary>
        public bool CheckTwoBlockMatched(CoreBlock block1, CoreBlock block2)
        {
            bool result = (block1 != null && block2 != null &&
              block1.MatchType == block2.MatchType && CanMatch(block1.Coord) && CanMatch(block2.Coord) && CoreDefine.IsMatchable(block1.ID) && CoreDefine.IsMatchable(block2.ID));

            return result;

        }

        /// <summary>
        /// Two coordinates can be swapped only when they are orthogonal neighbors and both blocks
        /// allow switching.
        /// </summary>
        public bool CheckTwoBlockCanSwitch(Coordinate coord1, Coordinate coord2)
        {
            bool result = CoreUtility.IsNextToCoordinate(coord1, coord2) && CanSwitch(coord1) && CanSwitch(coord2);

            return result;
        }

        /// <summary>
        /// Converts every matched unit into an eliminate unit. All units share one list of claimed
        /// coordinates, so a cell taken by an earlier unit is skipped by later ones.
        /// </summary>
        public void PreEliminate()
        {
            ClearEliminatedBlockArray();

            List<Coordinate> caculatedCoords = new List<Coordinate>();
            for (int i = 0; i < m_matchedUnits.Count; i++)
            {
                PreEliminateBlockInUnit(m_matchedUnits[i], caculatedCoords);
            }
        }

        /// <summary>
        /// Decides, for one match group, which cells are removed plainly and which skills explode,
        /// and groups explosion cells under the TriggerInfo that reached them. Skills found inside
        /// an area are not removed plainly. They are queued in skillList to explode in turn, and
        /// their parent trigger is remembered in boundary.
        /// </summary>
        private void PreEliminateBlockInUnit(CoreMatchListUnit unit, List<Coordinate> caculatedCoords)
        {
            List<CoreBlock> list = unit.MatchList;
            List<CoreBlock> skillList = new List<CoreBlock>();
            CoreEliminateUnit newUnit = new CoreEliminateUnit(unit.TriggerType, unit.TriggerProperType, this);
            CoreBlock trigger1 = unit.TriggerBlock[0];
            CoreBlock trigger2 = unit.TriggerBlock[1];

            newUnit.TriggerBlock[0] = unit.TriggerBlock[0];
            newUnit.TriggerBlock[1] = unit.TriggerBlock[1];
            // The switch type is worked out from the two trigger blocks and picks the combo
            // function for skill-on-skill swaps.
            SwitchType sType = GetSwitchType(trigger1, trigger2);
            newUnit.SwitchType = sType;

            Dictionary<CoreBlock, TriggerInfo> boundary = new Dictionary<CoreBlock, TriggerInfo>();

            // Switches and follow-on falls are handled here: a combo when both triggers are
            // skills, a five swapped onto a color, or a plain line match.
            if (unit.TriggerType == TriggerType.SwitchMatch || unit.TriggerType == TriggerType.AutoFall)
            {
                if (trigger1 != null && CoreDefine.IsSkill(trigger1.Data.Id) && trigger2 != null && CoreDefine.IsSkill(trigger2.Data.Id))
                {
                    // If either trigger has already been pre-eliminated, for example by an earlier
                    // unit, no combo is built.
                    if (unit.TriggerBlock[0].EliminateState != EliminateState.PreEliminate && unit.TriggerBlock[1].EliminateState != EliminateState.PreEliminate)
                    {
                        TriggerGroupDelegate funcGroup = GetTriggerGroupFunc(sType);

                        Dictionary<TriggerInfo, List<Coordinate>> groupResult = funcGroup.Invoke(trigger1, trigger2);
                        Dictionary<TriggerInfo, List<Coordinate>> adjustedGroupResult = new Dictionary<TriggerInfo, List<Coordinate>>();

                        // A five swapped with another skill. Targets are recorded as five-matched,
                        // the non-five trigger first. Unbuffed skills among them are exploded
                        // separately. Empty cells are claimed but not listed for removal.
                        if (CoreDefine.IsFive(trigger1.ID) && CoreDefine.IsSkillAndNotFive(trigger2.ID)
                            || CoreDefine.IsFive(trigger2.ID) && CoreDefine.IsSkillAndNotFive(trigger1.ID))
                        {
                            newUnit.AddFiveMatchedBlocks(CoreDefine.IsSkillAndNotFive(trigger1.ID) ? trigger1 : trigger2);
                            foreach (KeyValuePair<TriggerInfo, List<Coordinate>> pair in groupResult)
                            {
                                adjustedGroupResult.Add(pair.Key, new List<Coordinate>());
                                caculatedCoords.Add(pair.Key.Coord);
                                for (int i = 0; i < pair.Value.Count; i++)
                                {
                                    Coordinate coord = pair.Value[i];
                                    if (!caculatedCoords.Contains(coord))
                                    {
                                        CoreBlock block = this[coord];
                                        if (block != null)
                                        {
                                            newUnit.AddFiveMatchedBlocks(block);
                                            if (CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                                            {
                                                boundary.Add(block, pair.Key);
                                                skillList.Add(block);
                                            }
                                            else
                                            {
                                                adjustedGroupResult[pair.Key].Add(coord);
                                                caculatedCoords.Add(coord);
                                            }
                                        }
                                        else
                                        {
                                            caculatedCoords.Add(coord);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other skill-on-skill combos. Empty cells and the two triggers
                            // themselves stay in the removal lists, while unbuffed skills are
                            // moved out to explode on their own. Duplicate keys or skills are
                            // logged.
                            foreach (KeyValuePair<TriggerInfo, List<Coordinate>> pair in groupResult)
                            {
                                if (!adjustedGroupResult.ContainsKey(pair.Key))
                                {
                                    adjustedGroupResult.Add(pair.Key, new List<Coordinate>());
                                    caculatedCoords.Add(pair.Key.Coord);
                                }
                                else
                                {
                                    Debug.LogError("Key Exist");
                                }
                                for (int i = 0; i < pair.Value.Count; i++)
                                {
                                    Coordinate coord = pair.Value[i];
                                    if (!caculatedCoords.Contains(coord))
                                    {
                                        CoreBlock block = this[coord];
                                        if ((block != null) && (block != trigger2) && (block != trigger1))
                                        {
                                            newUnit.AddFiveMatchedBlocks(block);
                                            if (CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                                            {
                                                skillList.Add(block);
                                                if (!boundary.ContainsKey(block))
                                                {
                                                    boundary.Add(block, pair.Key);
                                                }
                                                else
                                                {
                                                    Debug.LogError("block added");
                                                }
                                            }
                                            else
                                            {
                                                adjustedGroupResult[pair.Key].Add(coord);
                                                caculatedCoords.Add(coord);
                                            }
                                        }
                                        else
                                        {
                                            adjustedGroupResult[pair.Key].Add(coord);
                                            caculatedCoords.Add(coord);
                                        }
                                    }
                                }
                            }
                        }

                        TriggerExplodePair explodePair = new TriggerExplodePair(adjustedGroupResult, new List<TriggerInfo>());
                        newUnit.AddTriggerPair(explodePair);
                    }
                }
                else
                {
                    bool fiveSwitched = false;
                    if (trigger1 != null && trigger2 != null)
                    {
                        if ((CoreDefine.IsFive(trigger1.ID) && CoreDefine.IsMatchable(trigger2.MatchType) && trigger2.Data.MatchData.Match) ||
                            (CoreDefine.IsFive(trigger2.ID) && CoreDefine.IsMatchable(trigger1.MatchType) && trigger1.Data.MatchData.Match))
                        {
                            // Count 0 makes TriggerFive return every cell of the partner's color,
                            // not a random subset.
                            TriggerInput input = new TriggerInput(unit.TriggerBlock[0], 0, (int)unit.TriggerBlock[1].MatchType);
                            List<Coordinate> triggerResult = GetTriggerExplodeBlocks(input, FindBlockMethods.SameColor);
                            CoreBlock five = CoreDefine.IsFive(trigger1.ID) ? trigger1 : trigger2;
                            Dictionary<TriggerInfo, List<Coordinate>> adjustedTriggerResult = new Dictionary<TriggerInfo, List<Coordinate>>();
                            TriggerInfo fiveInfo = new TriggerInfo(five.Coord, FindBlockMethods.SameColor, CoreDefine.IsFive(trigger1.ID) ? trigger2.MatchType : trigger1.MatchType);
                            adjustedTriggerResult.Add(fiveInfo, new List<Coordinate>());
                            for (int i = 0; i < triggerResult.Count; i++)
                            {
                                Coordinate coord = triggerResult[i];
                                if (!caculatedCoords.Contains(coord))
                                {
                                    CoreBlock block = this[coord];
                                    if (block != null)
                                    {
                                        newUnit.AddFiveMatchedBlocks(block);
                                        if (CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                                        {
                                            skillList.Add(block);
                                            boundary.Add(block, fiveInfo);
                                        }
                                        else
                                        {
                                            adjustedTriggerResult[fiveInfo].Add(coord);
                                            caculatedCoords.Add(coord);
                                        }
                                    }
                                }
                            }


                            TriggerExplodePair triggerPair = new TriggerExplodePair(adjustedTriggerResult, new List<TriggerInfo>());
                            newUnit.AddTriggerPair(triggerPair);

                            fiveSwitched = true;

                        }
                    }

                    // Plain line match. Every unclaimed block in the line becomes a normal
                    // removal. Unbuffed skills are also queued to explode and are left unclaimed,
                    // so their own explosion can claim them.
                    if (!fiveSwitched)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            CoreBlock block = list[i];
                            if (!caculatedCoords.Contains(block.Coord))
                            {
                                if (CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                                {
                                    skillList.Add(block);
                                }
                                else
                                {
                                    caculatedCoords.Add(block.Coord);
                                }
                                newUnit.AddNormalPair(block.Coord);
                            }
                        }
                    }
                }
            }
            else if (unit.TriggerType == TriggerType.Collect || unit.TriggerType == TriggerType.AutoMove)
            {
                CoreEliminateData data = unit.TriggerBlock[0].Data.EliminateData;
                // Collect and AutoMove units remove only their trigger cell, and only once.
                if (unit.TriggerBlock[0].EliminateState != EliminateState.PreEliminate && !caculatedCoords.Contains(unit.TriggerBlock[0].Coord))
                {
                    newUnit.AddNormalPair(unit.TriggerBlock[0].Coord);
                    caculatedCoords.Add(unit.TriggerBlock[0].Coord);
                }
            }
            else if (unit.TriggerType == TriggerType.Skill || unit.TriggerType == TriggerType.Proper)
            {

                // Skill and Proper units carry the exact cells they hit. Live, unbuffed skills
                // among those cells chain-explode, and everything else is a plain removal.
                List<Coordinate> coords = unit.Coords;

                for (int i = 0; i < coords.Count; i++)
                {
                    Coordinate coord = coords[i];
                    if (CoreUtility.ValidCoordinate(coord) && !caculatedCoords.Contains(coord))
                    {
                        CoreBlock block = this[coord];
                        if (block != null)
                        {
                            if (block.EliminateState != EliminateState.PreEliminate && CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                            {
                                skillList.Add(block);
                            }
                            else
                            {
                                newUnit.AddNormalPair(block.Coord);
                                caculatedCoords.Add(coord);
                            }
                        }
                    }
                }
            }

            // Explodes each queued skill. TriggerSpecialBlock recurses through any further skills
            // in its area, starting from the trigger that reached it, if any.
            for (int i = 0; i < skillList.Count; i++)
            {
                CoreBlock skill = skillList[i];
                CoreExplodeData eData = skill.Data.ExplodeData;
                TriggerInput eInput = new TriggerInput(skill, eData.ExplodeArg1);
                List<Coordinate> explodedTarget = GetTriggerExplodeBlocks(eInput, eData.ExplodeType);

                {
                    List<TriggerInfo> boundaryParents = new List<TriggerInfo>();
                    if (boundary.ContainsKey(skill))
                    {
                        boundaryParents.Add(boundary[skill]);
                    }
                    TriggerSpecialBlock(skill, explodedTarget, boundaryParents, newUnit, caculatedCoords);
                }

                if (CoreDefine.IsSquareMethod(eData.ExplodeType))
                {
                    for (int j = 0; j < explodedTarget.Count; j++)
                    {
                        Coordinate coord = explodedTarget[j];
                        if (!m_ExplodeSquareCoords.Contains(coord))
                        {
                            m_ExplodeSquareCoords.Add(coord);
                        }
                    }
                }
            }

            // A shaped match may leave a new skill block behind, and the unit inherits the match's
            // method.
            GenerateSpecialBlock(unit, newUnit);
            newUnit.Method = unit.Method;
            m_eliminateUnits.Add(newUnit);

        }


        /// <summary>
        /// Applies every eliminate unit to the grid and records what was removed. The
        /// excluded-coordinate list is shared by all units, so each cell is processed at most once
        /// per call. Afterwards the units' removal counters are merged and passed to the skill
        /// spawner.
        /// </summary>
        public void Eliminate()
        {
            List<Coordinate> excludedCoords = new List<Coordinate>();
            for (int i = 0; i < m_eliminateUnits.Count; i++)
            {
                CoreEliminateUnit eliminateUnit = m_eliminateUnits[i];
                // Collected and auto-moving blocks leave whole: each one is unregistered from its
                // manager, copied to the snapshot and removed, with no per-layer damage.
                if (eliminateUnit.TriggerType == TriggerType.AutoMove || eliminateUnit.TriggerType == TriggerType.Collect)
                {
                    for (int j = 0; j < eliminateUnit.NormalPairs.Count; j++)
                    {
                        Coordinate coord = eliminateUnit.NormalPairs[j];
                        CoreBlock collectBlock = this[coord];
                        if (collectBlock != null)
                        {
                            List<BlockStatePair> eliminatedList = new List<BlockStatePair>();
                            eliminatedList.Add(new BlockStatePair(collectBlock, true));
                            EliminatedCoordInfo info = new EliminatedCoordInfo(coord, eliminatedList, null);
                            eliminateUnit.EliTarget.AddNormalInfo(info);
                            CheckBeforeRemove(collectBlock);
                            RecordEliminatedBlock(collectBlock.Coord);
                            RemoveBlock(collectBlock);
                        }
                    }
                }
                else
                {
                    bool fetchTrigger = false;
                    bool boundaryIgnored = true;
                    // Skill units force removals and ignore buff protection. Proper units force
                    // removals, and their flag setting stops normal cells from hitting their
                    // neighbors. Switch and fall units use the defaults: no forcing, and neighbors
                    // are hit.
                    if (eliminateUnit.TriggerType == TriggerType.Skill)
                    {
                        fetchTrigger = true;
                        boundaryIgnored = true;
                    }
                    else if (eliminateUnit.TriggerType == TriggerType.Proper)
                    {
                        fetchTrigger = true;
                        boundaryIgnored = false;

                        if (m_IsJuicePan)
                        {
                            if (eliminateUnit.IsUseFan())
                            {
                                Coordinate coord = eliminateUnit.TriggerBlock[0].Coord;
                                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                                m_juiceManager.ForcePrepareJuice(panBlock);
                            }
                        }
                    }

                    m_juiceManager.TryExpandJuice(eliminateUnit);

                    bool preDoBound = false;
                    for (int j = 0; j < eliminateUnit.NormalPairs.Count; j++)
                    {
                        Coordinate coord = eliminateUnit.NormalPairs[j];
                        List<EliminatedCoordInfo> infos = new List<EliminatedCoordInfo>();
                        CoreBlock block = this[coord];
                        // A normal cell may also hit its neighbors only when its block exists and
                        // it is not a buffed block under a unit that ignores buffs. For Proper
                        // units the flag is false, so this is never true for them.
                        if (block != null && !(block.IsBuffEffected && boundaryIgnored))
                        {
                            preDoBound = boundaryIgnored;
                        }
                        else
                        {
                            //buff normal didn't follow rule like five
                            preDoBound = false;
                        }


                        // The block was read before this call because removal empties the cell.
                        // Its ExplodeNear flag is read from the saved object.
                        bool exploded = EliminateSelfArg(coord, eliminateUnit, infos, excludedCoords, fetchTrigger, null);

                        if (exploded && block != null && !block.IsBuffEffected && block.Data.ExplodeNear && preDoBound)
                        {
                            EliminateAroundArg(coord, eliminateUnit, infos, excludedCoords, false, null);
                        }

                        if (infos.Count != 0)
                        {
                            eliminateUnit.AddNormalInfos(infos);
                        }
                    }

                    for (int j = 0; j < eliminateUnit.TriggerPairs.Count; j++)
                    {
                        TriggerExplodePair triggerPair = eliminateUnit.TriggerPairs[j];
                        Dictionary<TriggerInfo, List<EliminatedCoordInfo>> infoDic = new Dictionary<TriggerInfo, List<EliminatedCoordInfo>>();
                        foreach (KeyValuePair<TriggerInfo, List<Coordinate>> pair in triggerPair.Pair)
                        {
                            TriggerInfo key = pair.Key;
                            List<Coordinate> coords = pair.Value;
                            infoDic.Add(key, new List<EliminatedCoordInfo>());
                            Coordinate triggerCoord = key.Coord;
                            CoreBlock block = null;
                            // The trigger's own cell is removed first, with force, and then every
                            // cell in its group.
                            if (m_validCoords.Contains(triggerCoord))
                            {
                                block = this[triggerCoord];
                            }

                            bool exploded = EliminateSelfArg(triggerCoord, eliminateUnit, infoDic[key], excludedCoords, true, key);

                            if (exploded && block != null && block.Data.ExplodeNear && boundaryIgnored)
                            {
                                EliminateAroundArg(triggerCoord, eliminateUnit, infoDic[key], excludedCoords, false, key);
                            }

                            for (int k = 0; k < coords.Count; k++)
                            {
                                Coordinate coord = coords[k];
                                CoreBlock block1 = this[coord];
                                bool exploded1 = EliminateSelfArg(coord, eliminateUnit, infoDic[key], excludedCoords, true, key);
                                if (exploded1 && block1 != null && block1.Data.ExplodeNear && boundaryIgnored)
                                {
                                    EliminateAroundArg(coord, eliminateUnit, infoDic[key], excludedCoords, false, key);
                                }
                            }
                        }
                        eliminateUnit.AddTriggerInfos(triggerPair.Parents, infoDic);
                    }
                }

                // The skill created by a shaped match is placed only after its cell has been
                // cleared by the removals above.
                if (eliminateUnit.GeneratedBlock != null)
                {
                    eliminateUnit.EliTarget.GenerateBlocks.Add(eliminateUnit.GeneratedBlock);
                    PlaceBlock(eliminateUnit.GeneratedBlock, eliminateUnit.GeneratedBlock.Coord);
                }

            }

            m_juiceManager.ClearAllPreparedJuice();

            CoreBlockCounter counter = new CoreBlockCounter(this);
            for (int i = 0; i < m_eliminateUnits.Count; i++)
            {
                counter.MergeCounter(m_eliminateUnits[i].Counter);
            }
            m_skillSpawn.AddBlockRange(counter.Counter);
        }


        /// <summary>
        /// Removes what can be removed at one cell and reports whether the block layer went. Blocks
        /// go if the call forces it and they accept nearby hits, if they accept direct hits, or if
        /// a skill unit hits a block that allows skill removal. The tile below is hit when the
        /// block went and explodes downward, or whenever the unit uses a fan. The cell is claimed
        /// only when something was recorded.
        /// </summary>
        public bool EliminateSelfArg(Coordinate coord, CoreEliminateUnit unit, List<EliminatedCoordInfo> explodeCoordInfos, List<Coordinate> caculatedCoords, bool force, TriggerInfo triggerInfo)
        {
            bool result = false;
            if (!caculatedCoords.Contains(coord))
            {
                List<BlockStatePair> eliminatedList = new List<BlockStatePair>();
                CoreBlock block = this[coord];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                result = false;
                if (block != null)
                {

                    if ((force && (block.Data.EliminateData.EliminateType == CoreEliminateType.Nearby))
                        || block.Data.EliminateData.EliminateType ==  CoreEliminateType.Self 
                        || (unit.TriggerType == TriggerType.Skill && block.Data.EliminateData.CanEliminateBySkill))
                    {
                        // The trigger's own cell is flagged so that a buffed trigger in a
                        // group-five swap is destroyed along with its buff.
                        if (triggerInfo != null && triggerInfo.Coord == coord)
                        {

                            result = EliminateBlockArg(coord, eliminatedList, unit,true);
                        }
                        else
                        {

                            result = EliminateBlockArg(coord, eliminatedList, unit);
                        }

                    }
                }

                if (result && block.Data.ExplodeDown || unit.IsUseFan())
                {
                    if (panBlock != null)
                    {
                        EliminatePanBlockArg(coord, eliminatedList, unit);
                    }
                }

                if (eliminatedList.Count != 0)
                {
                    EliminatedCoordInfo info = new EliminatedCoordInfo(coord, eliminatedList, triggerInfo);
                    explodeCoordInfos.Add(info);
                    caculatedCoords.Add(coord);
                }
            }
            return result;

        }

        /// <summary>
        /// Hits the four orthogonal neighbors of coord that are playable, unclaimed and hold a
        /// block. Empty neighbors are skipped, so tiles under them are left alone.
        /// </summary>
        public void EliminateAroundArg(Coordinate coord, CoreEliminateUnit unit, List<EliminatedCoordInfo> explodeCoords, List<Coordinate> caculatedCoords, bool force, TriggerInfo triggerInfo)
        {
            bool isTrigger = false;

            if (triggerInfo != null && m_validCoords.Contains(triggerInfo.Coord) && this[triggerInfo.Coord] != null)
            {
                isTrigger = true;
            }
            for (int i = 0; i <= 3; i++)
            {
                Coordinate coordChecked = CoreUtility.GetCoordBaseDirection(coord, (Direction)i, 1);
                if (!caculatedCoords.Contains(coordChecked) && m_validCoords.Contains(coordChecked))
                {

                    CoreBlock block = this[coordChecked];
                    if (block == null)
                        continue;
                    
                    CorePanBlock panBlock = m_panBlockArray[coordChecked.x,coordChecked.y];

                    // When the hit comes from a live trigger block, a neighbor marked LineFive
                    // forbidden survives triggers that are fives, fours or L shapes.
                    bool canExplode = true;
                    //当trigger点击的时候会检查是不是周围是否要保护自己的项目
                    if (isTrigger)
                    {
                        CoreBlockTriggerData triggerData = block.Data.BlockTriggerData;
                        BlockType triggerType = (BlockType)this[triggerInfo.Coord].ID;



                        if (triggerData.Forbidden == BlockTriggerType.LineFive)
                        {
                            if (CoreDefine.IsFive(triggerType) || CoreDefine.IsFour(triggerType) || CoreDefine.IsL(triggerType))
                            {
                                canExplode = false;
                            }
                        }
                    }

                    if (canExplode)
                    {
                        List<BlockStatePair> eliminatedList = new List<BlockStatePair>();
                        bool exploded = false;
                        if (block != null)
                        {
                            if (force || block.Data.EliminateData.EliminateType == CoreEliminateType.Nearby)
                            {
                                exploded = EliminateBlockArg(coordChecked, eliminatedList, unit);
                            }

                        }

                        if (exploded)
                        {
                            if (block.Data.ExplodeDown)
                            {
                                if (panBlock != null)
                                {
                                    // The tile under a destroyed neighbor is hit only if the block
                                    // explodes downward and the tile accepts nearby hits, or the
                                    // call forces it.
                                    if (force || panBlock.PanData.EliminateData.EliminateType == CoreEliminateType.Nearby)
                                    {
                                        EliminatePanBlockArg(coordChecked, eliminatedList, unit);
                                    }
                                }
                            }
                        }

                        if (eliminatedList.Count != 0)
                        {
                            caculatedCoords.Add(coordChecked);
                            EliminatedCoordInfo info = new EliminatedCoordInfo(coordChecked, eliminatedList, triggerInfo);
                            explodeCoords.Add(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Damages the floor tile at coord and records the result.
        /// </summary>
        public void EliminatePanBlockArg(Coordinate coord, List<BlockStatePair> eliminatedElements, CoreEliminateUnit unit)
        {
            CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
            if (panBlock != null)
            {
                bool canEliminate = false;
                bool isChanged = false;
                // A Self-type tile with a non-zero eliminate argument takes a hit. When the hit
                // uses it up, the tile is replaced by a fixed pan id and the special blocks are
                // checked to see whether any can now be collected.
                if (panBlock.PanData.EliminateData.EliminateArg1 != 0 && panBlock.PanData.EliminateData.EliminateType == CoreEliminateType.Self)
                {

                    bool useFan = unit.IsUseFan();
                    isChanged = panBlock.Eliminate(useFan);

                    canEliminate = true;

                    if (isChanged)
                    {
                        PanBlockChangeToType(panBlock, 160001);
                        CheckAfterRemove(panBlock, eliminatedElements);

                    }
                }
                else if (panBlock.IsJuicePrepared && panBlock.Type != PanBlockType.Juice)
                {
                    isChanged = true;
                    canEliminate = true;
                    panBlock.ChangeToType(PanBlockType.Juice);
                }

                if (canEliminate)
                {
                    BlockStatePair state = new BlockStatePair(panBlock);
                    state.IsDestroy = isChanged;
                    eliminatedElements.Add(state);
                }

            }
        }

        //Eliminate the Block , and if Buff . Eliminate the Buff
        public bool EliminateBlockArg(Coordinate coord, List<BlockStatePair> elements,CoreEliminateUnit unit, bool isTriggerBlock = false)
        {
            bool result = false;
            CoreBlock block = this[coord];
            if (block != null)
            {
                if (block.IsBuffEffected)
                {
                    result = EliminateBuffArg(coord, elements, unit, isTriggerBlock);
                }
                else
                {
                    BlockStatePair state = new BlockStatePair(block);
                    bool useFan = unit.IsUseFan();
                    bool changed = block.Eliminate(useFan);
                    if (changed)
                    {
                        CheckBeforeRemove(block);

                        CoreTurnData turnData = block.Data.TurnData;
                        // A block that turns when eliminated, and has not turned yet in this step,
                        // spreads its turn effect and is reported as not destroyed. Fan hits skip
                        // the turn.
                        if (turnData.TurnTrigger == WorkTrigger.Eliminated && useFan == false)
                        {
                            //Turn Effect Would Only Happens Once On One Block .Otherwise , It'll Be Eliminated
                            if (!m_turnBlockDic.ContainsKey(block))
                            {
                                List<CoreBlock> blockList = new List<CoreBlock>();
                                m_turnBlockDic.Add(block, blockList);
                                TriggerBlockTurn(block);
                                changed = false;
                            }

                        }
                        else
                        {
                            RecordEliminatedBlock(block.Coord);
                            RemoveBlock(block);
                        }

                    }

                    state.IsDestroy = changed;
                    elements.Add(state);
                    result = changed;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the buff layer from a buffed block. Blocks that die with their buff take the hit
        /// themselves. Otherwise the buff is stripped and the block survives, except a trigger
        /// block in a group-five swap. The state's IsDestroy says the buff is gone; the return
        /// value says the block itself was removed.
        /// </summary>
        public bool EliminateBuffArg(Coordinate coord, List<BlockStatePair> elements,CoreEliminateUnit unit, bool isTriggerBlock = false)
        {
            CoreBlock block = this[coord];
            if (block == null)
            {
                return false;
            }

            bool canNext = false;
            bool changed = false;
            if (block.IsBuffEffected)
            {
                // The buff is reported as its own element so its removal can be shown apart from
                // the block's.
                CoreBlockBuff buff = new CoreBlockBuff(block.BuffData.Id, coord);
                BlockStatePair state = new BlockStatePair(buff);
                bool useFan = unit.IsUseFan();
                if (block.IsDestoryAfterBuffRemove())
                {
                    changed = block.Eliminate(useFan);
                    canNext = changed;
                }
                else
                {
                    if (block.IsBuffEffected == true)
                    {
                        block.RemoveBuff();
                    }
                    canNext = true;
                    changed = CoreDefine.IsGroupFive(unit.SwitchType) && isTriggerBlock;
                }
                if (changed)
                {
                    CheckBeforeRemove(block);
                    CoreTurnData turnData = block.Data.TurnData;
                    if (turnData.TurnTrigger == WorkTrigger.Eliminated && useFan == false)
                    {
                        //Turn Effect Would Only Happens Once On One Block .Otherwise , It'll Be Eliminated
                        if (!m_turnBlockDic.ContainsKey(block))
                        {
                            List<CoreBlock> blockList = new List<CoreBlock>();
                            m_turnBlockDic.Add(block, blockList);
                            TriggerBlockTurn(block);
                            canNext = false;
                        }
                    }
                    else
                    {
                        RecordEliminatedBlock(block.Coord);
                        RemoveBlock(block);
                    }
                }
                state.IsDestroy = canNext;
                elements.Add(state);
            }
            return changed;
        }

        /// <summary>
        /// Turns every block in the block's turn range into a new block of the turn type with the
        /// turn buff. This includes the block itself, and skips other blocks that are under a skill
        /// effect.
        /// </summary>
        private void TriggerBlockTurn(CoreBlock block)
        {
            //Turn The Block To A Normal
  
            CoreTurnData data = block.Data.TurnData;
            TriggerDelegate turnRange = GetTriggerFunc(data.TurnRange);
            TriggerInput input = new TriggerInput(block, data.TurnRangeArg1);
            List<Coordinate> coordList = turnRange.Invoke(input);

            for (int i = 0; i < coordList.Count; i++)
            {
                Coordinate coord = coordList[i];
                CoreBlock targetBlock = this[coord];
                if (targetBlock == null)
                    continue;


                int type = data.TurnType;
                // A turn type of None means each target gets its own random battle color.
                if (type == (int)BlockType.None)
                {
                    int index = Random.Range(0, OnBattleTypes.Length);
                    type = (int)OnBattleTypes[index];
                }
                if (targetBlock == block || (targetBlock != block && !targetBlock.IsSkillEffected))
                {
                    // A fresh block replaces the target rather than changing the existing object,
                    // and the old block is removed through RemoveBlock.
                    CoreBlock changedBlock = new CoreBlock(new BlockInitArg(this){ Id = type , BuffID = data.TurnBuff, Coord = coord});
                    RemoveBlock(targetBlock);
                    PlaceBlock(changedBlock, coord);
                    if (m_turnBlockDic.ContainsKey(targetBlock))
                    {
                        List<CoreBlock> blocklist = m_turnBlockDic[block];
                        blocklist.Add(changedBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Creates, but does not place, the skill that a five, L, T or four-shaped line leaves
        /// behind. It uses the trigger's position and color. After AddMatchedUnit merges crossing
        /// lines, the trigger is the shared block, so an L's skill appears at its corner.
        /// </summary>
        private void GenerateSpecialBlock(CoreMatchListUnit matchUnit, CoreEliminateUnit eliUnit)
        {
            CoreBlock block = null;
            if (matchUnit.TriggerType == TriggerType.SwitchMatch || matchUnit.TriggerType == TriggerType.AutoFall)
            {
                block = matchUnit.TriggerBlock[0];
                if (block != null)
                {
                    MatchMethod type = matchUnit.Method;
                    if(type == MatchMethod.MatchFive
                     ||type == MatchMethod.MatchL
                  || type == MatchMethod.MatchFourH
                   || type == MatchMethod.MatchFourV
                    || type == MatchMethod.MatchT
                        )
                    { 
                        BlockInitArg arg = new BlockInitArg(this);

                        arg.Id = CoreDefine.GetBlockSkillID(block.Data.MatchData.MatchType, matchUnit.Method);
                        arg.Coord = block.Coord;
                        eliUnit.GeneratedBlock = new CoreBlock(arg); 
                    }
                }
            }
        }

        //CheckBlocksDropDown Before Generate , Therefor Able To Find Special Blocks That Cover "3 Block Above"
        public bool CheckCollectBlockFall()
        {
            Dictionary<Coordinate, CoreBlock> caculatedCoords = new Dictionary<Coordinate, CoreBlock>();
            for (int c = 0; c < m_panConfig.CollectSpots.Count; c++)
            {
                Coordinate coord = m_panConfig.CollectSpots[c];
                FallPath path = new FallPath(this);
                CalculatePath(path,coord, caculatedCoords);
                CoreBlock droped = path.FromBlock;
                DiscardSpawnedBlock(droped);

                if (droped != null && droped.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A refill is needed if a collect block would drop, or if any playable empty cell lets a
        /// block be placed.
        /// </summary>
        public bool CheckGenerate()
        {
            bool willGenerate = CheckCollectBlockFall();


            if (!willGenerate)
            {
                Dictionary<int, List<Coordinate>> validPointsPerRow = new Dictionary<int, List<Coordinate>>();
                for (int r = 0; r < CoreDefine.PANHEIGHT; r++)
                {
                    for (int c = 0; c < CoreDefine.PANWIDTH; c++)
                    {
                        Coordinate coord = new Coordinate(c, r);
                        if (m_validCoords.Contains(coord))
                        {
                            CoreBlock block = this[coord];
                            CorePanBlock panBlock = PanBlockArray[coord.x, coord.y];
                            if (block == null && panBlock.PanData.CanPlaceBlock)
                            {
                                if (!validPointsPerRow.ContainsKey(r))
                                {
                                    List<Coordinate> coordList = new List<Coordinate>();
                                    coordList.Add(coord);
                                    validPointsPerRow.Add(r, coordList);
                                }
                                else
                                {
                                    validPointsPerRow[r].Add(coord);
                                }
                            }
                        }

                    }
                }


                willGenerate = validPointsPerRow.Count > 0;
            }




            return willGenerate;
        }

        /// <summary>
        /// Computes where every block falls and which blocks spawn, then moves them. Collect spots
        /// are handled first, then empty cells row by row from the bottom. Each block that moves
        /// down leaves a vacated cell behind it on its path, which becomes a new target, until no
        /// cell can be filled.
        /// </summary>
        public void Generate()
        {
            Dictionary<int, List<Coordinate>> validPointsPerRow = new Dictionary<int, List<Coordinate>>();
            Dictionary<Coordinate, CoreBlock> caculatedCoords = new Dictionary<Coordinate, CoreBlock>();
            List<Coordinate> falledStarts = new List<Coordinate>();
            List<Coordinate> roots = new List<Coordinate>();
            Dictionary<CoreBlock, FallPath> falledBlocks = new Dictionary<CoreBlock, FallPath>();

            //先处理完采集块的下落，否则将被当作normalGenerate处理
            for (int i = 0; i < m_panConfig.CollectSpots.Count; i++)
            {
                Coordinate coord = m_panConfig.CollectSpots[i];
                // A spot is drained repeatedly, at most once per row of the board, while
                // collect-type blocks keep arriving. The first ordinary block ends the draining of
                // that spot.
                for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
                {

                    if (!falledStarts.Contains(coord))
                    {
                        FallPath path = new FallPath(this);
                        List<Coordinate> visited = new List<Coordinate>();
                        bool found = CalculatePath(path, coord,caculatedCoords, visited);
                        if (found)
                        {
                            CoreBlock droped = path.FromBlock;

                            m_falledBlocks.Add(droped, path);

                            // A collect block is taken off the grid and kept with its path so it
                            // can leave. Any other source is returned: a block spawned for it is
                            // discarded.
                            if (droped != null && droped.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                            {
                                falledBlocks.Add(droped, path);
                                RemoveBlock(droped);
                            }
                            else
                            {
                                DiscardSpawnedBlock(droped);
                                break;
                            }
                        }
                        else
                        {
                            // Cells explored by a failed search are marked as dead starts, so
                            // later searches do not repeat them.
                            falledStarts.AddRange(visited);
                        }
                    }
                }

            }

            //下处理好的采集块清除，为生成做准备
            falledStarts.Clear();
            m_falledBlocks.Clear();
            // Only the collect blocks' paths are carried forward; ordinary paths found during
            // draining are dropped.
            m_falledBlocks = falledBlocks;

            // Groups the fillable empty cells by row so the per-row loop and CheckPathFindNode can
            // look them up.
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                CorePanBlock panBlock = PanBlockArray[coord.x, coord.y];
                if (block == null && panBlock.PanData.CanPlaceBlock)
                {
                    if (!validPointsPerRow.ContainsKey(coord.y))
                    {
                        List<Coordinate> coordList = new List<Coordinate>();
                        coordList.Add(coord);
                        validPointsPerRow.Add(coord.y, coordList);
                    }
                    else
                    {
                        validPointsPerRow[coord.y].Add(coord);
                    }
                }

            }


            // Rows are processed from y = 0 upward, so lower holes claim blocks before the holes
            // above them.
            for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
            {
                List<PathCheckNode> nodes = new List<PathCheckNode>();
                if (!validPointsPerRow.ContainsKey(row))
                {
                    continue;
                }
                for (int i = 0; i < validPointsPerRow[row].Count; i++)
                {
                    Coordinate coord = validPointsPerRow[row][i];

                    if (!caculatedCoords.ContainsKey(coord) && !falledStarts.Contains(coord))
                    {
                        FallPath path = new FallPath(this);
                        List<Coordinate> visited = new List<Coordinate>();
                        bool found = CalculatePath(path, coord,caculatedCoords ,visited);

                        if (found)
                        {
                            // Each empty cell that finds a block becomes a root. The check node
                            // starts at path index 1, the first cell above the destination, which
                            // the falling block will vacate.
                            path.RootCoord = coord;
                            PathCheckNode node = new PathCheckNode();
                            node.current = 1;
                            node.path = path;
                            node.row = coord.y + 1;
                            nodes.Add(node);
                            roots.Add(coord);

                            m_falledBlocks.Add(path.FromBlock, path);

                        }
                        else
                        {
                            falledStarts.AddRange(visited);
                        }

                        // A failure is recorded too, as null, so the same cell is not searched
                        // again.
                        caculatedCoords[coord] = path.FromBlock;



                    }
                }


                List<PathFindNode> findNodes = null;
                // Keeps following vacated cells up the chains, and adds other empty cells in the
                // rows reached, until no path has cells left to refill.
                do
                {
                    findNodes = CheckPathFindNode(nodes, caculatedCoords, validPointsPerRow, roots);

                    if (findNodes.Count != 0)
                    {
                        CheckPath(findNodes, caculatedCoords, nodes);
                    }

                } while (nodes.Count != 0);

            }

            // For each root, gathers the union of its paths' cells and gives every block on them a
            // depth from that shared column.
            for (int i = 0; i < roots.Count; i++)
            {
                Coordinate root = roots[i];
                List<Coordinate> totalCoords = new List<Coordinate>();
                List<CoreBlock> totalBlocks = new List<CoreBlock>();
                foreach (KeyValuePair<CoreBlock, FallPath> pair in m_falledBlocks)
                {
                    if (pair.Value.RootCoord == root)
                    {
                        totalBlocks.Add(pair.Key);
                        for (int j = 0; j < pair.Value.Nodes.Count; j++)
                        {
                            Coordinate coord = pair.Value.Nodes[j].Coord;
                            if (!totalCoords.Contains(coord))
                            {
                                totalCoords.Add(coord);
                            }
                        }
                    }
                }

                for (int j = 0; j < totalBlocks.Count; j++)
                {
                    CheckDepth(m_falledBlocks[totalBlocks[j]], totalCoords);
                }

            }

            // Every path's first node is its destination, so each moving block is marked Falling
            // and placed there at once.
            foreach (KeyValuePair<CoreBlock, FallPath> pair in m_falledBlocks)
            {
                pair.Key.State = BlockState.Falling;
                MoveBlock(pair.Key, pair.Value.Nodes[0].Coord);
            }

        }

        /// <summary>
        /// Advances each open path to its next cell and returns the cells that now need filling.
        /// Cells on Empty or Wall tiles are stepped over. Cells already computed, or already taken
        /// this round, close the path. Other empty cells in the rows reached are added as new
        /// roots. The result is sorted with higher rows first.
        /// </summary>
        private List<PathFindNode> CheckPathFindNode(List<PathCheckNode> checkNodes, Dictionary<Coordinate, CoreBlock> caculatedCoords, Dictionary<int, List<Coordinate>> needCheckFallCoords, List<Coordinate> roots)
        {
            List<PathFindNode> result = new List<PathFindNode>();
            List<PathCheckNode> removeNodes = new List<PathCheckNode>();
            List<int> checkRows = new List<int>();
            List<Coordinate> currCheckedCoords = new List<Coordinate>();

            for (int i = 0; i < checkNodes.Count; i++)
            {
                PathCheckNode node = checkNodes[i];
                Coordinate coord = Coordinate.Default;
                if (node.current < node.path.Nodes.Count)
                {
                    coord = node.path.Nodes[node.current].Coord;
                }
                else
                {
                    removeNodes.Add(node);
                }

                if (CoreUtility.ValidCoordinate(coord))
                {
                    CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                    if (!caculatedCoords.ContainsKey(coord) && !currCheckedCoords.Contains(coord))
                    {
                        if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                        {
                            if (!checkRows.Contains(node.row))
                            {
                                checkRows.Add(node.row);
                            }
                            PathFindNode findNode = new PathFindNode();
                            findNode.coord = coord;
                            findNode.root = node.path.RootCoord;
                            result.Add(findNode);
                            currCheckedCoords.Add(coord);
                            removeNodes.Add(node);
                        }
                        else
                        {
                            // Moves the node past a tile that cannot hold a block, so the next
                            // call looks one cell further along the same path.
                            node.row++;
                            node.current++;
                        }


                    }
                    else
                    {
                        removeNodes.Add(node);
                    }

                }
                else
                {
                    removeNodes.Add(node);
                }

            }

            for (int i = 0; i < removeNodes.Count; i++)
            {
                checkNodes.Remove(removeNodes[i]);
            }


            for (int i = 0; i < checkRows.Count; i++)
            {
                if (needCheckFallCoords.ContainsKey(checkRows[i]))
                {
                    List<Coordinate> extraCoords = needCheckFallCoords[checkRows[i]];
                    for (int j = 0; j < extraCoords.Count; j++)
                    {
                        if (!currCheckedCoords.Contains(extraCoords[j]) && !caculatedCoords.ContainsKey(extraCoords[j]))
                        {
                            PathFindNode node = new PathFindNode();
                            node.root = extraCoords[j];
                            node.coord = extraCoords[j];
                            result.Add(node);
                            roots.Add(extraCoords[j]);
                        }
                    }
                }
            }

            result.Sort();



            return result;
        }

        /// <summary>
        /// Counts occupied or spawned cells backwards along the shared path from this path's source
        /// cell. The count up to the first free cell becomes the path's Depth.
        /// </summary>
        private void CheckDepth(FallPath path, List<Coordinate> totalPath)
        {
            int depth = 0;
            Coordinate endCoord = path.Nodes[path.Nodes.Count - 1].Coord;
            if (!totalPath.Contains(endCoord))
            {
                Debug.LogError("Error to check depth");
                return;
            }
            int index = totalPath.IndexOf(endCoord);
            for (int i = index; i >= 0; i--)
            {
                Coordinate coord = totalPath[i];
                if (m_generatedBlocks.ContainsKey(coord) || this[coord] != null)
                {
                    depth++;
                }
                else
                {
                    path.Depth = depth;
                    break;
                }
            }
        }

        /// <summary>
        /// Inside the envelope the source is the block already there. Outside it, a new block is
        /// spawned for the target, recorded under its spawn cell and registered as a Spawn.
        /// </summary>
        private CoreBlock GetFallBlock(Coordinate fromCoord, Coordinate toCoord)
        {
            CoreBlock block;
            if (InEnvelop(fromCoord))
            {
                block = this[fromCoord];
            }
            else
            {
                block = m_spawner.Spawn(fromCoord, toCoord);
                m_generatedBlocks.Add(fromCoord, block);
                OnBlockGenerated(block, BlockGenerateFromType.Spawn);
            }
            if (block == null)
            {
                GameDebug.LogError("Fall block should not be Null , Please Check ");
            }
            return block;
        }

        /// <summary>
        /// Undoes a spawn only when this block is the one recorded for its cell. Board blocks
        /// passed in are ignored.
        /// </summary>
        private void DiscardSpawnedBlock(CoreBlock block)
        {
            if (block != null && m_generatedBlocks.ContainsKey(block.Coord) && m_generatedBlocks[block.Coord] == block)
            {
                CheckBeforeRemove(block);
                m_generatedBlocks.Remove(block.Coord);
            }
        }

        /// <summary>
        /// Computes a fall path for each cell CheckPathFindNode returned. Successful paths are
        /// opened for further following and keep the root they came from. Every attempt, including
        /// a failure stored as null, is recorded so the cell is never searched twice.
        /// </summary>
        private void CheckPath(List<PathFindNode> findNodes, Dictionary<Coordinate, CoreBlock> caculatedCoords, List<PathCheckNode> pathCheckNodes)
        {

            for (int i = 0; i < findNodes.Count; i++)
            {
                PathFindNode findNode = findNodes[i];
                if (!caculatedCoords.ContainsKey(findNode.coord))
                {
                    FallPath path = new FallPath(this);
                    bool found = CalculatePath(path, findNode.coord, caculatedCoords);
                    if (found)
                    {
                        PathCheckNode node = new PathCheckNode();
                        node.current = 1;
                        node.path = path;
                        node.row = findNode.coord.y + 1;
                        pathCheckNodes.Add(node);
                        path.RootCoord = findNode.root;
                        m_falledBlocks.Add(path.FromBlock, path);
                    }
                    caculatedCoords.Add(findNode.coord, path.FromBlock);
                }
            }
        }

        /// <summary>
        /// Depth-first search upward from startCoord for a block to drop into it. Nodes run from
        /// startCoord (index 0) to the source (last). When a cell cannot be crossed, the search
        /// backs up and tries the chain's next direction. It ends when a source is set or the first
        /// node has no directions left.
        /// </summary>
        private bool CalculatePath(FallPath path, Coordinate startCoord, Dictionary<Coordinate, CoreBlock> caculatedCoords, List<Coordinate> visitedCoords = null)
        {
            bool result = false;
            Coordinate curCoord = startCoord;
            bool needBack = false;
            // Local visit marks stop a search from entering the same cell twice. Only cells inside
            // the envelope that have a tile are marked.
            bool[,] tempVisitedCoords = new bool[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            do
            {
                bool currVisited = false;
                if (CoreUtility.ValidCoordinate(curCoord))
                {
                    currVisited = tempVisitedCoords[curCoord.x, curCoord.y];
                    CorePanBlock panBlock = m_panBlockArray[curCoord.x, curCoord.y];
                    if (panBlock != null && InEnvelop(curCoord))
                    {
                        tempVisitedCoords[curCoord.x, curCoord.y] = true;
                    }
                }



                if (!currVisited && path.CanFallCross(curCoord))
                {
                    FallPathNode fallNode = new FallPathNode(curCoord, Direction.Up);
                    path.AddNode(fallNode);
                    if (CanFallFrom(curCoord, caculatedCoords))
                    {
                        // The cell is already the destination of another path. That path is merged
                        // into this one and removed from m_falledBlocks, so its block travels on
                        // down to startCoord instead.
                        if (caculatedCoords.ContainsKey(curCoord))
                        {
                            CoreBlock preBlock = caculatedCoords[curCoord];
                            path.RemoveNode(fallNode);

                            if (preBlock != null && m_falledBlocks.ContainsKey(preBlock))
                            {
                                path.MergePath(m_falledBlocks[preBlock]);
                                m_falledBlocks.Remove(preBlock);
                            }
                            else
                            {
                                Debug.LogError("don't know what happened, check it");
                            }
                            caculatedCoords.Remove(curCoord);


                        }
                        else
                        {
                            path.FromBlock = GetFallBlock(curCoord, startCoord);
                            // A spawned block may carry a different coordinate, so it is moved to
                            // the spawn cell where its path begins.
                            if (path.FromBlock.Coord != curCoord)
                            {
                                path.FromBlock.SetCoord(curCoord);
                            }
                        }
                    }
                    else if (UponEnvelop(curCoord))
                    {
                        // Above the envelope the search goes straight up toward spawn rows.
                        curCoord += new Coordinate(0, 1);
                    }
                    else
                    {
                        curCoord = m_coordChain[curCoord.x, curCoord.y].GetNextCoord();
                    }

                }
                else
                {

                    if (path.Nodes.Count == 0)
                    {
                        needBack = true;
                        break;
                    }
                    FallPathNode curNode = path.Nodes[path.Nodes.Count - 1];

                    CoreCoordChain chain = m_coordChain[curNode.Coord.x, curNode.Coord.y];

                    // Pops nodes whose chain has tried every direction. Reaching the first node
                    // means no source exists.
                    while (chain.IsReachEnd(curNode.Dir))
                    {
                        if (path.Nodes.IndexOf(curNode) == 0)
                        {
                            needBack = true;
                            break;

                        }
                        path.RemoveNode(curNode);
                        curNode = path.Nodes[path.Nodes.Count - 1];
                        chain = m_coordChain[curNode.Coord.x, curNode.Coord.y];
                    }

                    if (needBack)
                    {
                        break;
                    }

                    curNode.Dir = chain.GetNextDirection(curNode.Dir);

                    curCoord = chain.GetParent(curNode.Dir);

                }

                if (needBack)
                {
                    break;
                }

            } while (path.FromBlock == null);

            // The cells explored are exported only when the caller asks, letting Generate mark
            // dead starts after a failure.
            result = path.FromBlock != null;

            //迭代结束后记录计算经过的点
            if (visitedCoords != null)
            {
                for (int i = 0; i < m_allCoords.Count; i++)
                {
                    Coordinate coord = m_allCoords[i];
                    if (tempVisitedCoords[coord.x, coord.y] == true)
                    {
                        visitedCoords.Add(coord);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ends the refill: blocks still marked Falling become Free, and the spawn records are
        /// cleared so the next refill may spawn at the same cells.
        /// </summary>
        public void EndFalling()
        {
            CoreBlock[,] array = BlockArray;
            int row = array.GetLength(0);
            int col = array.GetLength(1);

            for (int c = 0; c < row; c++)
            {
                for (int r = 0; r < col; r++)
                {
                    CoreBlock block = array[c, r];
                    if (block != null && block.State == BlockState.Falling)
                    {
                        block.State = BlockState.Free;
                    }
                }
            }
            m_generatedBlocks.Clear();
        }

        //What if special block boundaries others
        public void TriggerSpecialBlock(CoreBlock block, List<Coordinate> fetchedCoords, List<TriggerInfo> parents, CoreEliminateUnit unit, List<Coordinate> caculatedCoords)
        {
            if (block.EliminateState != EliminateState.Normal)
                return;
            if (caculatedCoords.Contains(block.Coord))
            {
                return;
            }

            Dictionary<TriggerInfo, List<Coordinate>> adjustedTriggerResult = new Dictionary<TriggerInfo, List<Coordinate>>();
            TriggerInfo info = new TriggerInfo(block.Coord, block.Data.ExplodeData.ExplodeType, block.MatchType);
            adjustedTriggerResult.Add(info, new List<Coordinate>());
            List<CoreBlock> boundaryList = new List<CoreBlock>();
            caculatedCoords.Add(block.Coord);
            for (int j = 0; j < fetchedCoords.Count; j++)
            {
                Coordinate coord = fetchedCoords[j];
                if (!caculatedCoords.Contains(coord))
                {
                    CoreBlock cur = this[coord];
                    if (cur != null && CoreDefine.IsSkill(cur.ID))
                    {
                        // Caught skills are not claimed here, so they can explode in their own
                        // right. A buffed skill counts only during a group-five swap; otherwise it
                        // is removed like any other cell.
                        if (!cur.IsBuffEffected || CoreDefine.IsGroupFive(unit.SwitchType))
                        {
                            boundaryList.Add(cur);
                            continue;
                        }

                    }

                    adjustedTriggerResult[info].Add(coord);
                    caculatedCoords.Add(coord);

                }
            }
            // The pair stores a copy of the parents as they stand now. The list passed in is the
            // same object handed to every recursive call below, and it grows as chains deepen.
            TriggerExplodePair boundaryStructure = new TriggerExplodePair(adjustedTriggerResult, new List<TriggerInfo>(parents));
            unit.AddTriggerPair(boundaryStructure);

            if (boundaryList.Count != 0)
            {
                parents.Add(info);
                for (int j = 0; j < boundaryList.Count; j++)
                {
                    CoreBlock nextBlock = boundaryList[j];
                    // The unit's own triggers are not chained again from here.
                    if (unit.TriggerBlock[0] == nextBlock || unit.TriggerBlock[1] == nextBlock)
                    {
                        continue;
                    }

                    CoreExplodeData eData = nextBlock.Data.ExplodeData;
                    TriggerInput eInput = new TriggerInput(nextBlock, eData.ExplodeArg1);
                    List<Coordinate> newFindCoords = GetTriggerExplodeBlocks(eInput, eData.ExplodeType);

                    TriggerSpecialBlock(nextBlock, newFindCoords, parents, unit, caculatedCoords);
                }
            }



        }

        /// <summary>
        /// Classifies a swap by the two block types. The tests run in this order and the first hit
        /// wins. Any pair not listed, including either block being null, counts as Normal.
        /// </summary>
        private SwitchType GetSwitchType(CoreBlock block1, CoreBlock block2)
        {
            SwitchType result = SwitchType.Normal;
            if (block1 != null && block2 != null)
            {
                BlockType type1 = block1.Type;
                BlockType type2 = block2.Type;
                if (CoreDefine.IsFour(type1) && CoreDefine.IsFour(type2))
                {
                    result = SwitchType.FourFour;
                }
                else if ((CoreDefine.IsFour(type1) && CoreDefine.IsL(type2)) || (CoreDefine.IsFour(type2) && CoreDefine.IsL(type1)))
                {
                    result = SwitchType.FourL;
                }
                else if (CoreDefine.IsL(type1) && CoreDefine.IsL(type2))
                {
                    result = SwitchType.LL;
                }
                else if ((CoreDefine.IsFive(type1) && CoreDefine.IsL(type2)) || (CoreDefine.IsFive(type2) && CoreDefine.IsL(type1)))
                {
                    result = SwitchType.FiveL;
                }
                else if ((CoreDefine.IsFive(type1) && CoreDefine.IsT(type2)) || (CoreDefine.IsFive(type2) && CoreDefine.IsT(type1)))
                {
                    result = SwitchType.FiveT;
                }
                else if ((CoreDefine.IsFive(type1) && CoreDefine.IsFour(type2)) || (CoreDefine.IsFive(type2) && CoreDefine.IsFour(type1)))
                {
                    result = SwitchType.FiveFour;
                }
                else if ((CoreDefine.IsT(type1) && CoreDefine.IsL(type2)) || (CoreDefine.IsT(type2) && CoreDefine.IsL(type1)))
                {
                    result = SwitchType.TL;
                }
                else if (CoreDefine.IsT(type1) && CoreDefine.IsT(type2))
                {
                    result = SwitchType.TT;
                }
                else if ((CoreDefine.IsT(type1) && CoreDefine.IsFour(type2)) || (CoreDefine.IsT(type2) && CoreDefine.IsFour(type1)))
                {
                    result = SwitchType.FourT;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsFive(type2))
                {
                    result = SwitchType.FiveFive;
                }
                else if ((CoreDefine.IsFive(type1) && CoreDefine.IsNormal(type2)) || (CoreDefine.IsFive(type2) && CoreDefine.IsNormal(type1)))
                {
                    result = SwitchType.Five;
                }
                else if (CoreDefine.IsNormal(type1) && CoreDefine.IsNormal(type2))
                {
                    result = SwitchType.Normal;
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses the combo that computes a skill-on-skill swap. Normal and Five have no entry and
        /// return null after a log message.
        /// </summary>
        private TriggerGroupDelegate GetTriggerGroupFunc(SwitchType type)
        {
            TriggerGroupDelegate func = null;
            switch (type)
            {

                case SwitchType.FourFour:
                    func = TriggerGroupFF;
                    break;
                case SwitchType.FourL:
                    func = TriggerGroupFL;
                    break;
                case SwitchType.LL:
                    func = TriggerGroupLL;
                    break;
                case SwitchType.FiveL:
                    func = TriggerGroupFiveL;
                    break;
                case SwitchType.FiveT:
                    func = TriggerGroupFiveT;
                    break;
                case SwitchType.FiveFour:
                    func = TriggerGroupFiveFour;
                    break;
                case SwitchType.TL:
                    func = TriggerGroupTL;
                    break;
                case SwitchType.TT:
                    func = TriggerGroupTT;
                    break;
                case SwitchType.FourT:
                    func = TriggerGroupTF;
                    break;
                case SwitchType.FiveFive:
                    func = TriggerGroupFiveFive;
                    break;
                default:
                    Debug.Log("Group Not Found");
                    break;
            }
            return func;
        }

        /// <summary>
        /// Maps an explode method to its area function. Methods without an entry log an error and
        /// return null, and the two random methods log a warning on every lookup.
        /// </summary>
        public TriggerDelegate GetTriggerFunc(FindBlockMethods type)
        {
            TriggerDelegate func = null;
            switch (type)
            {
                case FindBlockMethods.Self:
                    func = TriggerSelf;
                    break;
                case FindBlockMethods.SquareSmall:
                    func = TriggerSquareSmall;
                    break;
                case FindBlockMethods.SquareBig:
                    func = TriggerSquareBig;
                    break;
                case FindBlockMethods.Row:
                    func = TriggerH;
                    break;
                case FindBlockMethods.Column:
                    func = TriggerV;
                    break;
                case FindBlockMethods.X:
                    func = TriggerX;
                    break;
                case FindBlockMethods.Cross:
                    func = TriggerCross;
                    break;
                case FindBlockMethods.SameColor:
                    func = TriggerFive;
                    break;
                case FindBlockMethods.AllBlocks:
                    func = TriggerAllBlocks;
                    break;
                case FindBlockMethods.Nearby:
                    func = TriggerNearby;
                    break;
                case FindBlockMethods.RandomRC:
                    func = TriggerRandomRC;
                    break;
                case FindBlockMethods.Triangle:
                    func = TriggerTriangle;
                    break;
                case FindBlockMethods.III:
                    func = TriggerIII;
                    break;
                case FindBlockMethods.FixTarge:
                    func = TriggerFixTarget;
                    break;
                case FindBlockMethods.Center:
                    func = TriggerCenter;
                    break;
                case FindBlockMethods.Envelop:
                    func = TriggerEnvelop;
                    break;
                case FindBlockMethods.RandomCount:
                    Debug.LogWarning("Are you sure to use random count !");
                    func = TriggerRandomCount;
                    break;
                case FindBlockMethods.RowOneRandom:
                    Debug.LogWarning("Are you sure to user row one random !");
                    func = TriggerRowOneRandom;
                    break;
                case FindBlockMethods.Mi:
                    func = TriggerMi;
                    break;
                default:
                    GameDebug.LogError("######Can't Find Trigger Func : " + type.ToString());
                    break;
            }

            return func;
        }

        /// <summary>
        /// Five on five: every playable cell is listed under the first block, and the second
        /// block's group is left empty.
        /// </summary>
        private Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupFiveFive(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo, List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> res1 = new List<Coordinate>(m_validCoords);
            TriggerInfo info1 = new TriggerInfo(block1.Coord, FindBlockMethods.AllBlocks, MatchType.None);
            TriggerInfo info2 = new TriggerInfo(block2.Coord, FindBlockMethods.AllBlocks, MatchType.None);
            result.Add(info1, res1);
            result.Add(info2, new List<Coordinate>());
            return result;
        }

        /// <summary>
        /// L on L: a 5x5 square centred on block2, without block1's cell. For example, block2 at
        /// (4,4) covers x and y from 2 to 6, keeping only playable cells. block1 is set to
        /// PreExplode and queued as a combo that later explodes as a SquareBig with argument 2.
        /// </summary>
        private Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupLL(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo, List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> boomLL = new List<Coordinate>();
            Coordinate tippedCoord = block2.Coord;
            for (int i = tippedCoord.x - 2; i <= tippedCoord.x + 2; i++)
            {
                for (int j = tippedCoord.y - 2; j <= tippedCoord.y + 2; j++)
                {
                    Coordinate coordInSquare = new Coordinate(i, j);
                    if (m_validCoords.Contains(coordInSquare) && !boomLL.Contains(coordInSquare) && coordInSquare != block1.Coord)
                    {
                        boomLL.Add(coordInSquare);
                    }
                }
            }

            block1.EliminateState = EliminateState.PreExplode;
            CoreExplodeData wData = new CoreExplodeData();
            wData.ExplodeArg1 = 2;
            wData.ExplodeType = FindBlockMethods.SquareBig;

            WaitForExplodeBlock wBlock = new WaitForExplodeBlock(block1, wData);

            m_preExpManager.AddComboExplodeBlock(wBlock);



            TriggerInfo info = new TriggerInfo(tippedCoord, FindBlockMethods.SquareBig, MatchType.None);
            result.Add(info, boomLL);
            return result;
        }

        /// <summary>
        /// Four on L: three columns (x-1 to x+1) and three rows (y-1 to y+1) through block1. Each
        /// cell is listed under the first line that reaches it, and each line's own centre cell is
        /// left out because the TriggerInfo already stands for it.
        /// </summary>
        private Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupFL(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo, List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> boomTrace = new List<Coordinate>();
            Coordinate offCenter = block1.Coord;
            for (int i = offCenter.x - 1; i <= offCenter.x + 1; i++)
            {
                TriggerInput colInput = new TriggerInput();
                colInput.Coord = new Coordinate(i, offCenter.y);
                if (CoreUtility.ValidCoordinate(colInput.Coord))
                {
                    List<Coordinate> triggeredByCol = GetTriggerExplodeBlocks(colInput, FindBlockMethods.Column);
                    TriggerInfo info = new TriggerInfo(colInput.Coord, FindBlockMethods.Column, MatchType.None);

                    int k = 0;
                    while (k < triggeredByCol.Count)
                    {
                        Coordinate target = triggeredByCol[k];
                        if (!boomTrace.Contains(target))
                        {
                            boomTrace.Add(target);
                            if (target == colInput.Coord)
                            {
                                triggeredByCol.RemoveAt(k);
                            }
                            else
                            {
                                k++;
                            }
                        }
                        else
                        {
                            triggeredByCol.RemoveAt(k);
                        }
                    }

                    result.Add(info, triggeredByCol);
                }

            }

            for (int i = offCenter.y - 1; i <= offCenter.y + 1; i++)
            {
                TriggerInput rowInput = new TriggerInput();
                rowInput.Coord = new Coordinate(offCenter.x, i);
                if (CoreUtility.ValidCoordinate(rowInput.Coord))
                {
                    List<Coordinate> triggeredByRow = GetTriggerExplodeBlocks(rowInput, FindBlockMethods.Row);
                    TriggerInfo info = new TriggerInfo(rowInput.Coord, FindBlockMethods.Row, MatchType.None);

                    int k = 0;
                    while (k < triggeredByRow.Count)
                    {
                        Coordinate target = triggeredByRow[k];
                        if (!boomTrace.Contains(target))
                        {
                            boomTrace.Add(target);
                            if (target == rowInput.Coord)
                            {
                                triggeredByRow.RemoveAt(k);

                            }
                            else
                            {
                                k++;
                            }
                        }
                        else
                        {
                            triggeredByRow.Remove(target);
                        }
                    }
                    result.Add(info, triggeredByRow);
                }
            }
            return result;

        }

        /// <summary>
        /// Five on T: every block of block2's color across the whole grid is targeted. Normal ones
        /// are first turned into a copy of block2's type, keeping their buff, so they explode as
        /// that skill.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupFiveT(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> res = new List<Coordinate>();
            CoreBlock cur;
            CoreBlock[,] array = m_blockArray;
            int row = array.GetLength(0);
            int col = array.GetLength(1);
            for (int c = 0; c < row; c++)
            {
                for (int r = 0; r < col; r++)
                {
                    cur = array[c, r];
                    if (cur != null && cur.MatchType == block2.MatchType
                        && res.Contains(cur.Coord) == false)
                    {
                        if (CoreDefine.IsNormal(cur.ID))
                        {
                            cur.ChangeToType(block2.Data.Id, cur.BuffData.Id);
                        }
                        res.Add(cur.Coord);
                    }
                }
            }
            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor, block2.MatchType);
            result.Add(info, res);
            return result;
        }
        /// <summary>
        /// Same behavior as the Five on T combo, applied to block2's L type.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupFiveL(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> res = new List<Coordinate>();
            CoreBlock cur;
            CoreBlock[,] array = m_blockArray;
            int row = array.GetLength(0);
            int col = array.GetLength(1);
            for (int c = 0; c < row; c++)
            {
                for (int r = 0; r < col; r++)
                {
                    cur = array[c, r];
                    if (cur != null && cur.MatchType == block2.MatchType && res.Contains(cur.Coord) == false)
                    {
                        if (CoreDefine.IsNormal(cur.ID))
                        {
                            cur.ChangeToType(block2.Data.Id, cur.BuffData.Id);
                        }
                        res.Add(cur.Coord);
                    }
                }
            }
            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor, block2.MatchType);
            result.Add(info, res);
            return result;
        }
        /// <summary>
        /// Five on four: every block of block2's color is listed. Normal ones, other than block2,
        /// become a horizontal or vertical four of that color, each chosen with even odds.
        /// </summary>
        private Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupFiveFour(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo, List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> allFourOfType = new List<Coordinate>();
            CoreBlock cur;
            CoreBlock[,] array = m_blockArray;
            int row = array.GetLength(0);
            int col = array.GetLength(1);

            for (int c = 0; c < row; c++)
            {
                for (int r = 0; r < col; r++)
                {
                    cur = array[c, r];
                    if (cur != null && cur.MatchType == block2.MatchType)
                    {
                        allFourOfType.Add(cur.Coord);
                        if (cur != block2 && CoreDefine.IsNormal(cur.ID))
                        {
                            int id1 = CoreDefine.GetBlockSkillID(cur.MatchType, MatchMethod.MatchFourH);
                            int id2 = CoreDefine.GetBlockSkillID(cur.MatchType, MatchMethod.MatchFourV);
                            int newID = Random.Range(0, 2) == 0 ? id1 : id2;
                            cur.ChangeToType(newID, cur.BuffData.Id);
                        }
                    }
                }
            }
            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor, block2.MatchType);
            result.Add(info, allFourOfType);

            return result;
        }
        /// <summary>
        /// T on L: a radius-2 square around block1, plus its two diagonals beyond that square. The
        /// diagonal cells are split into two lean groups.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupTL(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> resElements = new List<Coordinate>();
            TriggerInput t1Input = new TriggerInput(block1, 2);
            List<Coordinate> t1Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.SquareBig);
            TriggerInfo t1Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.SquareBig, MatchType.None);
            result.Add(t1Info, t1Res);
            resElements.AddRange(t1Res);

            TriggerInput t2Input = new TriggerInput(block1, 0);
            List<Coordinate> t2Res = GetTriggerExplodeBlocks(t2Input, FindBlockMethods.X);

            List<Coordinate> left = new List<Coordinate>();
            List<Coordinate> right = new List<Coordinate>();
            CutLeftRight(resElements, t2Res, t2Input.Coord, left, right);
            TriggerInfo t2LeftInfo = new TriggerInfo(t2Input.Coord, FindBlockMethods.LeftLean, MatchType.None);
            TriggerInfo t2RightInfo = new TriggerInfo(t2Input.Coord, FindBlockMethods.RightLean, MatchType.None);
            result.Add(t2LeftInfo, left);
            result.Add(t2RightInfo, right);


            return result;
        }

        /// <summary>
        /// Sorts each not-yet-seen coordinate by its offset from center. Offsets whose x and y have
        /// the same sign go right; all others go left, including offsets with a zero. Example with
        /// center (3,3): (5,5) goes right, (1,5) goes left, and the center itself goes left. Each
        /// coordinate added is also marked in caculated.
        /// </summary>
        private void CutLeftRight(List<Coordinate> caculated, List<Coordinate> total, Coordinate center, List<Coordinate> left, List<Coordinate> right)
        {
            for (int i = 0; i < total.Count; i++)
            {
                Coordinate coord = total[i];
                if (!caculated.Contains(coord))
                {
                    caculated.Add(coord);
                    Coordinate subRS = coord - center;

                    if ((subRS.x > 0 && subRS.y > 0) || (subRS.x < 0 && subRS.y < 0))
                    {
                        right.Add(coord);
                    }
                    else
                    {
                        left.Add(coord);
                    }
                }
            }
        }

        /// <summary>
        /// T on T: block1's diagonals split into two leans, without block2's cell. block2 is set to
        /// PreExplode and queued to explode later as an X combo.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupTT(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            TriggerInput t1Input = new TriggerInput(block1, 0);
            List<Coordinate> t1Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.X);
            if (t1Res.Contains(block2.Coord))
            {
                t1Res.Remove(block2.Coord);
            }
            List<Coordinate> left = new List<Coordinate>();
            List<Coordinate> right = new List<Coordinate>();

            // A fresh exclusion list is used, so the centre cell is kept and lands in the left
            // group.
            CutLeftRight(new List<Coordinate>(), t1Res, t1Input.Coord, left, right);
            TriggerInfo t1LeftInfo = new TriggerInfo(t1Input.Coord, FindBlockMethods.LeftLean, MatchType.None);
            TriggerInfo t1RightInfo = new TriggerInfo(t1Input.Coord, FindBlockMethods.RightLean, MatchType.None);
            result.Add(t1LeftInfo, left);
            result.Add(t1RightInfo, right);
            block2.EliminateState = EliminateState.PreExplode;
            CoreExplodeData wData = new CoreExplodeData();
            wData.ExplodeType = FindBlockMethods.X;
            WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block2, wData);
            m_preExpManager.AddComboExplodeBlock(waitBlock);

            return result;
        }

        /// <summary>
        /// T on four: the diagonals, column and row through block1. Each cell is kept only in the
        /// first list that reaches it, and the centre is dropped because the TriggerInfo stands for
        /// it.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupTF(CoreBlock block1, CoreBlock block2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> resN = new List<Coordinate>();
            TriggerInput t1Input = new TriggerInput(block1, 0);
            List<Coordinate> t1Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.X);
            List<Coordinate> t2Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.Column);
            List<Coordinate> t3Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.Row);
            int k = 0;
            while (k < t1Res.Count)
            {
                Coordinate target = t1Res[k];
                if (!resN.Contains(target))
                {
                    resN.Add(target);
                    if (target == t1Input.Coord)
                    {
                        t1Res.Remove(target);
                    }
                    else
                    {
                        k++;
                    }
                }
                else
                {
                    t1Res.Remove(target);
                }
            }
            int j = 0;
            while (j < t2Res.Count)
            {
                Coordinate target = t2Res[j];
                if (!resN.Contains(target))
                {
                    resN.Add(target);
                    if (target == t1Input.Coord)
                    {
                        t2Res.RemoveAt(j);
                    }
                    else
                    {
                        j++;
                    }
                }
                else
                {
                    t2Res.Remove(target);
                }
            }

            for (int i = 0; i < t3Res.Count; i++)
            {
                Coordinate target = t3Res[i];
                if (!resN.Contains(target))
                {
                    resN.Add(target);
                    if (target == t1Input.Coord)
                    {
                        t3Res.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    t3Res.Remove(target);
                }
            }



            TriggerInfo t1Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.X, MatchType.None);
            TriggerInfo t2Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.Column, MatchType.None);
            TriggerInfo t3Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.Row, MatchType.None);
            result.Add(t1Info, t1Res);
            result.Add(t2Info, t2Res);
            result.Add(t3Info, t3Res);

            return result;

        }

        /// <summary>
        /// Four on four: the full row and column through four1, each cell listed once, with the
        /// centre dropped. The row results are stored under the Row info and the column results
        /// under the Column info.
        /// </summary>
        private Dictionary<TriggerInfo,List<Coordinate>> TriggerGroupFF(CoreBlock four1, CoreBlock four2)
        {
            Dictionary<TriggerInfo,List<Coordinate>> result = new Dictionary<TriggerInfo, List<Coordinate>>();
            List<Coordinate> FFRes = new List<Coordinate>();
            TriggerInput t1Input = new TriggerInput(four1, 0);
            List<Coordinate> t1Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.Column);
            List<Coordinate> t2Res = GetTriggerExplodeBlocks(t1Input, FindBlockMethods.Row);
            int k = 0;
            while (k < t1Res.Count)
            {
                Coordinate target = t1Res[k];
                if (!FFRes.Contains(target))
                {
                    FFRes.Add(target);
                    if (target == t1Input.Coord)
                    {
                        t1Res.RemoveAt(k);
                    }
                    else
                    {
                        k++;
                    }
                }
                else
                {
                    t1Res.Remove(target);
                }
            }
            int j = 0;
            while (j < t2Res.Count)
            {
                Coordinate target = t2Res[j];
                if (!FFRes.Contains(target))
                {
                    FFRes.Add(target);
                    if (target == t1Input.Coord)
                    {
                        t2Res.Remove(target);
                    }
                    else
                    {
                        j++;
                    }
                }
                else
                {
                    t2Res.Remove(target);
                }
            }
            TriggerInfo t1Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.Row, MatchType.None);
            TriggerInfo t2Info = new TriggerInfo(t1Input.Coord, FindBlockMethods.Column, MatchType.None);
            result.Add(t1Info, t2Res);
            result.Add(t2Info, t1Res);

            return result;
        }



        /// <summary>
        /// Needs input.Block, because it returns the block's own cell.
        /// </summary>
        private List<Coordinate> TriggerSelf(TriggerInput input)
        {
            return new List<Coordinate>() { input.Block.Coord };
        }

        /// <summary>
        /// Up to input.Count distinct playable cells, chosen at random without replacement. A Count
        /// of 0 is logged and returns nothing.
        /// </summary>
        private List<Coordinate> TriggerRandomCount(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            if (input.Count == 0)
            {
                GameDebug.Log("TriggerRandomCount equals 0 , Please Check!");
            }
            else
            {
                List<Coordinate> shuffled = new List<Coordinate>(m_validCoords);
                while (res.Count < input.Count)
                {
                    if (shuffled.Count == 0)
                    {
                        break;
                    }
                    int index = Random.Range(0, shuffled.Count);
                    res.Add(shuffled[index]);
                    shuffled.RemoveAt(index);
                }
            }
            return res;
        }

        /// <summary>
        /// A coin flip picks the column through the input (fetchRow, fixed x) or the row through it
        /// (fetchCol, fixed y). If the first choice has no playable cell, the other one is used.
        /// </summary>
        private List<Coordinate> TriggerRandomRC(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            Callback fetchRow = delegate () {
                for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
                {
                    Coordinate coord = new Coordinate(input.Coord.x, i);
                    if (m_validCoords.Contains(coord))
                    {
                        if (!fetchCoords.Contains(coord))
                        {
                            fetchCoords.Add(coord);
                        }
                    }
                }
            };

            Callback fetchCol = delegate () {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate coord = new Coordinate(i, input.Coord.y);
                    if (m_validCoords.Contains(coord))
                    {
                        if (!fetchCoords.Contains(coord))
                        {
                            fetchCoords.Add(coord);
                        }
                    }
                }
            };


            bool randomBool = Random.Range(0, 2) == 0 ? true : false;

            if (randomBool)
            {
                fetchRow();
                if (fetchCoords.Count == 0)
                {
                    fetchCol();
                }
            }
            else
            {
                fetchCol();
                if (fetchCoords.Count == 0)
                {
                    fetchRow();
                }
            }

            return fetchCoords;
        }


        /// <summary>
        /// A triangle anchored on a random playable cell, widest at the anchor row and narrowing as
        /// y goes down. With Count 5 the rows have widths 5, 5, 3, 3 and 1 at heights 0 to -4,
        /// since each row spans i/2 cells on each side. Even counts and counts below 3 are logged
        /// and give nothing.
        /// </summary>
        private List<Coordinate> TriggerTriangle(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            int randomIndex = Random.Range(0, m_validCoords.Count);
            Coordinate baseCoord = m_validCoords[randomIndex];
            if (input.Count % 2 == 0 || input.Count < 3)
            {
                Debug.LogError("Error to get triangle , count must odd or larger than 3");
            }
            else
            {
                int height = 0;
                for (int i = input.Count; i > 0; i--)
                {
                    int skip = i / 2;
                    for (int start = baseCoord.x - skip; start <= baseCoord.x + skip; start++)
                    {
                        Coordinate curCoord = new Coordinate(start, baseCoord.y + height);
                        if (m_validCoords.Contains(curCoord) && !fetchCoords.Contains(curCoord))
                        {
                            fetchCoords.Add(curCoord);
                        }
                    }
                    height--;
                }
            }

            return fetchCoords;
        }

        /// <summary>
        /// Up to input.Count distinct cells picked at random from the envelope's top row.
        /// </summary>
        private List<Coordinate> TriggerRowOneRandom(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            List<Coordinate> topRow = m_envelop.GetTopCoords();
            if (topRow.Count == 0)
            {
                Debug.LogError("Fetch Top coords error");
            }
            while (fetchCoords.Count < input.Count)
            {
                int index = Random.Range(0, topRow.Count);
                Coordinate randomCoord = topRow[index];
                fetchCoords.Add(randomCoord);
                topRow.RemoveAt(index);
                if (topRow.Count == 0)
                {
                    break;
                }

            }
            return fetchCoords;
        }

        /// <summary>
        /// The envelope's left and right edge columns, plus its bottom row when Count is 1 or 2,
        /// plus its middle row when Count is 2. With Up 8 and Down 0, the middle row is y = 4,
        /// because integer division rounds down.
        /// </summary>
        private List<Coordinate> TriggerIII(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate leftCoord = new Coordinate(m_envelop.Left, i);
                if (!fetchCoords.Contains(leftCoord))
                {
                    if (m_validCoords.Contains(leftCoord))
                        fetchCoords.Add(leftCoord);
                }
            }
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate rightCoord = new Coordinate(m_envelop.Right, i);
                if (!fetchCoords.Contains(rightCoord))
                {
                    if (m_validCoords.Contains(rightCoord))
                        fetchCoords.Add(rightCoord);
                }
            }
            if (input.Count == 1 || input.Count == 2)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate bottomCoord = new Coordinate(i, m_envelop.Down);
                    if (!fetchCoords.Contains(bottomCoord))
                    {
                        if (m_validCoords.Contains(bottomCoord))
                            fetchCoords.Add(bottomCoord);
                    }
                }
            }
            if (input.Count == 2)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate middleCoord = new Coordinate(i, (m_envelop.Up + m_envelop.Down) / 2);
                    if (!fetchCoords.Contains(middleCoord))
                    {
                        if(m_validCoords.Contains(middleCoord))
                            fetchCoords.Add(middleCoord);
                    }
                }
            }
            return fetchCoords;
        }

        private List<Coordinate> TriggerFixTarget(TriggerInput input)
        {
            return new List<Coordinate>() { input.Block.Coord };
        }

        /// <summary>
        /// A square around the board centre (width/2, height/2), with a half-side of Count/2. Count
        /// 1 gives a single cell, Count 3 a 3x3 square and Count 4 a 5x5 square. Only playable
        /// cells are kept.
        /// </summary>
        private List<Coordinate> TriggerCenter(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            Coordinate centerCoord = new Coordinate(CoreDefine.PANWIDTH / 2, CoreDefine.PANHEIGHT / 2);
            int skip = input.Count / 2;
            for (int x = centerCoord.x - skip; x <= centerCoord.x + skip; x++)
            {
                for (int y = centerCoord.y - skip; y <= centerCoord.y + skip; y++)
                {
                    Coordinate coord = new Coordinate(x, y);
                    if (m_validCoords.Contains(coord) && !fetchCoords.Contains(coord))
                    {
                        fetchCoords.Add(coord);
                    }

                }
            }
            return fetchCoords;
        }

        /// <summary>
        /// For each envelope row, its left end (the value's x) and right end (the value's y); for
        /// each envelope column, the cell at its value's y.
        /// </summary>
        private List<Coordinate> TriggerEnvelop(TriggerInput input)
        {
            List<Coordinate> fetchCoords = new List<Coordinate>();
            foreach (KeyValuePair<int, Coordinate> pair in m_envelop.Rows)
            {
                Coordinate left = new Coordinate(pair.Value.x, pair.Key);
                Coordinate right = new Coordinate(pair.Value.y, pair.Key);

                fetchCoords.Add(left);
                fetchCoords.Add(right);
            }

            foreach (KeyValuePair<int, Coordinate> pair in m_envelop.Columns)
            {
                int col = pair.Key;
                Coordinate point = new Coordinate(col, pair.Value.y);

                fetchCoords.Add(point);

            }

            return fetchCoords;
        }
        /// <summary>
        /// Up to input.Count of the four orthogonal neighbors, taken in random order. Neighbors off
        /// the board are discarded and use up a draw.
        /// </summary>
        private List<Coordinate> TriggerNearby(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            Coordinate center = input.Block.Coord;
            List<Coordinate> fetchCoords = new List<Coordinate>();
            fetchCoords.Add(center + new Coordinate(0, 1));
            fetchCoords.Add(center + new Coordinate(0, -1));
            fetchCoords.Add(center + new Coordinate(1, 0));
            fetchCoords.Add(center + new Coordinate(-1, 0));

            while (res.Count < input.Count)
            {
                int index = Random.Range(0, fetchCoords.Count);
                if (CoreUtility.ValidCoordinate(fetchCoords[index]))
                {
                    res.Add(fetchCoords[index]);
                }
                fetchCoords.RemoveAt(index);
                if (fetchCoords.Count == 0)
                {
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Both full diagonals through input.Coord, including the centre. Each quadrant is scanned
        /// for cells where |dx| equals |dy|, and only playable, not yet listed cells are kept.
        /// </summary>
        private List<Coordinate> TriggerX(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            //Find ^
            for (int i = input.Coord.x; i >= 0; i--)
            {
                for (int j = input.Coord.y; j >= 0; j--)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if ((Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x))
                        && m_validCoords.Contains(coord) && !res.Contains(coord))
                    {
                        res.Add(coord);
                    }
                }
            }
            //Find <
            for (int i = input.Coord.x; i >= 0; i--)
            {
                for (int j = input.Coord.y; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if ((Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x))
                        && m_validCoords.Contains(coord) && !res.Contains(coord))
                    {
                        res.Add(coord);
                    }
                }
            }
            //Find >
            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = input.Coord.y; j >= 0; j--)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if ((Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x))
                        && m_validCoords.Contains(coord) && !res.Contains(coord))
                    {
                        res.Add(coord);
                    }
                }
            }
            //Find V
            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = input.Coord.y; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if ((Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x))
                        && m_validCoords.Contains(coord) && !res.Contains(coord))
                    {
                        res.Add(coord);
                    }
                }
            }
            return res;
        }
        private List<Coordinate> TriggerSquareSmall(TriggerInput input)
        {
            return TriggerSquareCommon(input, 1);
        }
        private List<Coordinate> TriggerSquareBig(TriggerInput input)
        {
            return TriggerSquareCommon(input, 2);
        }

        /// <summary>
        /// A default-size input gives a (2·count+1)-wide square around the block; with count 1 at
        /// corner (0,0), only the four cells from (0,0) to (1,1) remain. Larger sizes instead cover
        /// the footprint that starts at input.Coord and extends width cells in +x and height cells
        /// in +y.
        /// </summary>
        private List<Coordinate> TriggerSquareCommon(TriggerInput input, int count)
        {
            List<Coordinate> res = new List<Coordinate>();
            if (input.Size == BlockSize.Default)
            {
                for (int i = input.Block.Coord.x - count; i <= input.Block.Coord.x + count; i++)
                {
                    for (int j = input.Block.Coord.y - count; j <= input.Block.Coord.y + count; j++)
                    {
                        Coordinate coord = new Coordinate(i, j);
                        if (m_validCoords.Contains(coord) && !res.Contains(coord))
                        {
                            res.Add(coord);
                        }
                    }
                }
            }
            else
            {
                for (int i = input.Coord.x; i < input.Coord.x + input.Size.width; i++)
                {
                    for (int j = input.Coord.y; j < input.Coord.y + input.Size.height; j++)
                    {
                        Coordinate coord = new Coordinate(i, j);
                        if (m_validCoords.Contains(coord) && !res.Contains(coord))
                        {
                            res.Add(coord);
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// The full row and column through the input. Unlike the Cross rays in
        /// GetTriggerExplodeBlocksAndGroup, these lines do not stop at LineFive-forbidden blocks.
        /// </summary>
        private List<Coordinate> TriggerCross(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();

            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate coord = new Coordinate(i, input.Coord.y);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }

            for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate coord = new Coordinate(input.Coord.x, i);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }
            return res;
        }

        /// <summary>
        /// Cross plus both diagonals, with the shared cells listed once.
        /// </summary>
        private List<Coordinate> TriggerMi(TriggerInput input)
        {
            List<Coordinate> cross = TriggerCross(input);
            List<Coordinate> x = TriggerX(input);
            for (int i = 0; i < x.Count; i++)
            {
                Coordinate coord = x[i];
                if (!cross.Contains(coord))
                {
                    cross.Add(coord);
                }
            }
            return cross;
        }

        /// <summary>
        /// The column at the block's x, scanned from input.Coord.y up and then down, so the input
        /// row must match the block's row for the scan to start at the block.
        /// </summary>
        private List<Coordinate> TriggerV(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            for (int i = input.Coord.y; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate coord = new Coordinate(input.Block.Coord.x, i);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }
            for (int i = input.Coord.y; i >= 0; i--)
            {
                Coordinate coord = new Coordinate(input.Block.Coord.x, i);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }

            return res;
        }

        private List<Coordinate> TriggerH(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate coord = new Coordinate(i, input.Block.Coord.y);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }
            for (int i = input.Coord.x; i >= 0; i--)
            {
                Coordinate coord = new Coordinate(i, input.Block.Coord.y);
                if (m_validCoords.Contains(coord) && !res.Contains(coord))
                {
                    res.Add(coord);
                }
            }
            return res;
        }
        /// <summary>
        /// Cells holding a matchable block of the requested color. MatchID -1 picks a random battle
        /// color. Count 0, or a count at least as large as the matches, returns them all; otherwise
        /// Count of them are chosen at random after a shuffle.
        /// </summary>
        private List<Coordinate> TriggerFive(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>();
            int matchType = input.MatchID;
            if (matchType == -1)
            {
                BlockType[] all = m_spawner.OnBattleTypes;
                int index = Random.Range(0, all.Length);
                matchType = (int)BlockInstanceDataManager.Instance.GetData((int)all[index]).MatchData.MatchType;
            }
            List<Coordinate> fetchCoords = new List<Coordinate>();
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                if (block != null && CoreDefine.IsMatchable(block.MatchType) && (int)block.MatchType == matchType)
                {
                    fetchCoords.Add(coord);
                }
            }
            if (fetchCoords.Count != 0)
            {
                if (fetchCoords.Count <= input.Count || input.Count == 0)
                {
                    res = fetchCoords;
                }
                else
                {
                    CoreUtility.Shuffle<Coordinate>(fetchCoords);
                    for (int i = 0; i < input.Count; i++)
                    {
                        res.Add(fetchCoords[i]);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Can't find SameColor { " + input.MatchID + " }" + "With Count : " + input.Count);
            }

            return res;

        }

        private List<Coordinate> TriggerAllBlocks(TriggerInput input)
        {
            List<Coordinate> res = new List<Coordinate>(m_validCoords);
            return res;
        }


        /// <summary>
        /// Flattens the grouped result. Ray methods list their start cell in every ray, so it can
        /// appear more than once.
        /// </summary>
        public List<Coordinate> GetTriggerExplodeBlocks(TriggerInput input, FindBlockMethods method)
        {
            List<Coordinate> result = new List<Coordinate>();

            List<List<Coordinate>> blocks = GetTriggerExplodeBlocksAndGroup(input, method);
            for (int i = 0; i < blocks.Count; i++)
            {
                result.AddRange(blocks[i]);
            }


            return result;
        }

        /// <summary>
        /// Computes an explode area as separate rays or groups. Each ray starts at input.Coord and
        /// stops after the first block marked LineFive forbidden, which is itself included.
        /// Example: a Row at (3,2) with such a block at (5,2) gives the rays (3,2),(4,2),(5,2) and
        /// (3,2),(2,2),(1,2),(0,2).
        /// </summary>
        public List<List<Coordinate>> GetTriggerExplodeBlocksAndGroup(TriggerInput input, FindBlockMethods method)
        {
            List<List<Coordinate>> fetchedCoordsList = new List<List<Coordinate>>();

            // Non-playable cells are skipped without ending the ray. Empty playable cells are
            // listed too, so tiles under them can still be hit.
            ProcessDelegate processFunc = delegate (Coordinate c, List<Coordinate> singleList)
            {
                bool goon = true;
                if (m_validCoords.Contains(c))
                {
                    CoreBlock block = this[c];
                    if (block != null)
                    {
                        if (!singleList.Contains(c))
                            singleList.Add(c);
                        if (block.Data.BlockTriggerData.Forbidden == BlockTriggerType.LineFive)
                        {
                            goon = false;
                        }
                    }
                    else
                    {
                        singleList.Add(c);
                    }
                }

                return goon;
            };


            ProcessOneDirectionDelegate upRow = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int row = input.Coord.y; row >= 0; row--)
                {
                    Coordinate curCoord = new Coordinate(input.Coord.x, row);
                    bool goOn = processFunc.Invoke(curCoord, coords);
                    if (!goOn)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };

            ProcessOneDirectionDelegate downRow = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int row = input.Coord.y; row < CoreDefine.PANHEIGHT; row++)
                {
                    Coordinate curCoord = new Coordinate(input.Coord.x, row);
                    bool goOn = processFunc.Invoke(curCoord, coords);
                    if (!goOn)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };

            ProcessOneDirectionDelegate rightRow = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col < CoreDefine.PANWIDTH; col++)
                {
                    Coordinate curCoord = new Coordinate(col, input.Coord.y);
                    bool goOn = processFunc.Invoke(curCoord, coords);
                    if (!goOn)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };
            ProcessOneDirectionDelegate leftRow = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col >= 0; col--)
                {
                    Coordinate curCoord = new Coordinate(col, input.Coord.y);
                    bool goOn = processFunc.Invoke(curCoord, coords);
                    if (!goOn)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };

            ProcessOneDirectionDelegate leftUpLine = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col >= 0; col--)
                {
                    int row = input.Coord.y - (input.Coord.x - col);
                    Coordinate curCoord = new Coordinate(col, row);
                    // Diagonal cells outside the board's rows are skipped, and the walk along
                    // columns continues.
                    if (row < 0)
                        continue;
                    bool goOn = processFunc.Invoke(curCoord, coords);
                    if (!goOn)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };
            ProcessOneDirectionDelegate leftDownLine = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col >= 0; col--)
                {
                    int row = input.Coord.y + (input.Coord.x - col);
                    Coordinate curCoord = new Coordinate(col, row);
                    if (row >= CoreDefine.PANHEIGHT)
                        continue;
                    bool goon = processFunc.Invoke(curCoord, coords);
                    if (!goon)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };

            ProcessOneDirectionDelegate rightUpLine = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col < CoreDefine.PANWIDTH; col++)
                {
                    int row = input.Coord.y - (col - input.Coord.x);
                    Coordinate curCoord = new Coordinate(col, row);
                    if (row < 0)
                        continue;
                    bool goon = processFunc.Invoke(curCoord, coords);
                    if (!goon)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };

            ProcessOneDirectionDelegate rightDownLine = delegate ()
            {
                List<Coordinate> coords = new List<Coordinate>();
                for (int col = input.Coord.x; col < CoreDefine.PANWIDTH; col++)
                {
                    int row = input.Coord.y + (col - input.Coord.x);
                    Coordinate curCoord = new Coordinate(col, row);
                    if (row >= CoreDefine.PANHEIGHT)
                        continue;
                    bool goon = processFunc.Invoke(curCoord, coords);
                    if (!goon)
                    {
                        break;
                    }
                }
                if (coords.Count > 0)
                {
                    fetchedCoordsList.Add(coords);
                }
            };




            if (method == FindBlockMethods.SameColor)
            {
                List<Coordinate> fetchCoords = TriggerFive(input);
                fetchedCoordsList.Add(fetchCoords);
            }
            else if (method == FindBlockMethods.AllBlocks)
            {
                List<Coordinate> fetchCoords = TriggerAllBlocks(input);
                fetchedCoordsList.Add(fetchCoords);
            }
            else if (method == FindBlockMethods.Column)
            {
                downRow();
                upRow();
            }
            else if (method == FindBlockMethods.Row)
            {
                rightRow();
                leftRow();
            }
            else if (method == FindBlockMethods.Cross)
            {
                leftRow();
                rightRow();
                downRow();
                upRow();
            }
            else if (method == FindBlockMethods.X)
            {
                leftUpLine();
                leftDownLine();
                rightUpLine();
                rightDownLine();
            }
            else if (method == FindBlockMethods.LeftLean)
            {
                leftUpLine();
                leftDownLine();
            }
            else if (method == FindBlockMethods.RightLean)
            {
                rightUpLine();
                rightDownLine();
            }
            else if (method == FindBlockMethods.SquareSmall)
            {
                List<Coordinate> fetchCoords = TriggerSquareSmall(input);
                fetchedCoordsList.Add(fetchCoords);
            }
            else if (method == FindBlockMethods.SquareBig)
            {
                List<Coordinate> fetchCoords = TriggerSquareBig(input);
                fetchedCoordsList.Add(fetchCoords);
            }
            else
            {
                Debug.LogError("Not Special Trigger Explode !" + method);
            }

            return fetchedCoordsList;
        }

        /// <summary>
        /// Steps from center by step until off the board, and returns the first cell whose
        /// just-removed block, taken from the eliminated snapshot, passes func. Example: center
        /// (2,2) with step (1,0) checks (3,2), (4,2) and onward. Returns Coordinate.Default if none
        /// does.
        /// </summary>
        public Coordinate GetFirstBoneCoordinate(Coordinate center, Coordinate step, CheckBlockDelegate func)
        {
            Coordinate result = Coordinate.Default;

            for (Coordinate coord = center + step; CoreUtility.ValidCoordinate(coord); coord += step)
            {
                CoreBlock cachedBlock = m_eliminatedBlockArray[coord.x, coord.y];
                if (cachedBlock != null && func(cachedBlock.ID))
                {
                    result = coord;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Only jam tiles can hold special blocks, so they form the starting map of free cells.
        /// </summary>
        public bool TryLocateSpecialBlocks(List<CoreSpecialBlock> specialBlocks, int start, int end)
        {
            Dictionary<Coordinate, bool> coordAvailMap = new Dictionary<Coordinate, bool>();
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (CoreDefine.IsJam(panBlock.ID))
                {
                    coordAvailMap.Add(coord, true);
                }
            }
            List<CoreSpecialBlock> locateArray = new List<CoreSpecialBlock>();
            List<CoreSpecialBlock> disableArray = new List<CoreSpecialBlock>();

            return TryLocateSpecialBlocks(specialBlocks, coordAvailMap, locateArray, start, end, disableArray);
        }

        /// <summary>
        /// Backtracking placement of specialBlocks from start up to end. For the type at start,
        /// every anchor whose width×height footprint (growing +x and +y) lies fully on free jam
        /// cells is a candidate. Each one, in shuffled order, is tried on a copy of the map with
        /// its cells taken, and the search recurses on the next entry. Only when every entry is
        /// placed are the placements added to m_specialBlocks.
        /// </summary>
        public bool TryLocateSpecialBlocks(List<CoreSpecialBlock> specialBlocks, Dictionary<Coordinate, bool> coordStateMap, List<CoreSpecialBlock> locateArray, int start, int end, List<CoreSpecialBlock> disableArray)
        {
            bool result = false;
            if (start != end)
            {
                CoreSpecialBlock type = specialBlocks[start];
                BlockSpecialType id = type.Type;
                List<CoreSpecialBlock> avaiList = new List<CoreSpecialBlock>();
                foreach (KeyValuePair<Coordinate, bool> pair in coordStateMap)
                {
                    bool avali = pair.Value;
                    Coordinate coord = pair.Key;
                    if (avali)
                    {
                        bool isAssignable = true;
                        List<Coordinate> covered = new List<Coordinate>();
                        BlockSize size = CoreDefine.SpecialBlockSizes[id];
                        for (int col = 0; col < size.width; col++)
                        {
                            for (int row = 0; row < size.height; row++)
                            {
                                Coordinate assessCoord = new Coordinate(coord.x + col, coord.y + row);
                                if (CoreUtility.ValidCoordinate(assessCoord))
                                {
                                    covered.Add(assessCoord);
                                    if (!coordStateMap.ContainsKey(assessCoord) || coordStateMap[assessCoord] == false)
                                    {
                                        isAssignable = false;
                                    }
                                }
                                else
                                {
                                    isAssignable = false;
                                }
                            }
                        }

                        if (isAssignable)
                        {
                            bool jump = false;
                            for (int i = 0; i < disableArray.Count; i++)
                            {
                                if (id == disableArray[i].Type && coord == disableArray[i].Coord)
                                {
                                    jump = true;
                                    break;
                                }
                            }

                            if (!jump)
                            {
                                CoreSpecialBlock aBlock = new CoreSpecialBlock(this,id);
                                aBlock.Coord = coord;
                                aBlock.CoverCoords = covered;
                                avaiList.Add(aBlock);
                            }

                        }
                    }
                }


                // Counts the same-type entries in a row from start; if fewer candidates exist than
                // this count, the branch fails at once.
                int doNeed = 0;
                for (int i = start; i < end; i++)
                {
                    CoreSpecialBlock block = specialBlocks[i];
                    if (block.Type == id)
                    {
                        doNeed++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (avaiList.Count >= doNeed)
                {
                    CoreUtility.Shuffle<CoreSpecialBlock>(avaiList);
                    for (int i = 0; i < avaiList.Count; i++)
                    {
                        CoreSpecialBlock block = avaiList[i];
                        Dictionary<Coordinate, bool> musDic = new Dictionary<Coordinate, bool>(coordStateMap);
                        for (int j = 0; j < block.CoverCoords.Count; j++)
                        {
                            musDic[block.CoverCoords[j]] = false;
                        }

                        List<CoreSpecialBlock> musArray = new List<CoreSpecialBlock>(locateArray);
                        musArray.Add(block);

                        List<CoreSpecialBlock> musDisable = new List<CoreSpecialBlock>(disableArray);


                        if (TryLocateSpecialBlocks(specialBlocks, musDic, musArray, start + 1, end, musDisable))
                        {
                            result = true;
                            break;
                        }


                        musDisable.Add(block);
                    }
                }
            }
            else
            {
                m_specialBlocks.AddRange(locateArray);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Randomly searches for a width×height rectangle of playable cells that contains a random
        /// target cell and passes the layer's placement test. Every offset is tried so the target
        /// can sit anywhere in the rectangle; for 2x2 around (4,4), the anchors are (4,4), (4,3),
        /// (3,4) and (3,3). The rectangle found is left in placeCoords. When every target fails,
        /// the result is false.
        /// </summary>
        public bool TryLocateSize(BlockSize size, List<Coordinate> validCoords, PanLayer layer, List<Coordinate> placeCoords, bool shouldIgnorePanBlockPlace)
        {

            List<Coordinate> crowd = new List<Coordinate>(validCoords);
            bool needNext = false;
            while (needNext == false && crowd.Count > 0)
            {
                int index = Random.Range(0, crowd.Count);
                Coordinate target = crowd[index];
                List<Coordinate> towhere = new List<Coordinate>();
                for (int i = 0; i < size.width; i++)
                {
                    for (int j = 0; j < size.height; j++)
                    {
                        Coordinate key = new Coordinate(target.x - i, target.y - j);
                        towhere.Add(key);
                    }
                }

                foreach (Coordinate key in towhere)
                {
                    bool valid = true;
                    for (int i = key.x; i < key.x + size.width; i++)
                    {
                        for (int j = key.y; j < key.y + size.height; j++)
                        {
                            Coordinate judge = new Coordinate(i, j);
                            if (m_validCoords.Contains(judge))
                            {
                                placeCoords.Add(judge);
                                // The PanBlock test can be skipped by the caller. Buff and Block
                                // tests always apply.
                                if ((layer == PanLayer.PanBlock && !CanPlacePanBlock(judge) && !shouldIgnorePanBlockPlace)
                                 || (layer == PanLayer.Block && !CanPlaceBlock(judge))
                                       || (layer == PanLayer.Buff && !CanPlaceBuff(judge)))
                                {
                                    valid = false;
                                    break;
                                }
                            }
                            else
                            {
                                valid = false;
                                break;
                            }
                        }

                        if (!valid)
                        {
                            break;
                        }
                    }
                    if (valid)
                    {
                        needNext = true;
                        break;
                    }
                    else
                    {
                        placeCoords.Clear();
                    }
                }
                if (!needNext)
                {
                    crowd.Remove(target);
                    if (crowd.Count == 0)
                    {
                        break;
                    }
                }
            }

            return needNext;
        }

        /// <summary>
        /// Skill and Proper units are appended as they are. Other units need a match method. Each
        /// existing unit that shares a block with the new one is merged into it, the shared block
        /// becomes its trigger, and the old unit is dropped. A horizontal and a vertical line
        /// crossing at a corner therefore become one unit triggered at the corner.
        /// </summary>
        public void AddMatchedUnit(CoreMatchListUnit unit)
        {
            if (unit.TriggerType == TriggerType.Skill || unit.TriggerType == TriggerType.Proper)
            {
                m_matchedUnits.Add(unit);
                return;
            }

            if (unit.Method != MatchMethod.None)
            {
                List<CoreMatchListUnit> overLaped = new List<CoreMatchListUnit>();
                for (int i = 0; i < m_matchedUnits.Count; i++)
                {
                    CoreMatchListUnit cached = m_matchedUnits[i];
                    CoreBlock overLap = cached.GetOverlapedBlock(unit);
                    if (overLap != null)
                    {
                        unit.Append(cached);
                        unit.TriggerBlock[0] = overLap;
                        overLaped.Add(cached);

                    }
                }


                for (int i = 0; i < overLaped.Count; i++)
                {
                    m_matchedUnits.Remove(overLaped[i]);
                }
                m_matchedUnits.Add(unit);
            }
        }


        /// <summary>
        /// Scans the whole grid for line matches left after falls and turns, adding each as an
        /// AutoFall unit. Blocks already inside a found match are not checked again. Turned blocks
        /// are rechecked explicitly. Returns whether anything matched.
        /// </summary>
        public bool CheckMatched()
        {
            bool matched = false;
            List<CoreBlock> caculated = new List<CoreBlock>();
            CoreBlock current;
            CoreBlock[,] array = m_blockArray;
            int row = array.GetLength(0);
            int col = array.GetLength(1);
            for (int c = 0; c < row; c++)
            {
                for (int r = 0; r < col; r++)
                {
                    current = array[c, r];
                    if (current != null && !caculated.Contains(current))
                    {

                        CoreMatchListUnit unit = CheckMatchSingle(current.Coord);
                        unit.TriggerType = TriggerType.AutoFall;
                        if (unit.Method != MatchMethod.None)
                        {
                            caculated.AddRange(unit.MatchList);
                            AddMatchedUnit(unit);
                            if (!matched)
                            {
                                matched = true;
                            }
                        }
                    }
                }
            }



            foreach (KeyValuePair<CoreBlock, List<CoreBlock>> pair in m_turnBlockDic)
            {
                if (!caculated.Contains(pair.Key))
                {
                    CoreMatchListUnit unit = CheckMatchSingle(pair.Key.Coord);
                    if (unit.Method != MatchMethod.None)
                    {
                        caculated.AddRange(unit.MatchList);
                        unit.TriggerType = TriggerType.AutoFall;
                        AddMatchedUnit(unit);
                        if (!matched)
                        {
                            matched = true;
                        }
                    }

                }
            }

            //Clear the falledblocks cache , or will be reused in CheckBeltMove
            m_falledBlocks.Clear();

            //Clear Turned Blocks For Eliminate Using
            m_turnBlockDic.Clear();




            return matched;
        }

        /// <summary>
        /// Records every same-color partner of block up to two cells away in its row and its
        /// column, skipping blocks in buffer. Example: a block at (3,3) tests (1,3), (2,3), (4,3)
        /// and (5,3), then (3,1), (3,2), (3,4) and (3,5).
        /// </summary>
        public bool FetchMatchBlockPair(CoreBlock block, List<CoreBlock[]> matchPairList, List<CoreBlock> buffer)
        {
            bool found = false;
            if (block != null)
            {

                for (int c = block.Coord.x - 2; c <= block.Coord.x + 2; c++)
                {
                    Coordinate coord = new Coordinate(c, block.Coord.y);

                    if (coord != block.Coord && CoreUtility.ValidCoordinate(coord))
                    {
                        CoreBlock target = this[coord];
                        if (target != null && !buffer.Contains(target)
                            && CheckTwoBlockMatched(block, target))
                        {
                            CoreBlock[] pair = new CoreBlock[2];
                            pair[0] = block;
                            pair[1] = target;
                            matchPairList.Add(pair);
                            if (!found)
                            {
                                found = true;
                            }
                        }
                    }
                }
                for (int r = block.Coord.y - 2; r <= block.Coord.y + 2; r++)
                {
                    Coordinate coord = new Coordinate(block.Coord.x, r);
                    if (coord != block.Coord && CoreUtility.ValidCoordinate(coord))
                    {
                        CoreBlock target = this[coord];
                        if (target != null && !buffer.Contains(target) && CheckTwoBlockMatched(block, target))
                        {
                            CoreBlock[] pair = new CoreBlock[2];
                            pair[0] = block;
                            pair[1] = target;
                            matchPairList.Add(pair);
                            if (!found)
                            {
                                found = true;
                            }
                        }
                    }
                }
            }
            return found;
        }

        //只搜索不产生其余效果
        public bool CheckCanMatchSingle(Coordinate coord, MatchType matchType)
        {
            int startRow = coord.x;
            int endRow = coord.x;
            int startCol = coord.y;
            int endCol = coord.y;

            for (int i = coord.x - 1; i >= 0; i--)
            {
                CoreBlock cachedBlock = m_blockArray[i, coord.y];
                if (cachedBlock != null && cachedBlock.MatchType == matchType && cachedBlock.CanMatch)
                {
                    startRow = i;
                }
                else
                {
                    break;
                }

            }
            for (int i = coord.x + 1; i < CoreDefine.PANWIDTH; i++)
            {
                CoreBlock cachedBlock = m_blockArray[i, coord.y];
                if (cachedBlock != null && cachedBlock.MatchType == matchType && cachedBlock.CanMatch)
                {
                    endRow = i;
                }
                else
                {
                    break;
                }

            }
            for (int i = coord.y - 1; i >= 0; i--)
            {
                CoreBlock cachedBlock = m_blockArray[coord.x, i];
                if (cachedBlock != null && cachedBlock.MatchType == matchType && cachedBlock.CanMatch)
                {
                    startCol = i;
                }
                else
                {
                    break;
                }


            }
            for (int i = coord.y + 1; i < CoreDefine.PANHEIGHT; i++)
            {
                CoreBlock cachedBlock = m_blockArray[coord.x, i];
                if (cachedBlock != null && cachedBlock.MatchType == matchType && cachedBlock.CanMatch)
                {
                    endCol = i;
                }
                else
                {
                    break;
                }

            }

            if ((endRow - startRow) >= 2 || (endCol - startCol) >= 2)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Builds the match group at coord from the real block there. Runs extend while
        /// CheckTwoBlockMatched holds, and spans of three or more are kept for each axis. Other
        /// members are listed row first, then column, with the centre block last. The unit's
        /// constructor decides the match method, and None means no match.
        /// </summary>
        public CoreMatchListUnit CheckMatchSingle(Coordinate coord)
        {
            List<CoreBlock> matched = new List<CoreBlock>();
            CoreBlock coreBlock = m_blockArray[coord.x, coord.y];
            if(coreBlock == null)
            {
                GameDebug.LogError("There is no Block in this coord ,Please Check it " + coord.ToString());
            }
            int startRow = coord.x;
            int endRow = coord.x;
            int startCol = coord.y;
            int endCol = coord.y;

            for (int i = coord.x - 1; i >= 0; i--)
            {
                CoreBlock cachedBlock = m_blockArray[i, coord.y];
                if (cachedBlock != null && CheckTwoBlockMatched(coreBlock, cachedBlock))
                {
                    startRow = i;
                }
                else
                {
                    break;
                }

            }
            for (int row = coord.x + 1; row < CoreDefine.PANWIDTH; row++)
            {
                CoreBlock cachedBlock = m_blockArray[row, coord.y];
                if (cachedBlock != null && CheckTwoBlockMatched(coreBlock, cachedBlock))
                {
                    endRow = row;
                }
                else
                {
                    break;
                }

            }
            for (int col = coord.y - 1; col >= 0; col--)
            {
                CoreBlock cachedBlock = m_blockArray[coord.x, col];
                if (cachedBlock != null && CheckTwoBlockMatched(coreBlock, cachedBlock))
                {
                    startCol = col;
                }
                else
                {
                    break;
                }

            }
            for (int col = coord.y + 1; col < CoreDefine.PANHEIGHT; col++)
            {
                CoreBlock cachedBlock = m_blockArray[coord.x, col];
                if (cachedBlock != null && CheckTwoBlockMatched(coreBlock, cachedBlock))
                {
                    endCol = col;
                }
                else
                {
                    break;
                }

            }


            if ((endRow - startRow) >= 2)
            {
                for (int row = startRow; row <= endRow; row++)
                {
                    if(row != coord.x)
                    {
                        matched.Add(m_blockArray[row, coord.y]);
                    }
                }
            }

            if ((endCol - startCol) >= 2)
            {
                for (int col = startCol; col <= endCol; col++)
                {
                    if(col != coord.y)
                    {
                        matched.Add(m_blockArray[coord.x, col]);
                    }
                   
                }
            }

            matched.Add(coreBlock);

            CoreMatchListUnit newUnit = new CoreMatchListUnit(matched,coreBlock);
            return newUnit;
        }


        public bool CheckBeltMove()
        {
            return m_beltManager.CheckBeltMove();
        }

        /// <summary>
        /// Decrements every bomb's countdown once per call. Returns false only when there are no
        /// bombs.
        /// </summary>
        public bool CheckBomb()
        {
            if (m_bombBlocks.Count == 0)
            {
                return false;
            }


            for (int i = 0; i < m_bombBlocks.Count; i++)
            {
                m_bombBlocks[i].Data.TurnData.LifeCD--;
            }


            return true;
        }



        /// <summary>
        /// Queues every pre-turn skill to explode. The list itself is left intact.
        /// </summary>
        public void TurnPreturnBlockToPreExplode()
        {
            if (m_preTurnSkillList.Count == 0)
                return;

            for (int i = 0; i < m_preTurnSkillList.Count; i++)
            {
                CoreBlock block = m_preTurnSkillList[i];
                WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);
                m_preExpManager.AddWaitForExplodeBlock(waitBlock);

            }
        }

        /// <summary>
        /// Resets each skill block on the board to Normal and queues it to explode. Returns whether
        /// any was found.
        /// </summary>
        public bool TurnSkillBlockToPreExplode()
        {
            int doCount = 0;
            bool result = false;
            for(int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CoreBlock block = this[coord];
                if(block != null && CoreDefine.IsSkill(block.Type) && doCount < 3)
                {
                    block.EliminateState = EliminateState.Normal;
                    WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);
                    m_preExpManager.AddWaitForExplodeBlock(waitBlock);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Short-circuits in order, and every check after the first has side effects. CheckMatched
        /// adds new units and clears the fall and turn caches, and the next two explode their
        /// queued blocks. A false answer may therefore have started the next wave.
        /// </summary>
        public bool CheckEliminateEnd()
        {

            if (m_matchedUnits.Count != 0 || CheckMatched() || CheckPreExplodeBlock() || CheckComboBlock())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collect-type blocks resting on a collect spot become Collect units. Returns whether any
        /// did.
        /// </summary>
        private bool CheckCollectBlock()
        {
            bool collectBlockDrop = false;

            for (int i = 0; i < m_panConfig.CollectSpots.Count; i++)
            {
                CoreBlock block = this[m_panConfig.CollectSpots[i]];
                if (block != null && block.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                {
                    CoreMatchListUnit collectUnit = new CoreMatchListUnit(block, TriggerType.Collect);
                    AddMatchedUnit(collectUnit);
                    if (!collectBlockDrop)
                    {
                        collectBlockDrop = true;
                    }
                }
            }
            return collectBlockDrop;
        }
        //Check PreExplode
        public bool CheckPreExplodeBlock()
        {
            bool explode = m_preExpManager.CheckPreExplodeBlock();
            if (explode)
            {
                m_preExpManager.ExplodeAll();
            }

            return explode;
        }

        public bool CheckComboBlock()
        {
            bool explode = m_preExpManager.CheckComboBlocks();
            if (explode)
            {
                m_preExpManager.ExplodeCombo();
            }
            return explode;
        }

        /// <summary>
        /// After a floor tile changes, any special block that can now be collected is reported as
        /// destroyed and removed from the list.
        /// </summary>
        public void CheckAfterRemove(CorePanBlock panBlock, List<BlockStatePair> pairs)
        {

            List<CoreSpecialBlock> toRemoveList = new List<CoreSpecialBlock>();
            for (int i = 0; i < m_specialBlocks.Count; i++)
            {
                CoreSpecialBlock block = m_specialBlocks[i];
                if (block.CanCollect())
                {
                    BlockStatePair state = new BlockStatePair(block, true);
                    pairs.Add(state);
                    toRemoveList.Add(block);
                }
            }
            for (int i = 0; i < toRemoveList.Count; i++)
            {
                CoreSpecialBlock block = toRemoveList[i];
                if (m_specialBlocks.Contains(block))
                    m_specialBlocks.Remove(block);
            }
        }

        /// <summary>
        /// Undoes OnBlockGenerated, removing the block from its family's manager or list. Families
        /// are tested in order and only the first applies.
        /// </summary>
        public void CheckBeforeRemove(CoreBlock block)
        {
            CoreAutoMoveData data = block.Data.AutoMoveData;

            if (CoreDefine.IsMole(block.ID))
            {
                m_moleManager.RemoveMole(block);
            }
            else if (CoreDefine.IsBat(block.ID))
            {
                m_batManager.RemoveBat(block);
            }
            else if (CoreDefine.IsCrystal(block.ID))
            {
                m_crystalManager.RemoveCrystal(block);
            }
            else if (CoreDefine.IsCollectBlock(block.ID))
            {
                m_spawner.RemoveCollectBlock(block);
            }
            else if (CoreDefine.IsInjection(block.ID))
            {
                m_injectionManager.RemoveInjection(block);

            }
            else if(CoreDefine.IsShield(block.ID))
            {
                m_shieldManager.RemoveShield(block);
            }
            else if (CoreDefine.IsBomb(block.ID))
            {
                m_bombBlocks.Remove(block);
            }
        }


        /// <summary>
        /// Forwards the end of a round to the managers that keep per-round timers.
        /// </summary>
        public void RoundEnd()
        {
            m_injectionManager.RoundEnd();
            m_moleManager.RoundEnd();
            m_batManager.RoundEnd();
            m_skillSpawn.RoundEnd();
            m_panRollManager.RoundEnd();
        }


        #region Envelop
        public bool InEnvelop(Coordinate coord)
        {
            return m_envelop.InEnvelop(coord);
        }

        public bool UponEnvelop(Coordinate coord)
        {
            return m_envelop.UponEnvelop(coord);
        }

        public bool XCrossEnvelop(Coordinate coord)
        {
            return m_envelop.XCrossEnvelop(coord);
        }



        public bool YCrossEnvelop(Coordinate coord)
        {
            return m_envelop.YCrossEnvelop(coord);
        }

        /// <summary>
        /// Decides whether a fall search may pass through a cell. For cells UnderEnvelop reports,
        /// the tile must accept blocks and any block there must be able to fall. Above the
        /// envelope, passing is allowed unless an in-bounds tile refuses blocks. Anywhere else is
        /// closed.
        /// </summary>
        public bool CanFallCross(Coordinate coord)
        {
            if (m_envelop.UnderEnvelop(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (panBlock.PanData.CanPlaceBlock == false)
                {
                    return false;
                }
                CoreBlock block = this[coord];
                if (block != null)
                {
                    return block.CanFall;
                }
                return true;
            }
            else if (m_envelop.UponEnvelop(coord))
            {
                if (CoreUtility.ValidCoordinate(coord) && !m_panBlockArray[coord.x, coord.y].PanData.CanPlaceBlock)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides whether a cell can supply the falling block. Inside the envelope it needs a
        /// block that can fall and is not already assigned a path, or a block already found for it
        /// in this pass. Above the envelope a spawn is allowed unless one was already spawned there
        /// this pass or the cell is a Wall.
        /// </summary>
        private bool CanFallFrom(Coordinate coord, Dictionary<Coordinate, CoreBlock> caculatedCoords)
        {
            if (InEnvelop(coord))
            {
                if (caculatedCoords.ContainsKey(coord))
                {
                    if ((caculatedCoords[coord] == null && this[coord] != null && this[coord].CanFall)
                        || (caculatedCoords[coord] != null))
                    {
                        return true;
                    }
                }
                else
                {
                    if ((this[coord] != null && this[coord].CanFall && !m_falledBlocks.ContainsKey(this[coord])))
                    {
                        return true;
                    }
                }


            }
            else if (UponEnvelop(coord))
            {
                if (m_generatedBlocks.ContainsKey(coord))
                {
                    return false;
                }
                else if (CoreUtility.ValidCoordinate(coord) && m_panBlockArray[coord.x,coord.y].Type == PanBlockType.Wall)
                {
                    return false;
                }
                return true;
            }

            return false;
        }
        #endregion

        #region CanMatch

        /// <summary>
        /// A swap counts as special when one block explodes by color and the other is matchable,
        /// when both explode by color, or when both have a real explode method (not None or
        /// SelfNoArg).
        /// </summary>
        private bool CanSpecialSwitch(CoreBlock from, CoreBlock to)
        {
            CoreExplodeData fExplode = from.Data.ExplodeData;
            CoreExplodeData tExplode = to.Data.ExplodeData;

            MatchType fmType = from.Data.MatchData.MatchType;
            MatchType tmType = to.Data.MatchData.MatchType;
            bool fromMatch = from.Data.MatchData.Match;
            bool toMatch = to.Data.MatchData.Match;

            if ((fExplode.ExplodeType == FindBlockMethods.SameColor) && CoreDefine.IsMatchable(tmType) && toMatch)
            {
                return true;
            }
            else if ((tExplode.ExplodeType == FindBlockMethods.SameColor) && CoreDefine.IsMatchable(fmType) && fromMatch)
            {
                return true;
            }
            else if (fExplode.ExplodeType == FindBlockMethods.SameColor && tExplode.ExplodeType == FindBlockMethods.SameColor)
            {
                return true;
            }
            else if (fExplode.ExplodeType != FindBlockMethods.None && fExplode.ExplodeType != FindBlockMethods.SelfNoArg &&
               tExplode.ExplodeType != FindBlockMethods.None && tExplode.ExplodeType != FindBlockMethods.SelfNoArg)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether either coordinate completes a line in the grid as it stands at the time
        /// of the call.
        /// </summary>
        private bool CanNormalSwitch(CoreBlock from, CoreBlock to)
        {
            CoreMatchListUnit fUnit = CheckMatchSingle(from.Coord);
            CoreMatchListUnit tUnit = CheckMatchSingle(to.Coord);

            if (fUnit.Method != MatchMethod.None || tUnit.Method != MatchMethod.None)
            {
                return true;
            }

            return false;
        }

        public bool CanSwitchThenMatch(CoreBlock from, CoreBlock to)
        {
            return CanSpecialSwitch(from, to) || CanNormalSwitch(from, to);
        }

        /// <summary>
        /// Off-board and empty cells never match; otherwise the block decides.
        /// </summary>
        public bool CanMatch(Coordinate coord)
        {
            bool result = true;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];
                if (block == null)
                {
                    result = false;
                }
                else
                {
                    result = block.CanMatch;
                }

            }
            else
            {
                result = false;
            }
            return result;
        }



        public bool CanPick(Coordinate coord)
        {

            bool result = true;

            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];
                if (block == null)
                {
                    result = false;
                }
                else
                {
                    result = block.CanPick;
                }
            }
            else
            {
                result = false;
                GameDebug.Log("Coord is invalid");
            }
            return result;
        }

        /// <summary>
        /// Off-board and empty cells can never be switched; otherwise the block's own flag decides.
        /// </summary>
        public bool CanSwitch(Coordinate coord)
        {
            bool result = true;

            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];
                if (block == null)
                {

                    result = false;
                }
                else
                {
                    result = block.CanSwitch;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// A cell can be shuffled only if it is on the board, its tile is neither Empty nor Wall,
        /// and its block allows relocation.
        /// </summary>
        public bool CanRelocate(Coordinate coord)
        {
            bool result = false;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                {
                    CoreBlock block = this[coord];
                    if (block != null && block.CanRelocate)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
        #endregion
        public List<Coordinate> GetTopRowCoords()
        {
            return m_envelop.GetTopCoords();
        }

        /// <summary>
        /// Builds an edge code for a non-playable cell. L, R, D and U are added, in that order, for
        /// each playable orthogonal neighbor, and a Corner tag is added for each playable diagonal
        /// whose two orthogonal neighbors toward it are both unplayable. Example: playable left and
        /// down neighbors give "LD". A playable cell returns an empty string.
        /// </summary>
        public string FetchEnvelopName(int x, int y)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            Coordinate currPos = new Coordinate(x, y);
            if (!IsValidCoord(currPos))
            {
                Coordinate temp = CoreUtility.GetCoordBaseDirection(currPos, Direction.Left, 1);
                if (IsValidCoord(temp))
                {
                    result.Append("L");
                }
                temp = CoreUtility.GetCoordBaseDirection(currPos, Direction.Right, 1);
                if (IsValidCoord(temp))
                {
                    result.Append("R");
                }
                temp = CoreUtility.GetCoordBaseDirection(currPos, Direction.Down, 1);
                if (IsValidCoord(temp))
                {
                    result.Append("D");
                }
                temp = CoreUtility.GetCoordBaseDirection(currPos, Direction.Up, 1);
                if (IsValidCoord(temp))
                {
                    result.Append("U");
                }

                Coordinate l = CoreUtility.GetCoordBaseDirection(currPos, Direction.Left, 1);
                Coordinate lu = CoreUtility.GetCoordBaseDirection(l, Direction.Up, 1);
                Coordinate ld = CoreUtility.GetCoordBaseDirection(l, Direction.Down, 1);

                Coordinate r = CoreUtility.GetCoordBaseDirection(currPos, Direction.Right, 1);
                Coordinate ru = CoreUtility.GetCoordBaseDirection(r, Direction.Up, 1);
                Coordinate rd = CoreUtility.GetCoordBaseDirection(r, Direction.Down, 1);
                if (IsValidCoord(ld) && (!IsValidCoord(l) && !IsValidCoord(CoreUtility.GetCoordBaseDirection(currPos, Direction.Down, 1))))
                {
                    result.Append(",CornerLD");
                }
                if (IsValidCoord(lu) && (!IsValidCoord(l) && !IsValidCoord(CoreUtility.GetCoordBaseDirection(currPos, Direction.Up, 1))))
                {
                    result.Append(",CornerLU");
                }
                if (IsValidCoord(rd) && (!IsValidCoord(r) && !IsValidCoord(CoreUtility.GetCoordBaseDirection(currPos, Direction.Down, 1))))
                {
                    result.Append(",CornerRD");
                }
                if (IsValidCoord(ru) && (!IsValidCoord(r) && !IsValidCoord(CoreUtility.GetCoordBaseDirection(currPos, Direction.Up, 1))))
                {
                    result.Append(",CornerRU");
                }

            }
            return result.ToString();
        }

        /// <summary>
        /// Orthogonal neighbors that are on the board and on a tile that is neither Empty nor Wall.
        /// </summary>
        public List<Coordinate> GetValidNearCoords(Coordinate coord)
        {
            List<Coordinate> result = new List<Coordinate>(4);
            for (int i = 0; i < 4; i++)
            {
                Coordinate next = CoreUtility.GetCoordBaseDirection(coord, (Direction)i, 1);
                if (IsValidCoord(next))
                {
                    result.Add(next);
                }
            }
            return result;
        }


        /// <summary>
        /// Handles one cell of an explode ray, adding it to the ray's list. Returns false when the
        /// ray must stop there.
        /// </summary>
        private delegate bool ProcessDelegate(Coordinate c,List<Coordinate> singleList);
        private delegate void ProcessOneDirectionDelegate();
        public delegate bool CheckBlockDelegate(int id);

        /// <summary>
        /// Tracks one open fall path during refill. It names the path node to visit next (current)
        /// and the board row (row) that node belongs to.
        /// </summary>
        public class PathCheckNode
        {
            public FallPath path;
            /// <summary>
            /// Index into the path's nodes. It starts at 1 because node 0 is the destination cell.
            /// </summary>
            public int current;
            public int row;
        }

        public class PathFindNode : System.IComparable
        {
            public Coordinate coord;
            public Coordinate root;
            /// <summary>
            /// Sorts by y * 1000 - x, largest first, so higher rows come first and each row goes
            /// left to right. Example: (2,5) has key 4998, (3,5) has 4997 and (0,4) has 4000,
            /// giving that order.
            /// </summary>
            public int CompareTo(object obj)
            {
                PathFindNode pObj = obj as PathFindNode;

                return (pObj.coord.y * 1000 - pObj.coord.x) - (coord.y * 1000 - coord.x);
            }


        }
    }
}
