/*
 * Drives game start-up and the app-wide lifecycle. Init starts a callback chain: the resource
 * update check ends in UpdateEndCallBack, which starts GameDataManager; InitGameDataCallBack
 * starts user data and audio; InitAudioManagerCallBack launches the InitManagers coroutine, which
 * brings up the remaining managers and the network over several frames and sets the InitOk flag at
 * its end. Until that flag is set, pause, focus, memory-warning and periodic user-info handling
 * are skipped. After that, Update rate-limits memory clears and re-fetches user info on a timer.
 */
using PelviRio;
using System;
using System.Collections;
using System.Collections.Generic;
using Garvibex.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Garvibex
{
    public class GameManager : Singleton<GameManager>
    {
        public const string SERVERURL = "https://release.example:8443/";

        public const string SERVERPAYURL = "https://pay-release.example:443/";

        public const string DownLoadURL = "https://update.example:443/";

        public const string PeldaTroBIURL = "http://log.example:8066/";

        /// <summary>
        /// Default level id used until CurrentLevel is assigned; CurrentLevelData loads data for it
        /// lazily.
        /// </summary>
        private int m_CurrentLevel = 150001;

        private LevelData m_CurrentLevelData;

        private int m_LastNormalLevel = 150001;

        private bool m_IsGameEnd;

        private int m_StartLevelLoadWorldEnd = 0;

        private bool m_Init;

        private bool m_HadNewLevel = false;
        private bool m_OpenNextLevel = false;

        private bool m_FirstInPan = true;
        private bool m_FirstInWorld = true;

        /// <summary>
        /// Starts at 1 and is incremented five times during start-up (once in InitGameDataCallBack,
        /// four times in InitManagers), so it reads 6 once initialization has completed.
        /// </summary>
        private float m_InitProgress = 1f;

        /// <summary>
        /// Memory-warning gate: true means the next MemoryWarning call is accepted; it is cleared
        /// on acceptance and re-armed by Update once the cooldown timer passes 60 seconds.
        /// </summary>
        private bool m_CanMemoryWarning = true;
        private float m_MemoryWarningOffsetTime = 60f; // 60s一次
        private float m_MemoryWarningTimer = 0f;
        /// <summary>
        /// Set by MemoryWarning and consumed in the next Update, so the asset clear runs from the
        /// main loop rather than inside the warning call.
        /// </summary>
        private bool m_CanDoMemoryWarning;

        private float m_UpdateUserInfoOffsetTime = 300f; // 5分钟上传一次
        private float m_UpdateUserInfoTimer = 0f;

        // 正在进行的当前关卡
        public int CurrentLevel
        {
            get { return m_CurrentLevel; }
            // Assigning the level also reloads its LevelData, so CurrentLevelData does not keep
            // returning data for the previous level.
            set
            {
                m_CurrentLevel = value;
                m_CurrentLevelData = LevelDataManager.Instance.GetSafeData(m_CurrentLevel);
            }
        }

        public int CurrentIndex
        {
            get { return GameUtility.GetLevelByLevelId(m_CurrentLevel); }
        }

        public LevelData CurrentLevelData
        {
            get
            {
                // Covers the default level id, which was not assigned through the setter.
                if (m_CurrentLevelData == null)
                {
                    m_CurrentLevelData = LevelDataManager.Instance.GetSafeData(m_CurrentLevel);
                }
                return m_CurrentLevelData;
            }
        }

        public int LastNormalLevel
        {
            get { return m_LastNormalLevel; }
            set { m_LastNormalLevel = value; }
        }

        public bool IsGameEnd
        {
            get { return m_IsGameEnd; }
            set { m_IsGameEnd = value; }
        }

        public int StartLevelLoadWorldEnd
        {
            get { return m_StartLevelLoadWorldEnd; }
            set { m_StartLevelLoadWorldEnd = value; }
        }

        public bool InitOk
        {
            get { return m_Init; }
        }

        public bool HadNewLevel
        {
            get { return m_HadNewLevel; }
            set { m_HadNewLevel = value; }
        }

        public bool OpenNextLevel
        {
            get { return m_OpenNextLevel; }
            set { m_OpenNextLevel = value; }
        }

        public bool FirstInPan
        {
            get { return m_FirstInPan; }
            set { m_FirstInPan = value; }
        }

        public bool FirstInWorld
        {
            get { return m_FirstInWorld; }
            set { m_FirstInWorld = value; }
        }

        public float InitProgress
        {
            get { return m_InitProgress; }
            set { m_InitProgress = value; }
        }

        void Awake()
        {
            Singleton<PlatFormManager>.Instance.InitSocialSDK();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            Singleton<PlatFormManager>.Instance.InitBugly();

            // Keeps this manager, and the coroutine and timers it runs, alive across scene loads.
            DontDestroyOnLoad(this.gameObject);

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Application.targetFrameRate = 30;

            // 资源更新
            Singleton<UpdateManager>.Instance.CheckUpdate(UpdateEndCallBack);
        }

        /// <summary>
        /// The pause and focus callbacks both route to the same pause/resume handlers, and neither
        /// does anything before InitOk is set.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (InitOk)
            {
                if (!paused)
                {
                    OnGameResmue();
                }
                else
                {
                    OnGamePause();
                }
            }
        }

        void OnApplicationFocus(bool focus)
        {
            if (InitOk)
            {
                if (focus)
                {
                    OnGameResmue();
                }
                else
                {
                    OnGamePause();
                }
            }
        }

        
        void OnGamePause()
        {
            Singleton<GameAnalysisManager>.Instance.OnGamePause();
            Singleton<LocalNotificationManager>.Instance.OnGamePause();
        }

        void OnGameResmue()
        {
            GameDebug.Log("on GameResmue");
            Singleton<EnergyManager>.Instance.OnGameResume();

            Singleton<GameAnalysisManager>.Instance.OnGameResmue();
            
            Singleton<LocalNotificationManager>.Instance.OnGameResmue();
            
            // Resuming sends a fresh user-info request and then refreshes every new-marker in the
            // UI.
            FetchUserInfo();
            
            Singleton<GameUIManager>.Instance.RefreshAllNewMask();
        }

        void Update()
        {
            // The network is pumped every frame, even before initialization finishes.
            NetworkManager.Instance.Update();

            if (InitOk)
            {

                // Cooldown example: a warning accepted at t=0 blocks another at t=30; once the
                // timer exceeds 60, a little after t=60, the gate re-opens.
                if (!m_CanMemoryWarning)
                {
                    m_MemoryWarningTimer += Time.deltaTime;
                    if (m_MemoryWarningTimer > m_MemoryWarningOffsetTime)
                    {
                        m_CanMemoryWarning = true;
                    }
                }

                if (m_CanDoMemoryWarning)
                {
                    DoMemoryWarningClear();
                }
            }

            if (InitOk)
            {
                m_UpdateUserInfoTimer += Time.deltaTime;
                // The timer resets every 300 seconds even when there is no UDID, so after a UDID
                // appears the fetch waits for the next full interval.
                if (m_UpdateUserInfoTimer > m_UpdateUserInfoOffsetTime)
                {
                    m_UpdateUserInfoTimer = 0f;
                    if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                    {
                        FetchUserInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a low-memory signal; it only flags the clear for the next Update and
        /// ignores calls before initialization or during the 60-second cooldown.
        /// </summary>
        public void MemoryWarning()
        {
            if (!InitOk)
            {
                return;
            }
            
            if (m_CanMemoryWarning)
            {
                m_CanMemoryWarning = false;
                m_MemoryWarningTimer = 0f;
                
                m_CanDoMemoryWarning = true;
            }
        }

        void DoMemoryWarningClear()
        {
            Debug.LogError("MemoryWarning!");
            m_CanDoMemoryWarning = false;
            // While a level is loading, assets are not cleared here; listeners receive a
            // memory-warning event instead.
            if (LevelManager.Instance.CurrentLevel != Level.Loading)
            {
                Singleton<AssetManager>.Instance.ClearAsset();
            }
            else
            {
                Singleton<EventSystem>.Instance.FireMemoryWarningEvent(this, null);
            }
        }

        /// <summary>
        /// Restarting this timer postpones the next periodic user-info fetch by a full 300 seconds.
        /// </summary>
        public void ResetUserInfoTimer()
        {
            m_UpdateUserInfoTimer = 0f;
        }

        /// <summary>
        /// The update result is ignored; game data initialization starts whether or not the check
        /// succeeded.
        /// </summary>
        void UpdateEndCallBack(bool result)
        {
            Singleton<GameDataManager>.Instance.Init();
        }

        /// <summary>
        /// Next start-up step: user data first, then audio; progress goes from 1 to 2.
        /// </summary>
        public void InitGameDataCallBack()
        {
            Singleton<UserDataManager>.Instance.Init();
            m_InitProgress++;

            Singleton<AudioManager>.Instance.Init();
        }

        public void InitAudioManagerCallBack()
        {
            StartCoroutine(InitManagers());
        }

        IEnumerator InitManagers()
        {
            Singleton<PlatFormManager>.Instance.Init();
            LevelManager.Instance.Init();
            m_InitProgress++;
            // In a Unity coroutine, yielding a plain value waits one frame, so the heavy init
            // steps are spread across frames.
            yield return 1;

            // GARVIBEX_SERVER_URL (the stand-in server) replaces the game, pay and BI URLs when set.
            string serverUrl = Environment.GetEnvironmentVariable("GARVIBEX_SERVER_URL");
            // Each of the game, pay and BI servers falls back to its own constant only when the
            // variable is unset (null).
            NetworkManager.Instance.Init(serverUrl ?? SERVERURL, new HandlerFactory(new ProtocolFactoryBase()), this);
            NetworkManager.Instance.SetServerURL(ServerType.Pay, serverUrl ?? SERVERPAYURL);
            NetworkManager.Instance.SetServerURL(ServerType.BI, serverUrl ?? PeldaTroBIURL);
            yield return 1;

            Singleton<GameUIManager>.Instance.Init();
            m_InitProgress++;
            yield return 1;

            Singleton<EnergyManager>.Instance.Init();
            Singleton<AvatarRenderManager>.Instance.Init();
            m_InitProgress++;
            yield return 1;

            Singleton<GameAnalysisManager>.Instance.InitAnalysis();
            Singleton<GameAnalysisManager>.Instance.SendBeginMainLoading();
            m_InitProgress++;

            // InitOk becomes true here, before the network check, so the pause, focus and Update
            // handlers are active from this point even if the network failed to initialize.
            m_Init = true;

            // Automatic social login and the first user-info request happen only when the network
            // initialized.
            if (NetworkManager.Instance.InitOk)
            {
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
                {
                    Singleton<PlatFormManager>.Instance.SocialSDKAutoLogin();
                }

                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    SendInitUserInfoCmd();
                }
            }

            GameDebug.Log("init end");
        }

        public void SendInitUserInfoCmd()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                FetchUserInfo();
            }
        }

        public void FetchUserInfo()
        {
            // Builds the request from the stored UDID, an empty channel id, and the platform SDK
            // extra string and channel type, then hands it to NetworkManager to send.
            FetchUserInfoCmd cmd = new FetchUserInfoCmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            cmd.ChannelId = String.Empty;
            cmd.ExtraStr = Singleton<PlatFormManager>.Instance.GetSDKExtra();
            cmd.ChannelInt = Singleton<PlatFormManager>.Instance.GetChannelType();
            NetworkManager.Instance.Send(cmd);
        }

        public bool IsPlayingLastLevel()
        {
            // Example: a stored user level of 150004 makes this true only while CurrentLevel is
            // 150005.
            int currentLevel = (int)Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel;
            return CurrentLevel == currentLevel + 1;
        }
    }
}
