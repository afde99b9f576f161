/*
 * Drives the start scene. On first entry it creates GameManager and preloads string data. Update
 * then shows download or init progress on a slider with rotating tips until GameManager reports
 * InitOk, and at that point the login or start buttons appear. Start waits 1.3 s before starting
 * GameManager.Init and subscribing to social login and logout events, which swap the visible
 * button pair through ShowStartGameButton. Button handlers go on to the social SDK, guest login or
 * level loading. A URL handed in before init finishes is held and forwarded once.
 */
using UnityEngine;
using VoxelBusters.CoreLibrary;
using DG.Tweening;
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using PelviRio;

namespace Garvibex.UI
{
    public class Scene0Manager : MonoBehaviour
    {
        #region UI element

        public GameObject m_UI;

        public Animator m_SceneAnim;

        public GameObject m_NoLoginButtonObj;

        public Animator m_StartGameButton;
        public Transform m_ChangeAccButton;
        public Animator m_SocialLoginButton;
        public Transform m_GuestLoginButton;
        public Animator m_WebChatLoginButton;
        public Animator m_QQLoginButton;
        public Animator m_FBLoginButton;
        public GameObject m_MoreGameButton;

        public UnityEngine.UI.Text m_SocialLoginButtonText;

        public CDKEYPanel m_CDKEYObj;
        #endregion

        #region loading progress

        public UnityEngine.UI.Slider m_Slider;
        public UnityEngine.UI.Text m_SliderText;
        public List<int> Scene0LoadingTip = new List<int>();
        #endregion

        public GameObject DEBUGPanel;

        public GameObject LOGPanel;

        public UnityEngine.UI.Text m_Version;

        private bool m_IsInLogining = false;
        private bool m_Init = false;
        /// <summary>
        /// Remaining InitProgress until the next tip change; it starts at 0, so the first progress
        /// frame picks a tip.
        /// </summary>
        private float m_LoadingStep;
        private float m_LastProgress;
        public float m_ButtonDoScaleTime = 0.5f;
        private float m_LoadingTime = 0f;
        private bool m_BeginLoading = false;
        /// <summary>
        /// Holds a URL received before init completes; Update forwards it when InitOk is first
        /// seen.
        /// </summary>
        private string m_OnOpenWithUrl = string.Empty;

        #region Unity Api
        /// <summary>
        /// Every entry hides the debug and log panels; only the first builds GameManager and
        /// starts timing the load.
        /// </summary>
        private void Awake()
        {
            DEBUGPanel.SetActive(false);
            LOGPanel.SetActive(false);
            // The flag lives on AssetManager, so re-entering this scene skips the setup;
            // m_BeginLoading then stays false and no load time is reported.
            if (!AssetManager.Instance.HadInitGameManager)
            {
                AssetManager.Instance.Init();
                AssetManager.Instance.LoadInstance("GameManager");
                GameDataManager.Instance.PreInitStringData();
                AssetManager.Instance.HadInitGameManager = true;
                m_LoadingTime = 0f;
                m_BeginLoading = true;
            }
        }

        public void Start()
        {
            // The 1.3 s delay also defers RegisterEvent, so social login events fired before it
            // are not handled by this instance.
            UnityTimer.Instance.StartTimer(this, 1.3f, () =>
            {
                // On a re-entry GameManager is already initialized, so only the event subscription
                // runs.
                if (!GameManager.Instance.InitOk)
                {
                    m_SceneAnim.enabled = false;
                    RefreshLoadingTip();
                    GameManager.Instance.Init();
                    m_Slider.gameObject.SetActive(true);
                }
                RegisterEvent();
            });

            if (GameUIManager.Instance.InTutorial)
            {
                GameUIManager.Instance.ForceCloseTutorial();
            }

            RefreshGameUICameraArg refreshargs = new RefreshGameUICameraArg();
            refreshargs.mainCamera = Camera.main;
            // Passes this scene's Camera.main as mainCamera in the UI camera refresh event.
            EventSystem.Instance.FireRefreshGameUICameraEvent(this, refreshargs);
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            EventSystem.Instance.SocialLoginSuccessHandler += SocialLoginSuccess;
            EventSystem.Instance.SocialLoginOutHandler += SocialLogOutSuccess;
        }

        void UnRegisterEvent()
        {
            // The null check skips unsubscription when EventSystem.Instance returns null during
            // teardown.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.SocialLoginSuccessHandler -= SocialLoginSuccess;
                EventSystem.Instance.SocialLoginOutHandler -= SocialLogOutSuccess;
            }
        }

        void Update()
        {
            if (!m_Init && AssetManager.Instance.HadInitGameManager)
            {
                // Accumulates only until init finishes and is reported to analytics on the first
                // load.
                m_LoadingTime += Time.deltaTime;
                if (UpdateManager.Instance.IsStartUpdate)
                {
                    // While an update download runs, its byte progress takes priority over init
                    // progress.
                    float curdownloadsize = UpdateManager.Instance.HadDownLoadSize;
                    float totlesize = UpdateManager.Instance.TotleUpdateSize;
                    m_SliderText.text = string.Format("{0}KB/{1}KB", curdownloadsize, totlesize);
                    m_Slider.value = curdownloadsize / totlesize;
                }
                else if (!GameManager.Instance.InitOk)
                {
                    // Subtracts this frame's progress gain from the step. With the step at 2 and
                    // progress moving from 3.0 to 3.5, the step drops to 1.5, so the tip changes
                    // each time progress has gained 2.
                    m_LoadingStep -= (GameManager.Instance.InitProgress - m_LastProgress);
                    m_LastProgress = GameManager.Instance.InitProgress;
                    if (m_LoadingStep <= 0)
                    {
                        m_LoadingStep = 2f;
                        RefreshLoadingTip();
                    }
                    // An InitProgress of 10 maps to a full slider.
                    m_Slider.value = GameManager.Instance.InitProgress * 0.1f;
                }
                else if (GameManager.Instance.InitOk)
                {
                    // On a fresh instance after re-entry InitOk is already true, so this branch
                    // runs on the first frame and the buttons appear without the slider.
                    m_SceneAnim.enabled = true;
                    m_Slider.gameObject.SetActive(false);
                    ShowUI();
                    // Set before the follow-up calls so this branch runs only once per instance.
                    m_Init = true;
                    if (!string.IsNullOrEmpty(m_OnOpenWithUrl))
                    {
                        PlatFormManager.Instance.OnOpenAppWithUrl(m_OnOpenWithUrl);
                    }
                    if (m_BeginLoading)
                    {
                        GameAnalysisManager.Instance.SendFinishMainLoading(m_LoadingTime);
                    }
                    // Currency data is written to file once, at the end of loading.
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                }

            }
        }

        void RefreshLoadingTip()
        {
            string tipContent = string.Empty;
            // With no tip ids configured the slider text is cleared.
            if (Scene0LoadingTip.Count > 0)
            {
                int index = MathUtility.GetIntRandom(Scene0LoadingTip.Count);
                tipContent = GameUtility.GetString(Scene0LoadingTip[index]);
            }
            m_SliderText.text = tipContent;
        }
        #endregion

        #region private

        private void ShowUI()
        {
            ShowMainUI();

            // The more-games button is shown only when the channel type equals this value.
            bool ismoreenable = (PlatFormManager.Instance.GetChannelType() == 320238);


            m_MoreGameButton.SetActive(ismoreenable);
            InitVersion();
            PlatFormManager.Instance.ShowSDKButton(true);
        }

        private void InitVersion()
        {
            string versiontext = string.Empty;
            versiontext = "-R";
            // Produces major.res-R-code, e.g. "1.5-R-42" for major version 1, resource version 5
            // and version code 42.
            m_Version.text = string.Format("{0}.{1}{2}-{3}", BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), versiontext, BuildUtility.GetVersionCode());
        }

        private void ShowCDKeyUI()
        {
            // Subscribes before showing the panel so the check result reaches CheckCDKEYhandler.
            EventSystem.Instance.CheckCDKEYHandler += CheckCDKEYhandler;
            m_CDKEYObj.ShowPanel(UIPanelType.None, true, true);
        }

        private void ShowMainUI()
        {
            if (PlatFormManager.Instance.IsLogin)
            {
                ShowStartGameButton(true);
            }
            else
            {
                ShowStartGameButton(false);
            }
        }

        private void CheckCDKEYhandler(object obj, CheckCDKEYArg arg)
        {
            CheckCDKEYCode code = (CheckCDKEYCode)arg.code;
            string tipcontent = string.Empty;
            switch (code)
            {
                // Fail and ServerError share one message. A code not listed leaves the message
                // empty, and it is still passed to ShowMessage.
                case CheckCDKEYCode.Fail:
                case CheckCDKEYCode.ServerError:
                    tipcontent = "无效的激活码!";
                    break;
                case CheckCDKEYCode.LinkServerError:
                    tipcontent = "连接服务器失败!请确保您的网络通畅后重试.";
                    break;
                case CheckCDKEYCode.Success:
                    tipcontent = "游戏激活成功";
                    // On success the key is recorded, the panel closed and the normal UI rebuilt.
                    UserDataManager.Instance.UserInfoData.GetCDKEY();
                    m_CDKEYObj.ClosePanel();
                    ShowUI();
                    break;
            }
            GameUIManager.Instance.ShowMessage(tipcontent);
        }
        #endregion
        #region public

        public void SocialLoginButtonClick()
        {
            GameUIManager.Instance.ScreenLoading(true, 1);
            ShowSocialLoginUI();
        }

        public void GuestLoginButtonClick()
        {
            GameUIManager.Instance.ScreenLoading(true, 1);
            PlatFormManager.Instance.DoSomethingAfterGuestLogin();
            // Guest login goes through the same start path, and StartGameButtonClick turns the
            // loading screen on again.
            StartGameButtonClick();
        }

        public void StartGameButtonClick()
        {
            GameUIManager.Instance.ScreenLoading(true, 1);
            AudioManager.Instance.Play(AudioType.Audio_GameStart);
            LevelData tutoriallv = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
            // First-time players go to the Movie level with the demo level set as current, but
            // only if that level exists in level data; everyone else goes to World.
            if (UserDataManager.Instance.IsPlayerFirstInGame && tutoriallv != null)
            {
                GameManager.Instance.CurrentLevel = GameUtility.DemoLevelID;
                LevelManager.Instance.LoadLevel(Level.Movie);
            }
            else
            {
                LevelManager.Instance.LoadLevel(Level.World);
            }
        }

        public void ChangeAccButtonClick()
        {
            // The logout result comes back through SocialLoginOutHandler, which shows the login
            // pair again.
            PlatFormManager.Instance.SocialSDKCallLogOut();
        }

        public void OnOpenAppWithUrl(string url)
        {
            m_OnOpenWithUrl = url;
        }

        private void ShowSocialLoginUI()
        {
            // With no network a failure message is shown and the SDK is not called.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GameUIManager.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
            else
            {
                if (!m_IsInLogining)
                {
                    PlatFormManager.Instance.SocialSDKLogin();
                }
            }
        }

        private void ShowStartGameButton(bool isshow)
        {
            // Animators are disabled before the buttons are reset to zero scale and re-enabled
            // only in each tween's completion callback, so none runs while its button scales up.
            m_StartGameButton.enabled = false;
            m_SocialLoginButton.enabled = false;
            m_WebChatLoginButton.enabled = false;
            m_QQLoginButton.enabled = false;
            m_FBLoginButton.enabled = false;
            // All seven buttons are activated, but only the chosen pair is scaled up; the rest
            // stay at zero scale and are not visible.
            m_StartGameButton.gameObject.SetActive(true);
            m_ChangeAccButton.gameObject.SetActive(true);
            m_SocialLoginButton.gameObject.SetActive(true);
            m_GuestLoginButton.gameObject.SetActive(true);
            m_WebChatLoginButton.gameObject.SetActive(true);
            m_QQLoginButton.gameObject.SetActive(true);
            m_FBLoginButton.gameObject.SetActive(true);
            m_StartGameButton.transform.localScale = Vector3.zero;
            m_ChangeAccButton.localScale = Vector3.zero;
            m_SocialLoginButton.transform.localScale = Vector3.zero;
            m_GuestLoginButton.localScale = Vector3.zero;
            m_WebChatLoginButton.transform.localScale = Vector3.zero;
            m_QQLoginButton.transform.localScale = Vector3.zero;
            m_FBLoginButton.transform.localScale = Vector3.zero;

            Transform showleftbutton = null;
            Transform showrigthbutton = null;
            // Logged in shows start plus change-account; otherwise social login plus guest login.
            if (isshow)
            {
                showleftbutton = m_StartGameButton.transform;
                showrigthbutton = m_ChangeAccButton;
            }
            else
            {
                showleftbutton = m_SocialLoginButton.transform;
                showrigthbutton = m_GuestLoginButton;
            }
            Sequence seq = DOTween.Sequence();
            if (showleftbutton != null)
            {
                seq.Insert(0, showleftbutton.DOScale(1, m_ButtonDoScaleTime).SetEase(Ease.OutBack).OnComplete
                   (
                   () =>
                   {
                       Animator anim = showleftbutton.GetComponent<Animator>();
                       if (anim != null)
                       {
                           anim.enabled = true;
                       }
                   }
                   ));
            }
            if (showrigthbutton != null)
            {
                // The right button starts at 60% of the scale time, 0.3 s with the default 0.5 s,
                // so the two pop in staggered.
                seq.Insert(0.6f * m_ButtonDoScaleTime, showrigthbutton.DOScale(1, m_ButtonDoScaleTime).SetEase(Ease.OutBack).OnComplete
                   (
                   () =>
                   {
                       Animator anim = showrigthbutton.GetComponent<Animator>();
                       if (anim != null)
                       {
                           anim.enabled = true;
                       }
                   }
                   ));
            }
            seq.Play();
        }

        private void ShowNoLoginButton()
        {
            m_NoLoginButtonObj.SetActive(true);
            m_NoLoginButtonObj.transform.localScale = Vector3.zero;
            // Same pop-in as ShowStartGameButton for a single object, taking the animator from its
            // children.
            m_NoLoginButtonObj.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete
                (
                () =>
                {
                    Animator anim = m_NoLoginButtonObj.GetComponentInChildren<Animator>();
                    if (anim != null)
                    {
                        anim.enabled = true;
                    }
                }
                );

        }

        /// <summary>
        /// Handler for the social login success event registered in Start; switches to the start
        /// pair.
        /// </summary>
        private void SocialLoginSuccess(object obj, EventArgs arg)
        {
            ShowStartGameButton(true);
        }

        private void SocialLogOutSuccess(object obj, EventArgs arg)
        {
            ShowStartGameButton(false);
        }

        public void MoreGameButtonClick()
        {
            PlatFormManager.Instance.MoreGameButtonClick();
        }
        #endregion
    }
}
