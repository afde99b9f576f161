/*
 * Keeps one manager that loads, layers and tracks the game's UI panels on four canvases, computes
 * the red-dot style "new" marks, queues reward popups, and runs tutorials plus the lock and
 * loading overlays. Each Open method calls CheckScript, which picks a canvas through IsUIInFront,
 * IsUIInHigher and IsUIInTop, loads the panel through AssetManager into m_PanelDic, and then gets
 * the typed script through GetPanelScript to initialise it. EnQueueUI and DeQueueUI keep a stack
 * of open panel types, move a covered world-hiding panel offscreen, and through RefreshWorldMap
 * fire events that hide or show the world camera and main UI. Init must run once before use,
 * because it fills the mask table, computes every mask and subscribes the camera handler. Update
 * shows queued rewards one at a time and counts down the lock and loading timeouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelviRio.UI;
using UnityEngine.UI;
using Garvibex.PlotScene;

namespace Garvibex.UI
{
    /// <summary>
    /// Singleton component. The canvases, the common UI camera and the lock and loading objects are
    /// public fields read directly by Init, RefreshMainCamera, LockScreen and ScreenLoading, so
    /// they must be assigned before Init is called.
    /// </summary>
    public class GameUIManager : PelviRio.Singleton<GameUIManager>
    {

        /// <summary>
        /// Ordered stack of panel types added by EnQueueUI, newest at the end. The scans in
        /// EnQueueUI, RefreshWorldMap and IsThereHadUICanHideWorld stop at index 1, so the entry at
        /// index 0 is never treated as a world-hiding panel.
        /// </summary>
        List<UIPanelType> m_PanelList = new List<UIPanelType>();
        /// <summary>
        /// Each relation records a world-hiding panel (CloseUI) that was moved offscreen when
        /// another one (OpenUI) was enqueued over it. DeQueueUI restores one of them and
        /// ClearUIList restores them all.
        /// </summary>
        List<UIRelation> m_PanelRelation = new List<UIRelation>();
        /// <summary>
        /// Cache from panel type to its loaded panel component. A key holding null means the type
        /// is known but not loaded, either never loaded or destroyed by ClearAllUI, and CheckScript
        /// will load it again.
        /// </summary>
        Dictionary<UIPanelType, UIPanelBase> m_PanelDic = new Dictionary<UIPanelType, UIPanelBase>(new UIPanelTypeCompare());
        /// <summary>
        /// Per-type flag exposed through InOpenPanel. When a type maps to true, CheckScript leaves
        /// that panel's active state untouched and only moves it to the front of its canvas.
        /// </summary>
        Dictionary<UIPanelType, bool> m_InOpenPanel = new Dictionary<UIPanelType, bool>(new UIPanelTypeCompare());

        /// <summary>
        /// Plain stored value with no side effects. It starts as LevelPanel through the field
        /// initializer of m_LastChangePanelType.
        /// </summary>
        public UIPanelType LastChangePanelType
        {
            get
            {
                return m_LastChangePanelType;
            }
            set
            {
                m_LastChangePanelType = value;
            }
        }

        /// <summary>
        /// True when the last stored change type is one of the panel types listed in
        /// IsHideWorldMain.
        /// </summary>
        public bool IsLastChangePanelTypeHideWorld
        {
            get
            {
                return IsHideWorldMain(m_LastChangePanelType);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers write flags straight into the set
        /// that CheckScript reads.
        /// </summary>
        public Dictionary<UIPanelType, bool> InOpenPanel
        {
            get
            {
                return m_InOpenPanel;
            }
        }

        /// <summary>
        /// A nonzero id means a tutorial is running. StartTutorial sets the id, and
        /// TutorialEndCallBack, ForceCloseTutorial and the plot-load failure paths set it back to
        /// 0.
        /// </summary>
        public bool InTutorial
        {
            get
            {
                return m_InTutorialId != 0;
            }
        }

        /// <summary>
        /// Casts the raw tutorial data id to TutorialType, so the branches in StartTutorial match
        /// only when a data id equals an enum value.
        /// </summary>
        public TutorialType InTutorialType
        {
            get
            {
                return (TutorialType)m_InTutorialId;
            }
        }

        /// <summary>
        /// Default canvas for panels that are in none of the three layer lists checked by
        /// CheckScript.
        /// </summary>
        public Canvas m_Canvas;
        /// <summary>
        /// Canvas for panels listed in IsUIInFront. InitCanvasDistance gives it its plane distance.
        /// </summary>
        public Canvas m_FrontCanvas;
        /// <summary>
        /// Canvas for panels listed in IsUIInHigher.
        /// </summary>
        public Canvas m_HigherCanvas;
        /// <summary>
        /// Canvas for panels listed in IsUIInTop.
        /// </summary>
        public Canvas m_TopCanvas;

        /// <summary>
        /// Label filled by InitVersion with the build version string.
        /// </summary>
        public Text versionNO;

        /// <summary>
        /// Overlay toggled by LockScreen. It can be released automatically by the timer in Update.
        /// </summary>
        public GameObject m_ScreenLock;
        /// <summary>
        /// Overlay toggled by ScreenLoading, with an optional timeout that Update counts down.
        /// </summary>
        public GameObject m_ScreenLoading;
        /// <summary>
        /// Holds 852 until InitCanvasWidth replaces it with the main canvas pixel width divided by
        /// its scale factor. For example, 1704 pixels at scale factor 2 gives 852.
        /// </summary>
        float m_CanvasWidth = 852f;
        public float CanvasWidth
        {
            get
            {
                return m_CanvasWidth;
            }
        }
        /// <summary>
        /// Scale factor of the main canvas. InitCanvasWidth uses it to turn pixels into canvas
        /// units.
        /// </summary>
        public float CanvasScaler
        {
            get
            {
                return m_Canvas.scaleFactor;
            }
        }
        /// <summary>
        /// Fallback camera. RefreshMainCamera enables it and binds every canvas to it when the
        /// refresh event carries no main camera.
        /// </summary>
        public Camera m_CommonUICamera;

        /// <summary>
        /// Typed references filled by the switch in CheckScript whenever these panels are loaded.
        /// Update and the store and reward checks test them directly, without a dictionary lookup.
        /// </summary>
        private NewCharPanel m_NewCharPanel;
        private StorePanel m_StorePanel;
        private GetRewardPanel m_GetRewardPanel;
        /// <summary>
        /// Backing field for LastChangePanelType.
        /// </summary>
        private UIPanelType m_LastChangePanelType = UIPanelType.LevelPanel;
        //-------------NewMask--------------------
        Dictionary<NewMaskType, NewMaskShowType> m_NewMaskDic = new Dictionary<NewMaskType, NewMaskShowType>(new NewMaskTypeCompare());
        /// <summary>
        /// Rebuilt from scratch on each NewEquip mask refresh. It holds only the ids of characters
        /// found to have new equipment.
        /// </summary>
        Dictionary<int, bool> m_CharHadNewEquip = new Dictionary<int, bool>();
        /// <summary>
        /// Signature of each per-mask check. Each check returns the show type without storing it.
        /// </summary>
        public delegate NewMaskShowType NewMaskFunc();
        /// <summary>
        /// Filled by InitNewMask. A mask type with no entry here is never recomputed by
        /// RefreshNewMask(type).
        /// </summary>
        Dictionary<NewMaskType, NewMaskFunc> m_NewMaskFuncDic = new Dictionary<NewMaskType, NewMaskFunc>(new NewMaskTypeCompare());
        //-------------------新手用------------------
        int m_InTutorialId;
        /// <summary>
        /// Caller's end callback for the running tutorial. It is held until TutorialEndCallBack
        /// takes it, and ForceCloseTutorial drops it.
        /// </summary>
        PelviRio.Callback m_TutorialCallBack;

        /// <summary>
        /// First-in, first-out queue of rewards waiting to be shown. Update takes at most one item
        /// per frame, and only when no reward or new-character panel is visible.
        /// </summary>
        Queue<GetRewardItem> m_RewardList = new Queue<GetRewardItem>();
        /// <summary>
        /// Head of the reward queue as last peeked by Update. It is set back to null when that item
        /// is dequeued.
        /// </summary>
        GetRewardItem m_NextRewardItem;

        /// <summary>
        /// Lock timeout state. LockScreen arms it and Update counts it down.
        /// </summary>
        bool m_StartLockScreenTimer = false;
        float m_LockTimer = 0f;

        /// <summary>
        /// Loading timeout state. ScreenLoading arms it with a positive number of seconds and
        /// Update counts it down.
        /// </summary>
        bool m_StartLoadingTimeOut = false;
        float m_LoadingTimer = 0f;

        /// <summary>
        /// Order matters here. The canvas setup reads the inspector canvases, and InitNewMask must
        /// fill the function table before RefreshAllNewMask, or no mask would be computed.
        /// RegistEvent runs before the camera event is fired, so this manager's own
        /// RefreshMainCamera receives it and binds the canvases to Camera.main, or to the fallback
        /// camera when Camera.main is null.
        /// </summary>
        public void Init()
        {
            InitCanvasDistance();
            InitCanvasWidth();
            InitNewMask();
            RefreshAllNewMask();
            RegistEvent();
            //------刷新Canvas Camera-------
            RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
            arg.mainCamera = Camera.main;
            PelviRio.Singleton<EventSystem>.Instance.FireRefreshGameUICameraEvent(this, arg);
        }

        #region RegistEvent
        /// <summary>
        /// Runs the singleton base teardown and then detaches the camera handler, so the event
        /// system keeps no reference to a destroyed manager.
        /// </summary>
        void OnDestroy()
        {
            base.OnDestroy();
            UnRegistEvent();
        }

        /// <summary>
        /// Subscribes RefreshMainCamera, which binds all four canvases to whichever camera an event
        /// supplies.
        /// </summary>
        void RegistEvent()
        {
            PelviRio.Singleton<EventSystem>.Instance.RefreshGameUICameraHandler += new EventHandler<RefreshGameUICameraArg>(RefreshMainCamera);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal when their target and
        /// method match. The null check avoids touching an EventSystem instance that is not there.
        /// </summary>
        void UnRegistEvent()
        {
            if (PelviRio.Singleton<EventSystem>.Instance != null)
            {
                PelviRio.Singleton<EventSystem>.Instance.RefreshGameUICameraHandler -= new EventHandler<RefreshGameUICameraArg>(RefreshMainCamera);
            }
        }
        #endregion

        //----------------------------NewMask------------------------------
        #region NewMask
        void Update()
        {
            // Reward display is gated. A queued item is shown only when neither the new-character
            // panel nor the reward panel is active, so popups never stack.
            if (m_RewardList.Count > 0)
            {
                if (m_NextRewardItem == null)
                {
                    // Records the queue head before checking whether it can be shown. The same
                    // head is what gets dequeued below.
                    m_NextRewardItem = m_RewardList.Peek();
                }
                bool cannotShowGetReward = false;
                bool isNewChar = false;
                // A visible new-character panel blocks the queue until it closes.
                if (m_NewCharPanel != null && m_NewCharPanel.gameObject.activeSelf)
                {
                    isNewChar = true;
                }
                // A visible reward panel also blocks the queue, so each reward waits for the
                // previous one to close.
                if (m_GetRewardPanel != null && m_GetRewardPanel.gameObject.activeSelf)
                {
                    cannotShowGetReward = true;
                }
                if (!cannotShowGetReward && !isNewChar)
                {
                    GetRewardItem item = m_RewardList.Dequeue();
                    m_NextRewardItem = null;
                    // Items flagged IsNewNotice open the new-character panel with their piece
                    // data. Any other item opens the reward panel. Either way a panel is now
                    // active, so the next item waits.
                    if (item.data.Data.IsNewNotice)
                    {
                        OpenNewChar(item.data.Data, item.pieceData, null);
                    }
                    else
                    {
                        OpenGetRewardPanelImmediater(item);
                    }
                }
            }
            #region 打开Loading时效
            // Loading timeout countdown. For example, with a 5-second timeout the overlay is
            // hidden on the first frame after more than 5 seconds have passed.
            // ScreenLoading(false, 0) also disarms the timer.
            if (m_StartLoadingTimeOut)
            {
                m_LoadingTimer -= Time.deltaTime;
                if (m_LoadingTimer < 0)
                {
                    m_StartLoadingTimeOut = false;
                    m_LoadingTimer = 0f;
                    ScreenLoading(false, 0);
                }
            }
            #endregion

            #region 打开Lock时效
            // Lock timeout countdown. With the 10 seconds set by LockScreen, the lock is released
            // on the first frame after 10 seconds, even if nothing else unlocks it.
            if (m_StartLockScreenTimer)
            {
                m_LockTimer -= Time.deltaTime;
                if (m_LockTimer < 0)
                {
                    m_StartLockScreenTimer = false;
                    m_LockTimer = 0f;
                    //锁屏时效解锁，不让客户端等待服务器
                    LockScreen(false);
                }
            }
            #endregion

        }

        /// <summary>
        /// Chooses the parent canvas for a panel type. Front, Higher and Top are tested in that
        /// order and no type appears in more than one list. A type in none of them goes to
        /// m_Canvas. The choice only matters when the panel is loaded for the first time.
        /// </summary>
        bool CheckScript(UIPanelType Type, bool isActive = false)
        {
            Transform cavas = m_Canvas.transform;
            if (IsUIInFront(Type))
            {
                cavas = m_FrontCanvas.transform;
            }
            else if (IsUIInHigher(Type))
            {
                cavas = m_HigherCanvas.transform;
            }
            else if (IsUIInTop(Type))
            {
                cavas = m_TopCanvas.transform;
            }
            return CheckScript(Type, cavas, isActive);
        }

        /// <summary>
        /// Loads a panel if needed and reports whether it exists. It adds a null key for new types,
        /// works out the prefab name, reloads when a cached panel's name no longer matches, and
        /// caches the typed references. It returns false only when the load yields nothing, and
        /// every Open method skips initialisation in that case. With isActive false the panel is
        /// handed back inactive, unless InOpenPanel flags the type.
        /// </summary>
        public bool CheckScript( UIPanelType Type, Transform cavas, bool isActive = false )
        {
            bool ret = false;
            if (!m_PanelDic.ContainsKey(Type))
            {
                m_PanelDic[Type] = null;
            }
            UIPanelBase panel = m_PanelDic[Type];
            string panelName = null;
            // Week-battle panels are loaded from a prefab name set by the current week-battle
            // activity. Its ActiveArg2 gets "Panel" or "EndPanel" appended. For example, an
            // ActiveArg2 of "Foo" loads "FooPanel" or "FooEndPanel". All other types use the enum
            // name.
            if (Type == UIPanelType.WeekBattlePanel || Type == UIPanelType.WeekBattleEndPanel)
            {
                panelName = ActiveDataManager.Instance.GetData(PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId).ActiveArg2;
                panelName += Type == UIPanelType.WeekBattlePanel ? "Panel" : "EndPanel";
            }
            else
            {
                panelName = Type.ToString();
            }
            // A cached panel whose name differs from the name just worked out, as when the
            // week-battle activity changes, is discarded so that a new one is loaded from the
            // right prefab.
            if (panel != null && !panel.name.Equals(panelName))
            {
                UnityEngine.Object.Destroy(panel);
                panel = null;
            }
            if (panel == null)
            {
                // Parents the new panel under the chosen canvas. If the load fails, panel stays
                // null and the method returns false.
                panel = PelviRio.Singleton<AssetManager>.Instance.LoadUIScript<UIPanelBase>(panelName, cavas);
                m_PanelDic[Type] = panel;
                // Keeps the typed fields in step with the dictionary for the three panels that
                // Update and the store and reward checks read directly.
                switch (Type)
                {
                    case UIPanelType.NewCharPanel:
                        m_NewCharPanel = panel as NewCharPanel;
                        break;
                    case UIPanelType.GetRewardPanel:
                        m_GetRewardPanel = panel as GetRewardPanel;
                        break;
                    case UIPanelType.StorePanel:
                        m_StorePanel = panel as StorePanel;
                        break;
                }
            }
            if (panel != null)
            {
                ret = true;
                // The active state is set only for types not flagged true in m_InOpenPanel. A type
                // with no key counts as unflagged.
                if (!m_InOpenPanel.ContainsKey(Type) || m_InOpenPanel[Type] == false)
                {
                    panel.gameObject.SetActive( isActive );
                }
                // Makes the panel the last child of its canvas, so that within that canvas it
                // draws above the panels opened before it.
                panel.transform.SetAsLastSibling();
            }
            return ret;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so this must run exactly
        /// once, which Init does.
        /// </summary>
        void InitNewMask()
        {
            m_NewMaskFuncDic.Add(NewMaskType.CharLvUp, GetCharLvUpNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CharReward, GetCharRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CharStore, GetCharStoreNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.CompoundItem, GetCompoundItemNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.DailyTask, GetDailyTaskNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.DivCanCallCard, GetDivCardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.FreeCall, GetFreeCallNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.FriendNotice, GetFriendNoticeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.NewEquip, GetNewEquipNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.OnBattle, GetOnBattleNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SevenDayReward, GetSevenDayRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.Sign, GetSignNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.StarQuest, GetStarQuestNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SystemNotice, GetSystemNoticeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WantedCanPlay, GetWantedNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WeekBattleCanPlay, GetWeekBattleNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.WorldTree, GetWorldTreeNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.SpeLoginReward, GetSpeLoginRewardNewMaskType);
            m_NewMaskFuncDic.Add(NewMaskType.Slot, GetSlotNewMaskType);
        }

        /// <summary>
        /// Walks every NewMaskType value. Values without a registered function are skipped inside
        /// RefreshNewMask(type).
        /// </summary>
        public void RefreshAllNewMask()
        {
            NewMaskType[] typeArray = (NewMaskType[])Enum.GetValues(typeof(NewMaskType));
            for (int i = 0; i < typeArray.Length; i++)
            {
                RefreshNewMask(typeArray[i]);
            }
        }

        /// <summary>
        /// False for types never computed, as well as for types stored as NoMask.
        /// </summary>
        public bool GetIsNewMask(NewMaskType type)
        {
            bool ret = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                ret = m_NewMaskDic[type] != NewMaskShowType.NoMask;
            }
            return ret;
        }

        /// <summary>
        /// Returns NoMask for a type that has never been computed.
        /// </summary>
        public NewMaskShowType GetNewMaskShowType(NewMaskType type)
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (m_NewMaskDic.ContainsKey(type))
            {
                showType = m_NewMaskDic[type];
            }
            return showType;
        }

        /// <summary>
        /// Recomputes one mask through its registered function and hands the result to the storing
        /// overload, which decides whether to notify.
        /// </summary>
        public void RefreshNewMask(NewMaskType type)
        {
            if (m_NewMaskFuncDic.ContainsKey(type))
            {
                RefreshNewMask(type, m_NewMaskFuncDic[type].Invoke());
            }
        }

        /// <summary>
        /// Fires the refresh event only when the stored value changes or the type is stored for the
        /// first time. The first store fires even for NoMask, so during Init listeners receive an
        /// initial state for every registered type.
        /// </summary>
        public void RefreshNewMask(NewMaskType type,NewMaskShowType showtype)
        {
            bool needUpdateEvent = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                if (m_NewMaskDic[type] != showtype)
                {
                    m_NewMaskDic[type] = showtype;
                    needUpdateEvent = true;
                }
            }
            else
            {
                m_NewMaskDic[type] = showtype;
                needUpdateEvent = true;
            }

            if (needUpdateEvent)
            {
                RefreshNewMaskArg arg = new RefreshNewMaskArg();
                arg.type = type;
                arg.HadNew = showtype != NewMaskShowType.NoMask;
                arg.showType = showtype;
                PelviRio.Singleton<EventSystem>.Instance.FireRefreshNewMaskEvent(this, arg);
            }
        }

        /// <summary>
        /// Learning mask. The loop takes the first level-up row that is neither already added nor
        /// in progress. A PointMask is returned in two cases: while a block is in progress and no
        /// wait remains, or when nothing is in progress and the player's level index reaches the
        /// first startable block's NeedLevel. Locked function means NoMask.
        /// </summary>
        NewMaskShowType GetCharLvUpNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.LvUp))
            {
                HeroData heroData = PelviRio.Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
                List<HeroLvUpData> allLvUpData = HeroLvUpDataManager.Instance.GetAllData();
                HeroLvUpData canStartData = null;
                HeroLvUpData currentData = HeroLvUpDataManager.Instance.GetDataByBlockType(heroData.InProgressLearnBlock);
                for (int i = 0; i < allLvUpData.Count; i++)
                {
                    if(heroData.AddBlockType.Contains(allLvUpData[i].LearnBlockType))
                    {
                        continue;
                    }
                    if (heroData.InProgressLearnBlock == allLvUpData[i].LearnBlockType)
                    {
                        continue;
                    }
                    if (canStartData == null)
                    {
                        canStartData = allLvUpData[i];
                    }
                }
                bool needSpeedUp = false;
                // Requires both a block in progress and its data row. needMin is the row's hours
                // at the current progress index turned into minutes, for example 2.5 hours giving
                // 150.
                if (heroData.InProgressLearnBlock != LearnBlockType.None && currentData != null)
                {
                    int needMin = (int)(currentData.NeedHour[(int)heroData.LearnProgress] * 60);
                    // Elapsed minutes come from negating the time left until StartLearnTime. If
                    // fewer minutes have passed than StartLearnMin and NowMin plus elapsed is
                    // still below needMin, learning is still running and the mask stays NoMask.
                    if (heroData.StartLearnMin > 0)
                    {
                        //计算时间差
                        TimeSpan timeSpan = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(heroData.StartLearnTime);
                        //求出现在到开始时间已经过去的时间
                        int leftMin = (int)(-timeSpan.TotalMinutes);
                        if (leftMin < heroData.StartLearnMin)
                        {
                            int areadyUseMin = (int)heroData.NowMin + leftMin;
                            if(areadyUseMin < needMin)
                            {
                                needSpeedUp = true;
                            }
                        }
                    }
                    if (!needSpeedUp)
                    {
                        // Remaining minutes are turned into whole hours to pick a coin tier. For
                        // example, 130 minutes gives 2 hours and 2 × LearnSixHourCost. 45 minutes
                        // gives 0 and rounds 0.75 × cost up. A negative remainder matches no
                        // branch and leaves needCoin at 0. Whatever the tier, the mask is
                        // PointMask.
                        int leftMin = needMin - (int)heroData.NowMin;
                        int floorSixHour = Mathf.FloorToInt(leftMin / 60f);
                        int needSixHour = 6;
                        int needTwelveHour = 12;
                        int needCoin = 0;
                        if (floorSixHour > needTwelveHour)
                        {
                            needTwelveHour = floorSixHour;
                            needCoin = (needSixHour * GameConfigDataManager.Instance.LearnSixHourCost);
                        }
                        else if (floorSixHour > needSixHour && floorSixHour <= needTwelveHour)
                        {
                            needTwelveHour = floorSixHour;
                            needCoin = (needSixHour * GameConfigDataManager.Instance.LearnSixHourCost);
                        }
                        else if (floorSixHour <= needSixHour && floorSixHour >= 1)
                        {
                            needSixHour = floorSixHour;
                            needCoin = (needSixHour * GameConfigDataManager.Instance.LearnSixHourCost);
                        }
                        else if (floorSixHour == 0)
                        {
                            needCoin = Mathf.CeilToInt(leftMin / 60f * GameConfigDataManager.Instance.LearnSixHourCost);
                        }
                        showType = NewMaskShowType.PointMask;
                    }
                }
                else if (canStartData != null && PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= canStartData.NeedLevel)
                {
                    showType = NewMaskShowType.PointMask;
                }
            }

            return showType;
        }

        /// <summary>
        /// PointMask when any character reward can be claimed.
        /// </summary>
        NewMaskShowType GetCharRewardNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (CharRewardDataManager.Instance.IsAnyRewardCanGet())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when the character store is unlocked and some usable character that is not yet
        /// owned has at least the piece count it needs. The scan stops at the first such character.
        /// </summary>
        NewMaskShowType GetCharStoreNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.CharStore))
            {
                List<int> allChar = CharacterDataManager.Instance.GetAllCanUseCharacter();
                for (int i = 0; i < allChar.Count; i++)
                {
                    int charId = allChar[i];
                    UserItemData pieceData = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.GetPieceCountByCharId(charId);
                    GameCharacterData data = PelviRio.Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(charId);
                    if (data == null)
                    {
                        if (pieceData != null && pieceData.Count > 0)
                        {
                            int needCount = pieceData.Data.GetPieceData().NeedCount;
                            if (pieceData.Count >= needCount)
                            {
                                showType = NewMaskShowType.PointMask;
                                break;
                            }
                        }
                    }
                }
            }
            return showType;
        }

        /// <summary>
        /// PointMask when any packaged item can be compounded.
        /// </summary>
        NewMaskShowType GetCompoundItemNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.IsHadItemCanCompound())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when any daily task is complete.
        /// </summary>
        NewMaskShowType GetDailyTaskNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAnyDailyTaskComplete())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// Inverted check: PointMask when the player does not have the div card.
        /// </summary>
        NewMaskShowType GetDivCardNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (!PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsHadDivCard())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when a free call is ready.
        /// </summary>
        NewMaskShowType GetFreeCallNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when a new friend notice exists.
        /// </summary>
        NewMaskShowType GetFriendNoticeNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadNewFriendNotice())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// Clears the per-character record first, so characters whose new equipment is gone drop
        /// out. It then records every on-battle character that has new equipment and returns
        /// PointMask if at least one does. IsCharHadNewEquip is only as current as the last run of
        /// this check.
        /// </summary>
        NewMaskShowType GetNewEquipNewMaskType()
        {
            m_CharHadNewEquip.Clear();
            NewMaskShowType showType = NewMaskShowType.NoMask;
            List<GameCharacterData> allChar = PelviRio.Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < allChar.Count; i++)
            {
                bool hadNewEquip = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.IsCharacterHadNewEquip(allChar[i]);
                if (hadNewEquip)
                {
                    m_CharHadNewEquip[(int)allChar[i].DataId] = hadNewEquip;
                    showType = NewMaskShowType.PointMask;
                }
            }
            return showType;
        }

        /// <summary>
        /// PointMask when the on-battle data reports its own new mark.
        /// </summary>
        NewMaskShowType GetOnBattleNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserCharacterData.IsOnBattleHadNewMask())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when the seven-day reward can be claimed.
        /// </summary>
        NewMaskShowType GetSevenDayRewardNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.IsSevenDayRewardCanGet())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when IsHadSign reports true.
        /// </summary>
        NewMaskShowType GetSignNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.IsHadSign())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask as soon as any current star quest entry is in the CanReward state. An empty
        /// dictionary gives NoMask.
        /// </summary>
        NewMaskShowType GetStarQuestNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            Dictionary<LevelScene, UserStarQuestData> data = StarQuestDataManager.Instance.GetNowQuestData();
            foreach (var item in data)
            {
                if (item.Value.Type == UIRewardType.CanReward)
                {
                    showType = NewMaskShowType.PointMask;
                    break;
                }
            }
            return showType;
        }

        /// <summary>
        /// PointMask when a new system notice exists.
        /// </summary>
        NewMaskShowType GetSystemNoticeNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadNewSystemNotice())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// Wanted mask, only once the function is unlocked. A new wanted enemy or a first panel
        /// open gives the stronger FxMask. Otherwise PointMask appears while the configured
        /// can-play value is larger than WantedStartTime, for example 3 against 1.
        /// </summary>
        NewMaskShowType GetWantedNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Wanted))
            {
                if (PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.HadNewWantedEnemy || IsFirstOpenPanelMask(NewMaskType.WantedCanPlay))
                {
                    showType = NewMaskShowType.FxMask;
                }
                else
                {
                    int nowTime = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime;
                    int canPlayTime = GameConfigDataManager.Instance.WantedCanPlayTime;
                    if (canPlayTime > nowTime)
                    {
                        showType = NewMaskShowType.PointMask;
                    }
                }
            }
            return showType;
        }

        /// <summary>
        /// Week-battle mask. It needs the function unlocked and CheckWeekBattleData to pass. A new
        /// week battle gives FxMask. Otherwise the same comparison as the wanted mask decides
        /// PointMask, here against WeekBattleStartTime.
        /// </summary>
        NewMaskShowType GetWeekBattleNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle) && ActiveDataManager.Instance.CheckWeekBattleData())
            {
                if (PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.HadNewWeekBattle)
                {
                    showType = NewMaskShowType.FxMask;
                }
                else
                {
                    int nowTime = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleStartTime;
                    int canPlayTime = GameConfigDataManager.Instance.WeekBattleCanPlayTime;
                    if (canPlayTime > nowTime)
                    {
                        showType = NewMaskShowType.PointMask;
                    }
                }
            }
            return showType;
        }

        /// <summary>
        /// The fruit check runs only when planting is not possible. Either condition gives
        /// PointMask.
        /// </summary>
        NewMaskShowType GetWorldTreeNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            bool openmask = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsMingFruitCanPlant();
            if (!openmask)
            {
                openmask = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsAnyFruitCanGet();
            }
            if (openmask)
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// PointMask when the special login reward can be claimed.
        /// </summary>
        NewMaskShowType GetSpeLoginRewardNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.IsSpeLoginRewardCanGet())
            {
                showType = NewMaskShowType.PointMask;
            }
            return showType;
        }

        /// <summary>
        /// Slot mask, only while the slot activity is open. Hours 14 to 16 map to 1 and hours 19 to
        /// 21 map to 10, while 17, 18 and every other hour map to 0 and give no mask. The mask
        /// shows when the mapped value is greater than GetSlotType. For example, at 20:30 with a
        /// slot type of 1, 10 &gt; 1 gives PointMask, but at 15:00 with type 1 it gives none.
        /// </summary>
        NewMaskShowType GetSlotNewMaskType()
        {
            NewMaskShowType showType = NewMaskShowType.NoMask;
            if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot, true))
            {
                int showTime = 0;
                DateTime now = PelviRio.Singleton<TimeManager>.Instance.GetTimeNow();
                if (now.Hour >= 14 && now.Hour < 17)
                {
                    showTime = 1;
                }
                else if (now.Hour >= 19 && now.Hour < 22)
                {
                    showTime = 10;
                }
                if (showTime != 0)
                {
                    int type = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetSlotType();
                    if (showTime > type)
                    {
                        showType = NewMaskShowType.PointMask;
                    }
                }
            }
            return showType;
        }

        /// <summary>
        /// True when the next energy level exists and its requirement is met: enough coin for the
        /// Coin type, or a high enough level index for the Level type. At the last level the next
        /// row is null, so the result is false.
        /// </summary>
        public bool IsEnergyCanLvUp()
        {
            bool needmask = false;
            int currentlv = (int)(PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv);
            EnergyLvData currentData = EnergyLvDataManager.Instance.GetData(currentlv);
            EnergyLvData nextData = EnergyLvDataManager.Instance.GetData(currentlv + 1);
            if (currentData != null && nextData != null)
            {
                if ((nextData.UnLockType == UnLockEnergyLvType.Coin && PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= nextData.UnLockValue) ||
                            (nextData.UnLockType == UnLockEnergyLvType.Level && PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= nextData.UnLockValue))
                {
                    needmask = true;
                }
            }
            return needmask;
        }

        /// <summary>
        /// Reads the record built by GetNewEquipNewMaskType. Ids not recorded there give false.
        /// </summary>
        public bool IsCharHadNewEquip(int charid)
        {
            bool ret = false;
            if (m_CharHadNewEquip.ContainsKey(charid))
            {
                ret = m_CharHadNewEquip[charid];
            }
            return ret;
        }

        /// <summary>
        /// Delegates to the user data's record of whether the panel has been opened for the first
        /// time.
        /// </summary>
        public bool IsFirstOpenPanelMask( NewMaskType type )
        {
            return PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsPanelFirstOpen( type );
        }

        #endregion

        #region NewOpen/Close

        #region 关闭与开启UI时播放效果
        /// <summary>
        /// Empties the stack and puts every panel hidden by a relation back at position zero before
        /// dropping the relations. Without this restore, those panels would stay offscreen.
        /// </summary>
        public void ClearUIList()
        {
            m_PanelList.Clear();
            for (int i = 0; i < m_PanelRelation.Count; i++)
            {
                ShowScreenPanel(m_PanelRelation[i].CloseUI,true);
            }
            m_PanelRelation.Clear();
        }

        /// <summary>
        /// Pops a panel. If it is world-hiding and more than one entry remains, the first relation
        /// opened by it is found and the panel it covered is restored, after data.CloseTime when
        /// animation data is given. Then the last occurrence of the type is removed from the stack
        /// and the world view is refreshed.
        /// </summary>
        public void DeQueueUI(UIPanelType type, UIAnimationData data)
        {
            if (IsHideWorldMain(type))
            {
                if (m_PanelList.Count > 1)
                {
                    for (int i = 0; i < m_PanelRelation.Count; i++)
                    {
                        if (m_PanelRelation[i].OpenUI == type)
                        {
                            // Copied into a local before the relation is removed, so the delayed
                            // timer still restores the right panel after the list has changed.
                            UIPanelType showtype = m_PanelRelation[i].CloseUI;
                            if (data != null)
                            {
                                PelviRio.Singleton<PelviRio.UnityTimer>.Instance.StartTimer(data.CloseTime, () =>
                                {
                                    ShowScreenPanel(showtype, true);
                                });
                            }
                            else
                            {
                                ShowScreenPanel(showtype, true);
                            }
                            
                            m_PanelRelation.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // Removes only the most recent occurrence, so a type enqueued twice needs two
            // DeQueueUI calls.
            if (m_PanelList.Count > 0)
            {
                for (int i = m_PanelList.Count - 1; i >= 0; i--)
                {
                    if (m_PanelList[i] == type)
                    {
                        m_PanelList.RemoveAt(i);
                        break;
                    }
                }
            }
            RefreshWorldMap(data);
        }

        /// <summary>
        /// Pushes a panel. If it is world-hiding and the stack holds more than one entry, the
        /// topmost world-hiding panel above index 0 is moved offscreen and a relation is recorded.
        /// Only one panel is hidden per call. For example, with [A, StorePanel], enqueueing
        /// PackagePanel hides StorePanel, records StorePanel→PackagePanel, and returns true.
        /// </summary>
        public bool EnQueueUI(UIPanelType type, UIAnimationData data = null)
        {
            bool hadAnim = false;
            if (IsHideWorldMain(type))
            {
                if (m_PanelList.Count > 1)
                {
                    for (int i = m_PanelList.Count - 1; i > 0; i--)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            ShowScreenPanel(m_PanelList[i], false);
                            UIRelation relation = new UIRelation();
                            relation.CloseUI = m_PanelList[i];
                            relation.OpenUI = type;
                            m_PanelRelation.Add(relation);
                            hadAnim = true;
                            break;
                        }
                    }
                }
            }

            // Added after the scan, so the new type never finds itself among the panels to hide.
            m_PanelList.Add(type);
            RefreshWorldMap(data);
            return hadAnim;
        }

        /// <summary>
        /// Only acts in the World level. With more than one entry, any world-hiding panel above
        /// index 0 hides the main UI and the world camera, delayed by data.OpenTime when given.
        /// Otherwise the world is shown again, and the main UI animation is replayed only when the
        /// camera state actually changes. An empty stack changes nothing.
        /// </summary>
        void RefreshWorldMap(UIAnimationData data)
        {
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                if (m_PanelList.Count > 1)
                {
                    bool hadIn = false;
                    for (int i = m_PanelList.Count - 1; i > 0; i--)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            ShowMainUIAnim(false);
                            if (data != null)
                            {
                                HideWorldCamera(true, data.OpenTime);
                            }
                            else
                            {
                                HideWorldCamera(true);
                            }
                            hadIn = true;
                            break;
                        }
                    }
                    if (!hadIn)
                    {
                        if (HideWorldCamera(false))
                        {
                            // Cancels a delayed hide that may still be pending, so it cannot hide
                            // the world after it has just been shown again.
                            PelviRio.Singleton<PelviRio.UnityTimer>.Instance.Stop(m_ShowMainUIOffsetPID);
                            ShowMainUIAnim(true);
                        }
                    }
                }
                else if (m_PanelList.Count == 1)
                {
                    if (HideWorldCamera(false))
                    {
                        PelviRio.Singleton<PelviRio.UnityTimer>.Instance.Stop(m_ShowMainUIOffsetPID);
                        ShowMainUIAnim(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as RefreshWorldMap: true when any entry above index 0 is world-hiding.
        /// </summary>
        public bool IsThereHadUICanHideWorld()
        {
            bool ret = false;
            for (int i = m_PanelList.Count - 1; i > 0; i--)
            {
                if (IsHideWorldMain(m_PanelList[i]))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Id of the delayed hide timer. It starts at -1 before any timer has been started.
        /// </summary>
        int m_ShowMainUIOffsetPID = -1;
        /// <summary>
        /// Last requested camera state, so repeated requests for the same state do nothing.
        /// </summary>
        bool m_IsMainCameraHide;
        /// <summary>
        /// Returns true only when the requested state differs from the stored one. The stored state
        /// flips at once, even when the event is fired later by the timer after delay seconds.
        /// Outside the World level it always returns false.
        /// </summary>
        bool HideWorldCamera(bool ishide, float delay = 0)
        {
            bool ret = false;
            if (LevelManager.Instance.CurrentLevel == Level.World && m_IsMainCameraHide != ishide)
            {
                m_IsMainCameraHide = ishide;
                if (delay > 0)
                {
                    m_ShowMainUIOffsetPID = PelviRio.Singleton<PelviRio.UnityTimer>.Instance.StartTimerInPID(delay, () =>
                    {
                        FireHideWorldCameraEvent(ishide);
                    });
                }
                else
                {
                    FireHideWorldCameraEvent(ishide);
                }
                
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Fires two events with opposite flags: hiding the world camera means not showing the main
        /// UI, and the reverse.
        /// </summary>
        void FireHideWorldCameraEvent(bool ishide)
        {
            HideWorldCameraArg arg = new HideWorldCameraArg();
            arg.isHide = ishide;
            PelviRio.Singleton<EventSystem>.Instance.FireHideWorldCameraEvent(this, arg);

            ShowMainUIArg showMainUIarg = new ShowMainUIArg();
            showMainUIarg.isShow = !ishide;
            PelviRio.Singleton<EventSystem>.Instance.FireShowMainUIEvent(this, showMainUIarg);
        }
        /// <summary>
        /// Camera event handler. A supplied camera is bound to all four canvases and the common UI
        /// camera is switched off. A null camera switches the common camera on and binds the
        /// canvases to it instead.
        /// </summary>
        public void RefreshMainCamera(object obj, RefreshGameUICameraArg gameUICameraArg)
        {
            Camera mainCamera = gameUICameraArg.mainCamera;

            if (mainCamera != null)
            {
                m_Canvas.worldCamera = mainCamera;
                m_FrontCanvas.worldCamera = mainCamera;
                m_TopCanvas.worldCamera = mainCamera;
                m_HigherCanvas.worldCamera = mainCamera;
                m_CommonUICamera.enabled = false;
            }else
            {
                m_CommonUICamera.enabled = true;
                m_Canvas.worldCamera = m_CommonUICamera;
                m_FrontCanvas.worldCamera = m_CommonUICamera;
                m_TopCanvas.worldCamera = m_CommonUICamera;
                m_HigherCanvas.worldCamera = m_CommonUICamera;
            }
        }
        /// <summary>
        /// Builds "major.res-R-code". For example, a major of 1, a res version of 5 and a code of
        /// 42 give "1.5-R-42".
        /// </summary>
        void InitVersion()
        {
            string shadingResource = string.Empty;
            shadingResource = "-R";
            versionNO.text = string.Format("{0}.{1}{2}-{3}", BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), shadingResource, BuildUtility.GetVersionCode());
        }

        /// <summary>
        /// Gives the three overlay canvases distinct plane distances that step down by 0.1 from
        /// Front through Higher to Top. The main canvas keeps its own setting.
        /// </summary>
        void InitCanvasDistance()
        {
            m_FrontCanvas.planeDistance = -1f;
            m_HigherCanvas.planeDistance = -1.1f;
            m_TopCanvas.planeDistance = -1.2f;
        }

        /// <summary>
        /// Width in canvas units rather than pixels. It needs the canvas pixel rect and scale
        /// factor to be ready when Init runs.
        /// </summary>
        void InitCanvasWidth()
        {
            m_CanvasWidth = m_Canvas.pixelRect.width / CanvasScaler;
        }

        #region PanelDic
        /// <summary>
        /// Dictionary.Add throws if either key is already present.
        /// </summary>
        void InitPanelDic()
        {
            m_PanelDic.Add(UIPanelType.NewCharPanel, null);
            m_PanelDic.Add(UIPanelType.GetRewardPanel, null);
        }

        /// <summary>
        /// Returns null when the type has no key, when it is not loaded, or when the cached panel
        /// is not of type T, because of the as cast.
        /// </summary>
        T GetPanelScript<T>(UIPanelType type) where T : UIPanelBase
        {
            T script = null;
            if (m_PanelDic.ContainsKey(type))
            {
                script = m_PanelDic[type] as T;
            }
            return script;
        }

        /// <summary>
        /// Hides a panel by moving it to local position (1000000, 1000000) instead of deactivating
        /// it, so it keeps its active state and data. Showing puts it back at zero. A type that is
        /// not loaded is ignored.
        /// </summary>
        void ShowScreenPanel( UIPanelType type, bool isShow)
        {
            Vector3 showPos = new Vector3(1000000, 1000000, 0f);
            if (isShow)
            {
                showPos = Vector3.zero;
            }
            if (m_PanelDic.ContainsKey(type))
            {
                UIPanelBase pb = m_PanelDic[type];
                if (pb != null)
                {
                    pb.transform.localPosition = showPos;
                }
            }
        }
        #endregion

        #endregion

        #region OpenPanelFunc

        #region 清除UI
        /// <summary>
        /// Releases the lock and loading overlays, closes the confirm box, and exits every panel
        /// that reports itself shown. Each panel's close callback is cleared first, so the exit
        /// path has no opener callback left to run.
        /// </summary>
        public void CloseAllUI()
        {
            LockScreen(false);
            ScreenLoading(false);
            CloseConBox();
            foreach (var item in m_PanelDic)
            {
                if (item.Value != null && item.Value.IsPanelShow)
                {
                    item.Value.SetCloseCallBack(null);
                    item.Value.OnExitButtonClick();
                }
            }
        }

        /// <summary>
        /// Destroys the objects of loaded panels that are neither shown nor active. Their keys are
        /// collected first and nulled afterwards, because setting dictionary values during a
        /// foreach over it invalidates the enumerator and throws. The keys stay, so CheckScript
        /// reloads those panels on demand.
        /// </summary>
        public void ClearAllUI()
        {
            List<UIPanelType> clearList = new List<UIPanelType>();
            foreach (var item in m_PanelDic)
            {
                if (item.Value != null && !item.Value.IsPanelShow && !item.Value.gameObject.activeSelf)
                {
                    GameObject.Destroy(item.Value.gameObject);
                    clearList.Add(item.Key);
                }
            }
            for (int i = 0; i < clearList.Count; i++)
            {
                m_PanelDic[clearList[i]] = null;
            }
        }
        #endregion

        /// <summary>
        /// Preloads a panel without showing it. The work runs in the coroutine so it can wait a
        /// frame.
        /// </summary>
        public void CacheUI( UIPanelType type )
        {
            StartCoroutine(CacheUICor(type));
        }
        /// <summary>
        /// Only loads a panel that is not loaded yet. It is created active so its own startup code
        /// runs. Yielding a non-special value waits one frame, after which the panel is deactivated
        /// again.
        /// </summary>
        IEnumerator CacheUICor(UIPanelType type)
        {
            if (!m_PanelDic.ContainsKey(type))
            {
                m_PanelDic[type] = null;
            }
            if (m_PanelDic[type] == null)
            {
                if (CheckScript(type, true))
                {
                    yield return 1;
                    m_PanelDic[type].gameObject.SetActive( false );
                }
            }
        }
        #region 打开道具信息
        /// <summary>
        /// Ignored during a tutorial. Character items open CharInfoPanel on the front canvas, and
        /// all other items open ItemInfoPanel on the top canvas.
        /// </summary>
        public void OpenItemInfo(EquipItemData data)
        {
            if (!InTutorial)
            {
                if (data.ItemData.ItemType == ItemType.Character)
                {
                    if (CheckScript(UIPanelType.CharInfoPanel))
                    {
                        GetPanelScript<CharInfoPanel>(UIPanelType.CharInfoPanel).RefreshPanel(data);
                    }
                }
                else
                {
                    if (CheckScript(UIPanelType.ItemInfoPanel))
                    {
                        GetPanelScript<ItemInfoPanel>(UIPanelType.ItemInfoPanel).RefreshPanel(data);
                    }
                }
            }
        }

        /// <summary>
        /// An unknown item id does nothing. A known one is wrapped with EquipState.None and -1 and
        /// shown through the overload above.
        /// </summary>
        public void OpenItemInfo(int itemid)
        {
            ItemData data = ItemDataManager.Instance.GetData(itemid);
            if (data != null)
            {
                OpenItemInfo(new EquipItemData(data,EquipState.None,-1));
            }
        }

        #endregion

        #region New Char
        /// <summary>
        /// Uses the typed reference that CheckScript fills. Update also calls this for queued items
        /// flagged IsNewNotice.
        /// </summary>
        public void OpenNewChar(ItemData data, UserItemData changeTopieceData, PelviRio.Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.NewCharPanel))
            {
                m_NewCharPanel.RefreshPanel(data, changeTopieceData, closecallback);
            }
        }

        #endregion

        #region 开启关卡
        /// <summary>
        /// A single id becomes both the current and the last normal level before the level panel
        /// opens. Two or more ids open the high-level panel. An empty list does nothing.
        /// </summary>
        public void StartLevel(List<int> levelid)
        {
            if (levelid.Count == 1)
            {
                PelviRio.Singleton<GameManager>.Instance.CurrentLevel = levelid[0];
                PelviRio.Singleton<GameManager>.Instance.LastNormalLevel = PelviRio.Singleton<GameManager>.Instance.CurrentLevel;
                OpenLevelPanel();
            }
            else if(levelid.Count > 0)
            {
                OpenHighLevelPanel(levelid);
            }
        }
        /// <summary>
        /// Same as the one-id case of the list overload.
        /// </summary>
        public void StartLevel(int levelid)
        {
            PelviRio.Singleton<GameManager>.Instance.CurrentLevel = levelid;
            PelviRio.Singleton<GameManager>.Instance.LastNormalLevel = PelviRio.Singleton<GameManager>.Instance.CurrentLevel;
            OpenLevelPanel();
        }

        /// <summary>
        /// If the panel cannot be loaded, the screen lock is released.
        /// </summary>
        void OpenHighLevelPanel(List<int> levelid)
        {
            if (CheckScript(UIPanelType.HighLevelPanel))
            {
                GetPanelScript<HighLevelPanel>(UIPanelType.HighLevelPanel).InitPanel(levelid);
            }
            else
            {
                LockScreen(false);
            }
        }

        /// <summary>
        /// If the panel cannot be loaded, the screen lock is released, as in OpenHighLevelPanel.
        /// </summary>
        public void OpenLevelPanel()
        {
            if (CheckScript(UIPanelType.LevelPanel))
            {
                GetPanelScript<UILevelPanel>(UIPanelType.LevelPanel).InitPanel();
            }
            else
            {
                LockScreen(false);
            }
        }

        /// <summary>
        /// Only closes a panel that is loaded and active.
        /// </summary>
        public void CloseLevelPanel()
        {
            UILevelPanel panel = GetPanelScript<UILevelPanel>(UIPanelType.LevelPanel);
            if ( panel!= null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect( false );
            }
        }
        #endregion

        #region 快速获取
        /// <summary>
        /// Passes on the item and the panel type it was opened from.
        /// </summary>
        public void OpenQuickGainPanel(int itemid, UIPanelType type)
        {
            if (CheckScript(UIPanelType.QuickGainPanel))
            {
                GetPanelScript<QuickGainPanel>(UIPanelType.QuickGainPanel).InitPanel(itemid, type);
            }
        }
        #endregion

        #region 开启商店
        /// <summary>
        /// Needs server time, otherwise it shows the network message and returns false. An open
        /// store just switches tab, using the StoreType value as the tab index. Otherwise the store
        /// is loaded and initialised. The result is true whenever server time exists, even if the
        /// load failed.
        /// </summary>
        public bool OpenStorePanel(StoreType DefaultType = StoreType.Cash)
        {
            bool success = false;
            if (PelviRio.Singleton<TimeManager>.Instance.HadServerTime())
            {
                if (IsStorePanelShow())
                {
                    m_StorePanel.m_ToggleManager.ToggleClick((int)DefaultType);
                }
                else if (CheckScript(UIPanelType.StorePanel))
                {
                    GetPanelScript<StorePanel>(UIPanelType.StorePanel).InitPanel(DefaultType);
                }
                success = true;
            }
            else
            {
                ShowMessage(StringType.NeedNetWork);
            }
            return success;
        }

        /// <summary>
        /// True only while the cached store panel exists and is active.
        /// </summary>
        public bool IsStorePanelShow()
        {
            bool isShow = false;
            if (m_StorePanel != null && m_StorePanel.gameObject.activeSelf)
            {
                isShow = true;
            }
            return isShow;
        }

        /// <summary>
        /// When the store is open, it is told about the purchase first and the success panel plays
        /// its coin animation. Otherwise the success panel opens without it.
        /// </summary>
        public void OpenStoreBuySuccess(StoreCoinData data, int addcount)
        {
            if (m_StorePanel != null && m_StorePanel.gameObject.activeSelf)
            {
                m_StorePanel.BuySuccessCallBack(data);
                OpenBuySuccessPanel(data.Icon, addcount, true);
            }
            else
            {
                OpenBuySuccessPanel(data.Icon, addcount, false);
            }
        }
        #endregion

        #region 开启装备界面
        /// <summary>
        /// Shows the panel, attaches the close callback, then initialises it. Returns false only
        /// when the panel cannot be loaded.
        /// </summary>
        public bool OpenEquipPanel(GameCharacterData data,PelviRio.Callback closeCallBack)
        {
            bool success = false;
            if (CheckScript(UIPanelType.EquipmentSystemPanel))
            {
                EquipmentSystemPanel panel = GetPanelScript<EquipmentSystemPanel>(UIPanelType.EquipmentSystemPanel);
                panel.ShowPanelDirect( UIPanelType.EquipmentSystemPanel, false );
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Closes through ClosePanelAndClearData, and only when the panel is active.
        /// </summary>
        public void CloseEquipPanel()
        {
            EquipmentSystemPanel panel = GetPanelScript<EquipmentSystemPanel>(UIPanelType.EquipmentSystemPanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelAndClearData();
            }
        }
        #endregion

        #region 开启出战
        /// <summary>
        /// Same show, callback, init order as OpenEquipPanel.
        /// </summary>
        public void OpenBattleSystemPanel(PelviRio.Callback closeCallBack)
        {
            if (CheckScript(UIPanelType.BattleSystemPanel))
            {
                BattleSystemPanel panel = GetPanelScript<BattleSystemPanel>(UIPanelType.BattleSystemPanel);
                panel.ShowPanelDirect( UIPanelType.BattleSystemPanel, false );
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel();
            }
        }
        #endregion

        #region 获得奖励
        /// <summary>
        /// CheckScript preloads the reward panel, inactive, and items are queued only if that load
        /// succeeds. Nothing is shown here: Update pulls the items one at a time. An empty list
        /// queues nothing.
        /// </summary>
        public void OpenGetRewardPanel(List<UserItemData> data, bool isdoubledrop = false)
        {
            if (CheckScript(UIPanelType.GetRewardPanel))
            {
                for (int i = 0; i < data.Count; i++)
                {
                    GetRewardItem item = new GetRewardItem();
                    item.data = data[i];
                    item.isDoubleDrop = isdoubledrop;
                    m_RewardList.Enqueue(item);
                }
            }
        }

        /// <summary>
        /// Shows one reward at once, bypassing the queue. It is used by Update and by the
        /// shared-reward path.
        /// </summary>
        void OpenGetRewardPanelImmediater(GetRewardItem data)
        {
            if (CheckScript(UIPanelType.GetRewardPanel))
            {
                m_GetRewardPanel.InitPanel(data);
            }   
        }

        /// <summary>
        /// Queues a single reward with no piece data, after the same preload check as the list
        /// overload.
        /// </summary>
        public void OpenGetRewardPanel(UserItemData data, bool isdoubledrop = false)
        {
            if (CheckScript(UIPanelType.GetRewardPanel))
            {
                GetRewardItem item = new GetRewardItem();
                item.data = data;
                item.pieceData = null;
                item.isDoubleDrop = isdoubledrop;
                m_RewardList.Enqueue(item);
            }
        }

        /// <summary>
        /// While the new-character panel is visible, the queue would hold this reward back, so it
        /// is shown at once. Otherwise it goes through the normal queue.
        /// </summary>
        public void OpenGetRewardForSharedReward(UserItemData data) //单独 link分享的奖励 没有判断队列
        {
            if (m_NewCharPanel != null && m_NewCharPanel.gameObject.activeSelf)
            {
                GetRewardItem item = new GetRewardItem();
                item.data = data;
                item.pieceData = null; 
                item.isDoubleDrop = false;
                OpenGetRewardPanelImmediater(item);
            }
            else
            {
                OpenGetRewardPanel(data);
            }
        }

        /// <summary>
        /// Queues without loading the reward panel first. The panel is loaded later, when Update
        /// shows the item.
        /// </summary>
        public void OpenGetRewardPanel(UserItemData data, UserItemData changetopiece)
        {
            GetRewardItem item = new GetRewardItem();
            item.data = data;
            item.pieceData = changetopiece;
            item.isDoubleDrop = false;
            m_RewardList.Enqueue(item);
        }

        #endregion

        #region 对话框
        /// <summary>
        /// The default OK action simply closes the box.
        /// </summary>
        public void OpenConBox(string message)
        {
            OpenConBox(message, CloseConBox);
        }

        /// <summary>
        /// Resolves the string type to text, then opens the box.
        /// </summary>
        public void OpenConBox(StringType stringtype, PelviRio.Callback okcallback)
        {
            OpenConBox(GameUtility.GetString(stringtype), okcallback);
        }

        /// <summary>
        /// Reuses the box if it is already showing, which only replaces its message and callback.
        /// Otherwise it loads the box through CheckScript first.
        /// </summary>
        public void OpenConBox(string message, PelviRio.Callback okcallback)
        {
            ConfBoxPanel panel = GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel);
            if (panel != null && panel.IsPanelShow)
            {
                panel.Open(message, okcallback);
            }
            else if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback);
            }
        }

        /// <summary>
        /// Always goes through CheckScript, which also brings the box to the front of its canvas.
        /// </summary>
        public void OpenConBox(string message, PelviRio.Callback<object> okcallback, object arg)
        {
            if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback, arg);
            }
        }

        /// <summary>
        /// Two callbacks, one for confirm and one for cancel. Both are passed to the box unchanged.
        /// </summary>
        public void OpenConBox(string message, PelviRio.Callback okcallback, PelviRio.Callback cancelcallback)
        {
            if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).Open(message, okcallback, cancelcallback);
            }
        }

        /// <summary>
        /// Same reuse-or-load pattern as OpenConBox, but calls the box's exit-game variant.
        /// </summary>
        public void OpenExitGameConBox(string message, PelviRio.Callback okcallback)
        {
            ConfBoxPanel panel = GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel);
            if (panel != null && panel.IsPanelShow)
            {
                panel.OpenExitGame(message, okcallback);
            }
            else if (CheckScript(UIPanelType.ConfBoxPanel))
            {
                GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel).OpenExitGame(message, okcallback);
            }
        }

        /// <summary>
        /// Does nothing when the box has never been loaded or was destroyed.
        /// </summary>
        public void CloseConBox()
        {
            ConfBoxPanel panel = GetPanelScript<ConfBoxPanel>(UIPanelType.ConfBoxPanel);
            if (panel != null)
            {
                panel.ClosePanel();
            }
        }
        #endregion

        #region 消息面板
        /// <summary>
        /// Shows a message on MessagePanel, which sits on the front canvas.
        /// </summary>
        public void ShowMessage(string message)
        {
            if (CheckScript(UIPanelType.MessagePanel))
            {
                GetPanelScript<MessagePanel>(UIPanelType.MessagePanel).Open(message);
            }
        }

        /// <summary>
        /// Resolves the string type to text, then shows it.
        /// </summary>
        public void ShowMessage(StringType type)
        {
            string message = GameUtility.GetString(type);
            ShowMessage(message);
        }
        #endregion

        #region 打开能源界面
        /// <summary>
        /// Attaches the callback before showing and initialising the panel.
        /// </summary>
        public void OnOpenEnergyPanel(PelviRio.Callback closecallback)
        {
            if (CheckScript(UIPanelType.EnergyPanel))
            {
                EnergyPanel panel = GetPanelScript<EnergyPanel>(UIPanelType.EnergyPanel);
                panel.SetCloseCallBack(closecallback);
                panel.ShowPanel(UIPanelType.EnergyPanel, true, true);
                panel.InitPanel();
            }
        }
        #endregion

        #region 打开购买子页面
        /// <summary>
        /// Purchase panel for store items. The battle flag is passed through to InitPanel.
        /// </summary>
        public void OpenBuyItemPanel(StoreItemData data, PelviRio.Callback buySuccessCallBack = null, PelviRio.Callback closeCallBack = null, bool openfrombattle = false)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack, openfrombattle);
            }
        }

        /// <summary>
        /// Same flow for cash store data.
        /// </summary>
        public void OpenBuyItemPanel(StoreCashData data, PelviRio.Callback buySuccessCallBack = null, PelviRio.Callback closeCallBack = null)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack);
            }
        }
        /// <summary>
        /// Same flow for gift box data.
        /// </summary>
        public void OpenBuyItemPanel(StoreGiftBoxData data, PelviRio.Callback buySuccessCallBack = null, PelviRio.Callback closeCallBack = null)
        {
            if (CheckScript(UIPanelType.BuyItemPanel))
            {
                BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
                panel.SetCloseCallBack(closeCallBack);
                panel.InitPanel(data, buySuccessCallBack);
            }
        }

        /// <summary>
        /// Detaches the opener's close callback before closing, so closing from here leaves no
        /// callback attached.
        /// </summary>
        public void CloseBuyItemPanel()
        {
            BuyItemPanel panel = GetPanelScript<BuyItemPanel>(UIPanelType.BuyItemPanel);
            if (panel != null)
            {
                panel.SetCloseCallBack(null);
                panel.ClosePanel();
            }
        }
        #endregion

        #region 好友面板
        /// <summary>
        /// Loads and initialises the add-friend panel.
        /// </summary>
        public void OpenAddFriendPanel()
        {
            if (CheckScript(UIPanelType.AddFriendPanel))
            {
                GetPanelScript<AddFriendPanel>(UIPanelType.AddFriendPanel).InitPanel();
            }
        }

        /// <summary>
        /// Initialises with the notice type before showing.
        /// </summary>
        public void OpenFriendRequestPanel(NoticeType type)
        {
            if (CheckScript(UIPanelType.FriendRequestPanel))
            {
                FriendRequestPanel panel = GetPanelScript<FriendRequestPanel>(UIPanelType.FriendRequestPanel);
                panel.InitPanel(type);
                panel.ShowPanel( UIPanelType.FriendRequestPanel, true, true );
            }
        }
        #endregion

        #region 随机奖励面板
        /// <summary>
        /// Initialises before attaching the callback. The list overload below does the same.
        /// </summary>
        public void OpenRandomRewardPanel(UserItemData data, string text, bool isDoubleDrop, PelviRio.Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.RandomRewardPanel))
            {
                RandomRewardPanel panel = GetPanelScript<RandomRewardPanel>(UIPanelType.RandomRewardPanel);
                panel.InitPanel(data, text, isDoubleDrop);
                panel.SetCloseCallBack(closecallback);
            }
        }

        /// <summary>
        /// True only while the cached reward panel exists and is active, the same test Update uses.
        /// </summary>
        public bool IsRewardPanelShow()
        {
            bool ret = false;
            if(m_GetRewardPanel != null && m_GetRewardPanel.gameObject.activeSelf)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// List version of the random reward panel.
        /// </summary>
        public void OpenRandomRewardPanel(List<UserItemData> datalist, string text, bool isDoubleDrop, PelviRio.Callback closecallback = null)
        {
            if (CheckScript(UIPanelType.RandomRewardPanel))
            {
                RandomRewardPanel panel = GetPanelScript<RandomRewardPanel>(UIPanelType.RandomRewardPanel);
                panel.InitPanel(datalist, text, isDoubleDrop);
                panel.SetCloseCallBack(closecallback);
            }
        }
        #endregion

        #region 金币不足---和提示我也不知道应该弄到哪个类里，就先放这了
        /// <summary>
        /// Set only when a non-default type is passed to the two not-enough prompts. A later call
        /// with the default type leaves the previous value in place.
        /// </summary>
        OpenConxBoxType m_OpenConBoxType = OpenConxBoxType.Default;

        /// <summary>
        /// Item id stored alongside m_OpenConBoxType under the same rule.
        /// </summary>
        int m_OpenConBoxItemId = 0;
        /// <summary>
        /// 金币不足提示
        /// </summary>
        public void OpenCoinNotEnoughPanel(OpenConxBoxType type = OpenConxBoxType.Default, int wantbuyitem = 0)
        {
            // The prompt's OK action opens the coin store.
            if (type != OpenConxBoxType.Default)
            {
                m_OpenConBoxType = type;
                m_OpenConBoxItemId = wantbuyitem;
            }
            OpenConBox(StringType.CoinNotEnough, CoinNotEnoughOkClick);
        }

        /// <summary>
        /// The box closes only if the store opened. Without server time OpenStorePanel shows the
        /// network message and the box stays.
        /// </summary>
        void CoinNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Coin))
            {
                CloseConBox();
            }
        }

        /// <summary>
        /// 消耗不足 提示
        /// </summary>
        public void OpenCashNotEnoughPanel(OpenConxBoxType type = OpenConxBoxType.Default, int wantbuyitem = 0)
        {
            // The prompt's OK action opens the item store.
            if (type != OpenConxBoxType.Default)
            {
                m_OpenConBoxType = type;
                m_OpenConBoxItemId = wantbuyitem;
            }
            OpenConBox(StringType.CashNotEnough, CashNotEnoughOkClick);
        }

        /// <summary>
        /// Same rule as CoinNotEnoughOkClick, for the Item store tab.
        /// </summary>
        void CashNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Item))
            {
                CloseConBox();
            }
        }

        #endregion

        #region 同步社交平台数据
        /// <summary>
        /// Activates the panel explicitly, since CheckScript leaves it inactive, then passes in the
        /// server values.
        /// </summary>
        public void OpenSyncSocialPanel(int serverprogress, int servercoin, int servercash)
        {
            if (CheckScript(UIPanelType.SyncSocialPanel))
            {
                SyncSocialPanel panel = GetPanelScript<SyncSocialPanel>(UIPanelType.SyncSocialPanel);
                panel.gameObject.SetActive(true);
                panel.Init(serverprogress, servercoin, servercash);
            }
        }

        /// <summary>
        /// Closes the panel only if it is loaded.
        /// </summary>
        public void CloseSyncSocialPanel()
        {
            SyncSocialPanel panel = GetPanelScript<SyncSocialPanel>(UIPanelType.SyncSocialPanel);
            if (panel != null)
            {
                panel.Close();
            }
        }
        #endregion

        #region 招募大厅
        /// <summary>
        /// Passes true, so CheckScript activates the panel before InitPanel runs.
        /// </summary>
        public void OpenCallHallPanel()
        {
            if (CheckScript(UIPanelType.CallHallPanel,true))
            {
                GetPanelScript<CallHallPanel>(UIPanelType.CallHallPanel).InitPanel();
            }
        }

        #endregion

        #region 招募商店
        /// <summary>
        /// Initialises before attaching the close callback.
        /// </summary>
        public void OpenCallStorePanel(PelviRio.Callback closeCallback = null)
        {
            if (CheckScript(UIPanelType.CallStorePanel, true))
            {
                CallStorePanel callstorePanel = GetPanelScript<CallStorePanel>(UIPanelType.CallStorePanel);
                callstorePanel.InitPanel();
                callstorePanel.SetCloseCallBack(closeCallback);
            }
        }
        #endregion

        #region 打开占卜界面
        /// <summary>
        /// Returns false only when the panel cannot be loaded.
        /// </summary>
        public bool OpenDivinationPanel(PelviRio.Callback closeCallback = null)
        {
            bool success = false;
            if (CheckScript(UIPanelType.DivinationPanel, true))
            {
                DivinationPanel panel = GetPanelScript<DivinationPanel>(UIPanelType.DivinationPanel);
                panel.InitPanel();
                panel.SetCloseCallBack(closeCallback);
                success = true;
            }
            return success;
        }
        #endregion

        #region 开启角色相关系统面板，持有或升级
        /// <summary>
        /// Overload without an exit callback.
        /// </summary>
        public void OpenCharacterSystemManager( )
        {
            if (CheckScript(UIPanelType.CharacterSystemPanel))
            {
                GetPanelScript<CharacterSystemManager>(UIPanelType.CharacterSystemPanel).InitPanel();
            }           
        }

        /// <summary>
        /// Passes the exit callback into InitPanel rather than through SetCloseCallBack.
        /// </summary>
        public void OpenCharacterSystemManager(PelviRio.Callback exitCallback)
        {
            if (CheckScript(UIPanelType.CharacterSystemPanel))
            {
                GetPanelScript<CharacterSystemManager>(UIPanelType.CharacterSystemPanel).InitPanel( exitCallback );
            }
        }
        #endregion

        #region 开启学习面板
        /// <summary>
        /// Allowed without server time only during a tutorial. Otherwise the network message is
        /// shown and the result is false.
        /// </summary>
        public bool OpenLvUpSystemPanel(PelviRio.Callback closeCallback = null)
        {
            bool success = false;
            if (PelviRio.Singleton<TimeManager>.Instance.HadServerTime() || InTutorial)
            {
                if (CheckScript(UIPanelType.LvUpSystemPanel))
                {
                    LvUpSystemPanel panel = GetPanelScript<LvUpSystemPanel>(UIPanelType.LvUpSystemPanel);
                    panel.ShowPanelDirect( UIPanelType.LvUpSystemPanel, false );
                    panel.SetCloseCallBack(closeCallback);
                    success = true;
                }
            }
            else
            {
                PelviRio.Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
            return success;
        }
        #endregion

        #region 开启背包
        /// <summary>
        /// Loads and initialises the package panel.
        /// </summary>
        public void OpenPackagePanel()
        {
            if (CheckScript(UIPanelType.PackagePanel))
            {
                GetPanelScript<PackagePanel>(UIPanelType.PackagePanel).InitPanel();
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(true), and only when the panel is active.
        /// </summary>
        public void ClosePackagePanel()
        {
            PackagePanel panel = GetPanelScript<PackagePanel>(UIPanelType.PackagePanel);
            if (panel != null&&panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(true);
            }
        }
        #endregion

        #region 开启系统通知公告栏
        /// <summary>
        /// Shown directly, with no separate init call.
        /// </summary>
        public void OpenNoticePanel()
        {
            if (CheckScript(UIPanelType.SystemNoticePanel))
            {
                GetPanelScript<SystemNoticePanel>(UIPanelType.SystemNoticePanel).ShowPanelDirect( UIPanelType.SystemNoticePanel, false );
            }
        }
        #endregion

        #region 角色商店
        /// <summary>
        /// Loads and initialises the character store panel.
        /// </summary>
        public void OpenCharStorePanel()
        {
            if (CheckScript(UIPanelType.CharStorePanel))
            {
                GetPanelScript<CharStorePanel>(UIPanelType.CharStorePanel).InitPanel();
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(true), and only when the panel is active.
        /// </summary>
        public void CloseCharStorePanel()
        {
            CharStorePanel panel = GetPanelScript<CharStorePanel>(UIPanelType.CharStorePanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(true);
            }
        }
        #endregion

        #region 角色奖励
        /// <summary>
        /// Loads and initialises the character reward panel.
        /// </summary>
        public void OpenCharRewardPanel()
        {
            if (CheckScript(UIPanelType.CharRewardPanel))
            {
                GetPanelScript<CharRewardPanel>(UIPanelType.CharRewardPanel).InitPanel();
            }
        }
        #endregion

        #region 开启幸运任务面板
        /// <summary>
        /// Shown directly, with no separate init call.
        /// </summary>
        public void OpenStarQuestPanel()
        {
            if (CheckScript(UIPanelType.StarQuestPanel))
            {
                GetPanelScript<StarQuestPanel>(UIPanelType.StarQuestPanel).ShowPanelDirect( UIPanelType.StarQuestPanel, false );
            }
        }
        #endregion

        #region 开启生命树面板
        /// <summary>
        /// Loads and initialises the world tree panel.
        /// </summary>
        public void OpenWorldTreePanel()
        {
            if (CheckScript(UIPanelType.WorldTreePanel))
            {
                GetPanelScript<WorldTreePanel>(UIPanelType.WorldTreePanel).InitPanel();
            }
        }
        #endregion

        #region 开启活动界面
        /// <summary>
        /// Loads and initialises the activity panel.
        /// </summary>
        public void OpenActivePanel()
        {
            if (CheckScript(UIPanelType.ActivePanel))
            {
                GetPanelScript<ActivePanel>(UIPanelType.ActivePanel).InitPanel();
            }
        }
        #endregion

        #region 开启社交界面
        /// <summary>
        /// Shown directly, with no separate init call.
        /// </summary>
        public void OpenFriendPanel()
        {
            if (CheckScript(UIPanelType.FriendPanel))
            {
                GetPanelScript<FriendPanel>(UIPanelType.FriendPanel).ShowPanelDirect( UIPanelType.FriendPanel, false );
            }
        }
        #endregion

        #region 开启设置界面
        /// <summary>
        /// Loads and initialises the settings panel.
        /// </summary>
        public void OpenSettingPanel()
        {
            if (CheckScript(UIPanelType.SettingPanel))
            {
                GetPanelScript<SettingPanel>(UIPanelType.SettingPanel).InitPanel();
            }
        }
        #endregion

        #region Debug界面
        public void OpenDebugPanel()
        {
        }

        #endregion

        #region 游戏内公告显示
        /// <summary>
        /// Passes the notice data to the panel.
        /// </summary>
        public void OpenGameNoticePanel(UserNoticeData data)
        {
            if (CheckScript(UIPanelType.GameNoticePanel))
            {
                GetPanelScript<GameNoticePanel>(UIPanelType.GameNoticePanel).InitPanel(data);
            }
        }
        #endregion

        #region 种子养成
        /// <summary>
        /// Equipment-item version, with a success callback.
        /// </summary>
        public void OpenSeedLvUpPanel(EquipItemData data, PelviRio.Callback successCallBack)
        {
            if (CheckScript(UIPanelType.SeedLvUpPanel))
            {
                GetPanelScript<SeedLvUpPanel>(UIPanelType.SeedLvUpPanel).InitPanel(data, successCallBack);
            }
        }
        /// <summary>
        /// World-tree fruit version.
        /// </summary>
        public void OpenSeedLvUpPanel(WorldTreeFruit fruit)
        {
            if (CheckScript(UIPanelType.SeedLvUpPanel))
            {
                GetPanelScript<SeedLvUpPanel>(UIPanelType.SeedLvUpPanel).InitPanel(fruit);
            }
        }
        #endregion

        #region 召唤预览面板
        /// <summary>
        /// Passes true, so the panel is active before InitPanel.
        /// </summary>
        public void OpenCallPreViewPanel(CallStoreType type)
        {
            if (CheckScript(UIPanelType.CallPreViewPanel, true))
            {
                GetPanelScript<CallPreViewPanel>(UIPanelType.CallPreViewPanel).InitPanel(type);
            }
        }
        #endregion

        /// <summary>
        /// Spawns the effect on the front canvas and plays the count sound. The effect is handed
        /// back to AssetManager after 4.5 seconds. If the effect fails to load, nothing is played.
        /// </summary>
        public void ShowTimeLevelStartAnim()
        {
            GameObject timefx = PelviRio.Singleton<AssetManager>.Instance.LoadInstance( "FX_Timebegin", m_FrontCanvas.transform, Vector3.zero, Vector3.zero, Vector3.one );
            if (timefx != null)
            {
                PelviRio.Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountGo);
                PelviRio.Singleton<AssetManager>.Instance.DeSpawn(timefx, 4.5f);
            }
        }

        #region 信息面板
        /// <summary>
        /// Gate: the player's level index must reach the Wanted unlock row's NeedLevelIndex,
        /// otherwise a tip with that index is shown. A random wanted level is written to
        /// CurrentLevel before the panel check. The panel opens only when that level is above 0.
        /// </summary>
        public void OpenWantedPanel()
        {
            UnLockFuncData unLockFuncData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
            if (PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= unLockFuncData.NeedLevelIndex)
            {
                PelviRio.Singleton<GameManager>.Instance.CurrentLevel = LevelDataManager.Instance.RandomWantedLevel();
                if (PelviRio.Singleton<GameManager>.Instance.CurrentLevel > 0 && CheckScript(UIPanelType.WantedPanel))
                {
                    GetPanelScript<WantedPanel>(UIPanelType.WantedPanel).InitPanel();
                }
            }
            else
            {
                string message = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), unLockFuncData.NeedLevelIndex);
                ShowMessage(message);
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(false), and only when the panel is active.
        /// </summary>
        public void CloseWantedPanel()
        {
            WantedPanel panel = GetPanelScript<WantedPanel>(UIPanelType.WantedPanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(false);
            }
        }
        #endregion

        //一周作战
        #region 一周作战面板
        public void OpenWeekBattlePanel()
        {

            // Checks in order: server time, unlock, and active week-battle data. Each failure
            // shows its own message. A random level of 0 or more opens the panel, whose prefab
            // name CheckScript takes from the activity.
            if (PelviRio.Singleton<TimeManager>.Instance.HadServerTime())
            {
                if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle))
                {
                    if (ActiveDataManager.Instance.CheckWeekBattleData())
                    {
                        PelviRio.Singleton<GameManager>.Instance.CurrentLevel = LevelDataManager.Instance.RandomWeekBattleLevel();
                        if (PelviRio.Singleton<GameManager>.Instance.CurrentLevel >= 0 && CheckScript(UIPanelType.WeekBattlePanel))
                        {
                            GetPanelScript<WeekBattlePanel>(UIPanelType.WeekBattlePanel).InitPanel();
                        }
                    }
                    else
                    {
                        // When no week battle is running, it shows the time left until the next
                        // one. Hours are truncated totals and minutes are the remainder: for
                        // example, 1 day 3 hours 20 minutes shows "27" and "20". With no next
                        // activity, the not-open text is shown.
                        ActiveData actdata = ActiveDataManager.Instance.GetNextActiveDataByType(ActiveType.WeekBattle, true);
                        if (actdata != null)
                        {
                            TimeSpan time = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(actdata.StartTime);
                            string message = string.Format(GameUtility.GetString(StringType.WeekBattle_LeftStartTime), ((int)time.TotalHours).ToString(),time.Minutes.ToString());
                            ShowMessage(message);
                        }
                        else
                        {
                            ShowMessage(GameUtility.GetString(StringType.UnOpen));
                        }
                    }
                }
                else
                {
                    UnLockFuncData unLockFuncData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.WeekBattle);
                    string message = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), unLockFuncData.NeedLevelIndex);
                    ShowMessage(message);
                }
            }
            else
            {
                ShowMessage(GameUtility.GetString(StringType.NeedNetWork));
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(false), and only when the panel is active.
        /// </summary>
        public void CloseWeekBattlePanel()
        {
            WeekBattlePanel panel = GetPanelScript<WeekBattlePanel>(UIPanelType.WeekBattlePanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(false);
            }
        }
        #endregion

        #region 打开时间购买页面，只有上层面板有需求时才会调用
        /// <summary>
        /// Passes on the purchase counts, the source panel type and the success callback.
        /// </summary>
        public void OpenBuyTimePanel(int hadbuytime, int canbuytime, UIPanelType type, PelviRio.Callback successcallback)
        {
            if (CheckScript(UIPanelType.BuyTimePanel))
            {
                GetPanelScript<BuyTimePanel>(UIPanelType.BuyTimePanel).InitPanel(hadbuytime, canbuytime, type, successcallback);
            }
        }

        /// <summary>
        /// Overload that also passes a high-level pool value.
        /// </summary>
        public void OpenBuyTimePanel(int hadbuytime, int canbuytime, int highlevelpool, UIPanelType type, PelviRio.Callback successcallback)
        {
            if (CheckScript(UIPanelType.BuyTimePanel))
            {
                GetPanelScript<BuyTimePanel>(UIPanelType.BuyTimePanel).InitPanel(hadbuytime, canbuytime, highlevelpool, type, successcallback);
            }
        }
        #endregion

        #region 通缉胜利面板
        /// <summary>
        /// Passes on the beat indices, score and background texture.
        /// </summary>
        public void OpenWantedEndPanel(int beforebeatindex, int beatindex, int score, Texture2D bgtex)
        {
            if (CheckScript(UIPanelType.WantedEndPanel))
            {
                GetPanelScript<WantedEndPanel>(UIPanelType.WantedEndPanel).InitPanel(beforebeatindex, beatindex ,score, bgtex);
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(false), and only when the panel is active.
        /// </summary>
        public void CloseWantedEndPanel()
        {
            WantedEndPanel panel = GetPanelScript<WantedEndPanel>(UIPanelType.WantedEndPanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(false);
            }
        }

        /// <summary>
        /// Loaded under the prefab name taken from the activity, like WeekBattlePanel.
        /// </summary>
        public void OpenWeekBattleEndPanel(List<BlockLimitData> limitList, int score, Texture2D bgtex)
        {
            if (CheckScript(UIPanelType.WeekBattleEndPanel))
            {
                GetPanelScript<WeekBattleEndPanel>(UIPanelType.WeekBattleEndPanel).InitPanel(limitList, score, bgtex);
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(false), and only when the panel is active.
        /// </summary>
        public void CloseWeekBattleEndPanel()
        {
            WeekBattleEndPanel panel = GetPanelScript<WeekBattleEndPanel>(UIPanelType.WeekBattleEndPanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(false);
            }
        }
        #endregion

        #region 游戏结束面板
        /// <summary>
        /// Passes true, so the panel is active before InitPanel. The texture may be null.
        /// </summary>
        public void OpenGameEndPanel(ShowGameEndArg arg, Texture2D bgtex = null)
        {
            if (CheckScript(UIPanelType.GameEndPanel, true))
            {
                GetPanelScript<UIGameEndPanel>(UIPanelType.GameEndPanel).InitPanel(arg, bgtex);
            }
        }

        /// <summary>
        /// Closes through ClosePanelDirect(false), and only when the panel is active.
        /// </summary>
        public void CloseGameEndPanel()
        {
            UIGameEndPanel panel = GetPanelScript<UIGameEndPanel>(UIPanelType.GameEndPanel);
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ClosePanelDirect(false);
            }
        }

        #endregion

        #region 打开信用卡面板
        /// <summary>
        /// Passes on the order id and product name, after activating the panel.
        /// </summary>
        public void OpenPayPanel(string orderid, string productname)
        {
            if (CheckScript(UIPanelType.PayPanel, true))
            {
                GetPanelScript<PayPanel>(UIPanelType.PayPanel).InitPanel(orderid, productname);
            }
        }
        #endregion

        #region 打开提示面板
        /// <summary>
        /// Shows a title and body on the higher canvas.
        /// </summary>
        public void OpenTipMessagePanel(string title,string content)
        {
            if (CheckScript(UIPanelType.TipMessagePanel, true))
            {
                GetPanelScript<TipMessagePanel>(UIPanelType.TipMessagePanel).InitPanel(title, content);
            }
        }
        /// <summary>
        /// Resolves both string types to text, then shows them.
        /// </summary>
        public void OpenTipMessagePanel(StringType title, StringType content)
        {
            OpenTipMessagePanel(GameUtility.GetString( title),GameUtility.GetString( content));
        }
        #endregion

        #region 打开老虎机面板
        /// <summary>
        /// Needs server time and an open slot activity. Each failure shows its own message.
        /// </summary>
        public void OpenSlotPanel()
        {
            if (PelviRio.Singleton<TimeManager>.Instance.HadServerTime())
            {
                if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot, true))
                {
                    if (CheckScript(UIPanelType.SlotPanel, true))
                    {
                        GetPanelScript<SlotPanel>(UIPanelType.SlotPanel).InitPanel();
                    }
                }
                else
                {
                    ShowMessage(StringType.UnOpen);
                }
            }
            else
            {
                PelviRio.Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }
        #endregion

        /// <summary>
        /// Passes on the icon, count and coin-animation flag, after activating the panel.
        /// </summary>
        public void OpenBuySuccessPanel(string icon, int count, bool showcoinanim)
        {
            if (CheckScript(UIPanelType.BuySuccessPanel, true))
            {
                GetPanelScript<BuySuccessPanel>(UIPanelType.BuySuccessPanel).InitPanel(icon, count, showcoinanim);
            }
        }

        /// <summary>
        /// Activates the panel, then initialises it.
        /// </summary>
        public void OpenWFTSDKPayPanel()
        {
            if (CheckScript(UIPanelType.WFTSDKPayPanel, true))
            {
                GetPanelScript<WFTSDKPayPanel>(UIPanelType.WFTSDKPayPanel).InitPanel();
            }
        }

        //----------------------------------Plot相关---------------------------
        #region 引导功能
        public void StartTutorial(TutorialData data, PelviRio.Callback EndCallback)
        {
            // The id is set first, so InTutorial is already true while items are granted and the
            // plot starts.
            m_InTutorialId = data.Id;
            // Certain tutorial types grant fixed items (2 or 10 of a set item id) or fixed cash
            // and coin, so the tutorial has something to act on.
            if (InTutorialType == TutorialType.Hummer)
            {
                UserItemData hummerdata = new UserItemData(90015, 2);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(hummerdata);
            }
            else if (InTutorialType == TutorialType.Luckystar)
            {
                UserItemData luckystardata = new UserItemData(90018, 2);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(luckystardata);
            }
            else if (InTutorialType == TutorialType.Caihongji)
            {
                UserItemData caihongjidata = new UserItemData(90014, 2);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(caihongjidata);
            }
            else if (InTutorialType == TutorialType.Paozhu)
            {
                UserItemData paozhudata = new UserItemData(90017, 2);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(paozhudata);
            }
            else if (InTutorialType == TutorialType.EquipWeapon)
            {
                PelviRio.Singleton<UserDataManager>.Instance.AddCash(150, true, true);
                PelviRio.Singleton<UserDataManager>.Instance.AddCoin(20, true, true);
            }
            else if (InTutorialType == TutorialType.GetHonghunPiece)
            {
                UserItemData honghunpiece = new UserItemData(95101, 10);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(honghunpiece);
            }
            else if (InTutorialType == TutorialType.FirstDivination)
            {
                UserItemData blueberry = new UserItemData(99102, 10);
                PelviRio.Singleton<UserDataManager>.Instance.AddItem(blueberry);
            }
            // The tutorial is recorded as complete before its plot loads, so the failure paths
            // below also leave it recorded as done.
            PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.CompleteTutorial(m_InTutorialId);

            m_TutorialCallBack = EndCallback;
            // The plot prefab is parented under this manager. When the plot ends, its PlotManager
            // calls TutorialEndCallBack.
            GameObject plot = PelviRio.Singleton<AssetManager>.Instance.LoadInstance(data.PlotName);
            if (plot != null)
            {
                plot.transform.SetParent(transform);
                PlotManager manager = plot.GetComponent<PlotManager>();
                if (manager != null)
                {
                    manager.StartPlot(data.Id, TutorialEndCallBack);
                }
                else
                {
                    // A prefab without a PlotManager clears the tutorial, logs an error and runs
                    // the end callback at once, so the caller is not left waiting.
                    m_InTutorialId = 0;
                    PelviRio.GameDebug.LogError("Plot Prefab Not Have PlotManager!, Name:" + data.PlotName);
                    if (EndCallback != null)
                    {
                        EndCallback();
                    }
                }
            }
            else
            {
                // A prefab that cannot be found is handled the same way: the tutorial is cleared,
                // an error is logged and the end callback runs at once.
                m_InTutorialId = 0;
                PelviRio.GameDebug.LogError("Plot Prefab Can't Found! Name:" + data.PlotName);
                if (EndCallback != null)
                {
                    EndCallback();
                }
            }
        }

        /// <summary>
        /// The World's tutorial at the player's level index, when it isn't done yet; its end
        /// refreshes the marks its panels change.
        /// </summary>
        public void StartWorldTutorial()
        {
            // Passes the player's level index with the EnterWorld start type. A null result means
            // no tutorial needs to start.
            TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex, PelviRio.TutorialStartType.EnterWorld);
            if (data != null)
            {
                StartTutorial(data, RefreshAllNewMask);
            }
        }

        /// <summary>
        /// Takes a snapshot of the ending id. The stored callback is cleared before it is invoked,
        /// so a callback that starts another tutorial can store its own. The end event then reports
        /// the snapshot id.
        /// </summary>
        void TutorialEndCallBack()
        {
            
            int endId = m_InTutorialId;
            if (m_TutorialCallBack != null)
            {
                // One specific tutorial id also triggers ForStartGame before the caller's
                // callback.
                if (m_InTutorialId == 170001)
                {
                    PelviRio.Singleton<UserDataManager>.Instance.UserCharacterData.ForStartGame();
                }
                PelviRio.Callback endCallBack = m_TutorialCallBack;
                m_TutorialCallBack = null;
                endCallBack.Invoke();
                TutorialEndArg arg = new TutorialEndArg();
                arg.ID = endId;
                PelviRio.Singleton<EventSystem>.Instance.FireTutorialEndEvent(this, arg);
            }
            // Resets the id only if it is still the tutorial that ended, so a tutorial started
            // from inside the callback keeps its id.
            if (m_InTutorialId == endId)
            {
                m_InTutorialId = 0;
            }
        }
        /// <summary>
        /// Ends a tutorial without invoking its callback, then fires the force-close event with
        /// null arguments.
        /// </summary>
        public void ForceCloseTutorial()
        {
            m_InTutorialId = 0;
            m_TutorialCallBack = null;
            PelviRio.Singleton<EventSystem>.Instance.FireForceCloseTutorialEvent(this, null);
        }

        #endregion

        #region 锁屏-解屏
        /// <summary>
        /// Locking with SafeUnlock arms a 10-second release in Update. Locking with SafeUnlock
        /// false arms no new timer. Unlocking only hides the overlay.
        /// </summary>
        public void LockScreen(bool islock, bool SafeUnlock = true)
        {
            m_ScreenLock.SetActive(islock);
            if (islock && SafeUnlock)
            {
                //10S内解不开就强制解锁
                m_StartLockScreenTimer = true;
                m_LockTimer = 10f;
            }
        }

        /// <summary>
        /// A timeout is armed only when loading with a positive number of seconds, and only then is
        /// the overlay moved to last sibling. Any other call, including loading with 0, disarms the
        /// timeout.
        /// </summary>
        public void ScreenLoading(bool isLoading, int timeOutSec = 0)
        {
            if (isLoading && timeOutSec > 0)
            {
                m_StartLoadingTimeOut = true;
                m_LoadingTimer = timeOutSec;
                m_ScreenLoading.transform.SetAsLastSibling();
            }
            else
            {
                m_StartLoadingTimeOut = false;
            }
            m_ScreenLoading.SetActive(isLoading);
        }
        #endregion

        #region 转化UI类型
        /// <summary>
        /// Sets the reward type on every non-null sprite entry. Null entries are skipped.
        /// </summary>
        public void ChangeAllRewardUIType(List<RewardItemSprite> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type, false);
                }
            }
        }

        /// <summary>
        /// Same as above, for the text entries.
        /// </summary>
        public void ChangeAllRewardUIType(List<RewardItemText> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type, false);
                }
            }
        }
        #endregion

        #region 方便某一层面板使用，直接使用其他层提供的接口---表格适配填充空子项
        /// <summary>
        /// Pads the grid with empty item entries until it holds needcount items. For example, 7
        /// items and a needcount of 10 add 3. A grid already at or above needcount is left
        /// unchanged.
        /// </summary>
        public void AddNullItemToGird(UGUI_Gird gird, int needcount, PelviRio.Callback<EquipItemData> callback = null)
        {
            if (gird.DataCount < needcount)
            {
                int needAddCount = needcount - gird.DataCount;
                for (int i = 0; i < needAddCount; i++)
                {
                    gird.AddData(new PackageItemData(new ItemData(), callback));
                }
            }
        }
        #endregion

        #region 外部发送隐藏/显示主界面
        /// <summary>
        /// Fires the main UI animation event. RefreshWorldMap calls this as well.
        /// </summary>
        public void ShowMainUIAnim(bool isshow)
        {
            ShowMainUIAnimArg arg = new ShowMainUIAnimArg();
            arg.IsShow = isshow;
            PelviRio.Singleton<EventSystem>.Instance.FireShowMainUIAnimEvent(this, arg);
        }
        #endregion

        #region 主角改变装备回城时打开的界面
        /// <summary>
        /// Holds one pending callback. A later call to OpenMainUIInNextWorld replaces an earlier
        /// one.
        /// </summary>
        PelviRio.Callback m_OpenMainUICallBack;
        public void OpenMainUIInNextWorld(PelviRio.Callback openPanelCb)
        {
            m_OpenMainUICallBack = openPanelCb;
        }
        /// <summary>
        /// Runs the stored callback once, then clears it, so it does not run again on the next
        /// world entry.
        /// </summary>
        public void CheckOpenMainUIWhenEnterWorld()
        {
            if (m_OpenMainUICallBack != null)
            {
                m_OpenMainUICallBack.Invoke();
                m_OpenMainUICallBack = null;
            }
        }
        #endregion

        #region 显示/隐藏主界面相关
        /// <summary>
        /// 是否打开主界面要隐藏世界背景
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsHideWorldMain(UIPanelType type)
        {
            // Only the types listed here take part in hiding the previous panel in EnQueueUI and
            // DeQueueUI, and in hiding the world camera in RefreshWorldMap.
            bool isHide = false;
            switch (type)
            {
                case UIPanelType.LevelPanel:
                case UIPanelType.CharRewardPanel:
                case UIPanelType.CharStorePanel:
                case UIPanelType.HighLevelPanel:
                case UIPanelType.CallHallPanel:
                case UIPanelType.CallStorePanel:
                case UIPanelType.DivinationPanel:
                case UIPanelType.BattleSystemPanel:
                case UIPanelType.CharacterSystemPanel:
                case UIPanelType.EquipmentSystemPanel:
                case UIPanelType.LvUpSystemPanel:
                case UIPanelType.PackagePanel:
                case UIPanelType.StorePanel:
                case UIPanelType.SystemNoticePanel:
                case UIPanelType.StarQuestPanel:
                case UIPanelType.ActivePanel:
                case UIPanelType.FriendPanel:
                case UIPanelType.WorldTreePanel:
                case UIPanelType.WantedPanel:
                case UIPanelType.WeekBattlePanel:
                    isHide = true;
                    break;
            }
            return isHide;
        }

        /// <summary>
        /// Types listed here are loaded on the front canvas. A type can be both world-hiding and
        /// front, such as StorePanel, because layering and world hiding are decided separately.
        /// </summary>
        public bool IsUIInFront(UIPanelType type)
        {
            bool isInFront = false;
            switch (type)
            {
                case UIPanelType.WantedEndPanel:
                case UIPanelType.WeekBattleEndPanel:
                case UIPanelType.MessagePanel:
                case UIPanelType.SyncSocialPanel:
                case UIPanelType.SeedLvUpPanel:
                case UIPanelType.CallPreViewPanel:
                case UIPanelType.BuySuccessPanel:
                case UIPanelType.BattleSystemPanel:
                case UIPanelType.CharacterSystemPanel:
                case UIPanelType.EquipmentSystemPanel:
                case UIPanelType.LvUpSystemPanel:
                case UIPanelType.BuyItemPanel:
                case UIPanelType.StorePanel:
                case UIPanelType.GameEndPanel:
                case UIPanelType.EnergyPanel:
                case UIPanelType.FriendRequestPanel:
                case UIPanelType.AddFriendPanel:
                case UIPanelType.QuickGainPanel:
                case UIPanelType.CharInfoPanel:
                case UIPanelType.NewCharPanel:
                    isInFront = true;
                    break;
            }
            return isInFront;
        }

        /// <summary>
        /// Types listed here are loaded on the higher canvas. They include the confirm box and both
        /// reward panels.
        /// </summary>
        public bool IsUIInHigher(UIPanelType type)
        {
            bool isInHigher = false;
            switch (type)
            {
                case UIPanelType.BuyTimePanel:
                case UIPanelType.PayPanel:
                case UIPanelType.TipMessagePanel:
                case UIPanelType.WFTSDKPayPanel:
                case UIPanelType.ConfBoxPanel:
                case UIPanelType.GetRewardPanel:
                case UIPanelType.RandomRewardPanel:
                    isInHigher = true;
                    break;
            }
            return isInHigher;
        }
        /// <summary>
        /// Only ItemInfoPanel is loaded on the top canvas.
        /// </summary>
        public bool IsUIInTop(UIPanelType type)
        {
            bool isInTop = false;
            switch (type)
            {
                case UIPanelType.ItemInfoPanel:
                    isInTop = true;
                    break;
            }
            return isInTop;
        }
        #endregion

        #endregion

        #endregion
    }
}
