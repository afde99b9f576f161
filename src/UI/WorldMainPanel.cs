/*
 * Drives the world map's main HUD. The first InitUI call runs one-time setup: it subscribes to the
 * main-UI animation event, configures the week-battle and slot buttons, collapses the two bottom
 * fan-out menus, shows the panel and switches the music. Every call then refreshes the scene star
 * counts, name and unlock cloud from the WorldMain passed in. The two menu buttons toggle their
 * buttons between recorded open positions and the menu button with DOTween, firing a panel-shown
 * event once opening finishes. Most other handlers just open a panel through GameUIManager, some
 * only when server time is known.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class WorldMainPanel : UIPanelBase
    {
        public List<GameObject> m_CharButtons=new List<GameObject>();
        public List<GameObject> m_InfoButtons=new List<GameObject>();

        public GameObject m_Canvas;
        public GameObject m_ActiveButton;
        public GameObject m_StarQuestButton;
        public RectTransform m_LeftMenuBg;
        public RectTransform m_RightMenuBg;
        public GameObject m_CharMenuButton;
        public GameObject m_InfoMenuButton;

        public GameObject m_CallStoreButton;
        public GameObject m_StoreButton;
        public GameObject m_WorldTreeButton;
        public GameObject m_WeekBattleButton;
        public GameObject m_SlotButton;

        public Text m_StarCount;
        public Text m_MaxStarCount;
        public Text m_SceneName;
        public UnLockCloud m_UnLockCloud;

        public Animator m_MainUIAnimation;

        public float m_BottomMenuOpenTime=0.3f;
        /// <summary>
        /// Filled once by InitBottomButton with each button's position as laid out in the scene;
        /// entry i belongs to button i of the matching list, and the toggles index into it.
        /// </summary>
        private List<Vector3> m_CharButtonsTargetPos=new List<Vector3>();
        private List<Vector3> m_InfoButtonsTargetPos = new List<Vector3>();
        private Garvibex.World.WorldMain m_WorldManager;
        private Vector3 m_CharMenuPos;
        private bool m_IsCharMenuOpen;
        private Vector3 m_InfoMenuPos;
        private bool m_IsInfoMenuOpen;
        /// <summary>
        /// Starts at the enum's default, so the first valid scene always differs from it and fills
        /// the texts.
        /// </summary>
        private LevelScene m_CurrentLevelScene;
        /// <summary>
        /// Set only after InitPanel finishes, so event registration and menu position recording
        /// happen once even if InitUI is called again.
        /// </summary>
        private bool m_IsInitOk;
        // Use this for initialization
        private void InitPanel()
        {
            // InitBottomButton must run before either menu toggle, because it records the open
            // positions the toggles tween to.
            RegistEvent();
            InitWeekButton();
            InitSlotButton();
            InitBottomButton();
            ShowPanelDirect(UIPanelType.WorldMain, false);
            Singleton<AudioManager>.Instance.ChangeBackgroundMusic(AudioType.Background_World);
            m_IsInitOk = true;
        }
        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.ShowMainUIAnimHandler += new System.EventHandler<ShowMainUIAnimArg>(ShowMianUIAnim);
        }

        private void UnRegistEvent()
        {
            // The event system may already be gone when this object is destroyed during teardown,
            // so the unsubscribe is skipped then.
            if (Singleton<EventSystem>.Instance != null)
            {
                // Removing a fresh delegate works because C# delegates compare equal when they
                // share the same target and method.
                Singleton<EventSystem>.Instance.ShowMainUIAnimHandler -= new System.EventHandler<ShowMainUIAnimArg>(ShowMianUIAnim);
            }
        }

        public void InitUI(Garvibex.World.WorldMain manager)
        {
            // The manager is stored only on the first call; later calls ignore their argument and
            // refresh from the stored one.
            if (!m_IsInitOk)
            {
                m_WorldManager = manager;
                InitPanel();
                m_UnLockCloud.Init();
            }
            RefreshUIByWorldMnager();
        }

        private void InitWeekButton()
        {
            // The button appears only when week-battle data checks out and the user's WeekBattleId
            // resolves to active data.
            if(ActiveDataManager.Instance.CheckWeekBattleData())
            {
                ActiveData data = ActiveDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId);

                if(data!=null)
                {
                    // The sprite name is built from ActiveArg2 and the label's string id comes
                    // from ActiveArg1. The localize event is then fired so the label redraws with
                    // the new id.
                    m_WeekBattleButton.GetComponent<Image>().sprite = SpriteUtility.GetSprite("MainPanel_" + data.ActiveArg2);
                    m_WeekBattleButton.GetComponentInChildren<LocalizeText>().m_StringId = data.ActiveArg1;
                    Singleton<EventSystem>.Instance.FireRefreshLocalizeEvent(this, null);
                    m_WeekBattleButton.SetActive(true);
                }
                else
                {
                    m_WeekBattleButton.SetActive(false);
                }
            }
            else
            {
                m_WeekBattleButton.SetActive(false);
            }
        }

        private void InitSlotButton()
        {
            bool isActive = ActiveDataManager.Instance.IsActiveOpen(ActiveType.Slot);
            m_SlotButton.SetActive(isActive);
        }

        public void RefreshUIByWorldMnager()
        {
            if(m_WorldManager!=null)
            {
                LevelScene levelscene = m_WorldManager.GetCurrentLevelScene();
                // Texts are rewritten only when the scene changes to a non-Null value; the unlock
                // cloud below still refreshes on every call.
                if(levelscene!=m_CurrentLevelScene&&levelscene!=LevelScene.Null)
                {
                    m_CurrentLevelScene = levelscene;
                    m_StarCount.text = Singleton<UserDataManager>.Instance.UserLevelData.GetLevelSceneStarCount(m_CurrentLevelScene).ToString();
                    // Each level is worth up to 3 stars, so a scene with 12 levels shows a maximum
                    // of 36.
                    m_MaxStarCount.text = (LevelDataManager.Instance.GetLevelCountByScene(m_CurrentLevelScene) * 3).ToString();
                    m_SceneName.text = LevelSceneDataManager.Instance.GetSceneName(m_CurrentLevelScene);
                }
                RefreshUnLockShow();
            }
        }
        private void InitBottomButton()
        {
            m_IsCharMenuOpen = false;
            // Each button's laid-out position becomes its open target, and then every button is
            // stacked on its menu button so both menus start closed.
            m_CharMenuPos = m_CharMenuButton.transform.position;
            for (int i = 0; i < m_CharButtons.Count; ++i)
            {
                m_CharButtonsTargetPos.Add(m_CharButtons[i].transform.position);
                m_CharButtons[i].transform.position = m_CharMenuPos;
            }

            m_IsInfoMenuOpen = false;
            m_InfoMenuPos = m_InfoMenuButton.transform.position;
            for (int i = 0; i < m_InfoButtons.Count; ++i)
            {
                m_InfoButtonsTargetPos.Add(m_InfoButtons[i].transform.position);
                m_InfoButtons[i].transform.position = m_InfoMenuPos;
            }

            // The menu backgrounds start at zero scale to match the closed state.
            m_LeftMenuBg.transform.localScale = Vector3.zero;
            m_RightMenuBg.transform.localScale = Vector3.zero;
        }

        public void CharMenuButtonOnClick()
        {
            // Each click flips the state, so a call while a tween is running retargets the buttons
            // to the other end.
            m_IsCharMenuOpen = !m_IsCharMenuOpen;

            for (int i = 0; i < m_CharButtons.Count; ++i)
            {
                if (m_IsCharMenuOpen)
                {
                    m_CharButtons[i].transform.DOMove(m_CharButtonsTargetPos[i], m_BottomMenuOpenTime);
                    // The background tween is issued inside the loop, so with an empty button list
                    // the background does not animate.
                    m_RightMenuBg.transform.DOScale(1f, m_BottomMenuOpenTime);
                }
                else
                {
                    m_CharButtons[i].transform.DOMove(m_CharMenuPos, m_BottomMenuOpenTime);
                    m_RightMenuBg.transform.DOScale(0f, m_BottomMenuOpenTime);
                }
            }

            if (m_IsCharMenuOpen)
            {
                // The panel-shown event fires after the tween duration, once the buttons have
                // arrived; closing fires no event.
                Singleton<UnityTimer>.Instance.StartTimer(m_BottomMenuOpenTime, delegate
                {
                    PanelShowedArg arg = new PanelShowedArg();
                    arg.isShow = true;
                    arg.type = UIPanelType.CharBottomMenuPanel;
                    Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, arg);
                });
            }
        }

        public void InfoMenuButtonOnClick()
        {
            m_IsInfoMenuOpen = !m_IsInfoMenuOpen;

            for (int i = 0; i < m_InfoButtons.Count; ++i)
            {
                if (m_IsInfoMenuOpen)
                {
                    m_InfoButtons[i].transform.DOMove(m_InfoButtonsTargetPos[i], m_BottomMenuOpenTime);
                    // The info menu uses the left background, and the character menu uses the
                    // right one.
                    m_LeftMenuBg.transform.DOScale(1, m_BottomMenuOpenTime);
                }
                else
                {
                    m_InfoButtons[i].transform.DOMove(m_InfoMenuPos, m_BottomMenuOpenTime);
                    m_LeftMenuBg.transform.DOScale(0, m_BottomMenuOpenTime);
                }
            }

            if (m_IsInfoMenuOpen)
            {
                Singleton<UnityTimer>.Instance.StartTimer(m_BottomMenuOpenTime, delegate
                {
                    PanelShowedArg arg = new PanelShowedArg();
                    arg.isShow = true;
                    arg.type = UIPanelType.InfoBottomMenuPanel;
                    Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, arg);
                });
            }
        }

        public void OnCharButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenCharacterSystemManager(null);
        }

        public void OnPackageButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenPackagePanel();
        }

        public void OnNoticeButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenNoticePanel();
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenCharStorePanel();
        }

        public void OnCallStoreButtonClick()
        {
            // During the tutorial the call hall opens even without server time; the active panel
            // below has no such exception.
            if (Singleton<TimeManager>.Instance.HadServerTime()||Singleton<GameUIManager>.Instance.InTutorial)
            {
                Singleton<GameUIManager>.Instance.OpenCallHallPanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
            
        }

        public void OnStoreButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash);
        }

        public void OnStarQuestButtonClick()
        {
           Singleton<GameUIManager>.Instance.OpenStarQuestPanel();
        }

        public void OnWorldTreeButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenWorldTreePanel();
        }

        public void OnActiveButtonClick()
        {
            if (Singleton<TimeManager>.Instance.HadServerTime())
            {
                Singleton<GameUIManager>.Instance.OpenActivePanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void OnFriendButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenFriendPanel();
        }

        public void OnSettingButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenSettingPanel();
        }

        public void OnUnLockButtonClick()
        {
            
        }

        public void OnWantedButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenWantedPanel();
        }

        public void OnWeekBattleButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenWeekBattlePanel();
        }

        public void OnAdButtonClick()
        {
        }

        public void OnSlotButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenSlotPanel();
        }

        public void UnLockAnim()
        {
            m_UnLockCloud.UnLockAnim();
        }

        private void ShowMianUIAnim(object obj,ShowMainUIAnimArg arg)
        {
            if(arg.IsShow)
            {
                PlayAnim("Tubiaodanru");
            }
            else
            {
                PlayAnim("Tubiaodanchu");
                // Hiding the HUD collapses any open menu by running its toggle again, which also
                // flips the open flag back to false.
                if(m_IsInfoMenuOpen)
                {
                    InfoMenuButtonOnClick();
                }
                if(m_IsCharMenuOpen)
                {
                    CharMenuButtonOnClick();
                }
            }
        }

        private void PlayAnim(string animname)
        {
            if(m_MainUIAnimation!=null)
            {
                m_MainUIAnimation.Play(animname);
            }
            else
            {
                // A missing animator only logs an error, so the HUD stays in its current visible
                // state.
                GameDebug.LogError("WorldMainUI Animator is NULL!");
            }
        }

        private void RefreshUnLockShow()
        {
            // Reached only from RefreshUIByWorldMnager after its null check on the manager.
            m_UnLockCloud.RefreshLock(m_WorldManager.LevelLockT);
        }
    }
}
