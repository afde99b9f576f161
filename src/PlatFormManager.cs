/*
 * Connects the game to Android platform services: social SDK login through YeSDKHelper, WeChat
 * sharing through ShareSDK, in-app purchase orders and carrier SMS billing, analytics and BI
 * reports, and friend invites arriving as app-open URLs. Init must run first so the event handlers
 * are subscribed and the ShareSDK component exists. Update, once the game is initialised, handles
 * the Android back key, polls the server about the order in m_InCheckOrderId while
 * StartCheckOrderId is true, and otherwise asks currency data to recheck unverified orders every
 * 600 seconds. A purchase goes StartBuySomething, StartBuySomethingFunc, AndroidBuySomething,
 * PayBySDK and DoSDKPay, waiting for login through m_LoginCharge when needed. CheckOrderCallBack
 * then grants the goods through BuySomethingSuccessCallBack.
 */
using PelviRio;
using System;
using Garvibex.Proto.Common;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Uses gameObject and the Update/OnDestroy message names, so the singleton instance is a Unity
    /// component living on a GameObject, and all the fields below are shared through
    /// Singleton&lt;PlatFormManager&gt;.Instance.
    /// </summary>
    public class PlatFormManager : Singleton<PlatFormManager>
    {
        //SocialSDK登陆状态相关
        private bool m_SocialSDKInitOk = false;
        /// <summary>
        /// Set when a login is asked for before the social SDK finished initialising;
        /// SocialSDKInitCallBack reads it to start SocialSDKLogin once init succeeds.
        /// </summary>
        private bool m_IsOpenSocialSDKLogin = false;
        /// <summary>
        /// True only between sending FetchSocialProgressCmd and handling its reply, so
        /// FetchSocialProgressCallBack ignores replies nobody is waiting for.
        /// </summary>
        private bool m_WaitingSocialProgress = false;

        /// <summary>
        /// Stops InitSocialSDK from starting a second YeSDK init while one is pending;
        /// SocialSDKInitCallBack clears it whatever the result.
        /// </summary>
        private bool m_IsInInitSDK = false;         //登陆SDK正在Init
        /// <summary>
        /// Set true by SocialSDKLoginCallBack and false by SocialSDKLogOut; PayBySDK reads it
        /// through IsLogin to decide between paying now and logging in first.
        /// </summary>
        private bool m_IsLogin = false;

        /// <summary>
        /// One flag covers both the chinamobile and chinatele init calls in PayBySMS, plus the
        /// chinamobile path of ExitMigu; nothing shown here resets it.
        /// </summary>
        private bool m_IsInitSMSSDK = false;        //SMS SDK Init Flag
        public bool SocialSDKInitOk
        {
            get { return m_SocialSDKInitOk; }
        }
        public bool IsLogin
        {
            get
            {
                return m_IsLogin;
            }
        }
        /// <summary>
        /// Back-key debounce: set on each accepted press and cleared by Update after 0.7 seconds,
        /// so a second Escape within that time is ignored.
        /// </summary>
        private bool m_ExitSafeLock = false;
        private float m_ExitSafeLockTimer = 0.0f;

        //ShareSDK相关
        private cn.sharesdk.unity3d.ShareSDK m_ShareSDK;
        /// <summary>
        /// Shared by ShareContent, ShareImgToWeChatMoments and StartBuySomething; while one asset
        /// clear and its 0.3 second wait are pending, any other of these requests is dropped, not
        /// queued.
        /// </summary>
        bool m_InClearMemroyProgress = false;
        /// <summary>
        /// Armed by a caller before sharing; SharedSuccessCallBack consumes it, so one successful
        /// share can pay out at most one reward.
        /// </summary>
        private bool m_TryGetSharedReward = false;
        public bool TryGetSharedReward
        {
            get { return m_TryGetSharedReward; }
            set { m_TryGetSharedReward = value; }
        }

        /// <summary>
        /// Holds one purchase that is waiting for login; a second deferred purchase overwrites the
        /// first, and DoSomethingAfterLogin resumes and clears it.
        /// </summary>
        private AfterLoginCharge m_LoginCharge;
        //买东西相关
        private string m_CheckreceiptProduct;

        //充值相关
        public string CheckreceiptProduct
        {
            get { return m_CheckreceiptProduct; }
            set { m_CheckreceiptProduct = value; }
        }

        /// <summary>
        /// Order id to product name for each purchase started in this session; SendIAPSuccess
        /// searches it by product name to find the order to report as verified.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> m_ChargeOrderDic = new System.Collections.Generic.Dictionary<string, string>();
        public System.Collections.Generic.Dictionary<string, string> ChargeOrderDic
        {
            get { return m_ChargeOrderDic; }
        }
        private bool m_StartCheckOrderId = false;
        private float m_CheckOrderTimer = 0.0f;
        /// <summary>
        /// Seconds the order check in Update may run before it gives up and shows the charge-failed
        /// tip.
        /// </summary>
        private float m_CheckOrderTimeOutTime = 45.0f;      //增加一些时间来弥补网络差的情况

        /// <summary>
        /// Keeps at most one CheckOrderIdCmd outstanding; CheckOrderCallBack clears it 3 seconds
        /// (m_DefaultCheckOrderOffset) after each reply, which lets Update send the next poll.
        /// </summary>
        private bool m_SendCheckOrderCmd = false;
        private String m_InCheckOrderId = String.Empty;
        private float m_DefaultCheckOrderOffset = 3.0f;
        private float m_DefaultCheckTimer = 0.0f;
        /// <summary>
        /// While no order check is running, CheckUnUseOrder runs once every 600 seconds, that is
        /// every ten minutes of frames counted by Update.
        /// </summary>
        private float m_DefaultCheckTimeOffset = 600.0f;
        public bool StartCheckOrderId
        {
            get
            { return m_StartCheckOrderId; }
            set
            {
                m_StartCheckOrderId = value;
            }
        }
        public float CheckOrderTimer
        {
            get
            { return m_CheckOrderTimer; }
            set
            { m_CheckOrderTimer = value; }
        }
        public float CheckOrderTimeOutTime
        {
            get
            {
                return m_CheckOrderTimeOutTime;
            }
            set
            {
                m_CheckOrderTimeOutTime = value;
            }
        }
        public String InCheckOrderId
        {
            get
            {
                return m_InCheckOrderId;
            }
            set
            {
                m_InCheckOrderId = value;
            }
        }
        /// <summary>
        /// Portrait URL to the social id that asked for it; keyed by URL, so two ids that share a
        /// URL leave only the later id.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> m_InGettingPortrait = new System.Collections.Generic.Dictionary<string, string>();
        public System.Collections.Generic.Dictionary<string, string> InGettingPortrait
        {
            get { return m_InGettingPortrait; }
        }

        public System.Collections.Generic.Dictionary<string, string> InvitableFriendDatas = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// A friend udid taken from an app-open URL before this device had its own UDID;
        /// AddFriendWhenGetUdid sends it later.
        /// </summary>
        private string m_OnOpenUrlNeedAddUdid = null;

        private static Callback lg;

        public PlatFormManager()
        {
        }

        /// <summary>
        /// Must run once before the rest is used; calling it again would subscribe each handler a
        /// second time, so every event would run it twice.
        /// </summary>
        public void Init()
        {
            RegisterEvent();
            InitSharedSDK();
        }
        /// <summary>
        /// Unity calls this when the component is destroyed; it removes the handlers that Init
        /// added.
        /// </summary>
        private void OnDestroy()
        {
            UnRegisterEvent();
        }
        public void OnGamePause()
        {
        }
        public void OnGameResmue()
        {

        }

        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.CheckLoginTokenHandler += CheckLoginTokenCallBack;
            Singleton<EventSystem>.Instance.CheckOrderBackHandler += CheckOrderCallBack;
            Singleton<EventSystem>.Instance.ChangeSceneHandler += SceneChangeEventHandler;
        }
        private void UnRegisterEvent()
        {
            // The event system may already be gone while the scene tears down, so the handlers are
            // only removed while it still exists.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.CheckLoginTokenHandler -= CheckLoginTokenCallBack;
                Singleton<EventSystem>.Instance.CheckOrderBackHandler -= CheckOrderCallBack;
                Singleton<EventSystem>.Instance.ChangeSceneHandler -= SceneChangeEventHandler;
            }
        }

        void Update()
        {
            // Nothing runs, including the order timers and the back-key lock, until the assets and
            // the GameManager are both initialised.
            if (Singleton<AssetManager>.Instance.HadInitGameManager && Singleton<GameManager>.Instance.InitOk)
            {
                //Android 返回键
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    // The Android back button arrives in Unity as KeyCode.Escape.
                    if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
                    {
                        OnAndroidReturnButtonClick();
                    }
                }

                if (m_StartCheckOrderId)
                {
                    // With the default 45 second limit, about 2700 frames at 60 fps pass before
                    // the check fails.
                    m_CheckOrderTimer += UnityEngine.Time.deltaTime;
                    // The timer is not zeroed here; a caller starting a new check must reset it
                    // through CheckOrderTimer, or the check fails on its first frame.
                    if (m_CheckOrderTimer > m_CheckOrderTimeOutTime)
                    {
                        m_StartCheckOrderId = false;
                        GameDebug.LogError("check orderfail, order:" + m_InCheckOrderId);
                        Singleton<Garvibex.UI.GameUIManager>.Instance.OpenTipMessagePanel(StringType.None, StringType.Android_CheckOrderFail);  //充值失败
                    }
                    // Sends one poll for the current order and then waits, because
                    // m_SendCheckOrderCmd stays true until CheckOrderCallBack re-arms it 3 seconds
                    // after the reply.
                    if (!m_SendCheckOrderCmd && !String.IsNullOrEmpty(m_InCheckOrderId))
                    {
                        m_SendCheckOrderCmd = true;
                        CheckOrderIdCmd cmd = new CheckOrderIdCmd();
                        cmd.OrderId = m_InCheckOrderId;
                        NetworkManager.Instance.Send(cmd);
                    }
                }
                else
                {
                    m_DefaultCheckTimer += UnityEngine.Time.deltaTime;
                    // After 600 seconds without an active check the timer restarts at zero and
                    // unverified orders are rechecked; the timer keeps its value while a check is
                    // active.
                    if (m_DefaultCheckTimer > m_DefaultCheckTimeOffset)
                    {
                        m_DefaultCheckTimer = 0.0f;
                        CheckUnUseOrder();
                    }
                }

                if (m_ExitSafeLock)
                {
                    m_ExitSafeLockTimer += UnityEngine.Time.deltaTime;
                    // Lifts the back-key debounce 0.7 seconds after the press that set it.
                    if (m_ExitSafeLockTimer > 0.7f)
                    {
                        m_ExitSafeLock = false;
                        m_ExitSafeLockTimer = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Picks what the back key does from the tutorial state and the current level; the debounce
        /// is set first, so it also covers the tutorial path that returns early.
        /// </summary>
        public void OnAndroidReturnButtonClick()
        {
            if (!m_ExitSafeLock)
            {
                m_ExitSafeLock = true;
                if (Singleton<GameUIManager>.Instance.InTutorial)
                {
                    // During the tutorial the key is only passed on as an event; no dialog opens
                    // and no level changes.
                    Singleton<EventSystem>.Instance.FireAndroidBackButtonEvent(this, null);
                    return;
                }
                if (LevelManager.Instance.CurrentLevel == Level.Battle)
                {
                    // A finished battle is left at once without asking; a running one asks first,
                    // with a different prompt for Wanted levels.
                    if (Singleton<GameManager>.Instance.IsGameEnd)
                    {
                        Singleton<UnityTimer>.Instance.StopALL();
                        LevelManager.Instance.LoadLevel(Level.World);
                    }
                    else if (Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
                    {
                        Singleton<GameUIManager>.Instance.OpenConBox(StringType.Wanted_ExitTip, OnReturnButtonOkClick);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenConBox(StringType.ExitGameTip, OnReturnButtonOkClick);
                    }
                }
                else if (LevelManager.Instance.CurrentLevel == Level.World)
                {
                    Singleton<GameUIManager>.Instance.OpenConBox(StringType.AndroidReturn_ExitWorld, OnReturnButtonOkClick);
                }
                else if (LevelManager.Instance.CurrentLevel == Level.Loding)
                {
                    // On the loading level the key is handed to the native activity's onExit
                    // method instead of a Unity dialog.
                    UnityEngine.AndroidJavaObject m_ajo = GetAndroidJavaObject();
                    m_ajo.Call("onExit");
                }
            }
        }
        static void OnExitGameButtonOkClick()
        {
            // Ends the application.
            UnityEngine.Application.Quit();
        }

        /// <summary>
        /// Runs when the player confirms the back-key prompt: from a battle it returns to the
        /// world, and from the world to the main level.
        /// </summary>
        void OnReturnButtonOkClick()
        {
            if (LevelManager.Instance.CurrentLevel == Level.Battle)
            {
                Singleton<GameUIManager>.Instance.CloseConBox();
                // The world is loaded 0.1 seconds after the box closes, and StopALL runs inside
                // that timer callback so no battle countdown outlives the level change.
                Singleton<UnityTimer>.Instance.StartTimer(0.1f, delegate
                {
                    //关闭倒计时
                    Singleton<UnityTimer>.Instance.StopALL();
                    LevelManager.Instance.LoadLevel(Level.World);
                });
            }
            else if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                Singleton<GameUIManager>.Instance.CloseConBox();
                // All UI is closed before loading Main so no world panel stays open over the main
                // level.
                Singleton<GameUIManager>.Instance.CloseAllUI();
                LevelManager.Instance.LoadLevel(Level.Main);
            }
        }

        void SceneChangeEventHandler(object obj, ChangeSceneArg arg)
        {
            // Each scene change hides the SDK button.
            ShowSDKButton(false);
        }

        public void InitSharedSDK()
        {
            // The ShareSDK component is added and initialised at most once; later calls keep the
            // existing one.
            if (m_ShareSDK == null)
            {
                m_ShareSDK = this.gameObject.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
                m_ShareSDK.Init();
                // Only the Success response state reaches SharedSuccessCallBack; failed or
                // cancelled shares fire no events and pay no reward.
                m_ShareSDK.shareHandler = (reqID, state, type, data) => { if (state == cn.sharesdk.unity3d.ResponseState.Success) SharedSuccessCallBack(); };
            }
        }
        /// <summary>
        /// Clears cached assets and waits 0.3 seconds before opening the share, and drops the call
        /// if another clear is already pending.
        /// </summary>
        public void ShareContent(string title, string desc, string url, string imageurl)
        {
            if (!m_InClearMemroyProgress)
            {
                m_InClearMemroyProgress = true;
                Singleton<AssetManager>.Instance.ClearAsset();
                Singleton<UnityTimer>.Instance.StartTimer(0.3f, delegate
                {
                    m_InClearMemroyProgress = false;
                    ShareContentFunc(title, desc, url, imageurl);
                });
            }
        }
        private void ShareContentFunc(string title, string desc, string url, string imageurl)
        {
            // Does nothing if InitSharedSDK has not created the component.
            if (m_ShareSDK != null)
            {
                cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
                content.SetText(desc);
                content.SetTitle(title);
                content.SetImageUrl(imageurl);
                content.SetUrl(url);
                // Sent as a webpage share to a WeChat chat, with the title, description, link and
                // thumbnail URL given by the caller.
                content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Webpage);
                m_ShareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);
            }
        }

        /// <summary>
        /// Same clear-and-wait step as ShareContent, then shares a local image file to WeChat
        /// Moments.
        /// </summary>
        public void ShareImgToWeChatMoments(string imagePath)
        {
            if (!m_InClearMemroyProgress)
            {
                m_InClearMemroyProgress = true;
                Singleton<AssetManager>.Instance.ClearAsset();
                Singleton<UnityTimer>.Instance.StartTimer(0.3f, delegate
                {
                    m_InClearMemroyProgress = false;
                    ShareImgToWeChatMomentsFunc(imagePath);
                });
            }
        }
        private void ShareImgToWeChatMomentsFunc(string imagePath)
        {
            if (m_ShareSDK != null)
            {
                // An image share carries only the file path; no title or text is set.
                cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
                content.SetImagePath(imagePath);
                content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
                m_ShareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, content);
            }
        }

        /// <summary>
        /// The share-success event fires at once, while the reward logic is put off by one frame,
        /// so listeners of that event run before any reward is granted.
        /// </summary>
        public void SharedSuccessCallBack()
        {
            Singleton<UnityTimer>.Instance.WaitForFrame(1, delegate
              {
                  if (m_TryGetSharedReward)
                  {
                      m_TryGetSharedReward = false;
                      // CanGetSharedReward returns the coin amount; zero or less grants nothing,
                      // but the reward event below still fires because the flag was armed.
                      int coin = Singleton<UserDataManager>.Instance.UserInfoData.CanGetSharedReward();
                      if (coin > 0)
                      {
                          // The share count is raised and saved before the coins are added, so the
                          // next CanGetSharedReward call sees this share.
                          Singleton<UserDataManager>.Instance.UserInfoData.SharedRewardGetCount++;
                          Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                          Singleton<UserDataManager>.Instance.AddCoin(coin,true,true);
                          Singleton<Garvibex.UI.GameUIManager>.Instance.OpenGetRewardForSharedReward(new UserItemData(GameUtility.CoinItemId, coin));
                      }
                      Singleton<EventSystem>.Instance.FireGetSharedRewardEvent(this, null);
                  }
              });
            Singleton<EventSystem>.Instance.FireSharedSuccessEvent(this, null);
        }

        public void InitBugly()
        {
            //Bugly初始化
            BuglyAgent.ConfigDebugMode(false);
            // The log callback is registered before InitWithAppId, and the exception handler is
            // enabled after it.
            BuglyAgent.RegisterLogCallback(LogCallBack);
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            BuglyAgent.EnableExceptionHandler();
        }
        /// <summary>
        /// Empty callback handed to Bugly for Unity log messages.
        /// </summary>
        void LogCallBack(string condition, string stackTrace, UnityEngine.LogType type)
        {
        }

        ///---------------------------SocialSDK-------------------------------------------
        public void InitSocialSDK()
        {
            // A call made while an init is pending is dropped; the SDK's answer comes back through
            // SocialSDKInitCallBack.
            if (!m_IsInInitSDK)
            {
                m_IsInInitSDK = true;
                AndroidInit();
            }
        }
        void AndroidInit()
        {
            // Starts the YeSDK init; its result is expected back through SocialSDKInitCallBack.
            YeSDKHelper.InitYesSDK();
        }

        /// <summary>
        /// Clears the pending-init flag and records the result; on success a login queued by
        /// SocialSDKLogin or SocialSDKAutoLogin runs now.
        /// </summary>
        public void SocialSDKInitCallBack(bool isInitOk)
        {
            m_IsInInitSDK = false;
            m_SocialSDKInitOk = isInitOk;
            if (isInitOk)
            {
                if (m_IsOpenSocialSDKLogin)
                {
                    SocialSDKLogin();
                    // The flag is cleared after the call; SocialSDKLogin now sees the SDK as
                    // initialised, so it does not queue the login again.
                    m_IsOpenSocialSDKLogin = false;
                }
            }
            else
            {
                // On failure the queued login flag is kept, so a later successful init still runs
                // it.
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
        }
        public void SocialSDKAutoLogin()
        {
            // Without network only the init-failed message is shown; otherwise the SDK is
            // initialised first when needed, with the login queued for after init.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
            else
            {
                // A queued login is resumed through SocialSDKLogin, not through this method, since
                // SocialSDKInitCallBack calls only that one.
                if (!m_SocialSDKInitOk)
                {
                    m_IsOpenSocialSDKLogin = true;
                    InitSocialSDK();
                }
                else if (Singleton<GameManager>.Instance.InitOk && m_SocialSDKInitOk)
                {
                    AndroidSDKAutoLogin();
                }
            }
        }
        void AndroidSDKAutoLogin()
        {
            // Auto login uses the same YeSDK login call as SocialSDKLogin.
            YeSDKHelper.YesSDKLogin();
        }
        public void SocialSDKLogin()
        {
            // Same checks as SocialSDKAutoLogin: no network shows the message, and an
            // uninitialised SDK is initialised with this login queued.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
            else
            {
                if (!m_SocialSDKInitOk)
                {
                    m_IsOpenSocialSDKLogin = true;
                    InitSocialSDK();
                }
                else if (Singleton<GameManager>.Instance.InitOk && m_SocialSDKInitOk)
                {
                    AndroidSDKLogin();
                }
            }
        }
        void AndroidSDKLogin()
        {
            YeSDKHelper.YesSDKLogin();
        }
        public void SocialSDKLogin2()
        {

        }
        /// <summary>
        /// Runs after a verified login and picks one of four cases: a new account, local data that
        /// must be checked against the server, a changed social account, or a normal data sync.
        /// </summary>
        public void SocialSDKLoginCallBack(SocialType socialType, string socialUDID)
        {
            m_IsLogin = true;
            Singleton<EventSystem>.Instance.FireSocialLoginSuccessEvent(this, null);

            // forcesync is false here, so the second case depends only on
            // IsNeedSyncDataToSocialUDID.
            bool forcesync = false;

            if (Singleton<UserDataManager>.Instance.UserInfoData.IsNewAccountToSocialUDID())
            {
                //新账号登陆
                UnityEngine.Debug.Log("New Account To SocialUDID");
                Singleton<GameUIManager>.Instance.ScreenLoading(false, 0);
                // The new social type and id are stored before SyncWebToLocal, which pulls the
                // server data for them.
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                Singleton<UserDataManager>.Instance.SyncWebToLocal();
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsNeedSyncDataToSocialUDID() || forcesync)
            {
                // The social ids are stored first because FetchSocialProgressCmd is built from
                // GetSocialUserID; the reply is handled by FetchSocialProgressCallBack.
                UnityEngine.Debug.Log("NeedSyncDataToSocialUDID!,ForceSync:" + forcesync);
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                m_WaitingSocialProgress = true;
                FetchSocialProgressCmd cmd = new FetchSocialProgressCmd();
                cmd.SocialUserID = Singleton<UserDataManager>.Instance.UserInfoData.GetSocialUserID();
                NetworkManager.Instance.Send(cmd);
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsChangeSocialUDID(socialType, socialUDID))
            {
                //之前微信登录的账号突然分享给朋友玩了，会出现错误数据要清掉旧账号数据
                UnityEngine.Debug.Log("ChangeSocialUDID!");
                // A different social account is now logged in on this device, so the game returns
                // to Main unless it is still on the loading level.
                Singleton<GameUIManager>.Instance.ScreenLoading(false, 0);
                if (LevelManager.Instance.CurrentLevel != Level.Loding)
                {
                    Singleton<GameUIManager>.Instance.CloseAllUI();
                    LevelManager.Instance.LoadLevel(Level.Main);
                }
                /********************清楚当前数据，并上传至登陆前的数据************************/
                Singleton<UserDataManager>.Instance.UploadAll(false, false);
                Singleton<UserDataManager>.Instance.ClearAllData();
                /********************清楚当前数据，并上传至登陆前的数据************************/
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                Singleton<UserDataManager>.Instance.SyncWebToLocal();
            }
            else
            {
                // Same account with nothing special to do: the normal sync runs.
                Singleton<UserDataManager>.Instance.TrySyncData();
            }
        }
        /// <summary>
        /// On success the sync panel opens with the server's progress, coin and cash for the player
        /// to choose from; on failure the social login is rolled back and a logout event fires.
        /// </summary>
        public void FetchSocialProgressCallBack(FetchSocialProgressCmd cmd)
        {
            if (m_WaitingSocialProgress)
            {
                m_WaitingSocialProgress = false;
                Singleton<GameUIManager>.Instance.ScreenLoading(false, 0);
                if (cmd.code == CmdCode.RespondSuccess)
                {
                    Singleton<GameUIManager>.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                }
                else
                {
                    // The ids stored in SocialSDKLoginCallBack are reset so the device is treated
                    // as not linked to a social account.
                    Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = SocialType.None;
                    Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = String.Empty;
                    Singleton<EventSystem>.Instance.FireSocialLoginOutEvent(this, null);
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
                }
            }
        }

        /// <summary>
        /// A portrait URL for the player's own social id is also saved as the player's head URL;
        /// the download result returns through GetPortraitCallBack.
        /// </summary>
        public void StartGetPortrait(string url, string socialid)
        {
            if (socialid == Singleton<UserDataManager>.Instance.UserInfoData.GetSocialUserID())
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SocialHeadUrl = url;
            }
            InGettingPortrait[url] = socialid;
            NetworkManager.Instance.GetUrlImage(url, GetPortraitCallBack);
        }
        /// <summary>
        /// Only URLs started by StartGetPortrait are handled, and the entry is removed, so a second
        /// callback for the same URL does nothing.
        /// </summary>
        public void GetPortraitCallBack(byte[] img, string Url)
        {
            if (InGettingPortrait.ContainsKey(Url))
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetFriendSocialPortrait(InGettingPortrait[Url], img);
                InGettingPortrait.Remove(Url);
            }
        }

        /// <summary>
        /// For guest logins only the analytics user id and the map-entry event are sent.
        /// </summary>
        public void DoSomethingAfterGuestLogin()
        {
            Singleton<GameAnalysisManager>.Instance.SetUserId();
            Singleton<GameAnalysisManager>.Instance.SendBeginEnterMap();
        }

        /// <summary>
        /// Sends the login analytics and role report, then runs a purchase that had to wait for
        /// login.
        /// </summary>
        public void DoSomethingAfterLogin()
        {
            Singleton<GameAnalysisManager>.Instance.SetUserId();
            Singleton<GameAnalysisManager>.Instance.SendLoginEvent();
            Singleton<GameAnalysisManager>.Instance.SendBeginEnterMap();
            Singleton<PlatFormManager>.Instance.ReportRoleInfo();
            // This expects IsLogin to be true already, as SocialSDKLoginCallBack sets it, so
            // PayBySDK goes straight to DoSDKPay before the slot is cleared.
            if (m_LoginCharge != null)
            {
                PayBySDK(m_LoginCharge.orderid, m_LoginCharge.productName);
                m_LoginCharge = null;
            }
        }

        /// <summary>
        /// Does nothing until the GameManager is initialised; accounts linked to a social id have
        /// their data uploaded and then cleared, in that order.
        /// </summary>
        public void SocialSDKLogOut()
        {
            if (Singleton<GameManager>.Instance.InitOk)
            {
                m_IsLogin = false;
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
                {
                    Singleton<UserDataManager>.Instance.UploadAll(false, false);
                    Singleton<UserDataManager>.Instance.ClearAllData();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadUDID();
                }

                // Outside the loading level the game goes back to Main; on the loading level a
                // logout event is fired for its listeners.
                if (LevelManager.Instance.CurrentLevel != Level.Loding)
                {
                    Singleton<GameUIManager>.Instance.CloseAllUI();
                    LevelManager.Instance.LoadLevel(Level.Main);
                }
                else
                {
                    Singleton<EventSystem>.Instance.FireSocialLoginOutEvent(this, null);
                }
            }
        }

        public void SocialSDKCallLogOut()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
                SocialSDKLogOut();
            }
            else
            {
                SocialSDKLogOut();
            }
        }

        /// <summary>
        /// A good token goes on to SocialSDKLoginCallBack; a bad one shows an error, hides the
        /// loading screen and logs out.
        /// </summary>
        void CheckLoginTokenCallBack(object obj, CheckLoginTokenArg arg)
        {
            if (arg.checkok)
            {
                SocialSDKLoginCallBack(arg.type, arg.SocialUDID);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CheckTokenError);
                Singleton<GameUIManager>.Instance.ScreenLoading(false, 0);
                SocialSDKCallLogOut();
            }
        }

        public void ChangeSocialData()
        {
        }

        //-----------充值购买相关代码-------------------------
        public void StartBuySomething(String productName)
        {
            // Needs network; clears assets, unloads unused Unity resources and waits 0.3 seconds
            // before starting the purchase, and drops the call if another clear is pending.
            if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
            {
                if (!m_InClearMemroyProgress)
                {
                    m_InClearMemroyProgress = true;
                    Singleton<AssetManager>.Instance.ClearAsset();
                    //delete sth first
                    UnityEngine.Resources.UnloadUnusedAssets();
                    Singleton<UnityTimer>.Instance.StartTimer(0.3f, delegate
                    {
                        m_InClearMemroyProgress = false;
                        StartBuySomethingFunc(productName);
                    });
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
            }
        }
        /// <summary>
        /// Order of steps: build the order id, record it against the product, send analytics,
        /// upload an unverified IAP record, then hand over to payment.
        /// </summary>
        void StartBuySomethingFunc(String productName)
        {
            String orderid = GetIAPOrderId(productName);
            m_ChargeOrderDic[orderid] = productName;
            Singleton<GameAnalysisManager>.Instance.SendChargeRequestEvent(orderid, productName);
            SendStartIAP(orderid, productName);
            AndroidBuySomething(orderid, productName);
        }
        void AndroidBuySomething(String orderid, String productName)
        {
            // payBySMSOnly is false once the checks run, so with network the purchase goes to
            // PayBySDK and without network only the link-fail message is shown.
            bool isNetOk = true;
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                isNetOk = false;
            }

            bool payBySMSOnly = true;

            payBySMSOnly = false;



            // The SMS settings choose the pay panel when online and direct SMS billing when
            // offline.
            if (isNetOk && payBySMSOnly)
            {
                ShowPayPanel(orderid, productName);
            }
            else if (payBySMSOnly)
            {
                PayBySMS(productName);
                return;
            }
            else if (isNetOk)
            {
                PayBySDK(orderid, productName);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
            }

        }

        void ShowPayPanel(String orderid, String productName)
        {
            // Lets the player pick a payment method for this order in the pay panel.
            Singleton<GameUIManager>.Instance.OpenPayPanel(orderid, productName);
        }
        /// <summary>
        /// Needs IAPData for the product; remembers the product for SMSPayCallBack and calls the
        /// carrier billing method that matches the SIM type.
        /// </summary>
        public void PayBySMS(String productName)
        {
            IAPData data = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            if (data != null)
            {
                m_CheckreceiptProduct = productName;
                SimType type = GetSimType();

                GameDebug.Log("StartBuySomeThingUseSMS,Code:" + data.UniPayCode);
                // A chinaunicom SIM pays offline with the UniPayCode and needs no SDK init call.
                if (type == SimType.chinaunicom)
                {
                    UnityEngine.AndroidJavaObject m_ajo = GetAndroidJavaObject();
                    m_ajo.Call("payOffLine", data.UniPayCode);
                }
                else if (type == SimType.chinamobile)
                {
                    //首先进行Init
                    if (!m_IsInitSMSSDK)
                    {
                        // The carrier SDK init call is sent just before the pay call, on the same
                        // activity, and only while m_IsInitSMSSDK is false.
                        Singleton<GameUIManager>.Instance.ScreenLoading(true, 5);
                        m_IsInitSMSSDK = true;
                        UnityEngine.AndroidJavaObject m_ajo = GetAndroidJavaObject();
                        m_ajo.Call("InitMiguSDK");
                    }
                    UnityEngine.AndroidJavaObject m_ajo2 = GetAndroidJavaObject();
                    m_ajo2.Call("PayByYidong", data.MiguPayCode);
                }
                else if (type == SimType.chinatele)
                {
                    //首先进行Init
                    if (!m_IsInitSMSSDK)
                    {
                        // Same order as the chinamobile path, with the Egame init and the
                        // EgamePayCode.
                        Singleton<GameUIManager>.Instance.ScreenLoading(true, 5);
                        m_IsInitSMSSDK = true;
                        UnityEngine.AndroidJavaObject m_ajo1 = GetAndroidJavaObject();
                        m_ajo1.Call("InitEgameSDK");
                    }
                    UnityEngine.AndroidJavaObject m_ajo2 = GetAndroidJavaObject();
                    m_ajo2.Call("PayByAiyouxi", data.EgamePayCode);
                }
            }
        }

        /// <summary>
        /// A logged-in player pays at once; otherwise the order is kept in m_LoginCharge and a
        /// login starts, auto login when the account already has a social id.
        /// </summary>
        public void PayBySDK(String orderid, String productName)
        {
            if (IsLogin)
            {
                DoSDKPay(orderid, productName);
            }
            else
            {
                AfterLoginCharge ac = new AfterLoginCharge();
                ac.orderid = orderid;
                ac.productName = productName;
                m_LoginCharge = ac;
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
                {
                    SocialSDKAutoLogin();
                }
                else
                {
                    SocialSDKLogin();
                }
            }
        }

        /// <summary>
        /// The order becomes the one Update polls and is added to the unchecked list before the SDK
        /// pay call, so both checks know the order id.
        /// </summary>
        void DoSDKPay(String orderid, String productName)
        {
            m_InCheckOrderId = orderid;
            Singleton<UserDataManager>.Instance.UserCurrencyData.AddUnCheckOrderId(orderid);
            YeSDKHelper.YeSDKPay(productName, orderid);
        }
        /// <summary>
        /// Handles the server's answer about an order: RespondCode 1 means paid, 2 means drop it,
        /// any other value changes nothing.
        /// </summary>
        void CheckOrderCallBack(object obj, CheckOrderBackArg arg)
        {
            CheckOrderIdCmd cmd = arg.cmd;
            if (cmd.code == CmdCode.RespondSuccess)
            {
                if (cmd.RespondCode == 1)
                {
                    // The polling loop stops only for the order it is watching; answers for older
                    // orders, such as those from CheckUnUseOrder, can still grant goods below.
                    if (cmd.OrderId == m_InCheckOrderId)
                    {
                        m_StartCheckOrderId = false;
                        m_InCheckOrderId = String.Empty;
                    }

                    // Goods are granted only when the id was still on the unchecked list, so a
                    // repeated answer for one order grants once; UseOrderCmd then tells the server
                    // the order was used.
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(cmd.OrderId))
                    {
                        BuySomethingSuccessCallBack(cmd.ProductName);
                        UseOrderCmd usecmd = new UseOrderCmd();
                        usecmd.OrderId = cmd.OrderId;
                        NetworkManager.Instance.Send(usecmd);
                    }
                    else
                    {
                        GameDebug.LogError("OrderHadUsed but Cmd Return Unused Check! Orderid:" + cmd.OrderId);
                    }
                }
                else if (cmd.RespondCode == 2)
                {
                    // Code 2 removes the order from the unchecked list without granting anything.
                    Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(cmd.OrderId);
                }
                else
                {

                }

            }
            // Whatever the answer, polling is re-armed 3 seconds later, so Update may ask again
            // while its check is still running.
            Singleton<UnityTimer>.Instance.StartTimer(m_DefaultCheckOrderOffset, delegate
             {
                 m_SendCheckOrderCmd = false;
             });
        }

        void WFTSDKPrePayCallBack(object obj, WFTSDKPrePayArg arg)
        {
        }

        /// <summary>
        /// Grants the purchased goods by IAPType, then fires the success event, reports the order
        /// as verified, sends analytics and uploads all user data.
        /// </summary>
        public void BuySomethingSuccessCallBack(String productName)
        {
            Singleton<GameUIManager>.Instance.ScreenLoading(false, 0);
            //发送购买成功事件

            IAPData iapdata = IAPDataManager.Instance.GetIAPDataByProductName(productName);

            // The one-time gift goes out only if it was never bought, the active event's
            // ActiveArg2 names this product, and ActiveArg1 is a gift box item.
            if (iapdata.IAPType == IAPType.OneRMB)
            {
                ActiveData data = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.OneRMBBuy);
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy() && data != null && productName == data.ActiveArg2)
                {
                    ItemData giftData = ItemDataManager.Instance.GetData(data.ActiveArg1);
                    if (giftData != null && giftData.ItemType == ItemType.GiftBox)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.OneRMBHadBuy();
                        Singleton<UserDataManager>.Instance.AddItem(data.ActiveArg1, 1);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(giftData.GetGiftBoxHad(), false);
                    }
                }
            }
            else if (iapdata.IAPType == IAPType.SixRMB)
            {
                ActiveData data = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.SixRMBBuy);
                // Same rules as the one-RMB gift, with the six-RMB activity and purchase flag.
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy() && data != null && productName == data.ActiveArg2)
                {
                    ItemData giftData = ItemDataManager.Instance.GetData(data.ActiveArg1);
                    if (giftData != null && giftData.ItemType == ItemType.GiftBox)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.SixRMBHadBuy();
                        Singleton<UserDataManager>.Instance.AddItem(data.ActiveArg1, 1);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(giftData.GetGiftBoxHad(), false);
                    }
                }
            }
            else if (iapdata.IAPType == IAPType.EnergyLvUp)
            {
                EnergyLvData energydata = EnergyLvDataManager.Instance.GetLvDataByProductName(productName);
                if (energydata != null)
                {
                    // The energy level only goes up: at level 2, buying level 3 sets 3 and saves,
                    // while buying level 2 again only logs an error.
                    int now = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv;
                    if (now < energydata.Id)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv = energydata.Id;
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    }
                    else
                    {
                        GameDebug.LogError(string.Format("buy lvupdata error, the buy lvid is less than now! productName:{0},now lv{1}",productName,now));
                    }
                }
                
            }
            else if (iapdata.IAPType == IAPType.StoreCoin)
            {
                StoreCoinData coindata = StoreCoinDataManager.Instance.GetDataByProductName(productName);
                if (coindata != null)
                {
                    //充值活动
                    ActiveData activedata = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Recharge);
                    // While a recharge activity is open, the base coin count adds to its running
                    // total; for example with ActiveArg1 300, a total of 200 plus a 120-coin pack
                    // gives 320, so the bonus notice is posted once.
                    if (activedata != null)
                    {
                        //在活动中
                        if (activedata.IsOpen)
                        {
                            Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveCount(activedata.Id, coindata.Count);
                            int nowcount = Singleton<UserDataManager>.Instance.UserCurrencyData.GetChargeAcitveCount(activedata.Id);
                            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsChargeActiveGet(activedata.Id)
                                && nowcount >= activedata.ActiveArg1)
                            {
                                Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveGet(activedata.Id);

                                UserNoticeData noticeData = new UserNoticeData(activedata.GetReChargeCountCount(), NoticeType.BonusNotice);
                                Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(noticeData);
                            }
                        }
                    }

                    // coincount starts at the pack's base count and AddGift may raise it; the
                    // activity total above used only the base count.
                    int coincount = coindata.Count;
                    //永久数据-》首充，是否是第一次充值
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFirstCharge(coindata.Id))
                    {
                        // The first purchase of each coin pack id gets the first-charge gift,
                        // later ones the normal gift.
                        AddGift(coindata.FirstGiftType, coindata.FirstGift,ref coincount);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.AddFirstCharge(coindata.Id);
                    }
                    else
                    {
                        AddGift(coindata.NormalGiftType, coindata.NormalGift,ref coincount);
                    }
                    Singleton<UserDataManager>.Instance.AddCoin(coincount,true,true);
                    Singleton<GameUIManager>.Instance.OpenStoreBuySuccess(coindata, coincount);
                }
            }

            BuySomethingSuccessArg arg = new BuySomethingSuccessArg();
            arg.ProductId = productName;
            Singleton<EventSystem>.Instance.FireBuySomethingSuccessEvent(this, arg);
            // Price comes from IAPData here, while SendStartIAP took the price from StoreCoinData.
            SendIAPSuccess(productName,iapdata.Price);
            Singleton<GameAnalysisManager>.Instance.SendChargeSuccessEvent(productName,iapdata.Price);
            Singleton<UserDataManager>.Instance.UploadAll(true, false);
        }

        /// <summary>
        /// A Coin gift adds to the coins granted by the caller; an unlimited-energy gift adds value
        /// times 60 (30 gives 1800) and shows a tip; other types add nothing.
        /// </summary>
        private void AddGift(StoreCoinGiftType type,int value,ref int coincount)
        {
            if (type == StoreCoinGiftType.Coin)
            {
                coincount += value;
            }
            else if (type == StoreCoinGiftType.UnLimitEnergyTime)
            {
                Singleton<UserDataManager>.Instance.UserCurrencyData.AddUnLimitEnergyTime(value * 60);
                Singleton<Garvibex.UI.GameUIManager>.Instance.OpenTipMessagePanel(StringType.UnLimitEnergy_Title, StringType.UnLimitEnergy_Text);
            }
        }

        //PlatForm
        private String GetIAPOrderId(String productName)
        {
            // The id is built as timestamp-UDID-OrderCode-channel, joined by hyphens; a product
            // without IAPData gets an empty id.
            String orderid = string.Empty;
            IAPData data = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            if (data != null)
            {
                orderid = "" + Singleton<TimeManager>.Instance.GetTimeNowStamp() + "-" + (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID + "-" + data.OrderCode + "-" + GetChannelType();
            }
            return orderid;
        }

        private void SendStartIAP(String orderid, String productid)
        {
            // Only coin-store products are uploaded at order start, marked unverified with
            // IsVerified 0.
            StoreCoinData data = StoreCoinDataManager.Instance.GetDataByProductName(productid);
            if (data != null)
            {
                UpLoadIAPCmd cmd = new UpLoadIAPCmd();
                cmd.OrderId = orderid;
                cmd.ChannelId = Singleton<UserDataManager>.Instance.UserInfoData.Socialtype.ToString();
                cmd.ExtraStr = GetSDKExtra();
                cmd.UDID = (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.ProductId = productid;
                cmd.Price = data.Price;
                cmd.IsVerified = 0;
                NetworkManager.Instance.Send(cmd);
            }
        }
        public void SendIAPSuccess(String ProductName,int price)
        {
            // Reports the first order in the dictionary whose product matches, as verified with
            // IsVerified 1, together with a BI purchase record, and stops after that one.
            foreach (var kv in ChargeOrderDic)
            {
                if (kv.Value == ProductName)
                {
                    //找到相关的数据发送
                    UpLoadIAPCmd cmd = new UpLoadIAPCmd();
                    cmd.OrderId = kv.Key;
                    cmd.ChannelId = Singleton<UserDataManager>.Instance.UserInfoData.Socialtype.ToString();
                    cmd.ExtraStr = GetSDKExtra();
                    cmd.UDID = (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.ProductId = kv.Value;
                    cmd.Price = price;
                    cmd.IsVerified = 1;
                    NetworkManager.Instance.Send(cmd);

                    PurchaseBICmd bicmd = new PurchaseBICmd();
                    bicmd.UDID = (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    bicmd.PurchaseType = kv.Value;
                    bicmd.PurchaseNum = price;
                    bicmd.OrderId = kv.Key;
                    bicmd.CID = GetChannelTypeString();
                    bicmd.SCID = GetSDKExtra();
                    bicmd.Level = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
                    NetworkManager.Instance.Send(bicmd);
                    break;
                }
            }
        }

        public void CheckUnUseOrder()
        {
            // Hands the recheck of unverified orders to the currency data.
            Singleton<UserDataManager>.Instance.UserCurrencyData.CheckUnCheckOrder();
        }

        //永久数据，第一次进关卡后检查未核实订单是否核实
        public void DoSomethingAftterInWorld()
        {
            // Runs the unverified-order check only the first time the player reaches the world in
            // this run.
            if (Singleton<GameManager>.Instance.FirstInWorld)
            {
                Singleton<GameManager>.Instance.FirstInWorld = false;
                CheckUnUseOrder();
            }
        }


        public void ReportCreatUDID()
        {
            // The SDK reports are made only after a successful SDK init; the RegisterBICmd is sent
            // either way.
            if (m_SocialSDKInitOk)
            {
                YeSDKHelper.YeSDKReportCreatUDID();
                YeSDKHelper.YeSDKReportRoleInfo();
            }
            RegisterBICmd cmd = new RegisterBICmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            cmd.CID = GetChannelTypeString();
            cmd.SCID = GetSDKExtra();
            NetworkManager.Instance.Send(cmd);
        }

        public void ReportRoleInfo()
        {
            // Same pattern as ReportCreatUDID: the SDK role report needs a successful init, while
            // LoginBICmd is sent either way.
            if (m_SocialSDKInitOk)
            {
                YeSDKHelper.YeSDKReportRoleInfo();
            }

            LoginBICmd cmd = new LoginBICmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            cmd.Level = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
            cmd.CID = GetChannelTypeString();
            cmd.SCID = GetSDKExtra();
            NetworkManager.Instance.Send(cmd);
        }

        public void ReportLevelChange()
        {
            // Sent only after a successful SDK init.
            if (m_SocialSDKInitOk)
            {
                YeSDKHelper.YeSDKReportLevelChange();
            }
        }

        public void SetRoleInfo()
        {
            if (m_SocialSDKInitOk)
            {
            }
        }

        public int GetChannelType()
        {
            int type = 0;
            // The channel number is the social type reported by YeSDK.
            type = YeSDKHelper.GetSocialType();
            return type;
        }
        public String GetChannelTypeString()
        {

            // Cast to SocialType for its name; a number the enum does not define comes out as its
            // digits.
            return ((SocialType)GetChannelType()).ToString();
        }
        public String GetSDKExtra()
        {
            String extra = "default";
            // The SDK value replaces the "default" string.
            extra = YeSDKHelper.GetYeSDKExtra();
            return extra;
        }
        public String GetUpdateChannel()
        {
            String url = string.Empty;
            // The update channel is the fixed path prefix "YeSDK/".
            url = "YeSDK/";
            return url;
        }

        /// <summary>
        /// Accepts only URLs with exactly one '?' followed by exactly one key=value pair whose key
        /// is udid; for example a?udid=abc gives abc, while a?udid=abc&amp;x=1 splits into three
        /// parts and is only logged as an error.
        /// </summary>
        public void OnOpenAppWithUrl(String url)
        {
            bool isadd = false;
            if (!String.IsNullOrEmpty(url))
            {
                string[] baseUrl = url.Split('?');
                if (baseUrl.Length == 2)
                {
                    string[] datas = baseUrl[1].Split('=');
                    if (datas.Length == 2 && datas[0] == "udid")
                    {
                        String udid = datas[1];
                        // Without a local UDID yet, the friend's udid is kept for
                        // AddFriendWhenGetUdid; isadd is set in that case too, so only malformed
                        // URLs are logged.
                        if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                        {
                            if (udid == (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID)
                            {
                                Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddSelfTip);
                            }
                            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsFriend(udid))
                            {
                                Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddFriendTip);
                            }
                            else
                            {
                                // The friend is added locally before AddFriendCmd is sent to the
                                // server.
                                Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(udid);
                                AddFriendCmd cmd = new AddFriendCmd();
                                cmd.UDID = (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                                cmd.FriendUDID = udid;
                                NetworkManager.Instance.Send(cmd);
                                Singleton<GameUIManager>.Instance.ShowMessage(StringType.WebChat_AddFriendSuccess);
                            }
                        }
                        else
                        {
                            m_OnOpenUrlNeedAddUdid = udid;
                        }
                        isadd = true;
                    }
                }
            }
            if (!isadd)
            {
                GameDebug.LogError("webchataddFriendError!url:" + url);
            }
        }

        public void AddFriendWhenGetUdid()
        {
            // Sends the same local add and AddFriendCmd as OnOpenAppWithUrl, using the udid kept
            // from the earlier URL.
            if (!String.IsNullOrEmpty(m_OnOpenUrlNeedAddUdid))
            {
                Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(m_OnOpenUrlNeedAddUdid);
                AddFriendCmd cmd = new AddFriendCmd();
                cmd.UDID = (String)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.FriendUDID = m_OnOpenUrlNeedAddUdid;
                NetworkManager.Instance.Send(cmd);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.WebChat_AddFriendSuccess);
            }
        }

        public double GetDeviceRunningSeconds()
        {
            double time = 0;
            // The native value is rounded with Math.Round's default rounding to the nearest even
            // number, so 2.5 seconds gives 2 and 3.5 gives 4.
            time = GetAndroidJavaObject().Call<double>("getDeviceRunningSeconds");
            time = System.Math.Round(time);
            return time;
        }

        //------------------------FBAPP 相关函数------------------------------
        public void FetchSocialFriends()
        {

        }

        //显示SDKButton
        public void ShowSDKButton(bool isshow)
        {

        }

        public void MoreGameButtonClick()
        {

        }

        //--------------------Android sim相关--------------------

        public SimType GetSimType()
        {
            int type = 0;
            // The activity returns a plain int, which is cast straight to SimType.
            type = GetAndroidJavaObject().Call<int>("GetSimType");
            GameDebug.Log("SimType:" + type);
            return (SimType)type;
        }

        public void ExitMigu()
        {
            // On a chinamobile SIM the Migu init call is made only once per run through the shared
            // flag; other SIMs call it each time; ExitYidong follows in every case.
            SimType phonetype = GetSimType();
            if (phonetype == SimType.chinamobile)
            {
                if (!m_IsInitSMSSDK)
                {
                    m_IsInitSMSSDK = true;
                    GetAndroidJavaObject().Call("InitMiguSDK");
                }
            }
            else
            {
                GetAndroidJavaObject().Call("InitMiguSDK");
            }
            GetAndroidJavaObject().Call("ExitYidong");
        }
        public void AndroidExitGame()
        {
            // Ends the application.
            UnityEngine.Application.Quit();
        }

        public void InitSMSSDK()
        {
            // Sends the native InitSMSSDK call without changing m_IsInitSMSSDK.
            GetAndroidJavaObject().Call("InitSMSSDK");
        }
        //获得AndorClient
        public UnityEngine.AndroidJavaObject GetAndroidJavaObject()
        {
            // Builds a new AndroidJavaClass on each call and returns UnityPlayer's current
            // activity, which every native call in this class goes through; it works only on
            // Android.
            UnityEngine.AndroidJavaClass jc1 = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
            UnityEngine.AndroidJavaObject currentActivity = jc1.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
            return currentActivity;
        }

        //-----------------------这两个函数用于UnitySendMessage使用------------------
        public void AndroidLog(String log)
        {
            // Native code calls this by name to write its messages into the game log.
            GameDebug.Log("AndroidLog:" + log);
        }

        //----------YeSDK相关接口---------------

        public void AndRoidCallBack(String result)
        {
            // Logs the native result and passes it on unchanged to YeSDKHelper.
            GameDebug.Log("AndroidCallBack:" + result);
            YeSDKAndRoidCallBack(result);
        }

        public void YeSDKAndRoidCallBack(String result)
        {
            // Parsing the result is left to YeSDKHelper.
            YeSDKHelper.YeSDKAndRoidCallBack(result);
        }

        //----------------MTSDK相关接口------------------------
        public void MTSDKCallBackMessage(String message)
        {
           
        }
        //------------------WXSDK相关接口--------------------

        public void WXSDKCallBackMessage(String message)
        {
           
        }


        public void SMSPayCallBack(String result)
        {
            // Only "1" counts as a paid SMS; offline payments are also saved as SMS orders, and
            // the remembered product is cleared whatever the result.
            UnityEngine.Debug.Log("BillingResult=" + result);
            if (result == "1")
            {
                //保存购买
                //如果没有网络
                if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
                {
                    // Without network the paid product is stored as an SMS order before the goods
                    // are granted.
                    Singleton<UserDataManager>.Instance.UserCurrencyData.AddSMSPayOrder(m_CheckreceiptProduct);
                }
                BuySomethingSuccessCallBack(m_CheckreceiptProduct);
            }
            m_CheckreceiptProduct = String.Empty;
        }


    }
}
