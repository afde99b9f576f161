/*
 * Runs the on-screen board of a match-three battle. It mirrors the core board model (m_pan) with a
 * grid of block wrappers, pan-block images and effect objects, and turns each change in that model
 * into DOTween animations, timed events on a local Timer, scores and EventSystem messages.
 * InitPanScene must run first: it registers the event handlers, builds the board, the managers,
 * the table of tagged check/perform pairs and the state machine, and AtStart then begins play.
 * Each frame Update ticks the Timer and lets the PSFSMSystem's current state reason and act.
 * CheckTagPerform runs one tagged pair at a time, and each perform step ends its CheckNode from a
 * tween or timer callback. A player swap flows Pick → TrySwitch → TrySwitchTwoWrapper →
 * CheckAfterSwitch.
 */
using PelviRio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Battle;
using Garvibex.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// A MonoBehaviour that is also the IFSMHost. It passes itself as the host argument to every
    /// PerformTransition call it makes, and the check/perform methods below are bound into the
    /// check table that drives each turn.
    /// </summary>
    public class PuzzlePanScene : MonoBehaviour, IFSMHost
    {
        /// <summary>
        /// Score waiting to be shown at one cell. Delay is how long after the elimination pass
        /// PerformEliminate's timer adds Score to the PuzzleCounter.
        /// </summary>
        public class ScoreInCoord{
            public Coordinate Coord;
            public float Delay;
            public int Score;

            public ScoreInCoord(Coordinate coord,float delay,int score){
                Coord = coord;
                Delay = delay;
                Score = score;
            }
        }

        /// <summary>
        /// Gathers scores by cell during one elimination pass, so each cell gets one summed score
        /// event instead of one event per block or pattern that touched it.
        /// </summary>
        public class ScoreMap{
            public Dictionary<Coordinate,ScoreInCoord> map = new Dictionary<Coordinate, ScoreInCoord> ();

            public ScoreMap(){
            }
            /// <summary>
            /// Zero scores are dropped, so a cell that only ever receives zero gets no entry. The
            /// first nonzero score for a cell fixes its delay and later ones only add to the total.
            /// Example: AddScore(c, 50, 0.1f) followed by AddScore(c, 30, 0.3f) leaves Score 80
            /// with Delay 0.1.
            /// </summary>
            public void AddScore(Coordinate coord,int score,float delay){
                if (score == 0) {
                    return;
                }
                if (map.ContainsKey (coord)) {
                    map[coord].Score += score;
                }
                else{
                    ScoreInCoord info = new ScoreInCoord(coord,delay,score);
                    map.Add(info.Coord,info);
                }
            }
        }

        /// <summary>
        /// Scoring options for one EliminateCoordInfo call. Delay is when that call's scores are
        /// shown, separate from when the blocks animate. Ignore true scores matchable blocks with
        /// GetBlockTargetScore, false with GetBlockScore.
        /// </summary>
        public class ScoreArg{
            public Coordinate Coord;
            public float Delay;
            public bool Ignore;

            public ScoreArg(Coordinate coord,float delay,bool ignore){
                Coord = coord;
                Delay = delay;
                Ignore = ignore;
            }
        }

        #region Public
        /// <summary>
        /// Asset names passed to AssetManager.LoadInstance: the background of special pan blocks,
        /// the special-block wrapper, the relocation and last-bonus prefabs, and the marks drawn on
        /// transporter entry and exit cells.
        /// </summary>
        public const string 		BlockBGName   					   = "BlockBG";


        public const string			SpecialWrapperName				   = "SpecialBlockWrapper";
        
        public const string 		RELOCATESTOVE   				   = "Pre_Relocate";
        private const string      LASTBONUS                                  = "Pre_LastBonus";

        public const string        TRANSIN                                 = "Pre_TransIn";
        public const string        TRANSOUT                                 = "Pre_TransOut";

        public float                BlockWrapperRefreshTime;
        public bool                 SHAKESNAP;
        [HideInInspector]
        public bool                 isMoving;



        /// <summary>
        /// Set by AtStart from the battle's level data and again by RefreshPan; TrySwitchTwoWrapper
        /// and PerformLastBonus1 read its LimitType, and PerformEnergy its EnergyDamage.
        /// </summary>
        public LevelData		    CurrentLevelData{ 
            get{ 
                return m_currentLevelData; 
            } 
        }
        
        /// <summary>
        /// Game phase that gates much of the board. Eliminations add rage, EndFalling fires and
        /// add-move/time blocks pay out only while Running; fall callbacks skip their reparenting
        /// while Pending; TrySwitch refuses swaps outside Running.
        /// </summary>
        public PanStage		    CurrentStage
        {
            get
            {
                return m_currentStage;
            }
            set
            {
                m_currentStage = value;
            }
        }


        /// <summary>
        /// Raised by TrySwitchTwoWrapper only for a natural swap that makes a match; EndFalling
        /// copies it into EliminateEndArg and then clears it, and Reset clears it too.
        /// </summary>
        public bool				IsSwitch
        {
            get
            {
                return m_isSwitch;

            }
            set
            {
                m_isSwitch = value;
            }
        }

        /// <summary>
        /// Raised together with IsSwitch on a natural matching swap; EndFalling passes it on as
        /// IsMoLiCanUseSkill before clearing it.
        /// </summary>
        public bool             CanMoLiUseSkill{
            get{
                return m_canMoLiUseSkill;
            }

            set{
                m_canMoLiUseSkill = value;
            }

        }

        /// <summary>
        /// Raised by HandleBattleTurnEnd so one turn end is handled once; HandleRoundEnd,
        /// EndFalling and Reset lower it again.
        /// </summary>
        public bool                RoundEnd
        {
            get
            {
                return m_roundEnd;
            }
            set
            {
                m_roundEnd = value;
            }
        }

		public bool			    IsTutorial
		{
			get
			{
				return m_isTutorial;
			}
		}

        public PuzzleCounter    PuzzleCounter
        {
            get
            {
                return m_puzzleCounter;
            }
        }
            
        /// <summary>
        /// Whether the battle reported a swap this turn. It is passed to every CheckNode that is
        /// set Ready, and a check marked shouldCheckAfterSwitch only runs when its node was readied
        /// with true.
        /// </summary>
        public bool             BlockSwitched
        {
            get
            {
                return m_blockSwitched;
            }
        }

        /// <summary>
        /// Keyed by the same tags as CheckNodes; AddCheckFuncAndNode fills both at once, so every
        /// tag has one function pair and one node.
        /// </summary>
        public Dictionary<CheckTag,CheckFunc> CheckFuncs
        {
            get{

                return m_checkFuncs;

            }
        }

        public Dictionary<CheckTag,CheckNode> CheckNodes
        {
            get{
                return m_checkNodes;
            }
        }



        #endregion


        #region Unity_Property
        public Camera 				PanCamera;
        /// <summary>
        /// PanMaskRoot is the space in which CoreUtility.CoordinateToPosition results are placed:
        /// the world conversions go through it, and InitPanScene sizes and centres it before
        /// copying its position and scale to the envelope and FX layers.
        /// </summary>
        public GameObject			PanMaskRoot;
        public GameObject			PanRoot;
        public GameObject			EnvelopRoot;
        public GameObject 			PanBlockRoot;
        public GameObject			BlockRoot;
        public GameObject           SpecialRoot;
        public GameObject           ExtraRoot;
        public GameObject 			HUDRoot;
        public GameObject			BGRoot;
        public GameObject			Scaler;
        public GameObject           LastBonusRoot;
        public GameObject           ScoreRoot;

        public BattleTargetPanel TargetPanel;

        public Canvas				PanCanvas;
        public Canvas               PanRootCanvas;
        public Canvas               FXFrontCanvas;
        public Canvas               BlockCanvas;
        public Image				PanMask;
        public Image                PanRootMask;
        public Image                PanBGMask;
        public Image                ProperPanMask;
        public GameObject 	        BatFenceRoot;
        public GameObject	        BatFenceNormal;
        public GameObject 	        BatFenceBreak;
        public GameObject          BatFenceForm;
        public GameObject          NoPossibleMove;
        public GameObject          BlackHole;
        public GameObject          AOYI;
        public GameObject          AOYI_EN;
        public GameObject          LastBonusFX;
        #endregion

        #region Managers
        /// <summary>
        /// FX, skill, rage and proper managers are assigned in the inspector and started by Init;
        /// the other managers in this group are created fresh by Init and InitSpecialManagers, so
        /// inspector values in those fields are replaced.
        /// </summary>
        public PuzzleProperManager      ProperManager;
        public PuzzleSkillManager       SkillManager;
        public PuzzleFXManager          FXManager;
        public PuzzleRageManger         RageManager;
        public PuzzleMoleManager        MoleManager;
        public PuzzleInjectManager      InjectManager;
        public PuzzleEnergyManager      EnergyManager;
        public PuzzleShieldManager      ShieldManager;
        public PuzzlePanRollManager     PanRollManager;
        public PuzzleBatManager         BatManager;
        public PuzzleJuiceManager       JuiceManager;
        public PuzzleBigBlockManager    BigBlockManager;
        public PuzzleBlocksManager      BlocksManager;
        #endregion

        /// <summary>
        /// Core board model. The wrappers here only display it, and most methods read it first and
        /// then bring the wrappers in line.
        /// </summary>
        private CoreBlockPan		m_pan;
        private Timer               m_timer;
        private PanStage            m_currentStage;
        /// <summary>
        /// Wrapper seated at each cell, indexed [x, y]. PlaceWrapper keeps this grid and each
        /// wrapper's own Coord in step, and the indexer this[Coordinate] reads it.
        /// </summary>
        private PuzzleBlockWrapper[,]      m_blockWrapperArray;
        private UnityEngine.UI.Image[,]		m_blockBGArray;
        /// <summary>
        /// Background image per cell, kept only for special pan-block types; it stays null for
        /// Empty, Normal and Wall cells, as InitPanBlock and RefreshPanBlock enforce.
        /// </summary>
        private UnityEngine.UI.Image[,]		m_panBlockArray;
        private LevelData			m_currentLevelData;
        /// <summary>
        /// The two wrappers of the swap in progress, written by TrySwitchTwoWrapper and read back
        /// by CheckAfterSwitch when the swap tween completes.
        /// </summary>
        private PuzzleBlockWrapper[] 		m_switchingPair;
        private PuzzleBlockWrapper			m_pickedWrapper;
		private BattleMain			m_battleMain;
		private bool				m_isHint;
        private bool				m_isSwitch;
        private bool                m_roundEnd;
        private bool                m_canMoLiUseSkill;
        private bool                m_blockSwitched;

	    /// <summary>
	    /// Scrolling child of every belt piece that is rotated by its Direction, filled by InitBelt
	    /// and slid by PerformBeltMove.
	    /// </summary>
	    private List<RectTransform>               m_blockExtraList = new List<RectTransform>();
		private bool				m_isTutorial;
        private bool                m_isAutoRelocate;

	    private Dictionary<int,Vector3>				m_objectiveTarget = new Dictionary<int, Vector3>();
        
        private int                 m_currentCombo;
        private float               m_rootScale;

        private PuzzleCounter       m_puzzleCounter;

        /// <summary>
        /// Cell of the chosen block, with Coordinate.Default meaning none. UnPick does not clear
        /// it, so after a pick is released a later Pick on a neighbouring cell can still complete a
        /// swap through TrySwitch.
        /// </summary>
        private Coordinate			m_chooseCoord = Coordinate.Default;

        private PSFSMSystem         m_fsm;

        /// <summary>
        /// While m_isTutorial is set, Click, Pick and TrySwitch only act on these cells.
        /// </summary>
        private List<Coordinate>     m_tutorialValidCoords                 = new List<Coordinate>();
        /// <summary>
        /// Overlay children of every envelope image, collected by InitEnvelops(Coordinate) and
        /// switched on and off together by the flash methods.
        /// </summary>
        private List<GameObject>     m_flashObjs                               = new List<GameObject>();
        private List<GameObject>      m_shieldObjs                            = new List<GameObject>();

        private List<GameObject> m_bossFlashObjs = new List<GameObject>();
        private List<GameObject> m_PropersFlashObjs = new List<GameObject>();

        private bool      m_isClickDisabled;
        /// <summary>
        /// Belt hint sequences still playing. Each removes itself in its OnComplete, which
        /// UnHintBelt relies on to empty the list.
        /// </summary>
        private List<Sequence>      m_beltHintSeq            =   new List<Sequence>();

        private Dictionary<CheckTag,CheckNode>      m_checkNodes    = new Dictionary<CheckTag, CheckNode>();
        private Dictionary<CheckTag,CheckFunc>      m_checkFuncs    = new Dictionary<CheckTag, CheckFunc>();
        private List<PuzzleSpecialBlock>            m_specialWrappers = new List<PuzzleSpecialBlock>();
        #region FX_Speed


        /// <summary>
        /// Seconds for one leg of the swap tween; a refused swap plays it twice, out and back, and
        /// TrySwitchFirst waits SwitchTime + 1 seconds.
        /// </summary>
        public float SwitchTime = 0.2f;


        /// <summary>
        /// Idle seconds before StartCheckHint shows the move hint (6) and the belt hint (5).
        /// </summary>
        private float HintTime = 6.0f;
        private float BeltHintTime = 5.0f;
        /// <summary>
        /// Tuning for PerformFall: the start delay per unit of depth and its cap, the two terms of
        /// GetDuration's curve, and the squash, stretch and small vertical bounce of a landing.
        /// </summary>
        public float				FallDelayDump					    = 0.04f;
        public float				FallMaxDelay					    = 0.25f;
        public float				FallDump					        = 0.2f;
        public float				FallMaxSpeed						= 0.13f;
        public Vector3				FallStartScale					    = new Vector3(0.9f,1.1f,1);
        public float				FallstartScaleDuration			    = 0.1f;
        /// <summary>
        /// A block landing in a column that had a square explosion first hops up by at most
        /// ExplodeMaxOffsetY, with ExplodePerBlockOffsetY setting how many rows above the explosion
        /// the hop reaches.
        /// </summary>
        public float				ExplodeMaxOffsetY 				    = 35;
        public float 				ExplodePerBlockOffsetY				= 8;
        public Vector3				ExplodeScale						= new Vector3(1.03f,0.9f,1);
        public float				ExplodeOffsetYDuration			    = 0.1f;
        public Vector3				FallEndScale 						= new Vector3(1.07f,0.9f,1);
        public float				FallEndScaleDuration				= 0.02f;
        public Vector3				FallEndScale1						= new Vector3(0.86f,1.086f,1);
        public float				FallEndScale1Duration				= 0.14f;
        public Vector3				FallEndScale2						= new Vector3(1.05f,0.91f,1);
        public float				FallEndScale2Duration 				= 0.1f;
        public float				FallEndPosY						    = -3.55f;
        public float				FallEndPosY1						= 3.05f;
        public float				FallEndPosY2						= -3.2f;
        /// <summary>
        /// Wait after the last-bonus conversions before the spawner is switched to LastBonus mode.
        /// </summary>
        public float                TimeBeforeFallingAllBlocks          = 5f;

        #endregion

        #region Cross_Blocks_Explode_Speed
        /// <summary>
        /// FOURLDELAY staggers FourL triggers in CaculateBaseDelay, ExplodeWaitTime delays a
        /// matchable block's removal or refresh after its explosion, and CollectProperTime and
        /// BeltMoveTime are tween durations.
        /// </summary>
        public float				FLDELAY     						= 0.05f;
        public float				ExplodeWaitTime   				    = 0.05f;
        public float        		FOURLDELAY        					= 0.05f;
        public float				SHAKETIME 						    = 0.5f;
        public float				SHAKESTRENGTH 					    = 50f;
        public float				SHAKEVERBE 						    = 1000f;
        public float				SHAKERANDOM 						= 90f;
        public float				CollectProperTime					= 0.5f;
        public float                EliminateLineTime                   =0.5f;
        public float                BeltMoveTime                        = 0.5f;
        public float                AutoMoveTime                        = 0.5f;
        #endregion

        #region Check

        /// <summary>
        /// Sums one term per step from n down to 0, each -FallDump × i² + FallMaxSpeed clamped to
        /// [0.2 × FallMaxSpeed, FallMaxSpeed]. With the defaults the i = 0 term is 0.13 and every
        /// term from i = 1 on clamps to 0.026, so GetDuration(3) = 0.13 + 3 × 0.026 = 0.208. A
        /// negative n skips the loop and returns 0.
        /// </summary>
        public float GetDuration(int n){
            float result = 0;
            for (int i = n; i >= 0; i--) {
                result += Mathf.Clamp (-FallDump * i * i + FallMaxSpeed, FallMaxSpeed * 0.2f, FallMaxSpeed);
            }
            return result;
        }
        #endregion

        #region Move

        /// <summary>
        /// Moving-pan state, initialised only for week battles; its MovePan holds the cell
        /// background prefabs, and its MoveBlock transform is the space BlockPosToFXPos converts
        /// from.
        /// </summary>
        public MoveVariables			moveVars                                 = new MoveVariables();


		#endregion
        

        #region Property



       /// <summary>
       /// An off-board coordinate logs an error and returns null instead of throwing, so every
       /// caller that may pass such a cell has to check for null.
       /// </summary>
       public PuzzleBlockWrapper this[Coordinate c]{
            get{
                if (CoreUtility.ValidCoordinate(c)) {
                    return m_blockWrapperArray [c.x, c.y];
                }
                GameDebug.LogError ("Error Coordinate , Please Check");
                return null;
            }
        }

		public CoreBlockPan Pan
        {
			get { return m_pan; }
        }

		public PuzzleBlockWrapper PickedBlock
        {
            get { return m_pickedWrapper; }
        }

		public BattleMain BattleMain
        {
			get { return m_battleMain;}
		}

        /// <summary>
        /// Set by PerformBeforeIdle when the board is reshuffled because no move is left;
        /// PerformRelocate then shows the no-move banner for a second and clears the flag.
        /// </summary>
        public bool ISAutoRelocate
        {
            get
            {
                return m_isAutoRelocate;
            }

            set
            {
                m_isAutoRelocate = value;
            }
        }

        public bool IsClickDisabled
        {
            get
            {
                return m_isClickDisabled;
            }

            set
            {
                m_isClickDisabled = value;
            }
        }

        /// <summary>
        /// Scale given to PanMaskRoot in InitPanScene, the Scaler's height relative to 639 units.
        /// </summary>
        public float RootScale
        {
            get{
                return m_rootScale;
            }
        }

        #region T

        /// <summary>
        /// Stored clamped to 0..7, so PlayEliminateSound picks one of eight clips: a combo of 2
        /// plays "Audio_Eliminate3". Reset and HandleRoundEnd write the field directly to 0.
        /// </summary>
        public int CurrentCombo
        {
            get
            {
                return m_currentCombo;
            }

            set
            {
                m_currentCombo = Mathf.Clamp(value,0,7);
            }
        }

        /// <summary>
        /// Cleared by InitObjectiveTarget; handed out by reference, so callers share and edit this
        /// one dictionary.
        /// </summary>
        public Dictionary<int,Vector3> ObjectiveTarget
        {
            get
            {
                return m_objectiveTarget;
            }

		}
        public Image[,] PanBlockArray
        {
            get
            {
                return m_panBlockArray;
            }
        }

        public PSFSMSystem Fsm
        {
            get
            {
                return m_fsm;
            }
        }
        #endregion
        #endregion


        #region UnityFunction




        #endregion

        #region Init


        
        /// <summary>
        /// Must run before AtStart: it registers events, builds everything through Init, then lays
        /// out the board. The pan is shifted so the envelope's centre lands on the board's centre:
        /// offsetA and offsetB are the gaps between the board's middle cell and the envelope's
        /// middle, turned into pixels by scale. Example: if the middle column were 4 and the
        /// envelope spanned Left 1 to Right 5, offsetx would be 3 and offsetA +1 cell, that is one
        /// scale's worth of pixels.
        /// </summary>
        public void InitPanScene(){




            RegistEvent ();
            Init ();
			var offsetx = (m_pan.Envelop.Left + m_pan.Envelop.Right) *  0.5f;
			var offsety = (m_pan.Envelop.Up + m_pan.Envelop.Down) *  0.5f;
			var offsetA = (CoreDefine.PANWIDTH -1) * 0.5f - offsetx;
			var offsetB = (CoreDefine.PANHEIGHT -1) * 0.5f - offsety;

		    RectTransform rectSource = Scaler.GetComponent<RectTransform>();
		    float scale = rectSource.rect.height/CoreDefine.PANHEIGHT;
		    float offsetC = offsetA * scale;
		    float offsetD = offsetB * scale;


			PanMaskRoot.transform.localPosition = Scaler.transform.localPosition;
            // PanMaskRoot, EnvelopRoot and the FX front root all take the same position and scale,
            // so a local coordinate means the same cell on all three layers.
            m_rootScale = rectSource.rect.height / 639.0f;
            PanMaskRoot.transform.localScale = new Vector3(m_rootScale,m_rootScale,1);
            PanMaskRoot.GetComponent<RectTransform>().anchoredPosition += new Vector2(offsetC, offsetD);
            EnvelopRoot.transform.localPosition = PanMaskRoot.transform.localPosition;

            EnvelopRoot.transform.localScale = PanMaskRoot.transform.localScale;

            // The FX root is placed 50 units nearer on z than the board, so effects draw in front
            // of the blocks.
            FXManager.FrontRoot.transform.localPosition = PanMaskRoot.transform.localPosition + new Vector3 (0, 0, -50);
            FXManager.FrontRoot.transform.localScale = PanMaskRoot.transform.localScale;


            TakePassLevelCameraShot();
        }

        /// <summary>
        /// Only Normal and High levels with a pan id are captured, and the shot of BGRoot is taken
        /// one frame later, after the layout set in InitPanScene has been applied.
        /// </summary>
        void TakePassLevelCameraShot()
        {
            LevelData data = GameManager.Instance.CurrentLevelData;
            if (data != null && data.LevelPanID > 0)
            {
                if (data.LevelType == LevelType.Normal || data.LevelType==LevelType.High)
                {
                    UnityTimer.Instance.WaitForFrame(1, () =>
                    {
                        ScreenShotManager.Instance.GetPassLevelCameraShot(BGRoot, "passlevel");
                    });
                }
            }
        }

        /// <summary>
        /// Called from HandleBattleInitEnd. On the first entry into a pan it runs TrySwitchFirst,
        /// which ends by firing a first reset; otherwise it waits three frames before starting the
        /// moving-pan animation.
        /// </summary>
        public void AtStart(LevelData levelData,int skillID,BattleMain main)
        {
            m_battleMain = main;
            m_currentStage = PanStage.Running;
            m_currentLevelData = levelData;

            if (GameManager.Instance.FirstInPan)
            {

                TrySwitchFirst();
          
            }
            else
            {
                UnityTimer.Instance.WaitForFrame(3, moveVars.BeginMovePan);
            }

            
        }

        public void BuildTutorial(List<Coordinate> validCoords)
        {
            // The list is used by reference and emptied by HandlerTutorialEnd.
            m_tutorialValidCoords = validCoords;
        }
        #endregion

        #region Build


        /// <summary>
        /// Wires six states and the transitions each may take. Eliminate can only go on to falling,
        /// while falling can return to eliminate, so chains of matches cycle eliminate → falling →
        /// eliminate until falling moves to idle or lock.
        /// </summary>
        private void BuildFSM()
        {
            PSIdle idle = new PSIdle(m_pan);
            PSSwitching switching = new PSSwitching(m_pan);
            PSEliminate eliminate = new PSEliminate(m_pan);
            PSRelocate relocate = new PSRelocate(m_pan);
            PSFalling falling = new PSFalling(m_pan);
            PSLock locking = new PSLock(m_pan);
            

            PSToSwitchTransition toSwitch = new PSToSwitchTransition();          
            PSToIdleTransition toIdle = new PSToIdleTransition();
            PSToEliminateTransition toEliminate = new PSToEliminateTransition();
            PSToRelocateTransition toRelocate = new PSToRelocateTransition();
            PSToFallingTransition toFalling = new PSToFallingTransition();
            PSToLockTransition toLocking = new PSToLockTransition();
            
       

            idle.AddTransition(toSwitch, switching);
            idle.AddTransition(toLocking, locking);
            idle.AddTransition(toRelocate, relocate);
            idle.AddTransition(toEliminate, eliminate);

            switching.AddTransition(toIdle, idle);
            switching.AddTransition(toEliminate, eliminate);
            switching.AddTransition(toLocking, locking);
            
            eliminate.AddTransition(toFalling, falling);

            falling.AddTransition(toIdle, idle);
            falling.AddTransition(toEliminate, eliminate);
            falling.AddTransition(toLocking, locking);

            locking.AddTransition(toIdle, idle);
            locking.AddTransition(toEliminate, eliminate);
            locking.AddTransition(toRelocate, relocate);
            locking.AddTransition(toFalling, falling);

            relocate.AddTransition(toEliminate, eliminate);
            relocate.AddTransition(toIdle, idle);

            m_fsm = new PSFSMSystem();
            Fsm.AddState(locking);
            Fsm.AddState(idle);
            Fsm.AddState(switching);
            Fsm.AddState(eliminate);
            Fsm.AddState(falling);
            Fsm.AddState(relocate);
        }




        /// <summary>
        /// Dictionary.Add throws on a tag already present, so BuildCheckFuncs may run only once per
        /// scene instance; Reset does not call it again.
        /// </summary>
        private void AddCheckFuncAndNode(CheckTag tag ,CheckDelegate checkFunc,PerformDelegate performFunc,bool shouldCheckAfterSwitch)
        {
            CheckFunc func = new CheckFunc(checkFunc,performFunc,shouldCheckAfterSwitch);

            m_checkFuncs.Add(tag,func);
            m_checkNodes.Add(tag,new CheckNode(tag));
        }
        
        
        /// <summary>
        /// Registers every board check with its perform step. The last argument marks checks that
        /// only run on turns with a swap; ResetCheckNodesReady re-arms those (plus EnergyCheck) at
        /// each turn end, while the rest are set Ready by the code that needs them, such as event
        /// handlers or other perform steps. The skill, bat and mole managers must already exist,
        /// which is why Init calls this after InitSpecialManagers.
        /// </summary>
        public void BuildCheckFuncs()
        {
            AddCheckFuncAndNode(CheckTag.CrystalCheck,CheckCrystal,PerformCrystal,true);
            AddCheckFuncAndNode(CheckTag.SkillCheck,SkillManager.CheckSkill,SkillManager.PerformSkill,false);
            AddCheckFuncAndNode(CheckTag.BombCheck,CheckBomb,PerformBomb,true);
            AddCheckFuncAndNode(CheckTag.BatCheck,BatManager.CheckBatMove,BatManager.PerformBatMove,true);
            AddCheckFuncAndNode(CheckTag.InjectCheck,CheckInjection,PerformInjection,true);
            AddCheckFuncAndNode(CheckTag.MoleCheck,MoleManager.CheckAutoMove,MoleManager.PerformAutoMove,true);
            AddCheckFuncAndNode(CheckTag.AutoRecoverCheck,MoleManager.CheckAutoRecover,MoleManager.PerformAutoRecover,true);
            AddCheckFuncAndNode(CheckTag.MoleAppearCheck,MoleManager.CheckMoleAppear,MoleManager.PerformMoleAppear,true);
            AddCheckFuncAndNode(CheckTag.BeltCheck,CheckBeltMove,PerformBeltMove,true);
            AddCheckFuncAndNode(CheckTag.EnergyCheck,CheckPerformEnergy,PerformEnergy,false);
            AddCheckFuncAndNode(CheckTag.RollCheck,CheckPanRoll,PerformPanRoll,true);
            AddCheckFuncAndNode(CheckTag.RelocateCheck,CheckRelocate,PerformRelocate,false);
            AddCheckFuncAndNode(CheckTag.LastBonus,CheckLastBonus,PerformLastBonus,false);
            AddCheckFuncAndNode(CheckTag.EliminateCheck,CheckEliminate,PerformEliminate,false);
            AddCheckFuncAndNode(CheckTag.FallCheck,CheckFall,PerformFall,false);
            AddCheckFuncAndNode(CheckTag.LastBonus_1,CheckLastBonus1,PerformLastBonus1,false);
        }


        /// <summary>
        /// Re-arms the after-switch checks at turn end with the turn's BlockSwitched flag.
        /// EnergyCheck is registered without that flag but is re-armed here as well, and
        /// PerformPanRoll re-arms it too.
        /// </summary>
        private void ResetCheckNodesReady()
        {


            foreach(KeyValuePair<CheckTag,CheckFunc> kv in m_checkFuncs )
            {
                var tag = kv.Key;
                var checkInfo = kv.Value;

                if (checkInfo.shouldCheckAfterSwitch) {
                    m_checkNodes[tag].SetReady (BlockSwitched);
                }
            }

            m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);

        }

        /// <summary>
        /// Ends every node, so no check runs until something sets its node Ready again; Reset calls
        /// it before rebuilding the board.
        /// </summary>
        public void ResetCheckNode()
        {


            foreach(KeyValuePair<CheckTag,CheckNode> kv in m_checkNodes )
            {
                kv.Value.SetEnd();
            }



        }
        #endregion



        #region Check

        /// <summary>
        /// Returns true while a tag's work has just started or is still running, false when there
        /// is nothing to do. A Ready node runs its check once: a check marked
        /// shouldCheckAfterSwitch is skipped unless the node was readied on a turn with a swap; if
        /// the check passes the node goes InProgress and its perform is called, otherwise the node
        /// is ended. An InProgress node keeps returning true until its perform calls SetEnd,
        /// usually from a tween or timer callback.
        /// </summary>
        public bool CheckTagPerform(CheckTag tag)
        {
            
            bool isChecked = false;

            CheckNode checkNode = CheckNodes[tag];


            if(checkNode.Status == CheckNodeStatus.Ready){

                var checkInfo = CheckFuncs[tag];
                bool validCheck = !checkInfo.shouldCheckAfterSwitch || checkNode.IsBlockSwitched;
                if (validCheck && checkInfo.checkFunc())
                {
                    
                    checkNode.SetInProgress();

                    checkInfo.performFunc(checkNode);

                    isChecked = true;

                }
                else{
                    checkNode.SetEnd();
                }
            }
            else if(checkNode.Status == CheckNodeStatus.InProgress){
                isChecked = true;
            }
            return isChecked;
        }

        #endregion

        #region Start


        private void Restart(bool isFirstReset = false)
        {
            Reset(isFirstReset);
        }

        /// <summary>
        /// Removes every seated wrapper and forgets the per-cell image references; the images and
        /// effect objects themselves are despawned by RemovePanObject, which Reset calls next.
        /// </summary>
        private void ResetArrays()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (m_blockWrapperArray[i, j] != null)
                    {
                        this.m_blockWrapperArray[i, j] .Remove (true);
                        m_blockWrapperArray[i, j] = null;
                    }
                    this.m_blockBGArray[i, j] = null;
                    m_panBlockArray[i, j] = null;
                }
            }
            m_specialWrappers.Clear();
            GameUtility.RemoveAllChildren(moveVars.MoveBlock);
            
        }
        private void RemovePanObject()
        {
            GameUtility.DeSpawnAllChildren(FXManager.FrontRoot);
            GameUtility.DeSpawnAllChildren(PanBlockRoot);
            GameUtility.DeSpawnAllChildren(SpecialRoot);
        }

        /// <summary>
        /// Order matters: BlocksManager exists before the CoreBlockPan that takes it; the four
        /// inspector managers start and the core board initialises before the special managers, the
        /// envelopes and the wrappers are built from it; BuildCheckFuncs binds methods of managers
        /// made in InitSpecialManagers; BuildFSM runs last. A LevelPanID with no data is reported
        /// by the assert.
        /// </summary>
        private void Init()
        {
            m_timer = new Timer();

            LevelData data = GameManager.Instance.CurrentLevelData;

            LevelPanData panData = LevelPanDataManager.Instance.GetData (data.LevelPanID);
            GameDebug.Assert (panData != null, "LevelPanData is Null! Check again please.   id:" + data.LevelPanID);
            
            BlocksManager = new PuzzleBlocksManager (this);
            m_pan = new CoreBlockPan(panData,BlocksManager);

			
			m_switchingPair = new PuzzleBlockWrapper[2];

			m_blockWrapperArray = new PuzzleBlockWrapper[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
			m_blockBGArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_panBlockArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            FXManager.AtStart(this);
            SkillManager.AtStart(this);
            RageManager.AtStart(this);
            ProperManager.AtStart (this);

            m_puzzleCounter = new PuzzleCounter (this);

			m_pan.Init ();
            InitSpecialManagers();
            // Moving-pan variables are set up only for week battles; elsewhere moveVars keeps its
            // defaults and IsWeekBattle stays false.
            if (CoreDefine.IsWeekBattle (panData.Id)) {
                moveVars.Init (panData, this);
            }
            InitEnvelops ();
            InitCollectSpot ();
            InitPanBlock (false);
            InitWrappers ();
            InitSpecialWrappers();
            InitBigBlockWrappers();
            BuildCheckFuncs();
            BuildFSM();
        }

        /// <summary>
        /// Two frames after start, with audio muted, makes one valid swap, preferring slots 2 and 3
        /// of ValidMatchPair over slots 0 and 1. SwitchTime + 1 seconds later it restores the saved
        /// audio setting, clears FirstInPan and fires the loading-screen, first-reset and
        /// battle-reset events; the reset reaches HandleResetGame, which rebuilds the board.
        /// </summary>
        private void TrySwitchFirst()
        {
            UnityTimer.Instance.WaitForFrame(2,()=>{

                bool isAudioOpen = UserDataManager.Instance.UserInfoData.IsAudioOpen;
                UserDataManager.Instance.UserInfoData.IsAudioOpen = false;

                CoreBlock[] switchPair = m_pan.ValidMatchPair;
                if(switchPair[2] != null && switchPair[3] != null)
                {
                    TrySwitchTwoWrapper(switchPair[2].Wrapper, switchPair[3].Wrapper,SwitchStage.Switching);
                }
                else if(switchPair[0] != null && switchPair[1] != null)
                {
                    TrySwitchTwoWrapper(switchPair[0].Wrapper, switchPair[1].Wrapper,SwitchStage.Switching);
                }
                UnityTimer.Instance.StartTimer (SwitchTime + 1,()=>{
                    GameManager.Instance.FirstInPan = false;
                    UserDataManager.Instance.UserInfoData.IsAudioOpen = isAudioOpen;
                    
                    EventSystem.Instance.FireDestroyLoadingSceneEvent(this,null);
                    ResetGamePuzzleArg arg = new ResetGamePuzzleArg();
                    arg.IsFirstReset = true;
                    EventSystem.Instance.FireResetGamePuzzleEvent(this,arg);

                    EventSystem.Instance.FireResetGameBattleEvent(this,null);
                   

                   
                });
            });
            
        }

		/// <summary>
		/// Loads the pan config for the current level into the existing core board without
		/// rebuilding any wrapper; reached from the ResetPanData event.
		/// </summary>
		public void RefreshPan()
		{
			LevelData data = GameManager.Instance.CurrentLevelData;
			LevelPanData panData = LevelPanDataManager.Instance.GetData (data.LevelPanID);
			m_pan.ResetPanConfig (panData);
			m_currentLevelData = data;
		}

        /// <summary>
        /// Rebuilds the board in place. The stage becomes Pending before DOTween.KillAll(true),
        /// which completes every running tween and so fires its callbacks; the fall callbacks check
        /// for Pending and skip their reparenting. Wrappers, effect objects, managers and the core
        /// board are then reset, every check node ended, and the grid rebuilt with
        /// InitPanBlock(true), which leaves belts and envelopes from the first build in place. The
        /// stage returns to Running only after the rebuild.
        /// </summary>
        void Reset(bool isFirstReset)
        {
            m_currentStage = PanStage.Pending;
            m_timer.RemoveAllTimerEvent();
			DOTween.KillAll (true);
            ResetArrays();
            RemovePanObject();
            m_puzzleCounter.Reset ();
            SkillManager.Reset ();
            FXManager.Reset ();
            RageManager.Reset ();
            ProperManager.Reset ();
            BatManager.Reset();
            BigBlockManager.Reset();
            BlocksManager.Reset();
            m_pan.Reset ();
            ResetCheckNode();
            if (moveVars.IsWeekBattle) {
                moveVars.Reset (false);
            }
            InitPanBlock (true);
            InitWrappers ();
            InitSpecialWrappers();
            InitBigBlockWrappers();
            
            m_pickedWrapper = null;

        
            m_isSwitch = false;
            m_roundEnd = false;
            CanMoLiUseSkill = false;
            m_beltHintSeq.Clear ();
            m_currentStage = PanStage.Running;
            m_currentCombo = 0;
            m_fsm.Reset ();
            ProperPanMask.enabled = false;
            CanvasHighLight (false);
            PlayBossSkillFlash (false);
        }

      	/// <summary>
      	/// Walks one cell beyond the board on every side. Board cells with a special pan-block type
      	/// get a background image, and transporter cells an entry or exit mark. On the first build
      	/// only, belts are added and every coordinate not in ValidCoords, the outer ring included,
      	/// gets its envelope pieces.
      	/// </summary>
      	private void InitPanBlock(bool isReset)
		{
			CorePanBlock cPanBlock = null;
			for (int i = -1; i <= CoreDefine.PANWIDTH; i++)
			{
				for (int j = -1; j <= CoreDefine.PANHEIGHT; j++)
				{
                    Coordinate coord = new Coordinate(i,j);
					if(CoreUtility.ValidCoordinate(coord))
					{
						cPanBlock = m_pan.PanBlockArray[i,j];
						
							Vector3 pBlockPos = CoreUtility.CoordinateToPosition(coord);
							if(cPanBlock.Type != PanBlockType.Empty 
                                && cPanBlock.Type != PanBlockType.Normal
                                && cPanBlock.Type != PanBlockType.Wall)
							{
								GameObject pBlockObj = AssetManager.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, pBlockPos, Vector3.zero, Vector3.one);
								m_panBlockArray[i,j] = pBlockObj.GetComponent<UnityEngine.UI.Image>();
								RefreshPanBlock(coord);
							}
                            if(CoreDefine.IsTransporterIn(cPanBlock.TransporterType))
                            {
                                GameObject go = AssetManager.Instance.LoadInstance(TRANSIN, PanBlockRoot.transform, pBlockPos, Vector3.zero, Vector3.one);
                   
                            }
                            else if(CoreDefine.IsTransporterOut(cPanBlock.TransporterType))
                            {
                                GameObject go = AssetManager.Instance.LoadInstance(TRANSOUT,PanBlockRoot.transform,pBlockPos,Vector3.zero,Vector3.one);
                               
                            }
							if(!isReset)
							{
								InitBelt(coord ,pBlockPos);
							}
					}
					if(!m_pan.ValidCoords.Contains(coord) && !isReset)
					{
						InitEnvelops(coord);
					}
                }
			}
		}

		/// <summary>
		/// Cells without an extra entry are left alone. Four pairs of listed extra ids get a fixed
		/// rotation; any other extra is rotated by its Direction (Right 0°, Up 90°, Left 180°, Down
		/// 270°) and its first child is kept in m_blockExtraList, so only those pieces scroll in
		/// PerformBeltMove.
		/// </summary>
		private void InitBelt(Coordinate coord ,Vector3 pos)
		{
			if (m_pan.BlockExtraDic.ContainsKey (coord)) {
				var extraData = m_pan.BlockExtraDic[coord].ExtraData;
				Image extraImg = AssetManager.Instance.LoadInstance (extraData.Prefab, ExtraRoot.transform, pos, Vector3.zero, Vector3.one).GetComponent<Image> ();
			    Quaternion angle = Quaternion.identity;
				if (extraData.Id == 230010 || extraData.Id == 230008) {
					angle = Quaternion.Euler(0,0,180);
				}
				else if (extraData.Id == 230005 || extraData.Id == 230009) {
					angle = Quaternion.Euler(0,0,90);
				}
				else if(extraData.Id == 230011 || extraData.Id == 230007)
				{
					angle = Quaternion.Euler (0, 0, 270);
				}
				else if(extraData.Id == 230006 || extraData.Id == 230012)
				{
					angle = Quaternion.Euler (0, 0, 0);
				}
				else
				{
					if(extraData.Direction == Direction.Left){
						angle = Quaternion.Euler(0,0,180);
					}
					else if( extraData.Direction == Direction.Right){
						angle = Quaternion.Euler(0,0,0);
					}
					else if( extraData.Direction == Direction.Up){
						angle = Quaternion.Euler(0,0,90);
					}
					else if( extraData.Direction == Direction.Down){
						angle = Quaternion.Euler(0,0,270);
					}
					m_blockExtraList.Add(extraImg.transform.GetChild(0).GetComponent<RectTransform>());
				}
				extraImg.transform.rotation = angle;
				
			}
		}

        /// <summary>
        /// FetchEnvelopName returns a comma-separated list, and each non-empty name loads the
        /// prefab "Image_" + name, so "a,,b" loads Image_a and Image_b. Each prefab needs at least
        /// four children, taken in order as the normal flash, shield, boss flash and proper flash
        /// overlays; all start hidden.
        /// </summary>
        private void InitEnvelops(Coordinate coord)
        {
            string[] spriteNames = m_pan.FetchEnvelopName(coord.x,coord.y).Split(new char[] { ',' });
			for(int j=0;j<spriteNames.Length;j++)
			{
                if(!string.IsNullOrEmpty(spriteNames[j]))
                {
    				Vector3 pos = CoreUtility.CoordinateToPosition(coord);
                    GameObject imgObj = AssetManager.Instance.LoadInstance("Image_" + spriteNames[j], EnvelopRoot.transform, pos, Vector3.zero, Vector3.one);
    				Image itemImage = imgObj.GetComponent<Image>();

                    GameObject flashObj = itemImage.transform.GetChild(0).gameObject;
                    flashObj.SetActive(false);
                    m_flashObjs.Add(flashObj);
                    GameObject shieldObj = itemImage.transform.GetChild(1).gameObject;
                    shieldObj.SetActive(false);
                    m_shieldObjs.Add(shieldObj);

                    GameObject bossFlashObj = itemImage.transform.GetChild(2).gameObject;
                    bossFlashObj.SetActive(false);

                    m_bossFlashObjs.Add(bossFlashObj);

                    GameObject PropersFlashObj = itemImage.transform.GetChild(3).gameObject;
                    PropersFlashObj.SetActive(false);

                    m_PropersFlashObjs.Add(PropersFlashObj);
                }
			}
        }

        /// <summary>
        /// 1.Create Pan Block
        /// 2.Create Wrapper
        /// </summary>
        private void InitWrappers()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
					// Empty and Wall cells get no wrapper; every other cell gets one built from
					// its core block, with the FirstInPan flag passed on to the wrapper.
					if (m_pan.PanBlockArray [i, j].Type != PanBlockType.Empty && m_pan.PanBlockArray [i, j].Type != PanBlockType.Wall) {

                        BlockWrapperInitArg arg = new BlockWrapperInitArg();
                        arg.Block = m_pan.BlockArray [i, j];
                        arg.PanScene = this;
                        arg.Coord = new Coordinate (i, j);
                        arg.isFirstInPan = GameManager.Instance.FirstInPan;
                        PuzzleBlockWrapper wrapper = PuzzleBlockWrapper.Instantiate (arg);
                        PlaceWrapper (wrapper, arg.Coord);
                    }
                }
            }
        }


        /// <summary>
        /// One PuzzleSpecialBlock per core special block, positioned by its own Place;
        /// m_specialWrappers is the list PerformSpecialAction searches.
        /// </summary>
        private void InitSpecialWrappers()
        {

            for (int j = 0; j < m_pan.SpecialBlocks.Count; j++)
            {
                PuzzleSpecialBlock specialWrapper = AssetManager.Instance.LoadInstance(SpecialWrapperName, SpecialRoot.transform, Vector3.zero, Vector3.zero, Vector3.one).GetComponent<PuzzleSpecialBlock>();
                specialWrapper.Init(m_pan.SpecialBlocks[j]);
                specialWrapper.Place();
                m_specialWrappers.Add(specialWrapper);
            }
        }
        
        
        private void InitBigBlockWrappers()
        {

            // One wrapper per big block, keyed by the big block's coordinate in BigBlockManager.
            foreach (CoreBigBlock item in m_pan.BigBlockManager.BigBlocks.Values)
            {
                BigBlockManager.AddWrapper(item.Coord);
            }
        }

        /// <summary>
        /// Creates fresh instances on every Init, replacing any objects in these fields, so
        /// references taken before Init point at discarded managers.
        /// </summary>
        void InitSpecialManagers()
        {
            MoleManager = new PuzzleMoleManager (this);
            InjectManager = new PuzzleInjectManager (this);
            EnergyManager = new PuzzleEnergyManager (this);
            ShieldManager = new PuzzleShieldManager(this);
            PanRollManager = new PuzzlePanRollManager(this);
            BatManager = new PuzzleBatManager(this);
            JuiceManager = new PuzzleJuiceManager(this);
            BigBlockManager = new PuzzleBigBlockManager(this);
        }

        private void InitObjectiveTarget()
        {
            m_objectiveTarget.Clear();
        }

        /// <summary>
        /// Each collect spot gets an effect placed at the coordinate one lower in y and then lifted
        /// by 0.3 of a block.
        /// </summary>
        private void InitCollectSpot()
        {
            for (int i = 0; i < m_pan.PanConfig.CollectSpots.Count; i++)
            {
                
                Vector3 pos = CoreUtility.CoordinateToPosition (m_pan.PanConfig.CollectSpots [i] + new Coordinate(0,-1));
                pos += new Vector3 (0, 0.3f * CoreDefine.BLOCKLENTH, 0);
                AssetManager.Instance.LoadInstance ("FX_Frisbee_Collectspot", EnvelopRoot.transform, pos, Vector3.zero, Vector3.one);
            }
        }
        /// <summary>
        /// Paints a mask texture of BLOCKLENTH-pixel tiles, one per cell. Open cells alternate
        /// between the two background sprites like a checkerboard ((x + y) even takes
        /// PanBlock_BG_0, so (2, 3) takes PanBlock_BG_1) and also get a background prefab under
        /// moveVars.MovePan; Empty and Wall cells copy the Transparent sprite. Texture2D.GetPixels
        /// needs the source textures to be readable. The texture becomes PanMask's sprite, and in
        /// week battles also the root and background masks.
        /// </summary>
        private void InitEnvelops()
        {
            Texture2D transTex2d = SpriteUtility.GetSprite ("Transparent").texture;

           Texture2D tex1 = SpriteUtility.GetSprite("PanBlock_BG_0").texture;
            Texture2D tex2 = SpriteUtility.GetSprite("PanBlock_BG_1").texture;


            Color[] clearColors = transTex2d.GetPixels ();
            Color[] colors1 = tex1.GetPixels(0,0,CoreDefine.BLOCKLENTH,CoreDefine.BLOCKLENTH);
            Color[] colors2 = tex2.GetPixels(0,0,CoreDefine.BLOCKLENTH,CoreDefine.BLOCKLENTH);
            Texture2D skewTexture = new Texture2D(CoreDefine.BLOCKLENTH * (int)CoreDefine.PANWIDTH, CoreDefine.BLOCKLENTH * (int)CoreDefine.PANHEIGHT, TextureFormat.RGBA32, false);
            
            for (int i = 0; i < (int)CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < (int)CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i,j);
                    if(CoreUtility.ValidCoordinate(coord))
                    {
                        CorePanBlock block = m_pan.PanBlockArray[coord.x,coord.y];
                        if(block.Type != PanBlockType.Empty 
                            && block.Type != PanBlockType.Wall)
                        {
                           bool isOdd = (coord.x + coord.y) % 2 ==0;
                            string spriteName = isOdd ? "PanBlock_BG_0": "PanBlock_BG_1";

                            int f = coord.x * CoreDefine.BLOCKLENTH;
                            int g = coord.y * CoreDefine.BLOCKLENTH;
                            Color[] temp = isOdd ? colors1 : colors2;
                            skewTexture.SetPixels (f, g, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, temp);    

                            string blockBGResName = "Pre_" + spriteName;

                            GameObject goPanBlockBG = AssetManager.Instance.LoadInstance (blockBGResName, moveVars.MovePan,new Vector3(f,g) );
                            (goPanBlockBG.transform as RectTransform).sizeDelta = new Vector2 (CoreDefine.BLOCKLENTH + 1, CoreDefine.BLOCKLENTH + 1);
                        }
                        else{
                            skewTexture.SetPixels (coord.x * CoreDefine.BLOCKLENTH, coord.y * CoreDefine.BLOCKLENTH,CoreDefine.BLOCKLENTH,CoreDefine.BLOCKLENTH,clearColors);
                        }
                    }
                    skewTexture.Apply ();
                }
            }
                
             
            Sprite sprite = Sprite.Create(skewTexture, new Rect(0, 0, skewTexture.width, skewTexture.height), new Vector2(0.5f, 0.5f), 100);

            PanMask.sprite = sprite;
            if (moveVars.IsWeekBattle) {
                PanRootMask.sprite = sprite;
                PanBGMask.sprite = sprite;
            }

        }

        #endregion

        #region Wrapper


        /// <summary>
        /// Swaps the two core blocks first and judges the swapped board: the swap goes ahead when
        /// it makes a match or the force-switch proper is active. A refused swap plays a yoyo tween
        /// out and back with an error sound; an accepted one tweens once, after the proper's FX
        /// flight when forced. CheckAfterSwitch runs when the tween completes. Only a natural
        /// matching swap sets IsSwitch and, in move-limited levels, spends one move; the
        /// BlockSwitch event fires in every case.
        /// </summary>
        public void TrySwitchTwoWrapper(PuzzleBlockWrapper from, PuzzleBlockWrapper to,SwitchStage stage)
        {
			m_switchingPair [0] = from;
			m_switchingPair [1] = to;
            m_pan.SwitchTwoBlock(from.Block, to.Block);

            bool isForceSwitch = ProperManager.IsSwitchProper ();
            bool canMatch = m_pan.CanSwitchThenMatch (from.Block, to.Block);
            bool canSwitch = isForceSwitch || canMatch;
            
            // The last sibling draws above the others in a UI hierarchy, so the moved block stays
            // on top of its partner during the tween.
            from.transform.SetAsLastSibling();
            
            if (!canSwitch)
            {
                Sequence seq = DOTween.Sequence();

                var t1 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2,LoopType.Yoyo);
                var t2 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2,LoopType.Yoyo);

                seq.Insert(0, t1);
                seq.Insert(0,t2);

                AudioManager.Instance.Play(AudioType.Audio_SwitchError);

                 this.FXManager.PlaySwitchFailFX(
                     from.Block.Coord,
                     to.Block.Coord
                 );

                seq.OnComplete(() =>
                {
                    CheckAfterSwitch(!canSwitch ,canMatch);
                });
            }
            else
            {
                Callback switchFunc = () => {

                    Sequence seqq = DOTween.Sequence();
                    var t11 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear);
                    var tt22 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear);

                    seqq.Insert(0, t11);
                    seqq.Insert(0, tt22);
                    AudioManager.Instance.Play(AudioType.Audio_SwitchSuccess);

                    seqq.OnComplete(() =>
                        {
                            CheckAfterSwitch(!canSwitch, canMatch);
                        });
                };

                if (isForceSwitch)
                {
                    PlayForceSwitchFX(to, from, switchFunc);
                }
                else{
                    switchFunc();
                }

            }

            if (canMatch && !isForceSwitch)
            {
                IsSwitch = true;
                CanMoLiUseSkill = true;
				if (m_currentLevelData.LimitType == LimitType.move) {
					var arg = new RefreshLimitArg (); 
					arg.count = -1;
					arg.type = AddType.Move;
					EventSystem.Instance.FireRefreshLimitEvent (this, arg);

					EventSystem.Instance.FireRefreshLimitToUIEvent (this, null);
				}
            }

            BlockSwitchArg blockSwitchArg = new BlockSwitchArg();
            blockSwitchArg.fromCoord = from.Block.Coord;
            blockSwitchArg.toCoord = to.Block.Coord;

            EventSystem.Instance.FireBlockSwitchEvent(this, blockSwitchArg);
        }

        /// <summary>
        /// Waits the EliTime of block effect data 79, then starts the swap and flies the switch
        /// effect from the first argument's cell to the second's over SwitchTime, fades it out over
        /// 0.25 s and despawns it with its alpha set back to 1 for its next use.
        /// </summary>
        void PlayForceSwitchFX(PuzzleBlockWrapper from,PuzzleBlockWrapper to,Callback startCallback)
        {
            //特效数据
            BlockEffectData data = BlockEffectDataManager.Instance.GetData(79);
            float FLYTIME = data.EliTime;

            Coordinate fromCoord = from.Block.Coord;
            Coordinate toCoord = to.Block.Coord;

            Vector3 fromPos = CoordinateToWorldPosition(fromCoord);
            Vector3 toPos = CoordinateToWorldPosition(toCoord);

            GameObject switchObj = AssetManager.Instance.LoadInstance("FX_Tool_Switch",FXManager.FrontRoot.transform,fromPos,Vector3.zero,Vector3.one);

            Sequence seq = DOTween.Sequence();
            seq.SetDelay(FLYTIME);
            seq.AppendCallback(()=>{

                startCallback();
            });

            var t1 = switchObj.transform.DOMove(toPos,SwitchTime).SetEase(Ease.Linear);
            var alpha = switchObj.GetComponent<CanvasGroup>().DOFade(0f,0.25f);
            seq.Append(t1);
            seq.Append(alpha);

            seq.OnComplete(()=>{

                switchObj.GetComponent<CanvasGroup>().alpha=1f;

                AssetManager.Instance.DeSpawn(switchObj);
            });
        }

        /// <summary>
        /// Checks the after switch.交换完成，，做的具体运算
        /// </summary>
        /// <param name="needReverse">If set to <c>true</c> need reverse.不能发生交换</param>
        /// <param name="canMatch">If set to <c>true</c> the switch makes a match.交换必定满足三连击</param>
        public void CheckAfterSwitch(bool needReverse, bool canMatch)
        {
            // A refused swap only swaps the core blocks back and goes through PerformBeforeIdle;
            // the wrappers never changed cells because the yoyo tween brought them back.
            if (needReverse)
            {
                m_pan.SwitchTwoBlock (m_switchingPair [0].Block, m_switchingPair [1].Block); 
                PerformBeforeIdle ();
            } else {

                var isForceSwitch = ProperManager.InProperReady && ProperManager.ProperType == BlockProperType.ForceSwitch;

                var explodeData1 = m_switchingPair[0].Block.Data.ExplodeData;
                var explodeData2 = m_switchingPair[1].Block.Data.ExplodeData;

                // notOnlySwitch is true when either block clears by colour or clears everything;
                // explode is true when both blocks have an explosion pattern other than None or
                // Self. In that order they choose how the swap reaches the core board: a forced
                // swap that is not an ordinary match only re-seats the wrappers and readies
                // EliminateCheck; a colour or clear-all block is paired with its partner; two
                // explosive blocks are paired with each other; otherwise each cell is checked for
                // a normal match.
                bool notOnlySwitch = 
                        (explodeData1.ExplodeType == FindBlockMethods.SameColor ||
                        explodeData2.ExplodeType == FindBlockMethods.SameColor ||
                        explodeData1.ExplodeType == FindBlockMethods.AllBlocks||
                        explodeData2.ExplodeType == FindBlockMethods.AllBlocks);

                bool explode = 

                    (explodeData1.ExplodeType != FindBlockMethods.None && explodeData1.ExplodeType != FindBlockMethods.Self &&
                        explodeData2.ExplodeType != FindBlockMethods.None && explodeData2.ExplodeType != FindBlockMethods.Self);

                if (isForceSwitch && (!canMatch || notOnlySwitch||explode))
                {
                    PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                    m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                }
                else if(notOnlySwitch)
                {
                
                    PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                    //同色排除
					CoreBlock  sameBlock = null;
					CoreBlock  normalBlock = null;
					if (explodeData1.ExplodeType == FindBlockMethods.SameColor ) {
						sameBlock =  m_switchingPair[0].Block;
						normalBlock =  m_switchingPair[1].Block;
					}
					else{
						sameBlock =  m_switchingPair[1].Block;
						normalBlock =  m_switchingPair[0].Block;
					}
                    CoreMatchListUnit matchUnit = new CoreMatchListUnit(
                                                      sameBlock,
													normalBlock,TriggerType.SwitchMatch
                                                  );
                    m_pan.AddMatchedUnit(matchUnit);
                }
                else if(explode){
                    PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                    CoreMatchListUnit matchUnit = new CoreMatchListUnit(
                                                      m_switchingPair[0].Block,
                                                      m_switchingPair[1].Block,TriggerType.SwitchMatch
                                                  );
                    m_pan.AddMatchedUnit(matchUnit);
                }
                else{
                    CoreMatchListUnit matchInfo1 = m_pan.CheckMatchSingle(m_switchingPair [0].Block.Coord);
					CoreMatchListUnit matchInfo2 = m_pan.CheckMatchSingle(m_switchingPair [1].Block.Coord);

                    // Both single results are added whenever either cell matched, even if one of
                    // them has Method None.
                    if (matchInfo1.Method != MatchMethod.None || matchInfo2.Method != MatchMethod.None) {
                        PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                        m_pan.AddMatchedUnit(matchInfo1);
                        m_pan.AddMatchedUnit(matchInfo2);
                    }

                }

                // The force-switch proper is finished once its swap has been fed to the core
                // board.
                if (isForceSwitch)
                {
                    ProperManager.SwitchEnd();
                }

		        // Only a matching swap that did not take the forced branch goes to the eliminate
		        // state; everything else, including a forced swap without a match, goes to lock.
		        if(canMatch && !(isForceSwitch && (!canMatch || notOnlySwitch||explode)))
                {

                    Fsm.PerformTransition (new PSToEliminateTransition (),this);

                }else{
                    Fsm.PerformTransition(new PSToLockTransition(), this);
                }
               

            }
           
        }
			

        /// <summary>
        /// Exchanges two wrappers' cells by seating each at the other's BlockCoord; with either
        /// wrapper null it only logs.
        /// </summary>
        public void SwitchTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            if (wrapper1 != null && wrapper2 != null)
            {               

                Coordinate tempCoordinate = wrapper2.BlockCoord;
                Coordinate coordinate2 = wrapper1.BlockCoord;

                //Place Wrapper
                PlaceWrapper(wrapper1, tempCoordinate);
                PlaceWrapper(wrapper2, coordinate2);
            }
            else
            {
                Debug.Log("Try to swith with empty block");
            }
        }

        /// <summary>
        /// Seats each wrapper at the cell its own BlockCoord reports; CheckAfterSwitch calls it
        /// after the core swap so the grid follows the blocks.
        /// </summary>
        public void PlaceTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            Coordinate tempCoordinate = wrapper1.BlockCoord;
            Coordinate coordinate2 = wrapper2.BlockCoord;

            //Place Wrapper
            PlaceWrapper(wrapper1, tempCoordinate);
            PlaceWrapper(wrapper2, coordinate2);

        }


        #endregion

        #region Logic

        #region Check

        /// <summary>
        /// The check delegates bound in BuildCheckFuncs; each asks the core board or one of its
        /// managers whether its step has work this turn.
        /// </summary>
        private bool CheckCrystal()
        {
            return m_pan.CrystalManager.CheckCrystal();
        }

        private bool CheckBomb()
        {
            bool isBomb = m_pan.CheckBomb();
             
            return isBomb;
        }

        private bool CheckInjection()
        {
            return m_pan.InjectManager.CheckInjection();
        }

        private bool CheckBeltMove()
        {
            return m_pan.CheckBeltMove();
        }

        private bool CheckPerformEnergy()
        {
            return m_pan.EnergyManager.CheckPerformEnergy();
        }

        private bool CheckPanRoll()
        {
            return m_pan.PanRollManager.CheckPanRoll();
        }

        /// <summary>
        /// Relocation is due exactly when the core board finds no valid move.
        /// </summary>
        private bool CheckRelocate()
        {
            return !m_pan.CheckValidMove();
        }

        /// <summary>
        /// FallCheck, LastBonus and LastBonus_1 pass whenever their node is Ready, and
        /// CheckTagPerform only calls a check on a Ready node, so readying the node is enough to
        /// run the perform.
        /// </summary>
        public bool CheckFall()
        {
            return m_checkNodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready;
        }

        public bool CheckEliminate()
        {
            return !m_pan.CheckEliminateEnd();
        }
        public bool CheckLastBonus()
        {
            return m_checkNodes[CheckTag.LastBonus].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// Sets the stage to End at once, then shows the last-bonus effect, fires EndLastBonus
        /// after 3.5 s and hides the effect 1 s after that.
        /// </summary>
        public void EnterEnd()
        {
            LastBonusFX.SetActive (true);

            AudioManager.Instance.Play (AudioType.Audio_Lion);

            UnityTimer.Instance.StartTimer (3.5f, ()=>{
                var arg = new EndLastBonusArg();
                EventSystem.Instance.FireEndLastBonusEvent(this,arg);

                UnityTimer.Instance.StartTimer(1.0f, ()=>{
                    LastBonusFX.SetActive (false);

                });
            });
            m_currentStage = PanStage.End;
           
        }
        public bool CheckLastBonus1()
        {
            return m_checkNodes[CheckTag.LastBonus_1].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// Opens the end panel as a failure for the current level; reached when the board has no
        /// move and cannot relocate.
        /// </summary>
        void GameEnd()
        {
            ShowGameEndArg arg = new ShowGameEndArg();
            arg.data = GameManager.Instance.CurrentLevelData;
            arg.type = GameEndType.Fail;
            GameUIManager.Instance.OpenGameEndPanel(arg, null);
        }
        #endregion

        #region Perform

        /// <summary>
        /// If Right Change To IdleState
        /// </summary>
        public void PerformIdle()
        {
            // Hints start only outside tutorials; when a tutorial ends, HandlerTutorialEnd starts
            // them.
            if (!m_isTutorial) {
                StartCheckHint ();
            }
            
        }


        /// <summary>
        /// Clears the current proper state, then picks what follows a finished turn. With a valid
        /// move it enters idle (unless the machine already reports state id 1), passes the pending
        /// wrapper generation and removal lists to BlocksManager and lets the moving pan step.
        /// Without one it asks the core board to relocate and enters the relocate state with the
        /// no-move banner flagged; if relocation fails too, the level ends as a failure.
        /// </summary>
        public void PerformBeforeIdle()
        {
            ProperManager.CurrentState = null;
            if (m_pan.CheckValidMove ()) {

                if (m_fsm.CurrentStateID != 1) {

                    m_fsm.PerformTransition (new PSToIdleTransition (),this);
                    BlocksManager.CheckGenerateWrapper ();
                    BlocksManager.CheckWrapperRemoved ();

                }


                moveVars.CheckMoveNext (); 
                
            } else if (m_pan.Relocate())
            {
                m_isAutoRelocate = true;
                m_fsm.PerformTransition(new PSToRelocateTransition(), this);
                
            }
            else {
	
				GameEnd();

            }
        }

        /// <summary>
        /// Moves the stage to LastBonus_1, shows the last-bonus banner on the HUD and a happy
        /// emotion on every seated wrapper, then after 2.1 s ends the node and despawns the banner.
        /// </summary>
        public void PerformLastBonus(CheckNode node)
        {
            m_currentStage = PanStage.LastBonus_1;

            GameObject lastBonusObj = AssetManager.Instance.LoadInstance(LASTBONUS, HUDRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);
            

            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
	            Coordinate coord = m_pan.ValidCoords[i];
                PuzzleBlockWrapper wrapper = this[coord];
                if(wrapper != null)
                { 
				    wrapper.PlayEmotion(EmotionType.Emotion_Happy);
                }
            }
            UnityTimer.Instance.StartTimer (2.1f,()=>{
                node.SetEnd();
                AssetManager.Instance.DeSpawn(lastBonusObj) ;
            });
	        AudioManager.Instance.Play(AudioType.Audio_MasterBonus);
        }

        /// <summary>
        /// All injected cells are refreshed first, so each wrapper exists with its new block before
        /// the second pass plays the arrival animation on it; then the injection list is emptied
        /// and the node ends.
        /// </summary>
        public void PerformInjection(CheckNode node)
        {
            
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; i++)
            {
                RefreshCoordinate(m_pan.InjectManager.InjectedBlocks[i].Coord);
            }
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; i++)
            {
				PuzzleBlockWrapper wrapper = this [m_pan.InjectManager.InjectedBlocks [i].Coord];
				InjectManager.PlayInjectDestinationAnimation(wrapper);


            }
            
           
            AudioManager.Instance.Play(AudioType.Audio_BlackAppear);
            AudioManager.Instance.Play(AudioType.Audio_BlackGenerate);

            m_pan.InjectManager.Clear();
            node.SetEnd();
        }

	    public void PerformShieldEffect(CoreBlockCounter counter)
	    {
	        ShieldManager.CheckPlayShieldEffect(counter);
	    }



        /// <summary>
        /// Converts every crystal in the core board, then each crystal wrapper fades to 20 % over
        /// 0.5 s, swaps its sprite through RefreshBlock while dim, and fades back over 0.5 s. All
        /// crystals run in parallel, so the node ends after about 1 s.
        /// </summary>
        public void PerformCrystal(CheckNode node)
        {
            float duration = 0.5f;
            m_pan.CrystalManager.HandlerAllCrystal();
            Sequence seq = DOTween.Sequence();
            foreach (PuzzleBlockWrapper wrapper in m_blockWrapperArray)
            {
                if (wrapper != null && wrapper.Block != null)
                {
                    CoreBlock block = wrapper.Block;


                    if (CoreDefine.IsCrystal(block.ID))
                    {
                        Coordinate coord = block.Coord;
                        wrapper.RemoveAnimator(true);
                        Sequence item = DOTween.Sequence();
                        item.Append(wrapper.Image.DOFade(0.2f,duration).OnComplete(()=>{
                            RefreshBlock(coord);
                        }));
                        item.Append(wrapper.Image.DOFade(1f,duration).OnComplete(()=>{
                            
                        }));

                        seq.Insert(0,item);
                        FXManager.PlayCrystalSwitchFX(block.Coord);
                    }
                }
            }
            AudioManager.Instance.Play(AudioType.Audio_CrystalVary);
            seq.OnComplete(()=>{
                
                node.SetEnd();
            });
        }


        /// <summary>
        /// EliminateCheck is ended first so matching waits for the belt, and is readied again with
        /// FallCheck once the move is done. After the core belt move, each belt cell's current
        /// block has its wrapper seated and tweened to that cell; cells with no core block are
        /// skipped, and a block without a wrapper has its cell cleared while an empty delay
        /// sequence keeps the combined sequence BeltMoveTime long.
        /// </summary>
        public void PerformBeltMove(CheckNode node)
        {
          
            m_checkNodes[CheckTag.EliminateCheck].SetEnd();
            m_pan.BeltManager.PerformBeltMove();
            Sequence seq = DOTween.Sequence();

            for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++)
            {

                Dictionary<Coordinate, CoreBlockExtra> oneCircle = m_pan.BeltManager.Circle[i];
                foreach (var kv in oneCircle)
                {
                    Coordinate coord = kv.Key;
                    Coordinate nextCoord = kv.Value.NextCoord;
            
                    if (m_pan [coord] == null)
                    {
                        continue;
                    }
                    PuzzleBlockWrapper wrapper = m_pan[coord].Wrapper;
                    
                    Vector3 pos = CoreUtility.CoordinateToPosition(coord);
                    if (wrapper != null)
                    {
                        PlaceWrapper(wrapper,coord);

                        var t1 = wrapper.transform.DOLocalMove(pos, BeltMoveTime).OnComplete (() => {
                            wrapper.RefreshPosition ();
                            
                        });
                        seq.Insert (0, t1);
                    }
                    else
                    {
                        PlaceWrapper (null, coord);

                        Sequence emptySeq = DOTween.Sequence();
                        emptySeq.SetDelay (BeltMoveTime);
                        seq.Insert(0,emptySeq);

                    }
                }
            }


            // Each scrolling belt graphic slides to x −35.5 during the move and then snaps back to
            // −106.5, ready for the next move.
            for (int i = 0; i < m_blockExtraList.Count; i++)
            {
                RectTransform trans = m_blockExtraList[i];
                var t1 = trans.DOAnchorPosX(-35.5f, BeltMoveTime).OnComplete(()=>{
                    trans.anchoredPosition = new Vector2(-106.5f, 0);
                });
            }

           
                
                
            seq.OnComplete(()=>{

                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);


                if (m_pan.CheckCollectBlockFall())
                {
                    m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
                }

                node.SetEnd();
            });
			AudioManager.Instance.Play (AudioType.Audio_BeltMove);
        }


        /// <summary>
        /// When the roll is due, the core board flips to its other side and each affected cell is
        /// refreshed and plays the roll and the wrapper's flip action, with EliminateCheck and
        /// FallCheck readied; otherwise each cell shows a countdown hint of CurrentCD − 1. After
        /// 0.6 s the node ends and EnergyCheck is readied.
        /// </summary>
        public void PerformPanRoll(CheckNode node)
        {
            
            if (m_pan.PanRollManager.CheckShouldPerformPanRoll())
            {
                
                m_pan.PanRollManager.RollToOtherSide();

				for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; i++) {
						PanRollBlock rollBlock = m_pan.PanRollManager.RollBlockList [i];
						Coordinate coord = rollBlock.PanBlock.Coord;
						RefreshCoordinate (coord);
						PanRollManager.PlayPanRollAction (coord);

                        //翻面同时触发翻面物体行为
						PanRollManager.PlayWrapperAction(coord);
				}

				AudioManager.Instance.Play (AudioType.Audio_OverTurn);
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
            }
            else{

                for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; i++)
                {
                    PanRollBlock rollBlock = m_pan.PanRollManager.RollBlockList[i];
                    Coordinate coord = rollBlock.PanBlock.Coord;
                    PanRollManager.PlayPanRollHintAction(coord, m_pan.PanRollManager.CurrentCD - 1);
                }

				AudioManager.Instance.Play (AudioType.Audio_BlankHint);
            }

            m_timer.AddTimerEvent(0.6f,()=>{
                node.SetEnd();
                m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);
            });
        }

        /// <summary>
        /// Refreshes every bomb's wrapper; if any bomb's LifeCD has reached 0 or below, the battle
        /// moves to level failed and the explosion sound plays. The node ends at once either way,
        /// and a bomb without a wrapper is logged and skipped.
        /// </summary>
        public void PerformBomb(CheckNode node)
        {
            bool isDead = false;
            for (int i = 0; i < m_pan.BombBlocks.Count; i++)
            {
                if (m_pan.BombBlocks[i].Data.TurnData.LifeCD <= 0)
                {
                    isDead = true;
                }
                PuzzleBlockWrapper wrapper = this[m_pan.BombBlocks[i].Coord];
                if (wrapper == null) {
                    Debug.LogError ("Bomb wrapper can't be null");
                    continue;
                }
                wrapper.Refresh ();
            }
            if (isDead)
            {
                
                //Game Over
                m_battleMain.PerformTransition (new BattleToLevelFailedTransition (),m_battleMain);
                AudioManager.Instance.Play(AudioType.Audio_BombExplode);
            }
            node.SetEnd();
        }

        public void PerformRelocate(CheckNode node)
        {
            // A fixed intro comes first: with ISAutoRelocate the no-move banner shows for 1 s
            // before the black hole appears, otherwise the hole appears after 0.1 s.
            Sequence relocateSeq = DOTween.Sequence();

            Tweener t1;
            if (ISAutoRelocate)
            {
                NoPossibleMove.SetActive(true);

                Sequence t1Seq = DOTween.Sequence();
                t1Seq.AppendInterval(1.0f)
                    .OnComplete(()=>{
                        NoPossibleMove.SetActive(false);
                        BlackHole.SetActive(true);
                    });
                relocateSeq.Append(t1Seq);
               
                ISAutoRelocate = false;

            }else{
                Sequence t1Seq = DOTween.Sequence();
                t1Seq.AppendInterval(0.1f)
                    .OnComplete(()=>{
                        BlackHole.SetActive(true);
                    });
                relocateSeq.Append(t1Seq);
            }

            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                Coordinate coord = m_pan.ValidCoords[i];
                CoreBlock block = m_pan.GetRelocatedBlock(coord);

                if (block != null && block.Wrapper != null)
                {
                    var perSeq = DOTween.Sequence();
                    t1 = block.Wrapper.transform.DOMove(BlackHole.transform.position, 1.0f);
                    Tweener t2 = block.Wrapper.transform.DOScale(Vector3.zero, 0.1f);
                    perSeq.Append(t1).Insert(0.1f,t2);
                    
                    // The first flight is appended and every later one joined to it, so all blocks
                    // fly into the hole together once the intro is over.
                    if(i==0)
                    {
                        relocateSeq.Append(perSeq);
                    }
                    else{
                        relocateSeq.Join(perSeq);
                    }

                }       
            }
            // Wrappers are seated at their relocated cells before ApplyRelocateArray commits the
            // new layout; a relocated block without a wrapper gets one, with a warning.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i,j);
                    CoreBlock block = m_pan.GetRelocatedBlock(coord);
                    if (block != null && block.IsActive)
                    {
                        if (block.Wrapper == null)
                        {
                            GameDebug.LogWarning("The wrapper miss when relocating. " + coord);
                            GenerateWrapper(block);
                        }
                        PlaceWrapper(block.Wrapper, coord);
                    }
                }
            }

            m_pan.ApplyRelocateArray ();
            bool isFirstMove = true;
            // isFirstMove repeats the append-then-join pattern for the return, so all blocks grow
            // back and move to their new cells together, starting after the flight into the hole
            // ends.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    CoreBlock block = m_pan [coord];
                    if (block != null)
                    {
                        if (m_pan.CanRelocate(coord))
                        {
                            PuzzleBlockWrapper wrapper = block.Wrapper;
                            
                            Sequence perSeq = DOTween.Sequence();
                            Tweener t2 = wrapper.transform.DOScale(Vector3.one, 0.1f);
                            Tweener t3 = wrapper.transform.DOLocalMove(CoreUtility.CoordinateToPosition(coord), 1.0f);
                            perSeq.Append(t2).Join(t3);
                            if (isFirstMove)
                            {
                                isFirstMove = false;
                                relocateSeq.Append(perSeq);
                            }
                            else
                            {
                                relocateSeq.Join(perSeq);
                            }
                        }
                    }
                }
            }

            // When everything has played, the hole is hidden, the proper's relocation is closed,
            // the node ends and EliminateCheck is readied for matches the new layout may hold.
            relocateSeq.Play().OnComplete(()=>{
                BlackHole.SetActive(false);
                ProperManager.RelocateEnd();
                node.SetEnd();
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
            });
        }

        /// <summary>
        /// After the core energy step every energy block's cell is refreshed; m_energyAttackTime
        /// later the level's EnergyDamage is sent to the enemy and only then does the node end.
        /// </summary>
        public void PerformEnergy(CheckNode node)
        {
            m_pan.EnergyManager.PerformEnergy();
            foreach (KeyValuePair<CoreBlock, bool> item in m_pan.EnergyManager.EnergyDic)
            {
                RefreshCoordinate(item.Key.Coord);

            }

            AudioManager.Instance.Play (AudioType.Audio_EnergyAttack);
            m_timer.AddTimerEvent(EnergyManager.m_energyAttackTime, () =>
            {
                DamageToEnemyEventArg arg = new DamageToEnemyEventArg();
                arg.Damage = m_currentLevelData.EnergyDamage;
                EventSystem.Instance.FireDamageToEnemyEvent(this, arg);
                node.SetEnd();
            });
        }

        /// <summary>
        /// Moves the stage to LastBonus_2 and picks cells from the moves or time left. With none
        /// the node ends at once. Otherwise one effect per cell flies in turn from LastBonusRoot in
        /// 0.2 s; on arrival the cell turns into a skill block, scores 3000 and reports how many
        /// remain, then reveals the next effect. Example with 3 cells: the first arrival has left 2
        /// and shows fxList[1], the second left 1 shows fxList[2], the third left 0 shows none.
        /// </summary>
        public void PerformLastBonus1(CheckNode node)
        {
            UnHint();
            m_currentStage = PanStage.LastBonus_2;

            Vector3 fxPos = FXManager.FrontRoot.transform.InverseTransformPoint(LastBonusRoot.transform.position);
            fxPos.z = -1.0f;

            List<Coordinate> coords = null;
            if (m_currentLevelData.LimitType == LimitType.move ) {
                coords = m_pan.GetLBRewardBaseMove (m_battleMain.BattleTurn);
            } else {
                coords = m_pan.GetLBRewardBaseTime (m_battleMain.BattleTime);
            }

            if (coords.Count == 0) {
                m_checkNodes [CheckTag.LastBonus_1].SetEnd ();
            } else {
                Sequence seq = DOTween.Sequence();

                var fxList = new List<GameObject> ();

                for (int i = 0; i < coords.Count; i++) {

                    Coordinate coord = coords [i];
                    CoreBlock block = m_pan [coord];

                    if (block == null) {
                        Debug.LogError ("Error to turn last bonus");
                        continue;
                    }

                    Vector3 pos = CoreUtility.CoordinateToPosition (block.Coord);
                    pos = BlockPosToFXPos (pos);
                    pos.z = -1.0f;

                    GameObject fx = AssetManager.Instance.LoadInstance ("FX_FlyToPan", FXManager.FrontRoot.transform, fxPos, Vector3.zero, Vector3.one);
                    // Only the first effect is visible at the start; each arrival switches on the
                    // next one.
                    fx.gameObject.SetActive (i == 0);
                    fxList.Add (fx);

                    var left = coords.Count - i - 1;

                    seq.Append (fx.transform.DOLocalMove (pos, 0.2f)).AppendCallback (() => {
                        AssetManager.Instance.DeSpawn (fx);
                        m_pan.TurnToLastBonusSkill (coord);
                        ChangeWrapper (block);
                        

                        RefreshCoordinate (coord);
                        BattleLimitArg arg = new BattleLimitArg ();
                        arg.LimitValue = left;
                        EventSystem.Instance.FireBattleLimitChangeEvent (this, arg);
						m_puzzleCounter.AddScore (3000, block.Coord);

                        if(left>0)
                        {
                            fxList[coords.Count - left].gameObject.SetActive(true);
                        }
                    });
                }


                // After the last conversion the node ends and the spawner change is scheduled.
                seq.OnComplete (()=>{

                    m_checkNodes [CheckTag.LastBonus_1].SetEnd ();
                    prepareSpawnAllTypeBlocks();
                    fxList.Clear ();
                });
            }
        }

        /// <summary>
        /// Waits TimeBeforeFallingAllBlocks (5 s by default) on the local Timer before switching
        /// the spawner to LastBonus mode.
        /// </summary>
        void prepareSpawnAllTypeBlocks()
        {
            m_timer.AddTimerEvent(TimeBeforeFallingAllBlocks, () => {
                m_pan.Spawner.SpawnMode = SpawnMode.LastBonus;
            });
        }

        /// <summary>
        /// Turns the core board's elimination units into scheduled work on the local Timer: each
        /// affected cell gets its action, an explode sound and a score at a delay worked out from
        /// the trigger patterns. Scores are summed per cell in a ScoreMap and added after all
        /// units, one timer per cell. The node ends once the longest block action, its ExpTime plus
        /// delay, has passed.
        /// </summary>
        public void PerformEliminate(CheckNode node)
        {
            float longestTime = 0.0f;
            List<CoreEliminateUnit> units = m_pan.EliminateUnits;
            CoreBlockCollectCommand commmand = new CoreBlockCollectCommand(m_pan);

            ScoreMap scoreMap = new ScoreMap();

            var caculatedCoords = new List<Coordinate> ();

            for (int i = 0; i < units.Count; i++)
            {
                CoreEliminateUnit unit = units[i];
                EliminatedTargets target = unit.EliTarget;

                // For swap, fall, explosion and proper triggers the first trigger block earns the
                // match score at once (delay 0), and the matched cells clear at delay 0, scored as
                // targets (Ignore) unless a proper caused the elimination.
                if (unit.TriggerType == TriggerType.AutoFall || unit.TriggerType == TriggerType.SwitchMatch || unit.TriggerType == TriggerType.Explode || unit.TriggerType ==TriggerType.Proper) {
                    
                    //ignore trigger,caculate trigger score
                    var triggerBlock = unit.TriggerBlock [0];
                    int triggerScore = m_puzzleCounter.GetMatchScore (unit.Method, triggerBlock.Data.MatchData.MatchType, m_currentCombo);

                    scoreMap.AddScore (triggerBlock.Coord, triggerScore, 0);

                    
                    //排除trigger的eliminateInfo
                    for (int j = 0; j < target.NormalPairs.Count; j++) {
                        Coordinate coord = target.NormalPairs [j];
                        if(target.EliminatedInfos.ContainsKey(coord)){
                            EliminatedCoordInfo info = target.EliminatedInfos [coord];
                            
                            bool ignore = unit.TriggerType == TriggerType.Proper ? false : true;
                            var argg = new ScoreArg(triggerBlock.Coord,0,ignore);
                            EliminateCoordInfo (info,0, argg,scoreMap,ref longestTime,caculatedCoords,unit.EliTarget.GenerateBlocks,unit.TriggerType);
                        }else
                        {
                            Debug.LogError("Error to find info");
                        }
                    }

                    
                }
                else{
                    // Other triggers clear each matched cell on its own, delayed by its trigger
                    // method's zero-distance offset when it records one: 0 for line and square
                    // methods, FIVEFLYTIME + 0.2 for colour and clear-all methods.
                    for(int j=0;j<target.NormalPairs.Count;j++)
                    {
                        Coordinate coord = target.NormalPairs[j];
                        
                        
                        if(target.EliminatedInfos.ContainsKey(coord))
                        {
                            EliminatedCoordInfo info = target.EliminatedInfos [coord];
                            var argg = new ScoreArg(info.Coord,0,false);
                            float toffset = 0;
                            if (info.TriggerInfo != null && info.TriggerInfo.Method != FindBlockMethods.None) {
                                toffset = GetOffsetDelay (info.TriggerInfo.Method, 0);
                            }
                            EliminateCoordInfo (info,toffset, argg,scoreMap,ref longestTime,caculatedCoords,unit.EliTarget.GenerateBlocks,unit.TriggerType);
                        }
                    }


                }


                // trigger exp
				if (target.TriggerExpPairs.Count != 0) {
					// Explosion chains get a start time per trigger from CaculateBaseDelay.
					var delayDic = CaculateBaseDelay (target, unit.SwitchType);

					// Five-type swaps play one same-colour skill effect up front, centred on
					// whichever of the two trigger blocks is the five block.
					if (unit.SwitchType == SwitchType.FiveL || unit.SwitchType == SwitchType.FiveFour
						|| unit.SwitchType == SwitchType.FiveT || unit.SwitchType == SwitchType.FiveFive || unit.SwitchType == SwitchType.Five) {
						SkillFXArg arg = new SkillFXArg ();
						arg.Center = CoreDefine.IsFive (unit.TriggerBlock [0].ID) ? unit.TriggerBlock [0].Coord : unit.TriggerBlock [1].Coord;
						arg.Children = unit.FiveMatchableBlocks;
						arg.MatchType = MatchType.SwitchMatch;
						arg.Method = FindBlockMethods.SameColor;
						FXManager.PlaySkillFX (arg);
					}

						
					for (int j = 0; j < target.TriggerExpPairs.Count; j++) {

						TriggerExplodePair pair = target.TriggerExpPairs [j];

						foreach (var kv in pair.Pair) {
							TriggerInfo trigger = kv.Key;
							var children = kv.Value;

							CoreBlock fxBlock = null;
							EliminatedCoordInfo eliminatedInfo = null;
							if (target.EliminatedInfos.ContainsKey (trigger.Coord)) {
								eliminatedInfo = target.EliminatedInfos [trigger.Coord];
								fxBlock = eliminatedInfo.GetBlock ();
							} else {
								eliminatedInfo = new EliminatedCoordInfo (trigger.Coord, new List<BlockStatePair> (), trigger);
							}

							float baseTime = delayDic [trigger];


							// A trigger's own skill effect is left out only for the first pair of
							// a five-group swap when the trigger is one of the swapped blocks and
							// still holds a block; every other trigger schedules one at its base
							// time.
							if (j != 0 || !CoreDefine.IsGroupFive (unit.SwitchType) || (fxBlock == null ||
							    ((unit.TriggerBlock [0] == null || unit.TriggerBlock [0].Coord != trigger.Coord)
							    && (unit.TriggerBlock [1] == null || unit.TriggerBlock [1].Coord != trigger.Coord)))) {
								SkillFXArg arg = new SkillFXArg ();
								arg.Center = trigger.Coord;
								var childrenEliInfo = new List<ICollectable> ();
								for (int k = 0; k < children.Count; k++) {
									var childrenWrapper = this [children [k]];
									CoreBlock block = null;
									if (childrenWrapper != null) {
										block = childrenWrapper.Block;
									} 
									// A child joins the effect only if the trigger has no colour
									// (MatchType.None), the child's colour equals the trigger's,
									// or the trigger is SwitchMatch and the child is matchable.
									if (trigger.Match == MatchType.None || (block != null && ( block.MatchType == trigger.Match || (trigger.Match == MatchType.SwitchMatch && CoreDefine.IsMatchable(block.MatchType)) ))) {
										childrenEliInfo.Add (target.EliminatedInfos [children [k]].GetExceptPanBlock ());
									}
							
								}
								arg.Children = childrenEliInfo;
								// Without a trigger block that can match, the effect's colour is
								// drawn at random from the block types in this battle.
								if (fxBlock == null || !fxBlock.CanMatch) {

									BlockType[] randomTypes = m_pan.OnBattleTypes;
									var randomType = randomTypes [UnityEngine.Random.Range (0, randomTypes.Length)];
									arg.MatchType = BlockInstanceDataManager.Instance.GetData ((int)randomType).MatchData.MatchType;
								} else {
									arg.MatchType = fxBlock.MatchType;
								}


								arg.Method = trigger.Method;

								var timerEvent = new TimerEvent<SkillFXArg> (baseTime, FXManager.PlaySkillFX, arg);
								m_timer.AddTimerEvent (timerEvent);
							}

							int triggerScore = 0;


							// The trigger earns its explosion score only when it still has a block
							// and the swap is not FourL, Five or LL.
							if (fxBlock != null &&
							    unit.SwitchType != SwitchType.FourL && unit.SwitchType != SwitchType.Five && unit.SwitchType != SwitchType.LL) {
								triggerScore = m_puzzleCounter.GetExpScore (fxBlock.ID);
							}
							scoreMap.AddScore (trigger.Coord, triggerScore, baseTime);
					
							var argg = new ScoreArg (trigger.Coord, baseTime, true);

							// The trigger cell clears at its base time plus the method's
							// zero-distance offset, and each child at the base time plus the
							// offset for its distance: a line trigger at 0.05 reaches a child
							// three cells away at 0.05 + 3 × LINETIME.
							float blockTime = baseTime + GetOffsetDelay (trigger.Method, 0);
							EliminateCoordInfo (eliminatedInfo,blockTime, argg ,scoreMap,ref longestTime,caculatedCoords,unit.EliTarget.GenerateBlocks,unit.TriggerType);

							for (int k = 0; k < children.Count; k++) {
								var child = children [k];

								var info = target.EliminatedInfos [child];

								float delay = baseTime + GetOffsetDelay (trigger.Method, CoreUtility.Distance (trigger.Coord, child));

								var argh = new ScoreArg (trigger.Coord, delay, false);
								EliminateCoordInfo (info, delay, argh, scoreMap, ref longestTime,caculatedCoords,unit.EliTarget.GenerateBlocks,unit.TriggerType);
							}


						}
					}
				}
				// The unit's block counts are merged into one collect command, fired once after
				// all units.
				commmand.counter.MergeCounter (unit.EliTarget.Counter);

            }

            // One timer per cell adds its summed score at the delay its first score recorded.
            foreach (var kv in scoreMap.map) {
                var pp = new TimerEvent<int,Coordinate> (kv.Value.Delay, m_puzzleCounter.AddScore,kv.Value.Score,kv.Key);
                
                m_timer.AddTimerEvent (pp);
            }

            
            PerformCombo();


            // Rage grows by the number of matchable blocks only while Running, so last-bonus
            // clears add none.
            if(m_currentStage == PanStage.Running)
            {
                RageManager.AddRage(commmand.counter.MatchableCount);
            }
            

            FireCollectCommand(commmand);
            
            EliminateArg eliminateArg = new EliminateArg();
            eliminateArg.Counter = commmand.counter.Counter;
            EventSystem.Instance.FireEliminateEvent(this,eliminateArg);
           
            // longestTime only tracks normal blocks, so pan-block, buff and special actions are
            // expected to finish within it.
            m_timer.AddTimerEvent(longestTime,()=>{
                node.SetEnd();
            });

            PerformShieldEffect(commmand.counter);

            // Blocks left in PreExplode state refresh their swelling animation.
            var allBlocks = m_pan.GetAllBlockCoordinates();
            for (int i = 0; i < allBlocks.Count; i++) {
                var allBlockWrapper = this [allBlocks [i]];
                if (allBlockWrapper != null && allBlockWrapper.Block.EliminateState == EliminateState.PreExplode) {
                    allBlockWrapper.CheckRefreshExplodeSwellAction ();
                }
            }
        }


        /// <summary>
        /// Gives each trigger of the first explode pair a start time by swap type. FourT fires rows
        /// at 0, X at 0.1 and columns at 0.2. FourL staggers columns at (k + 1) × FOURLDELAY and
        /// rows at k × FOURLDELAY, so with 0.05 two columns start at 0.05 and 0.10 and two rows at
        /// 0 and 0.05. Five-group swaps wait FIVEFLYTIME; anything else starts at 0.
        /// </summary>
        Dictionary<TriggerInfo,float> CaculateBaseDelay(EliminatedTargets target,SwitchType switchType)
        {
            var delayDic = new Dictionary<TriggerInfo,float>();

			if (target.TriggerExpPairs.Count != 0) {
				TriggerExplodePair pairz = target.TriggerExpPairs [0];
				bool isFive = false;
				if (switchType == SwitchType.FourT) {
					foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kvv in pairz.Pair) {
						if (kvv.Key.Method == FindBlockMethods.Column) {
							delayDic.Add (kvv.Key, 0.2f);
						} else if (kvv.Key.Method == FindBlockMethods.X) {
							delayDic.Add (kvv.Key, 0.1f);
						} else if( kvv.Key.Method == FindBlockMethods.Row){
							delayDic.Add (kvv.Key, 0);
						}
					}
				} else if (switchType == SwitchType.FourL) {
					List<TriggerInfo> columns = new List<TriggerInfo> ();
					List<TriggerInfo> rows = new List<TriggerInfo> ();
					foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kvv in pairz.Pair) {
						if (kvv.Key.Method == FindBlockMethods.Column) {
							columns.Add (kvv.Key);
						} else if (kvv.Key.Method == FindBlockMethods.Row) {
							rows.Add (kvv.Key);
						} else {
							Debug.LogWarning ("Please check four l ");
						}
					}
					for (int kkk = 0; kkk < columns.Count; kkk++) {
						delayDic.Add (columns [kkk], (kkk + 1) * FOURLDELAY);
					}
					for (int kkk = 0; kkk < rows.Count; kkk++) {
						delayDic.Add (rows [kkk], (kkk) * FOURLDELAY);
					}
					
				} else if (CoreDefine.IsGroupFive (switchType)) {
					foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kvv in pairz.Pair) {
						delayDic.Add (kvv.Key, PuzzleFxDefine.FIVEFLYTIME);
					}
					isFive = true;
					
				} else {
					foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kvv in pairz.Pair) {
						delayDic.Add (kvv.Key, 0);
					}
				}

				// Each later pair starts from its last parent's delay plus the parent method's
				// offset for the distance, clamped to 0..0.6; five-group swaps use a flat FIVETIME
				// instead, and a pair without parents starts at 0. A trigger already timed keeps
				// its first value. Example: a parent at 0.1 with a line method, four cells away,
				// gives 0.1 + 4 × LINETIME, at most 0.6.
				for (int j = 1; j < target.TriggerExpPairs.Count; j++) {

					float delayOffset = 0;
					var toffsetList = target.TriggerExpPairs [j].Parents;
					if (toffsetList.Count != 0) {
						var tempInfo = toffsetList [toffsetList.Count - 1];
						if (delayDic.ContainsKey (tempInfo)) {
							delayOffset = delayDic [tempInfo];
						} else {
							Debug.LogError ("Caculate the delay error , please Check !");
						}
						foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kkv in target.TriggerExpPairs[j].Pair) {
							if (!delayDic.ContainsKey (kkv.Key)) {
                                float m_delay = 0;
                                if (isFive) {
                                    m_delay = PuzzleFxDefine.FIVETIME;
                                } else {
                                    int distance = CoreUtility.Distance(kkv.Key.Coord, tempInfo.Coord);
                                    float offset = GetOffsetDelay(tempInfo.Method, distance);
                                    m_delay = Mathf.Clamp(delayOffset + offset, 0, 0.6f);
                                }
								delayDic.Add (kkv.Key, m_delay);
							} else {
								Debug.LogError ("Trigger Coord is exis !");
							}
						}
					} else {
						foreach (KeyValuePair<TriggerInfo,List<Coordinate>> kkv in target.TriggerExpPairs[j].Pair) {
							if (!delayDic.ContainsKey (kkv.Key)) {
								delayDic.Add (kkv.Key, 0);
							} else {
								Debug.LogError ("Trigger Coord is exis !");
							}
						}
					}
				}
            }
            return delayDic;
        }

            

		/// <summary>
		/// Line methods add LINETIME per cell of distance and square methods SQUARETIME per cell;
		/// colour and clear-all methods wait FIVEFLYTIME + 0.2 whatever the distance. Any other
		/// method logs an error and gives 0.
		/// </summary>
		public float GetOffsetDelay(FindBlockMethods method ,int distance = 0)
        {
			float delay = 0;

			if (CoreDefine.IsLineMethod (method)) {
                delay = distance * PuzzleFxDefine.LINETIME;
            }
            else if(CoreDefine.IsSquareMethod(method))
            {
                delay = distance * PuzzleFxDefine.SQUARETIME;
            }
            else if (method == FindBlockMethods.SameColor || method == FindBlockMethods.AllBlocks) {
                delay = PuzzleFxDefine.FIVEFLYTIME + 0.2F;
            }
            else{
                Debug.LogError("Trigger Time Not support!");
            }

            return delay;
        }

		/// <summary>
		/// Fixed delay by block kind: five 0, four 0.05, T 0.025, L 0.1; any other id logs and
		/// gives 0.
		/// </summary>
		private float GetEliminateDelay(int id)
        {
            float delay = 0;
            if (CoreDefine.IsFive(id))
            {
                delay = 0;
            }
			else if(CoreDefine.IsFour(id))
            {
                delay = 0.05f;
            }
            else if(CoreDefine.IsT(id)){
                delay = 0.025f;
            }
			else if (CoreDefine.IsL (id)) {
				delay = 0.1f;
			}
            else {
				Debug.LogError ("delay not found");
			}
            return delay;
        }

		/// <summary>
		/// A cell already handled in this pass is skipped, so overlapping patterns neither animate
		/// nor score it twice, except for Skill triggers, which may hit a cell again. Every element
		/// of the cell gets its action and its sound at delay; matchable blocks add their score at
		/// scoreArg.Delay, which can differ from delay. longestTime keeps the largest ExpTime +
		/// delay of normal blocks: ExpTime 0.3 at delay 0.15 gives 0.45.
		/// </summary>
		private void EliminateCoordInfo(EliminatedCoordInfo info,float delay,ScoreArg scoreArg,ScoreMap scoreMap,ref float longestTime,List<Coordinate> caculatedCoords,List<CoreBlock> generateBlocks,TriggerType triggerType)
        {
			if (caculatedCoords.Contains (info.Coord) && triggerType != TriggerType.Skill) {
				return;
			}
			caculatedCoords.Add (info.Coord);
            for (int i = 0; i < info.EliminatedElements.Count; i++)
            {
                BlockStatePair pair = info.EliminatedElements[i];

                bool isDestory = pair.IsDestroy;
                ICollectable block = pair.Block;
                
                

                if (CoreDefine.IsBlock(block.ID))
                {
                    CoreBlock normalBlock = block as CoreBlock;
                    if (normalBlock != null)
                    {
                        float executeTime = normalBlock.Data.ExpTime + delay;
                        TimerEvent t2 = new TimerEvent<CoreBlock ,bool,List<CoreBlock>,TriggerType>(delay,PerformBlockAction,normalBlock,isDestory,generateBlocks,triggerType);
                       
                        m_timer.AddTimerEvent(t2);

                        if (CoreDefine.IsMatchable(normalBlock.ID))
                        {
							int score = 0;
							if (scoreArg.Ignore) {
								score = m_puzzleCounter.GetBlockTargetScore(normalBlock.ID, isDestory);
							} else {
								score = m_puzzleCounter.GetBlockScore(normalBlock.ID, isDestory);
							}




							scoreMap.AddScore (normalBlock.Coord, (int)score, scoreArg.Delay);
                        }
                       

                        longestTime = executeTime > longestTime ? executeTime : longestTime;
                    }
                }
                else if (CoreDefine.IsPanBlock(block.ID))
                {
                    CorePanBlock panBlock = block as CorePanBlock;
                    if (panBlock != null)
                    {
                        
                        TimerEvent t = new TimerEvent<CorePanBlock,bool>(delay,PerformPanBlockAction,panBlock,isDestory);
                        m_timer.AddTimerEvent(t);

						int score = m_puzzleCounter.GetPanBlockScore(panBlock.ID,isDestory);
						scoreMap.AddScore(panBlock.Coord, (int)score, scoreArg.Delay);
                    
                    }
                }
                else if (CoreDefine.IsBuff(block.ID))
                {
                    CoreBlockBuff buff = block as CoreBlockBuff;
                    if (buff != null)
                    {
                        
                        TimerEvent t = new TimerEvent<CoreBlockBuff, bool>(delay, PerformBuffAction, buff, isDestory);
                        m_timer.AddTimerEvent(t);

						int score = m_puzzleCounter.GetBuffScore(buff.ID,isDestory);
						scoreMap.AddScore(buff.Coord, (int)score, scoreArg.Delay);
                    }
                }
                else if (CoreDefine.IsSpecial(block.ID))
                {
                    CoreSpecialBlock special = block as CoreSpecialBlock;
                    if (special != null) {
                        TimerEvent t = new TimerEvent<CoreSpecialBlock>(delay, PerformSpecialAction, special);
                        m_timer.AddTimerEvent(t);
                    }
                }
            
                TimerEvent soundEvent = new TimerEvent<ICollectable,bool>(delay,PlayExplodeSound,block,isDestory);
                m_timer.AddTimerEvent(soundEvent);

            }

        }


        /// <summary>
        /// Replaces the wrapper at the generated block's cell, pulses it to 1.2 and back over 0.4
        /// s, and plays the creation sound.
        /// </summary>
        private void PerformGenerateAction(CoreBlock block )
        {
            ChangeWrapper(block);

            PuzzleBlockWrapper wrapper = this[block.Coord];
            wrapper.transform.DOScale(1.2f,0.2f).SetLoops(2,LoopType.Yoyo);
            PlayGenerateSound(block);
        }

        /// <summary>
        /// Needs the Bear_TwoFour target item; without it nothing is removed or scored. Each
        /// wrapper showing this block moves to the front FX root, wobbles while growing, then flies
        /// on a curve to the target while shrinking to half, after a 0.2 s lead-in; the target
        /// reacts and the wrapper is despawned. Matches are removed from the list after the loop,
        /// because the loop walks it by index.
        /// </summary>
        private void PerformSpecialAction(CoreSpecialBlock specialBlock)
        {
            var targetitem = TargetPanel.GetUILimintItemByType (CollectType.Bear_TwoFour);
            if (targetitem == null) {
                Debug.Log ("PerformSpecialAction: targetItem is null");
                return;
            }
            Vector3 targetpos = targetitem.transform.position;

            List<PuzzleSpecialBlock> removeList = new List<PuzzleSpecialBlock>();

            for (int j = 0; j < m_specialWrappers.Count; j++)
            {
                PuzzleSpecialBlock specialWrapper = m_specialWrappers[j];


               if(specialWrapper.Block == specialBlock)
               {
                removeList.Add(specialWrapper);

                Sequence seq = DOTween.Sequence();
                var startpos = specialWrapper.transform.position;
                specialWrapper.transform.SetParent(FXManager.FrontRoot.transform);
                Vector3 orgScale = specialWrapper.transform.localScale;
                seq.Append(specialWrapper.transform.DOScale(orgScale*1.2f, 0.1f));
                seq.Join(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.1f));

                seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f));
                seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 8), 0.1f));
                seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -5), 0.1f));
                seq.Append(specialWrapper.transform.DOLocalRotate(Vector3.zero, 0.1f));

                seq.Insert (0.1f, specialWrapper.transform.DOScale(orgScale * 1.1f, 0.4f));

                var path = TweenUtility.GetBezierMovePath(specialWrapper.transform.position, targetpos, true);
                seq.Append(specialWrapper.transform.DOPath(path, 0.8f, PathType.CatmullRom).SetEase(Ease.InCubic));
                seq.Join(specialWrapper.transform.DOScale(orgScale * 0.5f, 0.8f).SetEase(Ease.InCubic));
                seq.OnComplete(()=>{
                    targetitem.DoTargetShow();
                    AssetManager.Instance.DeSpawn(specialWrapper.gameObject);
                });
                seq.PrependInterval(0.2f);
                seq.Play();
            }
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                m_specialWrappers.Remove (removeList [i]);
                
            }
            int specialScore = m_puzzleCounter.GetSpecialScore(specialBlock.ID);
            m_puzzleCounter.AddScore (specialScore, specialBlock.Coord);
        }

        /// <summary>
        /// The buff wrapper first checks its buff. A destroyed buff flies to its target item when
        /// one exists and plays its effect; if the core cell is then empty, the block that was
        /// under it plays its effect too, using the end id for multi-life blocks. A surviving buff
        /// plays the effect of the block under it and advances that block's data. The cell is
        /// refreshed last.
        /// </summary>
        private void PerformBuffAction(CoreBlockBuff buff, bool isDestroy)
        {
            Coordinate buffCoord = buff.Coord;
            Vector3 fxpos = CoordinateToFXPostion(buffCoord);

            CoreBlock blockUnderBuff = null;
            PuzzleBlockWrapper buffWrapper = this[buffCoord];
            if (buffWrapper != null)
            {
                buffWrapper.CheckBuff();
                blockUnderBuff = buffWrapper.Block;
            }

            if (isDestroy)
            {
                var targetitem = TargetPanel.GetUILimintItemByType((CollectType)buff.ID);
                
                if(targetitem != null && isDestroy)
                {
                    FXManager.CollectBuff(buff,fxpos,targetitem.transform.position,
                    ()=>{
                        targetitem.DoTargetShow();
                    });
                }
                FXManager.PlayEliminateFXWithBuff(buff.Data.EffectData, fxpos, false);


                if(blockUnderBuff != null && m_pan[buffCoord] == null)
                {
                    if(CoreDefine.IsMutilLifeBlock(blockUnderBuff.ID))
                    {
                        int nextBlockID = CoreDefine.GetLastIdAfterEliminate(blockUnderBuff.ID);
                        BlockInstanceData nextData = BlockInstanceDataManager.Instance.GetData(nextBlockID);
                        FXManager.PlayEliminateFXWithBuff(nextData.EffectData, fxpos, blockUnderBuff.IsBuffEffected);
                    } 
                    else{
                        FXManager.PlayEliminateFXWithBuff(blockUnderBuff.Data.EffectData, fxpos, blockUnderBuff.IsBuffEffected);
                    }
                }
                
            }
            else if(blockUnderBuff != null)
            {

                FXManager.PlayEliminateFXWithBuff(blockUnderBuff.Data.EffectData, fxpos, blockUnderBuff.IsBuffEffected);
                RefreshBlockDataAfterEliminate(blockUnderBuff);
            }
            
            RefreshBlock(buffCoord);
        }

        /// <summary>
        /// Plays the pan block's eliminate effect at its cell and redraws its image from the core
        /// pan block.
        /// </summary>
        private void PerformPanBlockAction(CorePanBlock panBlock, bool isDestroy)
        {
            Coordinate coord = panBlock.Coord;
            Vector3 fxpos = CoordinateToFXPostion(coord);
            FXManager.PlayEliminateFX(panBlock.PanData.EffectData, fxpos);
            RefreshPanBlock(coord);
        }

		/// <summary>
		/// Runs at a block's scheduled time during elimination: plays its explosion effect and
		/// advances multi-life data, then handles its special kind (proper collect, collect block,
		/// add move or time, mole, big-block piece), scores non-matchable blocks and finally
		/// removes or refreshes its wrapper.
		/// </summary>
		private void PerformBlockAction(CoreBlock block, bool isDestroy,List<CoreBlock> generateblocks,TriggerType triggerType)
        {
            Coordinate coord = block.Coord;
            Vector3 pos = CoordinateToWorldPosition(coord);



            //特效爆炸
            if (!CoreDefine.IsSkill (block.ID) && triggerType != TriggerType.AutoMove) {
                Vector3 fxPos = FXManager.FrontRoot.transform.InverseTransformPoint (pos);
                
                //由于播放会出现覆盖，要判断一下，是否会存在一个以上的为0个物体
                if (CoreDefine.IsMutilLifeBlock (block.ID) && m_pan [coord] == null) {
                    int nextBlockID = CoreDefine.GetLastIdAfterEliminate (block.ID);
                    BlockInstanceData nextData = BlockInstanceDataManager.Instance.GetData (nextBlockID);
                    FXManager.PlayEliminateFX (nextData.EffectData, fxPos);
                } else {
                    FXManager.PlayEliminateFX (block.Data.EffectData, fxPos);
                }
                RefreshBlockDataAfterEliminate(block);
            }

            // A proper-collect block waits its EliTime, then an icon of the item flies on a curve
            // to the item button over CollectProperTime; on arrival the button pulses and one item
            // of that id is reported collected.
            if (CoreDefine.IsPropers(block.Data.BlockCollectID))
            {
                m_timer.AddTimerEvent (block.Data.EffectData.EliTime, () => {
                    UIBattleItem itemTarget = ProperManager.GetItemById (block.Data.BlockCollectID);
                    Vector3 blockFXPos = CoordinateToFXPostion(block.Coord);
					Vector3 toPos = FXManager.FrontRoot.transform.InverseTransformPoint (itemTarget.m_Button.transform.position);
                    GameObject fx = AssetManager.Instance.LoadInstance ("FX_BlockCollect", FXManager.FrontRoot.transform, blockFXPos, Vector3.zero, Vector3.one);
                    fx.transform.localScale = new Vector3 (1.3f, 1.3f, 1.0f);
                    Image image = fx.GetComponent<Image> ();
					image.sprite = SpriteUtility.GetSprite (itemTarget.m_ItemImage.sprite.name);

                    Vector3[] path  = TweenUtility.GetBezierMovePath(blockFXPos, toPos, true);

                    int ColletID = block.Data.BlockCollectID;

                    Sequence seq = DOTween.Sequence();
                    seq.Append(fx.transform.DOScale(Vector3.one, CollectProperTime));
                    seq.Insert(0, fx.transform.DOLocalPath(path, CollectProperTime, PathType.CatmullRom, PathMode.Ignore));
                    seq.OnComplete(()=>{
                        AssetManager.Instance.DeSpawn(fx);
                        itemTarget.m_Button.transform.DOScale(1.1f,0.3f).SetLoops(2,LoopType.Yoyo);

                        CollectProperArg arg = new CollectProperArg();
                        arg.Count = 1;
                        arg.Id = ColletID;
                        EventSystem.Instance.FireCollectProperEvent(this, arg);
                    });

                    seq.Play();
                });
            }
            else if(CoreDefine.IsCollectBlock(block.ID))
            {
                PuzzleBlockWrapper wrapper = this[block.Coord];
                float FLYTIME = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;

                Coordinate collectCoord = block.Coord - new Coordinate(0, 1);
                Vector3 curPos = CoordinateToWorldPosition(block.Coord);
                Vector3 targetPos = CoordinateToWorldPosition(collectCoord);
                Vector3 endPos = Vector3.Lerp(curPos, targetPos, 0.6f);

                float scale = 0.35f;

                Sequence seq = DOTween.Sequence();
                var move = wrapper.transform.DOMove(endPos, FLYTIME);
                var sc = wrapper.transform.DOScale(scale, FLYTIME);
                seq.Append (move).Join (sc);
                wrapper.transform.SetParent (FXManager.FrontRoot.transform);
            }else if(CoreDefine.IsAdd(block.ID) && m_currentStage == PanStage.Running)
            {
                Sequence flySeq = DOTween.Sequence();
                string flyObjPath = string.Empty;
                if (CoreDefine.IsAddMove(block.ID))
                {
                    flyObjPath = "FX_AddMoveFly";
                }
                else{
                    flyObjPath = "FX_AddTimeFly";
                }

                Vector3[] posPath = new Vector3[3];
                posPath[0] = CoordinateToWorldPosition(block.Coord);
                posPath[2] = ScoreRoot.transform.position;
                posPath[1] = ((posPath[0] + posPath[2])*0.2f + new Vector3(0,-3f,0));

                GameObject flyObj = AssetManager.Instance.LoadInstance(flyObjPath,FXFrontCanvas.transform,Vector3.zero,Vector3.zero,Vector3.one);

                flyObj.transform.localScale *= 2;
                flyObj.transform.position = posPath[0];
                Image flyImage = flyObj.GetComponent<Image>();
                if (flyImage != null)
                {
                    string subImage = block.Data.GetAddSubImage();
                    if(subImage != string.Empty)
                    {
                        flyImage.sprite = SpriteUtility.GetSprite(subImage);
                    }
                }

                Callback addCallback = () => {
                    RefreshLimitArg targ = new RefreshLimitArg();
                    targ.type = block.Data.AddType;
                    targ.count = block.Data.AddArg;
                    EventSystem.Instance.FireRefreshLimitEvent(this, targ);
                };
                // Extra moves are added at once, extra time only when the effect arrives; the
                // limit UI refreshes on arrival in both cases.
                if(block.Data.AddType == AddType.Move){
                    addCallback();
                }

                var endb = flyObj.transform.DOPath(posPath, 1.0f,PathType.CatmullRom).SetEase(Ease.InSine).OnComplete(()=>{
                    if (block.Data.AddType == AddType.Time){
                        addCallback();
                    }
                    EventSystem.Instance.FireRefreshLimitToUIEvent(this, null);
                    
                    AssetManager.Instance.DeSpawn(flyObj);
                });
                flySeq.Append(endb);

                var scale = ScoreRoot.transform.DOScale(1.2f,0.2f).SetLoops(2,LoopType.Yoyo);
                flySeq.Append(scale);

            }  
            else if (m_pan.MoleManager.MoleCollectDic.Count != 0 && m_pan.MoleManager.MoleCollectDic.ContainsKey(block) && isDestroy )
            {
                BlockInitArg argg = new BlockInitArg(m_pan);
                argg.Coord = block.Coord;
                argg.Id = m_pan.MoleManager.MoleCollectDic[block];
                m_pan.GenerateBlock(argg, true);

                isDestroy = false;
                m_pan.MoleManager.MoleCollectDic.Remove(block);
            }
            else if(CoreDefine.IsMole(block.ID))
            {
                 PuzzleBlockMoleWrapper wrapperMole = (PuzzleBlockMoleWrapper)this[block.Coord];
                 wrapperMole.Eliminated();
                 isDestroy = wrapperMole.Block.Life == 0;
            }
            else if(CoreDefine.IsBlankBlock(block.ID))
            {
                var bigBlock = ((CoreBlankBlock)block).BigBlock;
                if (bigBlock != null && BigBlockManager.BigBlockWrappers.ContainsKey(bigBlock.Coord )) 
                {
                    var wrapper = BigBlockManager.BigBlockWrappers[bigBlock.Coord];
                    if (!isDestroy)
                    {
                        wrapper.SetBigBlockState(BigBlockState.BigBlock_Eliminate);
                    }
                    else
                    {
                        wrapper.SetBigBlockState(BigBlockState.BigBlock_Dead);

                        var instanceBlock = Pan[bigBlock.GiftCoord];

                        FXManager.PlayBigBlockGenerateBlock(bigBlock);

                        var targetitem = TargetPanel.GetUILimintItemByType((CollectType)bigBlock.ID);

                        if (targetitem != null)
                        {
                            UnityTimer.Start(this, 0.5f, () => {

                                Vector3 startPos = BlockPosToFXPos(wrapper.transform.localPosition);
                                
                            FXManager.CollcetBigBlock(wrapper.Image.sprite, startPos, targetitem.transform.position,
                                () => {
                                    targetitem.DoTargetShow();

                                });
                        });
                   
                        }

                    }
                }
            }

            //分数
            if(!CoreDefine.IsMatchable(block.ID))
            {
                int score = m_puzzleCounter.GetBlockScore(block.ID, isDestroy);
                if(CoreDefine.IsMole(block.ID) && block.Life > 0)
                {
                    score = 0;
                }
                m_puzzleCounter.AddScore(score, block.Coord);
            }
       

            if (CoreDefine.IsMatchable(block.ID) && !ShieldManager.IsBlockedByShield(block.ID))
            {
                FXManager.PlayFlyCharBlockFX(block);
            }
            

            // A block replaced by a generated block at the same cell gets the generate action.
            // Otherwise matchable non-skill wrappers go after ExplodeWaitTime, collect blocks and
            // dead moles after their ExpTime so the fly animation can finish, and anything else at
            // once.
            if (isDestroy)
            {
				CoreBlock generateBlock = null; 

				if (generateblocks.Count != 0) {
					
					for (int i = 0; i < generateblocks.Count; i++) {
						CoreBlock obj = generateblocks [i];
						if (obj != null && obj.Coord == block.Coord) {
							generateBlock = obj;
							break;
						}
					}
					
				}

				if (generateBlock != null && generateBlock.Coord == block.Coord) {

					PerformGenerateAction(generateBlock);

				} else if (CoreDefine.IsMatchable (block.ID) && !CoreDefine.IsSkill (block.ID)) {
					
					
					TimerEvent rEvent = new TimerEvent<PuzzleBlockWrapper> (ExplodeWaitTime, RemoveWrapper, block.Wrapper);
					m_timer.AddTimerEvent (rEvent);
				} else if (CoreDefine.IsCollectBlock (block.ID) || (CoreDefine.IsMole (block.ID) && isDestroy)) {
					//不可匹配移除时间长度
					float FLYTIME = BlockInstanceDataManager.Instance.GetData (block.ID).ExpTime;
					TimerEvent rEvent = new TimerEvent<PuzzleBlockWrapper> (FLYTIME, RemoveWrapper, block.Wrapper);
					m_timer.AddTimerEvent (rEvent);
				} else {
					RemoveWrapper (block.Wrapper);
				}
            }
            else
            {
				// 炸到自己只修改了Sprite 没有也不能动画修改
				if (CoreDefine.IsMatchable (block.ID) && !CoreDefine.IsSkill (block.ID)) {
					
					TimerEvent rEvent = new TimerEvent<Coordinate> (ExplodeWaitTime, RefreshCoordinate, coord);
					m_timer.AddTimerEvent (rEvent);
				} else if(m_pan[coord] != null || !CoreDefine.IsBlankBlock(block.ID)){
					RefreshBlock(coord);
				}
            }
        }

        /// <summary>
        /// When a juice pan block is checked against a different type (id is read as a
        /// PanBlockType), the collect counter gets a negative entry for the juice.
        /// </summary>
        public void CheckPanBlockNegativeCollect(CorePanBlock panBlock, int id)
        {
            PanBlockType panType = (PanBlockType)id;
           
            if(panBlock.Type == PanBlockType.Juice && panType!=PanBlockType.Juice)
            {
                PerformCollectCounter(panBlock,true);
            }
        }

        /// <summary>
        /// Wraps one block in a new collect command, counted as negative when asked, and fires it
        /// through FireCollectCommand.
        /// </summary>
        private void PerformCollectCounter(ICollectable block ,bool isNegative=false)
        {
            CoreBlockCollectCommand commmand = new CoreBlockCollectCommand(m_pan);
            commmand.counter.AddBlock (block.ID,true,isNegative);
            FireCollectCommand(commmand);
        }

        /// <summary>
        /// Flies the wrapper 80 % of the way to the cell one lower in y over its ExpTime while
        /// shrinking to 0.35 on the front FX root, then removes the wrapper object.
        /// </summary>
        private void PerformCollectSpotAction(PuzzleBlockWrapper wrapper)
        {
            
			CoreBlock block = wrapper.Block;
			Coordinate coord = block.Coord;
			float FLYTIME = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;

			Coordinate collectCoord = coord - new Coordinate(0, 1);
			Vector3 curPos = CoordinateToWorldPosition(coord);
			Vector3 targetPos = CoordinateToWorldPosition(collectCoord);
			Vector3 endPos = Vector3.Lerp(curPos, targetPos, 0.8f);

			float scale = 0.35f;

			Sequence seq = DOTween.Sequence();
			var move = wrapper.transform.DOMove(endPos, FLYTIME);
			var sc = wrapper.transform.DOScale(scale, FLYTIME);
			seq.Append (move).Join (sc).OnComplete( () => {
				wrapper.Remove (false);
			});
			wrapper.transform.SetParent (FXManager.FrontRoot.transform);


        }

        /// <summary>
        /// Animates everything the core board moved or created this fall; the node ends when every
        /// fall tween has finished.
        /// </summary>
        public void PerformFall(CheckNode node)
        {


            // m_pan.Generate runs before FalledBlocks and ExplodeSquareCoords are read.
            m_pan.Generate();



            // Columns that had a square explosion, and the highest row among them; blocks landing
            // in those columns hop before falling.
            List<int> explodeColumns = new List<int>();
            int maxRow = 0;
            for (int i = 0; i < m_pan.ExplodeSquareCoords.Count; i++)
            {
                Coordinate coord = m_pan.ExplodeSquareCoords[i];
                int c = coord.x;
                maxRow = Mathf.Max(maxRow, coord.y);
                if (!explodeColumns.Contains(c))
                {
                    explodeColumns.Add(c);
                }
            }
            Sequence seq = DOTween.Sequence();

            List<CoreBlock> fallBlocks = new List<CoreBlock>(m_pan.FalledBlocks.Keys);
            for (int j = 0; j < fallBlocks.Count; j++)
            {
                CoreBlock block = fallBlocks[j];
                
                FallPath fallPath = m_pan.FalledBlocks [block];
                fallPath.DoBeforeHandler();
                Sequence s = DOTween.Sequence();
                // FetchWrapper only returns wrappers for blocks in Falling state; any other block
                // gets no animation here.
                PuzzleBlockWrapper wrapper = FetchWrapper(block);

                if (wrapper == null)
                {
                    continue;
                }
                Vector3[] path = fallPath.Vector3s.ToArray();
                
                wrapper.transform.localPosition = path[0];
                // Deeper blocks start later, capped: depth 3 waits 0.12 s, depth 10 would wait 0.4
                // s but is capped at 0.25 s.
                float delayTime = Mathf.Clamp(fallPath.Depth * FallDelayDump, 0, FallMaxDelay);


                // path.Length − 2 steps: a 5-point path gives GetDuration(3) = 0.208 with the
                // defaults. The 0.04 floor only applies to a single-point path, where GetDuration
                // returns 0.
                float duration = GetDuration(path.Length - 2);
                if (duration <= 0) {
                    duration = 0.04f;
                }
                Tweener t1 = wrapper.transform.DOScale(FallStartScale, FallstartScaleDuration);
				
				// Runs when the fall tween ends. A block due for collection is counted, flown into
				// its collect spot, given its destroy score and passed to CheckBeforeRemove, and
				// is not re-seated. A wrapper whose block is already gone is left alone. Any other
				// wrapper is seated at its block's cell and plays its landing action.
				Callback endFallFunc = () => {
					bool shouldDestory = block.ShouldCollectNow();
					if(shouldDestory)
					{
                        //收集冰封内容
                        PerformCollectCounter(block);
                        PerformCollectSpotAction(block.Wrapper);
                        int score = m_puzzleCounter.GetBlockScore(block.ID, true);
                        m_puzzleCounter.AddScore(score, block.Coord);
						m_pan.CheckBeforeRemove(block);
						return;
					}
					if(wrapper.Block == null ){
						//多个碰撞体问题
						return;
					}
					PlaceWrapper( wrapper, wrapper.BlockCoord);
					wrapper.EndFallAction();
				};

                List<int[]> transPair = fallPath.TransPair;

                if (transPair.Count == 0)
                {
                    // With SetSpeedBased DOTween reads the duration argument as a speed in units
                    // per second, so the time grows with the path's length.
                    var t2 = wrapper.transform.DOLocalPath(path, duration, PathType.Linear).SetSpeedBased(true).SetDelay(delayTime).SetEase(Ease.InSine);
                    

                    Coordinate startCoord = fallPath.Coords[0];
                    Coordinate endCoord = fallPath.Coords[fallPath.Coords.Count - 1];

                    // middle is 35 / 8 = 4.375 rows with the defaults. A block starting at most
                    // that many rows above the highest exploded row hops by Lerp(35, 0, (startY −
                    // maxRow − 1) / middle): one row above gives 35, three rows above about 19.
                    // Farther blocks wait the same ExplodeOffsetYDuration instead, so all falls in
                    // the column start together.
                    float middle = ExplodeMaxOffsetY / ExplodePerBlockOffsetY;
                    bool isEnterExplode = explodeColumns.Contains(endCoord.x);
                    if (isEnterExplode)
                    {
                        if (startCoord.y  - maxRow <= middle)
                        {
                            float offsetY = Mathf.Lerp(ExplodeMaxOffsetY, 0, ((startCoord.y - maxRow - 1) / middle));
                            Tweener t4 = wrapper.transform.DOLocalMoveY(path[0].y + offsetY, ExplodeOffsetYDuration);
                            Tweener t7 = wrapper.transform.DOScale(ExplodeScale, ExplodeOffsetYDuration / 2f);
                            s.Append (t4);
                            s.Join (t7);
                        }
                        else{
                            s.PrependInterval (ExplodeOffsetYDuration);
                        }
                    }

					s.Append (t2).OnComplete(()=>{
						endFallFunc();
					});

                }
                else
                {
                    // Transporter paths: the wrapper tweens along moveArray, which leaves out the
                    // jump from each entry to its exit, while a temporary parent object is shifted
                    // at the recorded waypoints, so the block jumps from an entry to the matching
                    // exit inside one continuous tween.
                    List<Coordinate> beforeMoveArray = new List<Coordinate>();
                    List<Coordinate> afterMoveArray = new List<Coordinate>();

					Dictionary<Coordinate,Coordinate> moveDic = new Dictionary<Coordinate, Coordinate> ();
                    
					List<Coordinate> moveArray = new List<Coordinate>();

					Coordinate orginfallCoord = fallPath.Nodes[0].Coord;
                    Coordinate lastoffsetCoord = new Coordinate(0,0);
					Coordinate currentOffsetCoord = new Coordinate (0, 0);

					Vector2 orginFallPos = CoreUtility.CoordinateToPosition(fallPath.Nodes[0].Coord);

                    TransporterType outType = TransporterType.None;

					int lastMoveIndex = 0;
                    for (int i = 0; i < fallPath.Nodes.Count; i++)
                    {
                        Coordinate testingCoord = fallPath.Nodes[i].Coord;
                        Coordinate caculateOffsetCoord = testingCoord - currentOffsetCoord;
                        if (fallPath.IsDownTransIn(testingCoord))
                        {
                            afterMoveArray.Add(caculateOffsetCoord);
                        }
                        else if (fallPath.IsTransIn(testingCoord))
                        {
                            beforeMoveArray.Add(caculateOffsetCoord);

							outType = m_pan.PanBlockArray[testingCoord.x,testingCoord.y].TransporterType;
						}
	
                        // At an exit reached from an entry, the gap between the last kept node and
                        // this node becomes an extra offset; later nodes are stored minus the
                        // summed offset, and the last kept node is mapped to the cell the parent
                        // must move to.
                        if (fallPath.IsUpTransOut(outType,testingCoord))
                        {
                            Coordinate lastCoord = moveArray[moveArray.Count -1];
							Coordinate lastCaculateCoord = lastCoord +  currentOffsetCoord;
						    Coordinate tempCoord = testingCoord - lastCaculateCoord;
						    lastoffsetCoord = tempCoord;
						    currentOffsetCoord += lastoffsetCoord;

							orginfallCoord += lastoffsetCoord;


                            Coordinate last = moveArray[moveArray.Count - 1];
							//记录出口
							if(!moveDic.ContainsKey(last)){
								moveDic.Add(moveArray[moveArray.Count - 1], orginfallCoord);
								lastMoveIndex = moveArray.Count -1;
							}
							else{
								Debug.Log("Error !");
							}
                        }
                        else
                        {
                            moveArray.Add(caculateOffsetCoord);
							
				
                        }
                    }
					// Maps each jump's waypoint index to the parent's offset from the path's first
					// cell.
					Dictionary<int,Vector3> moveIndexDic = new Dictionary<int, Vector3> ();
					foreach (KeyValuePair<Coordinate,Coordinate> item in moveDic) {
						int index = moveArray.IndexOf (item.Key);
						Coordinate toCoord = item.Value;

						moveIndexDic.Add (index, CoreUtility.CoordinateToPosition (toCoord) - orginFallPos);
					}


					List<Vector3> caculateMovePath = new List<Vector3>();

					for (int pp = 0; pp < moveArray.Count; pp++) {
							Vector3 pos = CoreUtility.CoordinateToPosition (moveArray [pp]);
							caculateMovePath.Add (pos);
					}
					GameObject father = new GameObject ();
					father.transform.SetParent (wrapper.transform.parent);
					father.transform.localPosition = Vector3.zero;
					father.transform.localScale = Vector3.one;
					wrapper.transform.SetParent (father.transform);

					// Each transporter pair takes two steps out of the duration count.
					float durationTime = GetDuration (path.Length - 2 - transPair.Count * 2);
                    Tweener t2 = wrapper.transform.DOLocalPath(caculateMovePath.ToArray(), durationTime,
                        PathType.Linear).SetDelay(delayTime).SetEase(Ease.InSine).OnWaypointChange(
							(int c) => {
						if(moveIndexDic.ContainsKey(c) )
						{
							father.transform.localPosition = moveIndexDic[c];
                            wrapper.transform.localScale = FallStartScale;
						}
					}).OnComplete(() => {
						// During a Reset (stage Pending) this is skipped; otherwise the wrapper is
						// put at its last point, the parent at its final offset, and the wrapper
						// moved back under its original parent before the temporary one is
						// destroyed.
						if(m_currentStage != PanStage.Pending ){
						if(moveDic.Count >0){
							wrapper.transform.localPosition = caculateMovePath[caculateMovePath.Count -1];
							int key = lastMoveIndex; 
							father.transform.localPosition = moveIndexDic[key];
						}


						wrapper.transform.SetParent( father.transform.parent);
						UnityEngine.GameObject.Destroy(father);
						}
					});
                    s.Append (t2).OnComplete (()=>{
						endFallFunc();
					});


                }
                // Blocks collected on landing skip the squash. Others squash, stretch and settle
                // through four scale and y tweens; the tail is a separate sequence held back by
                // s's full duration and may still be playing when the node ends.
                bool shouldCollcet = block.ShouldCollectNow();
                if (!shouldCollcet)
                {
                    Tweener t3 = wrapper.transform.DOScale(FallEndScale, FallEndScaleDuration);
                    Tweener t31 = wrapper.transform.DOScale(FallEndScale1, FallEndScale1Duration);
                    Tweener t32 = wrapper.transform.DOScale(FallEndScale2, FallEndScale2Duration);
                    Tweener t33 = wrapper.transform.DOScale(Vector3.one, 0.09f);

                    float origin = path[path.Length - 1].y;

                    Tweener t34 = wrapper.transform.DOLocalMoveY(origin + FallEndPosY, FallEndScaleDuration);
                    Tweener t35 = wrapper.transform.DOLocalMoveY(origin +FallEndPosY1, FallEndScale1Duration);
                    Tweener t36 = wrapper.transform.DOLocalMoveY(origin+FallEndPosY2, FallEndScale2Duration);
                    Tweener t37 = wrapper.transform.DOLocalMoveY(origin, 0.09f);

                    s.Join(t1);
                    s.Append(t3);
                    s.Join(t34);

                    Sequence sequence = DOTween.Sequence();
                    sequence.Append (t31);
                    sequence.Join (t35);
                    sequence.Append (t32);
                    sequence.Join (t36);
                    sequence.Append (t33);
                    sequence.Join (t37);

                    sequence.PrependInterval(s.Duration(true));
                   
                    sequence.Play();

                }
                seq.Insert(0, s);


                // Started after the tweens are built; the landing action runs from endFallFunc.
                wrapper.StartFallAction();

           }
            seq.Play().OnComplete(()=>{
				node.SetEnd();
			});
			AudioManager.Instance.Play (AudioType.Audio_BlockFall);
        }



        /// <summary>
        /// Pan-block image first, then the block wrapper, so both layers of the cell match the core
        /// board.
        /// </summary>
        public void RefreshCoordinate(Coordinate coord)
        {
            RefreshPanBlock(coord);
            RefreshBlock(coord);

            

        }

        /// <summary>
        /// Seats a wrapper, or null to clear, while keeping the grid and wrappers' Coord in step.
        /// An off-board cell is refused with a log; seating the same wrapper again does nothing; a
        /// different wrapper already there is deactivated and queued on BlocksManager's remove
        /// list; the incoming wrapper's old slot is cleared when it was active, on the board and
        /// different. Example: moving A from (1,2) onto B at (1,3) deactivates B, clears (1,2) and
        /// gives A Coord (1,3).
        /// </summary>
        public void PlaceWrapper(PuzzleBlockWrapper wrapper,Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                GameDebug.LogError ("Error Assign Wrapper , Please Check");
                return;
            }
            PuzzleBlockWrapper exsitWrapper = this[coord];
            if (exsitWrapper == wrapper) {

                return;
            }
            if(exsitWrapper != null)
            {
                exsitWrapper.IsActive = false;
                BlocksManager.AddRemoveWrapperList( exsitWrapper);

            }
            m_blockWrapperArray[coord.x,coord.y] = wrapper;
            if(wrapper != null)
            {
                //Try deassign
                if(wrapper.IsActive && CoreUtility.ValidCoordinate(wrapper.Coord)
                    && coord!=wrapper.Coord)
                {
                    m_blockWrapperArray[wrapper.Coord.x, wrapper.Coord.y] = null;
                }
                wrapper.SetCoord(coord);
                wrapper.IsActive = true;
            }
        }
        /// <summary>
        /// Stores the image for a cell and moves it to that cell's position; a null image only
        /// clears the slot.
        /// </summary>
        public void PlacePanBlockImg(Image img,Coordinate coord)
        {
            m_panBlockArray[coord.x,coord.y] = img;
            if(img != null)
            {
                img.transform.localPosition = CoreUtility.CoordinateToPosition(coord);
            }
        }
        public void RefreshPanBlockImgPosition(Coordinate coord)
        {
            UnityEngine.UI.Image img = m_panBlockArray[coord.x,coord.y];
            if(img != null)
            {
                img.transform.localPosition = CoreUtility.CoordinateToPosition(coord);
            }
        }

        /// <summary>
        /// Brings one cell's wrapper in line with the core block. An empty core cell removes a
        /// wrapper still claiming the cell; a block with no wrapper gets a new one, after any stale
        /// wrapper claiming the cell is removed; a wrapper of the right prefab is re-seated if
        /// needed and refreshed; a prefab mismatch replaces the wrapper.
        /// </summary>
        public void RefreshBlock(Coordinate coord)
        {
            if (!CoreUtility.ValidCoordinate(coord))
            {
                GameDebug.LogError ("Error Assign Wrapper , Please Check");
            }

            CoreBlock block = m_pan [coord];
            if (block == null)
            {
                if(this[coord] != null && this[coord].BlockCoord == coord)
                {
                    RemoveWrapper(this[coord]);
                }
            }   
            else
            {
                
                PuzzleBlockWrapper wrapper = block.Wrapper;
                
                if (wrapper == null)
                {
                    
                  
                    if(this[coord]!= null && this[coord].BlockCoord == coord)
                    {
                        RemoveWrapper(this[coord]);
                    }
                    wrapper = GenerateWrapper( block);
                    PlaceWrapper(wrapper, coord);
                    wrapper.Refresh();
                } else if(block.Data.Prefab == wrapper.PrefabName)
                {
                    
                    if(wrapper.Coord != coord)
                    {
                        PlaceWrapper(wrapper, coord);
                    }
                    wrapper.Refresh();
                    wrapper.RefreshPosition();
                }else{
                    RemoveWrapper(wrapper);
                    wrapper = GenerateWrapper(block);
                    PlaceWrapper(wrapper,coord);
                    wrapper.Refresh();

                }
            }
        }
        /// <summary>
        /// Only multi-life blocks change: their data is overwritten in place with the next id's
        /// data, so later reads see the weakened block.
        /// </summary>
        public void RefreshBlockDataAfterEliminate(CoreBlock block)
        {
            if (CoreDefine.IsMutilLifeBlock(block.ID))
            {
                int nextId = CoreDefine.GetNextIdAfterEliminate(block.ID);
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(nextId);
                block.Data.CopyDataFrom(data);
            }
            
        }

        /// <summary>
        /// Empty, Normal and Wall cells lose any image. Other types keep or gain one: a juice cell
        /// plays its appear effect only when its image is new, a pan-roll cell takes the sprite of
        /// its current side, and the rest use the pan data's name.
        /// </summary>
        public void RefreshPanBlock(Coordinate coord)
        {
            UnityEngine.UI.Image img = m_panBlockArray[coord.x,coord.y];
            CorePanBlock block = m_pan.PanBlockArray[coord.x,coord.y];
            
            if (block.Type == PanBlockType.Empty 
                || block.Type == PanBlockType.Normal
                || block.Type == PanBlockType.Wall)
            {
                if(img != null)
                {
                    AssetManager.Instance.DeSpawn(img.gameObject);
                    m_panBlockArray [coord.x, coord.y] = null;
                }
                
            }
            else{
                
                string imgName = block.PanData.Name;
                if(CoreDefine.IsJuice(block.ID))
                {
                    if(img == null)
                    {
                        JuiceManager.PlayJuiceAppearFx(coord);
                    }
                        
                   
                    
                }
                else if(CoreDefine.IsPanRoll(block.ID)){
                   
                    imgName = PanRollManager.GetCurrentPanSpriteName(coord);
                }
                if(img == null)
                {
                    Vector3 pos = CoreUtility.CoordinateToPosition(coord);
                    GameObject imgObj = AssetManager.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, pos, Vector3.zero, Vector3.one);
                    m_panBlockArray[coord.x,coord.y] = imgObj.GetComponent<UnityEngine.UI.Image>();
                    img = m_panBlockArray[coord.x,coord.y];
                }
                
                img.sprite = SpriteUtility.GetSprite(imgName);
            }
	
        }
        #endregion
        #endregion

        #region Input


        /// <summary>
        /// Timer events run before the state machine, so node ends and flag changes from callbacks
        /// are already applied when the current state's Reason runs; Act runs after Reason.
        /// </summary>
        private void Update()
        {

            m_timer.Update();
            ProperManager.Update ();
            Fsm.CurrentState.Reason(this);
            Fsm.CurrentState.Act(this);
            PanRollManager.Update();
        }
        #endregion


        #region Helper
        /// <summary>
        /// Converts a cell to world space through PanMaskRoot; the offset overload adds its offset
        /// in the pan's local units before converting.
        /// </summary>
        public Vector3 CoordinateToWorldPosition(Coordinate coord)
        {
            return PanMaskRoot.transform.TransformPoint(CoreUtility.CoordinateToPosition(coord));
        }

        public Vector3 CoordinateToWorldPosition(Coordinate coord,Vector2 offset)
        {
            Vector2 temp = CoreUtility.CoordinateToPosition(coord);
            temp += offset;
            return PanMaskRoot.transform.TransformPoint(temp);
        }

        /// <summary>
        /// Cell to a local position on the FX front root, where effect objects are parented.
        /// </summary>
        public Vector3 CoordinateToFXPostion(Coordinate coord)
        {
          
            Vector3 worldPos = CoordinateToWorldPosition(coord);
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);

        }



        /// <summary>
        /// Converts a position local to moveVars.MoveBlock into the FX front root's space.
        /// </summary>
        public Vector3 BlockPosToFXPos(Vector3 pos)
        {
            Vector3 worldPos = moveVars.MoveBlock.transform.TransformPoint(pos);
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);
        }


        public Vector3 WorldPosToFXPostion(Vector3 worldPos)
        {
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);
        }

        public Vector3 FXPosToWorldPos(Vector3 fxPos)
        {
            return FXManager.FrontRoot.transform.TransformPoint(fxPos);
        }




        /// <summary>
        /// Each collect command goes out in its own EliminateCollect event.
        /// </summary>
        private void FireCollectCommand(CoreCommand commmand)
        {
            EliminateCollectArg arg = new EliminateCollectArg();
            arg.Commands.Add(commmand);
            EventSystem.Instance.FireEliminateCollectEvent(this, arg);
        }

        #endregion


        #region API

        /// <summary>
        /// Runs only while Running. The turn's attack comes either from a charged rage skill, with
        /// one command per block type 140001 to 140006 each counting SkillCostBlock as a skill
        /// attack, or from the skill spawner. The swap and skill flags are copied into the argument
        /// before being cleared, and then EliminateEnd is fired.
        /// </summary>
        public void EndFalling()
        {

            if (m_currentStage == PanStage.Running)
            {
                FXManager.PlayComboFX(CurrentCombo);

                EliminateEndArg argg = new EliminateEndArg();
				CoreEliminateInfoCommand commands = null;
                if ( RageManager.FetchRageSkill ()) {
					commands = new CoreEliminateInfoCommand ();
					int cost = GameConfigDataManager.Instance.SkillCostBlock;
					for (int i = 140001; i <= 140006; i++) {
						BlockEliminateInfo addi = new BlockEliminateInfo ();
						addi.attackType = CoreAttackType.Skill;
						addi.count = cost;
						addi.type = (BlockType)i;
						commands.info.Add (addi);
					}
					Debug.Log ("Perform Range !");
				} else {
					commands = m_pan.SkillSpawner.FetchCommands (RageManager.Used);
				}
				argg.Command = commands;
				argg.IsSwtich = IsSwitch;
				argg.IsMoLiCanUseSkill = CanMoLiUseSkill;
                

                m_isSwitch = false;
                m_roundEnd = false;
                CanMoLiUseSkill = false;

                EventSystem.Instance.FireEliminateEndEvent(this,argg);
            }

        }

        /// <summary>
        /// True only while the state machine reports state id 1.
        /// </summary>
        private bool CanUnLock()
        {
            if(Fsm.CurrentStateID == 1)
            {
                return true;
            }
            return false;
        }

     
        /// <summary>
        /// Props can be used only while Running in state id 1 and when no prop is still in its
        /// Running stage.
        /// </summary>
        public bool CanUseProper()
        {
            //解决道具使用问题，一个道具使用过程中，不能使用attack道具
            if (CurrentStage == PanStage.Running && Fsm.CurrentStateID == 1)
            {
                if (ProperManager.CurrentState != null && ProperManager.CurrentState.Stage == ProperStage.Running)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancels any hint first, so repeated calls restart the timers instead of stacking them:
        /// the move hint shows after HintTime and the belt hint after BeltHintTime.
        /// </summary>
        public void StartCheckHint()
        {
            UnHint();
            m_timer.AddTimerEvent(HintTime, Hint);
            m_timer.AddTimerEvent (BeltHintTime, HintBelt);
        }



        /// <summary>
        /// A null wrapper is ignored. The cell is cleared only while the wrapper is active and
        /// still the one seated at its Coord; otherwise a duplicate warning is logged. The
        /// wrapper's Remove runs in both cases, and blank wrappers are removed through their own
        /// type.
        /// </summary>
        public void RemoveWrapper(PuzzleBlockWrapper wrapper)
        {
            

            if(wrapper != null){
                if (CoreUtility.ValidCoordinate (wrapper.Coord) &&  wrapper == this [wrapper.Coord] && wrapper.IsActive) {
                    PlaceWrapper (null, wrapper.Coord);
                } else {
                    GameDebug.LogWarning ("Duplicate wrapper, blockCoord:" + wrapper.Block.Coord  +" coord: " + wrapper.Coord);
                }
                if (CoreDefine.IsBlankBlock(wrapper.Block.ID)) {
                    ((PuzzleBlockBlankWrapper)wrapper).Remove (false);
                }
                else{
                    wrapper.Remove(false);
                }

            }
            
        }

        /// <summary>
        /// The core board is told before the block leaves it, then the block and its wrapper are
        /// removed; an empty cell does nothing.
        /// </summary>
        public void RemoveWrapperAndBlock(Coordinate coord)
        {
            PuzzleBlockWrapper wrapper = this[coord];
            if (wrapper != null)
            {

                m_pan.CheckBeforeRemove(wrapper.Block);
                m_pan.RemoveBlock(wrapper.Block);
                RemoveWrapper(wrapper);
                
            }
        }


        /// <summary>
        /// Builds a wrapper for the block without seating it and adds it to BlocksManager's
        /// generate list; callers seat it with PlaceWrapper.
        /// </summary>
        public PuzzleBlockWrapper GenerateWrapper( CoreBlock block)
        {
            BlockWrapperInitArg arg = new BlockWrapperInitArg();
            arg.Block = block;
            arg.PanScene = this;
            arg.Coord = block.Coord;
            PuzzleBlockWrapper wrapper = PuzzleBlockWrapper.Instantiate(arg);
            BlocksManager.AddGenerateWrapperList(wrapper);
            return wrapper;
        }
        /// <summary>
        /// Replaces whatever wrapper sits at the block's cell with a new one built from the block.
        /// </summary>
        public void ChangeWrapper(CoreBlock block)
        {
            if (block == null) {
                Debug.LogWarning ("Block is null ,please check !");
                return;
            }
            Coordinate coord = block.Coord;
            RemoveWrapper(this[coord]);
            PuzzleBlockWrapper wrapper = GenerateWrapper(block);
            PlaceWrapper(wrapper, coord);
        }
       
        /// <summary>
        /// Only blocks in Falling state get a wrapper: newly generated blocks always get a new one,
        /// others keep theirs or get one built. Any other state returns null, which PerformFall
        /// skips.
        /// </summary>
        PuzzleBlockWrapper FetchWrapper(CoreBlock block)
        {
            PuzzleBlockWrapper wrapper = null;
            if(block == null)
            {
                return null;
            }
            
            if(block.State == BlockState.Falling)
            {
                if(m_pan.GeneratedBlocks.ContainsValue(block))
                {
                    wrapper = GenerateWrapper(block);
                }
                else if( block.Wrapper != null)
                {
                    wrapper = block.Wrapper;
                }
                
                if(wrapper == null)
                {
                    
                    wrapper = GenerateWrapper(block);
                }
            }

            return wrapper;
        }

        #endregion

        #region Music


        private void PerformCombo()
        {
            PlayEliminateSound();
            //Play Sound by CurrentCombo
        }

        /// <summary>
        /// One clip per combo level, named Audio_Eliminate plus CurrentCombo + 1, from 1 to 8.
        /// </summary>
        private void PlayEliminateSound()
        {
            string s = (CurrentCombo + 1).ToString();
            string audioName = AudioType.Audio_Eliminate.ToString() + s;
            AudioManager.Instance.Play(audioName, null);
        }

		/// <summary>
		/// The first matching kind wins, checked top to bottom, and a few kinds are matched by
		/// exact id; one pair of ids plays a different clip when the block survives. Blocks of no
		/// listed kind play nothing.
		/// </summary>
		private void PlayExplodeSound(ICollectable block,bool isDestroy)
        {
            AudioType t = AudioType.None;
			if (CoreDefine.IsFour(block.ID)) {
                t = AudioType.Audio_FourEliminate;
            } else if (CoreDefine.IsFive(block.ID)) {
                t = AudioType.Audio_FiveEliminate;
            }
            else if (CoreDefine.IsT(block.ID))
            {
                t = AudioType.Audio_TEliminate;
            }
			else if (CoreDefine.IsL(block.ID)) {
                t = AudioType.Audio_LEliminate;
            }
            else if (CoreDefine.IsCookie(block.ID))
            {
                t = AudioType.Audio_TeaEliminate;
            }
			else if (block.ID == 140065 || block.ID == 140064 ) {
                if (isDestroy)
                {
                    t = AudioType.Audio_MoleEliminate;
                }
                else{
                    t = AudioType.Audio_Stun;
                }
            }
			else if (CoreDefine.IsCrystal(block.ID)) {
                t = AudioType.Audio_CrystalEliminate;
            }
			else if (block.ID == 140063) {
                t = AudioType.Audio_BoneEliminate;
            }
			else if (CoreDefine.IsBomb(block.ID)) {
                t = AudioType.Audio_BombEliminate;
            }
			else if (CoreDefine.IsCollectBlock(block.ID)) {
                t = AudioType.Audio_Collect;
            }
			else if (block.ID == 140054) {
                t = AudioType.Audio_IceEliminate;
            }
            else if (CoreDefine.IsAddMove(block.ID))
            {
                t = AudioType.Audio_AddMoveEliminate;
            }
            else if(CoreDefine.IsAddTime(block.ID)){
                t = AudioType.Audio_AddTimeEliminate;
            }
			else if (CoreDefine.IsJam (block.ID)) {
				t = AudioType.Audio_JAMEliminate;
			}
			else if (block.ID == 700001) {
				t = AudioType.Audio_IceEliminate;
			}
			else if (CoreDefine.IsSpecial(block.ID)) {
				t = AudioType.Audio_BearEliminate;
			}
			else if (CoreDefine.IsShield(block.ID)){
				t = AudioType.Audio_ShieldEliminate;
			}
            else if (CoreDefine.IsGift(block.ID))
            {
                t = AudioType.Audio_Gift;
            }
			else if (CoreDefine.IsInjection(block.ID)) {
				t = AudioType.Audio_BlackEliminate;
			}
            if (t != AudioType.None)
            {
                AudioManager.Instance.Play(t);
            }


        }

		/// <summary>
		/// The five check reads the block's ID and the others its Type; anything else logs and
		/// plays nothing.
		/// </summary>
		private void PlayGenerateSound(CoreBlock block )
        {
			AudioType t = AudioType.None;
			if (CoreDefine.IsFive (block.ID)) {
                t = AudioType.Audio_GenFiveBlock;
            }
			else if (CoreDefine.IsFour (block.Type)) {
                t = AudioType.Audio_GenFourBlock;
            }
			else if (CoreDefine.IsT (block.Type)) {
                t = AudioType.Audio_GenTBlock;
            }
			else if (CoreDefine.IsL (block.Type)) {
                t = AudioType.Audio_GenLBlock;
            }
            else
            {
                Debug.Log("Gen Error");
            }
            if (t != AudioType.None)
            {
                AudioManager.Instance.Play(t);
            }
            
        }

        private void PlayGroupSwitchSound(SwitchType type)
        {
            AudioType t = AudioType.None;
            if (t != AudioType.None)
            {
                AudioManager.Instance.Play(t);
            }
        }
        #endregion

        #region FX

        /// <summary>
        /// Turns on every envelope flash overlay and shows the banner for the player's language
        /// (AOYI_EN for English, AOYI otherwise) for 2 s; the overlays stay on until
        /// StopEnvelopFlash.
        /// </summary>
        private void PlayEnvelopFlash()
        {
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(true);
            }
            Sequence seq = DOTween.Sequence();

            if (UserDataManager.Instance.UserInfoData.Language == LanguageType.EN) {
                AOYI_EN.SetActive (true);
            } else {
                AOYI.SetActive (true);
            }
            AudioManager.Instance.Play (AudioType.Audio_Fever);

            seq.AppendInterval(2f).OnComplete(()=>{
                if (UserDataManager.Instance.UserInfoData.Language == LanguageType.EN) {
                    AOYI_EN.SetActive (false);
                } else {
                    AOYI.SetActive (false);
                }
            });
        }

        /// <summary>
        /// Turning shields on also hides the boss flash.
        /// </summary>
        public void PlayShieldFlash(bool isPlay)
        {
            for (int i = 0; i < m_shieldObjs.Count; i++)
            {
                m_shieldObjs[i].SetActive(isPlay);
            }

            if(isPlay)
            {
                PlayBossSkillFlash(false);
            }
        }

        /// <summary>
        /// Boss flash overlays go on when an enemy turn-block skill is readied and off on
        /// StopBossFlash, shield build and Reset.
        /// </summary>
        public void PlayBossSkillFlash(bool isPlay)
        {
            for (int i = 0; i < m_bossFlashObjs.Count; i++)
            {
                m_bossFlashObjs[i].SetActive(isPlay);
            }
        }

        private void StopEnvelopFlash()
        {
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(false);
            }
        }

        /// <summary>
        /// Driven by ProperHighLightPan, together with the mask and canvas order.
        /// </summary>
        private void PlayPropersFlash(bool isPlay)
        {
            for (int i = 0; i < m_PropersFlashObjs.Count; i++)
            {
                m_PropersFlashObjs[i].SetActive(isPlay);
            }
        }
        #endregion

        #region Hint

        /// <summary>
        /// Marks hinting and asks the wrappers in ValidMatchPair slots 0 to 2 to hint, skipping
        /// empty slots. UnHint reads the same slots, so it un-hints the right wrappers only if the
        /// pair is unchanged between the calls.
        /// </summary>
        private void Hint()
        {
            CoreBlock[] block = m_pan.ValidMatchPair;







            m_isHint = true;

            if (block[0] != null)
            {
                this[block[0].Coord].Hint();
            }
            if (block[1] != null)
            {
                this[block[1].Coord].Hint();
            }
            if (block[2] != null)
            {
                this[block[2].Coord].Hint();
            }
        }


        /// <summary>
        /// If a hint is showing, the three slot wrappers are un-hinted; if not, the pending Hint
        /// timer is removed. The belt hint is stopped in both cases.
        /// </summary>
        public void UnHint()
        {
            if (m_isHint)
            {
                CoreBlock[] block = m_pan.ValidMatchPair;

                m_isHint = false; ;
                if (block[0] != null)
                {
                    this[block[0].Coord].UnHint();
                }
                if (block[1] != null)
                {
                    this[block[1].Coord].UnHint();
                }
                if (block[2] != null)
                {
                    this[block[2].Coord].UnHint();
                }
            }
            else
            {
                m_timer.RemoveTimerEvent(Hint);
            }
            UnHintBelt ();
                
        }


		/// <summary>
		/// Runs only when the board has belt extras. For each belt loop, three markers follow its
		/// cells, closed by repeating the first, at 0.1 s per point, starting 0, 0.05 and 0.07 s
		/// apart: a loop of 8 cells runs 9 points in 0.9 s. Markers start rotated 90° when the
		/// first step's y change exceeds its x change. It schedules itself again after
		/// BeltHintTime, so the hint repeats until UnHintBelt.
		/// </summary>
		void HintBelt()
		{
			if (m_pan.BeltManager.BlockExtraDic.Count != 0) {
				List<List<Vector3>> hintArray = new List<List<Vector3>> ();
				for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++) {
						
					List<Vector3> path = new List<Vector3> ();

					Dictionary<Coordinate,CoreBlockExtra> oneCircle = m_pan.BeltManager.Circle [i];

					foreach (KeyValuePair<Coordinate,CoreBlockExtra> kdd in oneCircle) {
						Coordinate coord = kdd.Key;
						Vector3 extraPosition = CoordinateToWorldPosition (coord);
						path.Add (extraPosition);
					}
						
					hintArray.Add (path);
				}

				for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++) {
					List<Vector3> path = hintArray [i];
					path.Add (path [0]);
					Sequence seq = DOTween.Sequence ();

					GameObject hintObj0 = AssetManager.Instance.LoadInstance ("Pre_BeltHint", FXManager.FrontRoot.transform, 
                        Vector3.zero, Vector3.zero, Vector3.one);
				    GameObject hintObj1 = AssetManager.Instance.LoadInstance("Pre_BeltHint", FXManager.FrontRoot.transform,
                        Vector3.zero, Vector3.zero, Vector3.one);
                    GameObject hintObj2 = AssetManager.Instance.LoadInstance("Pre_BeltHint", FXManager.FrontRoot.transform,
                        Vector3.zero, Vector3.zero, Vector3.one);

                    Vector3 pathDic = path [1] - path [0];
                    Quaternion quater = Quaternion.identity;
                    if (pathDic.y > pathDic.x) {
                        quater = Quaternion.Euler (0,0,90f);
                    } else {
                        quater = Quaternion.Euler (0,0,0);
                    }

                    hintObj0.transform.position = path [0];
                    hintObj1.transform.position = path [0];
                    hintObj2.transform.position = path [0];

                    hintObj0.transform.localRotation = quater;
                    hintObj1.transform.localRotation = quater;
                    hintObj2.transform.localRotation = quater;



					Tweener t0 = hintObj0.transform.DOPath (path.ToArray (), path.Count * 0.1f, PathType.Linear, PathMode.TopDown2D).SetLookAt (0).SetEase (Ease.Linear).OnComplete (()=>{
					});


					Tweener t1 = hintObj1.transform.DOPath (path.ToArray (), path.Count * 0.1f,
						PathType.Linear, PathMode.TopDown2D).SetLookAt (0).SetDelay(0.05f).SetEase (Ease.Linear).OnComplete (()=>{

						});
					Tweener t2 = hintObj2.transform.DOPath (path.ToArray (), path.Count * 0.1f, 
						PathType.Linear, PathMode.TopDown2D).SetLookAt (0).SetDelay(0.07f).SetEase (Ease.Linear).OnComplete (()=>{
						});

					seq.Join (t0);
					seq.Join (t1);
					seq.Join (t2);


					seq.Play ().OnComplete (()=>{
						
						AssetManager.Instance.DeSpawn(hintObj0);
						AssetManager.Instance.DeSpawn(hintObj1);
						AssetManager.Instance.DeSpawn(hintObj2);
						m_beltHintSeq.Remove (seq);

					});
					m_beltHintSeq.Add (seq);
				}

				m_timer.AddTimerEvent (BeltHintTime, HintBelt);
			}
		}

		/// <summary>
		/// The loop never advances i: Kill(true) completes each sequence, whose OnComplete despawns
		/// its markers and removes it from m_beltHintSeq, so index 0 always holds the next one. The
		/// pending HintBelt timer is removed as well.
		/// </summary>
		void UnHintBelt()
		{
			if (m_beltHintSeq.Count != 0) {
				for (int i = 0; i < m_beltHintSeq.Count; ) {
					m_beltHintSeq [i].Kill (true);
				}
				m_beltHintSeq.Clear ();
			}
				
			m_timer.RemoveTimerEvent (HintBelt);
		}
		#endregion

        #region Perform 2

        /// <summary>
        /// Destroys the cell's pan-block image object outright and clears the slot.
        /// </summary>
        public void RemovePanBlock(Coordinate coord)
        {
            UnityEngine.UI.Image img = m_panBlockArray[coord.x,coord.y];
			if(img != null){
				GameObject.Destroy(img.gameObject);
				m_panBlockArray[coord.x,coord.y] = null;

			}
        }

        /// <summary>
        /// In a tutorial the highlight can be switched off but never on.
        /// </summary>
        public void ProperHighLightPan(bool ishighlight)
        {
            if (!IsTutorial || !ishighlight) {
                CanvasHighLight (ishighlight);
                ProperPanMask.enabled = ishighlight;
                PlayPropersFlash (ishighlight);
            }

        }

        /// <summary>
        /// Highlighting lifts the pan canvases to sorting orders 15 to 25 so they draw over the
        /// rest of the UI; switching off returns them to −5 to 2. The order among them stays the
        /// same: pan root, pan, blocks, front FX.
        /// </summary>
        void CanvasHighLight(bool ishighlight)
        {
            if (ishighlight) {
                PanCanvas.sortingOrder = 18;
                BlockCanvas.sortingOrder = 20;
                PanRootCanvas.sortingOrder = 15;
                FXFrontCanvas.sortingOrder = 25;
            }
            else{
                PanCanvas.sortingOrder = -2;
                BlockCanvas.sortingOrder = 0;
                PanRootCanvas.sortingOrder =-5;
                FXFrontCanvas.sortingOrder = 2;
            }
        }
        #endregion

        #region Event_Handle

        /// <summary>
        /// A new level picked for the board (a week battle's reset) brings its layout first.
        /// </summary>
        void HandleResetPanData(object sender, System.EventArgs e)
        {
            RefreshPan();
        }

        /// <summary>
        /// A missing argument is treated as a later reset, not the first.
        /// </summary>
        void HandleResetGame(object sender, ResetGamePuzzleArg e)
        {
            if (e != null)
            {
                Restart(e.IsFirstReset);
            }
            else
            {
                Restart(false);
            }
        }


        #endregion

        #region PLAYER_INPUT


        /// <summary>
        /// Prop actions (Fan, LuckStar, FiveBlock) apply only in state id 1 with a prop ready and,
        /// in a tutorial, on an allowed cell; the BlockClick event fires for every click.
        /// </summary>
        public void Click( ICollectable block)
        {
            Coordinate coord = block.Coord;

            if (Fsm.CurrentStateID == 1 && (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(block.Coord))))
            {
                if (ProperManager.InProperReady)
                {
                    if (ProperManager.ProperType == BlockProperType.Fan)
                    {
                        ProperManager.PerformFanProper(coord);
                    }
                    else if (ProperManager.ProperType == BlockProperType.LuckStar)
                    {
                        ProperManager.PerformLuckStar(coord);
                    }
                    else if (ProperManager.ProperType == BlockProperType.FiveBlock)
                    {
                        ProperManager.PerformFiveStar(coord);
                    }
                }
            }

            BlockClickArg arg = new BlockClickArg();
            arg.coord = coord;

            EventSystem.Instance.FireBlockClickEvent(this, arg);
        }


        /// <summary>
        /// Ignored while a block is picked, outside state id 1, on a cell the core board will not
        /// let be picked, or on a disallowed tutorial cell. A completed swap with the chosen block
        /// clears the choice; otherwise this cell becomes the picked and chosen one. Hints are
        /// cleared either way.
        /// </summary>
        public void Pick(CoreBlock block)
        {
            Coordinate coord = block.Coord;

            if (m_pickedWrapper == null && Pan.CanPick(coord) && Fsm.CurrentStateID == 1 &&(!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(block.Coord))))
            { 
               
                if (TrySwitch(coord))
                {
                    m_pickedWrapper = null;
                    UnChooseBlock();
                }
                else
                {
                    m_pickedWrapper = this[coord];

                    // A cell whose core block lost its wrapper has it rebuilt before picking; a
                    // cell with no core block ends the pick.
                    if (m_pickedWrapper == null) {
                        if (Pan [coord] != null) {
                            RefreshBlock (coord);
                            m_pickedWrapper = this[coord];
                        }
                        else {
                            return;
                        }
                    }
                    m_pickedWrapper.Pick();
                    ChooseBlock (this [coord]);
                }
                UnHint();
            }
        }

        /// <summary>
        /// Releases the picked wrapper and restarts the hint timers when in state id 1 outside
        /// tutorials; the chosen cell stays set.
        /// </summary>
        public void UnPick()
        {
           if (m_pickedWrapper != null)
           {
               m_pickedWrapper.UnPick();
               m_pickedWrapper = null;
           }
            if (m_fsm.CurrentStateID == 1 &&!m_isTutorial)
            {
               StartCheckHint();
            }
        }


        /// <summary>
        /// Chooses the block.
        /// </summary>
        /// <param name="node">Node.</param>
        public void ChooseBlock(PuzzleBlockWrapper node)
        {
            // Choosing the same cell again does nothing, so its choose effect is not restarted.
            if (m_chooseCoord == node.Block.Coord)
            {
                return;
            }

            UnChooseBlock();

            m_chooseCoord = node.Block.Coord;
            node.ChooseBlock();

            FXManager.PlayBlockChooseFX(node.Block.Coord);
        }

        /// <summary>
        /// Refreshes the chosen wrapper before releasing it, resets the choice to Default and hides
        /// the choose effect, even when nothing was chosen.
        /// </summary>
        public void UnChooseBlock()
        {
            if (m_chooseCoord != Coordinate.Default && this[m_chooseCoord] != null)
            {
				this[m_chooseCoord].Refresh();
                this[m_chooseCoord].UnChooseBlock();
            }
            
            m_chooseCoord = Coordinate.Default;

            FXManager.HideBlockChooseFX();
        }

        /// <summary>
        /// Needs Running, a chosen cell, a target next to it on the board that the core board and
        /// the current prop both allow, and in tutorials an allowed target. It starts the swap,
        /// then moves the state machine to switching, and returns whether it did.
        /// </summary>
        public bool TrySwitch(Coordinate to)
        {
            bool isSwitch = false;
            if ( m_currentStage == PanStage.Running && m_chooseCoord != Coordinate.Default)
            {
                Coordinate from = m_chooseCoord;
                if (CoreUtility.ValidCoordinate(to) && CoreUtility.IsNextToCoordinate(from, to) && m_pan.CanSwitch(to)
                    && ProperManager.CanSwitchBlock() && (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(to))))
                {
                    PuzzleBlockWrapper wrapper = this[to];
                    TrySwitchTwoWrapper(this[m_chooseCoord], wrapper, SwitchStage.Switching);
                    Fsm.PerformTransition(new PSToSwitchTransition(), this);
                    isSwitch = true;
                }
            }
            return isSwitch;
        }


        /// <summary>
        /// Resets the combo to 0, lets the core board, skills and rage close the round, lowers
        /// RoundEnd and fires PanRoundEnd.
        /// </summary>
        public void HandleRoundEnd()
        {
            m_currentCombo = 0;
            m_pan.RoundEnd();
            SkillManager.RoundEnd();
            RageManager.RoundEnd();
            RoundEnd = false;
            EventSystem.Instance.FirePanRoundEndEvent(this,null);




        }


		#endregion
        #region Event_Handle
        

		void HandleEnterEnemyMove(object sender, EnterEnemyMoveArg e)
		{
			// Hints are cleared when the enemy's move starts.
			UnHint();
		}

        /// <summary>
        /// Handles the battle init end.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arg.</param>
		void HandleBattleInitEnd(object sender, BattleInitArg e)
		{
                // The sender is expected to be the BattleMain; the tutorial flag is stored before
                // AtStart runs.
                BattleMain main = sender as BattleMain;
                m_isTutorial = e.IsTutorial;
                AtStart(e.LevelData, 0, main);
           
        }

        void HandlerTargetEnd(object sender, System.EventArgs e)
        {
            // After the battle's target display the board goes through PerformBeforeIdle, entering
            // idle or relocating.
            PerformBeforeIdle();
                
        }

        /// <summary>
        /// Skill spawning starts only when the SkillCheck node is not already Ready, so a second
        /// skill arriving before the check runs starts no second spawn; the skill is loaded and the
        /// node readied either way.
        /// </summary>
        void HandleSkillToPanEvent(object sender, SkillToPanEventArg e)
        {
            GameDebug.Log ("Handle Skill to pan");
			if (m_checkNodes[CheckTag.SkillCheck].Status != CheckNodeStatus.Ready) {
				SkillManager.StartSkillSpawn (SkillDataManager.Instance.GetData (e.Info.SkillID));
			}

            m_checkNodes[CheckTag.SkillCheck].SetReady(BlockSwitched);
            SkillManager.LoadSkill(e);

        }

        void HandleSkillReadyToPan(object sender, SkillReadyToPanArg arg)
        {
            // Only an enemy's block skill of TurnBlock type lights the boss flash.
            if (arg.Atker.CharGroup == CharacterGroup.Enemy && arg.skill.Type == SkillType.Block) {
                var blockSkill = BlockSkillDataManager.Instance.GetData(arg.skill.TypeArg1);
                if (blockSkill != null && blockSkill.SkillType == BSType.TurnBlock)
                {
                    PlayBossSkillFlash(true);
                }
            }
        }

        void StopBossFlash(object obj, System.EventArgs arg)
        {
            PlayBossSkillFlash(false);
        }

        /// <summary>
        /// A player skill's start lights the envelope flash and banner; its end finishes the skill
        /// and switches the flash off.
        /// </summary>
        void HandlerPlayerSkillStateChange(object sender, PlayerSkillStateArg arg)
        {
            if (arg.IsEnd) {
                PelviRio.GameDebug.Log ("Skill End!");
                SkillManager.FinishPlaySkill ();
                //Play skill end effect
                StopEnvelopFlash ();

            } else {
                PelviRio.GameDebug.Log ("Skill Start");
                //Play skill start effect
                PlayEnvelopFlash ();
            }
        }

        /// <summary>
        /// Handled once per round and only in state id 6: raises RoundEnd, records whether the turn
        /// had a swap, and re-arms the after-switch checks with that flag. A second turn end is
        /// ignored until RoundEnd is lowered.
        /// </summary>
        void HandleBattleTurnEnd(object sender,BattleTurnEndArg e)
        {
			if (!m_roundEnd && m_fsm.CurrentStateID == 6) {
				RoundEnd = true;
				m_blockSwitched = e.IsThisTurnSwitch;
				ResetCheckNodesReady ();
			}
        }
        /// <summary>
        /// Readying the node is enough, since CheckLastBonus passes on a Ready node.
        /// </summary>
        void HandleLastBonus(object sender,EnterLastBonusArg arg )
        {
	        Debug.Log("Enter Lst bonus");
            m_checkNodes[CheckTag.LastBonus].SetReady(BlockSwitched);

        }

        /// <summary>
        /// Leaving the tutorial drops the cell filter and starts the hint timers.
        /// </summary>
        void HandlerTutorialEnd(object sender, TutorialEndArg arg)
        {
	        Debug.Log("Tutorial End");
            m_isTutorial = false;
            m_tutorialValidCoords.Clear();
            StartCheckHint();

        }

        /// <summary>
        /// Prop count and prop events are passed straight to ProperManager; shield events toggle
        /// the shield overlays.
        /// </summary>
        public void HandlerItemCount(object obj, System.EventArgs arg)
        {
            ProperManager.HandleRefreshCount();
        }

        void HandlerBlockProper(object sender, BlockProperArg arg)
        {
            ProperManager.LoadProper(arg.Proper,arg.Item);
        }

        void HandleShieldBuild(object sender, System.EventArgs arg)
        {
            PlayShieldFlash(true);
        }

        void HandleShieldDestory(object sender, System.EventArgs arg)
        {
            PlayShieldFlash(false);
        }
        void HandleLeaveBattle(object obj ,ChangeSceneArg arg)
        {
            if (arg.From == Level.Battle) {
                Debug.Log ("Despawn All");
            }
        }

        void HandleBattlePlayBlockHappy(object obj ,System.EventArgs arg)
        {
            for (int i = 0; i < m_blockWrapperArray.GetLength(0); i++)
            {
                for (int j = 0; j < m_blockWrapperArray.GetLength(1); j++)
                {
                    var w = m_blockWrapperArray [i, j];
                    if (w != null) {
                        w.PlayEmotion (EmotionType.Emotion_Happy);
                    }
                }
            }
        }

        /// <summary>
        /// Every seated wrapper shows a sad emotion, the stage becomes End so no further round or
        /// payout runs, and the failure may be recorded.
        /// </summary>
        void HandleBattleFailed(object obj, System.EventArgs arg)
        {
            for (int i = 0; i < m_blockWrapperArray.GetLength(0); i++)
            {
                for (int j = 0; j < m_blockWrapperArray.GetLength(1); j++)
                {
                    var w = m_blockWrapperArray [i, j];
                    if (w != null) {
                        w.PlayEmotion (EmotionType.Emotion_Sad);
                    }
                }
            }
            m_currentStage = PanStage.End;
            CheckRecordFailCount ();

        }

        /// <summary>
        /// A failure is counted only on the last level played, and the level data is written to
        /// file at once.
        /// </summary>
        void CheckRecordFailCount()
        {
            if (GameManager.Instance.IsPlayingLastLevel()) {
                UserDataManager.Instance.UserLevelData.IncreaseFailCount ();
                UserDataManager.Instance.WriterToFile (UserDataType.LevelData);
            }
        }
        void HandlerBattleEnd(object obj,ShowGameEndArg arg)
        {

        }
        #endregion

        #region EVENT_LOGIC

        /// <summary>
        /// The same handlers are removed first, so calling this twice does not subscribe them
        /// twice.
        /// </summary>
        private void RegistEvent()
        {
            UnRegistEvent ();
        
            EventSystem.Instance.BattleInitEnd +=HandleBattleInitEnd;
            EventSystem.Instance.ResetGamePuzzleHandler += HandleResetGame;
            EventSystem.Instance.ResetPanDataHandler += HandleResetPanData;
            EventSystem.Instance.EnterEnemyMoveHandler+=HandleEnterEnemyMove;
            EventSystem.Instance.SkillToPanEventHandler += HandleSkillToPanEvent;
            EventSystem.Instance.LastBonusHandler += HandleLastBonus;
            EventSystem.Instance.BattleTurnEndHandler += HandleBattleTurnEnd;
            EventSystem.Instance.TutorialEndHandler += HandlerTutorialEnd;
            EventSystem.Instance.PlayerSkillStateHandler += HandlerPlayerSkillStateChange;
            EventSystem.Instance.BlockProperHandler += HandlerBlockProper;
            EventSystem.Instance.BattleShowTargetEndHandler += HandlerTargetEnd;
            EventSystem.Instance.RefreshBattleItemHandler += HandlerItemCount;
            EventSystem.Instance.BattleShieldDestroyHandler += HandleShieldDestory;
            EventSystem.Instance.BattleShieldBuildHandler += HandleShieldBuild;

            EventSystem.Instance.ChangeSceneHandler += HandleLeaveBattle;
            EventSystem.Instance.SkillReadyToPanHandler += HandleSkillReadyToPan;
            EventSystem.Instance.BattleFailHandler += HandleBattleFailed;
            EventSystem.Instance.BattlePlayBlockHappyHandler += HandleBattlePlayBlockHappy;

            EventSystem.Instance.BattleStopBossFlashHandler += StopBossFlash;

        }

        /// <summary>
        /// Skipped entirely when EventSystem.Instance is null; BatManager's own subscriptions are
        /// released here too, when it exists.
        /// </summary>
        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                
                EventSystem.Instance.EnterEnemyMoveHandler -= HandleEnterEnemyMove;
                EventSystem.Instance.ResetGamePuzzleHandler -= HandleResetGame;
                EventSystem.Instance.ResetPanDataHandler -= HandleResetPanData;
                EventSystem.Instance.BattleInitEnd -= HandleBattleInitEnd;
                EventSystem.Instance.SkillToPanEventHandler -= HandleSkillToPanEvent;
                EventSystem.Instance.LastBonusHandler -= HandleLastBonus;
                EventSystem.Instance.TutorialEndHandler -= HandlerTutorialEnd;
                EventSystem.Instance.BattleTurnEndHandler -= HandleBattleTurnEnd;
                EventSystem.Instance.PlayerSkillStateHandler -= HandlerPlayerSkillStateChange;
                EventSystem.Instance.BlockProperHandler -= HandlerBlockProper;
                EventSystem.Instance.BattleShowTargetEndHandler -= HandlerTargetEnd;
                EventSystem.Instance.RefreshBattleItemHandler -= HandlerItemCount;
                EventSystem.Instance.BattleShieldDestroyHandler-= HandleShieldDestory;
                EventSystem.Instance.BattleShieldBuildHandler -= HandleShieldBuild;

                EventSystem.Instance.ChangeSceneHandler-= HandleLeaveBattle;
                EventSystem.Instance.SkillReadyToPanHandler -= HandleSkillReadyToPan;
                EventSystem.Instance.BattleFailHandler -= HandleBattleFailed;
                EventSystem.Instance.BattlePlayBlockHappyHandler -= HandleBattlePlayBlockHappy;
                EventSystem.Instance.BattleStopBossFlashHandler -= StopBossFlash;
                if (BatManager != null) {
                    BatManager.UnregisterEvents ();
                }
            }
        }
        #endregion

        void OnDestroy()
        {
            // Unsubscribes so the event system does not keep calling into a destroyed scene.
            UnRegistEvent();
        }


        #region EVENT_LOGIC_END
        #endregion
    }
}
