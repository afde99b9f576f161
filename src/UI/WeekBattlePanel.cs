/*
 * Runs the weekly battle screen: InitPanel reads the current level and the user info from
 * singletons, and only for a week-battle level fills the play counter, rank list, daily and weekly
 * reward grids and boss preview. Each grid's scroll component reports its current index back
 * through SetDailyOffsetIndex or SetWeeklyOffsetIndex, and that index decides which threshold text
 * and claim badge show and which reward a click claims. Starting a battle spends one play, and
 * with none left it goes through a buy panel whose success callback retries the start. Once the
 * open animation ends, the content can be dragged vertically and snaps to one of two stops.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

using Datas;
using Common;
using PelviRio;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class WeekBattlePanel : UIPanelBase, IDragPanel
    {
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;
        public UGUI_Gird m_DailyGird;
        public UGUI_Gird m_WeeklyGird;
        public ItemInfoPanel m_itemInfo;
        public GameObject m_ExistDReward;
        public GameObject m_ExistWReward;
        public GameObject m_NoDReward;
        public GameObject m_NoWReward;

        public GameObject m_CanGetDReward;
        public GameObject m_CanGetWReward;

        public Text m_DailyText;
        public Text m_WeeklyText;

        public GameObject m_DailyLeftArrow;
        public GameObject m_DailyRightArrow;
        public GameObject m_WeeklyLeftArrow;
        public GameObject m_WeeklyRightArrow;

        public Text m_BossInfoText;
        public Button m_BossInfoButton;
        public Text m_LeftTimeText;

        public GameObject m_BuyTimeButton;
        public GameObject m_BuyTimeButtonGray;
        public Text m_CanStartTimeText;
        public float m_BuyTimeTextNormalPosX = 27.1f;
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;

        public RankPanel m_RankPanel;
        public Image m_MyRankItem;
        public Image m_ReplayButton;
        public Sprite m_StartRecordspr;
        public Sprite m_StopRecordspr;

        public WeekBattleInfoPanel m_WeekBattleInfoPanel;
        public WeekBattleInfoPanel m_WeekBattleInfoPanel_EN;

        public Animator m_PanelAnimator;
        public Animator m_StartButtonAnimator;

        public AvatarRenderImage bossRenderImg;

        private int m_CanStartTime;
        private bool m_CanDarg;
        private LevelData m_CurrentLevelData;
        private bool m_BossInfoOpen;

        private UserInfoData uInfoData;
        /// <summary>
        /// These read through m_CurrentLevelData on every access, so they need InitPanel to have
        /// stored a level first. The claim handlers index the reward list and the threshold list
        /// with the same offset, so entry i of one pairs with entry i of the other.
        /// </summary>
        private List<UserItemData> dailyRewardItems { get { return m_CurrentLevelData.WeekBattle.DailyReward; } }
        private List<UserItemData> weeklyRewardItems { get { return m_CurrentLevelData.WeekBattle.WeeklyReward; } }
        private List<int> dailyNeedNum { get { return m_CurrentLevelData.WeekBattle.DailyNeedNum; } }
        private List<int> weeklyNeedNum { get { return m_CurrentLevelData.WeekBattle.WeeklyNeedNum; } }

        private UGUI_ScrollRectEx dailyRewardScroll;
        private UGUI_ScrollRectEx weeklyRewardScroll;

        /// <summary>
        /// -1 means no index has been reported yet. Because InitPanel resets both to -1, the first
        /// callback, even for index 0, gets past the equality check in SetDailyOffsetIndex or
        /// SetWeeklyOffsetIndex and draws the badges.
        /// </summary>
        private int dailyOffsetIndex = -1;
        private int weeklyOffsetIndex = -1;

        /// <summary>
        /// An arrow is hidden while its grid sits at that end. The remaining-time text is rewritten
        /// every frame, and RefreshLeftTime does nothing until InitPanel has set uInfoData.
        /// </summary>
        private void Update()
        {
            if (m_DailyGird.enabled)
            {
                m_DailyLeftArrow.SetActive(!m_DailyGird.IsLeft);
                m_DailyRightArrow.SetActive(!m_DailyGird.IsRight);
            }

            if (m_WeeklyGird.enabled)
            {
                m_WeeklyLeftArrow.SetActive(!m_WeeklyGird.IsLeft);
                m_WeeklyRightArrow.SetActive(!m_WeeklyGird.IsRight);
            }
            RefreshLeftTime();
        }

        public void InitPanel()
        {
            dailyOffsetIndex = -1;
            weeklyOffsetIndex = -1;

            // The panel animator runs during opening, and DoSomethingAfterOpenAnim hands control
            // to the start button animator.
            ShowPanelAnimator(true);

            m_CurrentLevelData = Singleton<GameManager>.Instance.CurrentLevelData;
            uInfoData = Singleton<UserDataManager>.Instance.UserInfoData;
            // For any other level type nothing below runs and the panel is not shown.
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                uInfoData.CheckWeekBattleReward(dailyNeedNum, weeklyNeedNum);

                // If the boss info was left open from an earlier showing, toggling here slides the
                // button back 270 units so each showing starts closed.
                if (m_BossInfoOpen)
                {
                    MoveBossinfoPanel();
                }

                RefreshTime();

                // The content starts at the lower drag stop, y 0, before dragging is wired up.
                ResetPos();
                m_RankPanel.InitPanel(Singleton<GameManager>.Instance.CurrentLevel);
                m_DragPanel.Init(this);
                RefreshLeftTime();
                ShowPanelDirect(UIPanelType.WeekBattlePanel, false);
                // The grids are filled before InitRewardInfo so that its index jumps have items to
                // land on.
                RefreshGird();
                InitRewardInfo();

                m_BossInfoText.text = m_CurrentLevelData.LevelDes;

                bossRenderImg.Init(new GameCharacterData(m_CurrentLevelData.Enemy));
                bossRenderImg.SetRenderItemScale(Vector3.one * 0.6f);
                bossRenderImg.HideParticle();

                // The new-battle flag is cleared once, saved to disk, and the matching badge is
                // refreshed.
                if (Singleton<UserDataManager>.Instance.UserLevelData.HadNewWeekBattle)
                {
                    Singleton<UserDataManager>.Instance.UserLevelData.HadNewWeekBattle = false;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.LevelData);
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WeekBattleCanPlay);
                }
            }
        }

        /// <summary>
        /// Remaining plays are the configured allowance minus the plays used. For example,
        /// allowance 3 with 3 used gives 0, shown as a red "0/3". The buy button then shows while
        /// purchases made are below the purchase cap, and the grey button shows otherwise. While
        /// plays remain, both buttons are hidden.
        /// </summary>
        void RefreshTime()
        {
            int canPlayTime = GameConfigDataManager.Instance.WeekBattleCanPlayTime;
            m_CanStartTime = canPlayTime - uInfoData.WeekBattleStartTime;
            if (m_CanStartTime > 0)
                m_CanStartTimeText.text = string.Format("{0}/{1}", m_CanStartTime, canPlayTime);
            else
                m_CanStartTimeText.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, canPlayTime);
            if (m_CanStartTime <= 0)
            {
                int buyNum = uInfoData.WeekBattleBuyTime;
                int canBuyTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
                bool show = buyNum < canBuyTime;
                m_BuyTimeButton.SetActive(show);
                m_BuyTimeButtonGray.SetActive(!show);
            }
            else
            {
                m_BuyTimeButton.SetActive(false);
                m_BuyTimeButtonGray.SetActive(false);
            }
        }

        void RefreshLeftTime()
        {
            // Update calls this before InitPanel has run, when uInfoData is still null.
            if (uInfoData == null)
                return;
            TimeSpan leftSpan = uInfoData.GetWeekBattleLeftDateTime();
            m_LeftTimeText.text = GameUtility.GetFormatString(StringType.WeekBattle_LeftDateTime, leftSpan.Days, leftSpan.Hours, leftSpan.Minutes);
        }

        /// <summary>
        /// Both grids are cleared and rebuilt on every init. Validate and SetAllItemShowCount run
        /// only when a list has items. The daily grid passes true and the weekly grid passes false.
        /// </summary>
        void RefreshGird()
        {
            m_DailyGird.ClearData(true);
            for (int i = 0; i < dailyRewardItems.Count; i++)
            {
                m_DailyGird.AddData(new WeekBattleItemData(dailyRewardItems[i], OnDailyRewardButtonClick));
            }
            if (dailyRewardItems.Count > 0)
            {
                m_DailyGird.Validate();
                m_DailyGird.SetAllItemShowCount(true);
            }

            m_WeeklyGird.ClearData(true);
            for (int i = 0; i < weeklyRewardItems.Count; i++)
            {
                m_WeeklyGird.AddData(new WeekBattleItemData(weeklyRewardItems[i], OnWeekRewardButtonClick));
            }
            if (weeklyRewardItems.Count > 0)
            {
                m_WeeklyGird.Validate();
                m_WeeklyGird.SetAllItemShowCount(false);
            }

        }

        /// <summary>
        /// The scroll components are looked up once and cached, but the callbacks are set again on
        /// every init. Both scrolls first jump to index 0 without animation, so a grid with nothing
        /// claimable still starts at its first reward.
        /// </summary>
        void InitRewardInfo()
        {
            if (dailyRewardScroll == null)
            {
                dailyRewardScroll = m_DailyGird.GetComponent<UGUI_ScrollRectEx>();
            }
            dailyRewardScroll.SetOnIndexChangedCallback(SetDailyOffsetIndex);
            if (weeklyRewardScroll == null)
            {
                weeklyRewardScroll = m_WeeklyGird.GetComponent<UGUI_ScrollRectEx>();
            }
            weeklyRewardScroll.SetOnIndexChangedCallback(SetWeeklyOffsetIndex);
            dailyRewardScroll.SetDragIndex(0, false);
            weeklyRewardScroll.SetDragIndex(0, false);

            MoveToNextActiveReward();
        }

        /// <summary>
        /// Moves each scroll to its first claimable index. For example, if CouldGetDailyReward is
        /// false for 0 and true for 1, the daily scroll jumps to 1. If none is claimable, the
        /// scroll stays where InitRewardInfo put it.
        /// </summary>
        void MoveToNextActiveReward()
        {
            int nextActiveIdx = -1;
            if (dailyRewardScroll != null)
            {
                for (int i = 0; i < dailyNeedNum.Count; i++)
                {
                    if (uInfoData.CouldGetDailyReward(i, dailyNeedNum))
                    {
                        nextActiveIdx = i;
                        break;
                    }
                }
                if (nextActiveIdx >= 0)
                {
                    dailyRewardScroll.SetDragIndex(nextActiveIdx, false);
                }
            }

            if (weeklyRewardScroll != null)
            {
                // Reset so that the daily result cannot move the weekly scroll.
                nextActiveIdx = -1;
                for (int i = 0; i < weeklyNeedNum.Count; i++)
                {
                    if (uInfoData.CouldGetWeeklyReward(i, weeklyNeedNum))
                    {
                        nextActiveIdx = i;
                        break;
                    }
                }
                if (nextActiveIdx >= 0)
                {
                    weeklyRewardScroll.SetDragIndex(nextActiveIdx, false);
                }
            }
        }

        /// <summary>
        /// The two animators are never enabled together.
        /// </summary>
        void ShowPanelAnimator(bool isShow)
        {
            m_PanelAnimator.enabled = isShow;
            m_StartButtonAnimator.enabled = !isShow;
        }


        /// <summary>
        /// The stored index is clamped to the threshold range. With 3 thresholds, 5 becomes 2 and
        /// -1 becomes 0. The early return compares the raw idx with the clamped stored value, so an
        /// out-of-range idx refreshes again each time.
        /// </summary>
        public void SetDailyOffsetIndex(int idx)
        {
            if (dailyOffsetIndex == idx)
                return;
            dailyOffsetIndex = Mathf.Clamp(idx, 0, dailyNeedNum.Count - 1);
            RefreshDailyReward();
        }

        /// <summary>
        /// The threshold text changes only when the entry is enabled, so it keeps its old value
        /// otherwise. The claim badge is decided separately.
        /// </summary>
        private void RefreshDailyReward()
        {
            if (uInfoData.IsDailyRewardEnabled(dailyOffsetIndex, dailyNeedNum))
            {
                m_ExistDReward.SetActive(true);
                m_NoDReward.SetActive(false);
                m_DailyText.text = GameUtility.GetFormatString(StringType.WeekBattle_Num, dailyNeedNum[dailyOffsetIndex]);
            }
            else
            {
                m_ExistDReward.SetActive(false);
                m_NoDReward.SetActive(true);
            }
            if (uInfoData.CouldGetDailyReward(dailyOffsetIndex, dailyNeedNum))
                m_CanGetDReward.SetActive(true);
            else
                m_CanGetDReward.SetActive(false);
        }

        public void SetWeeklyOffsetIndex(int idx)
        {
            if (weeklyOffsetIndex == idx)
                return;
            weeklyOffsetIndex = Mathf.Clamp(idx, 0, weeklyNeedNum.Count - 1);
            RefreshWeeklyReward();
        }

        private void RefreshWeeklyReward()
        {
            if (uInfoData.IsWeeklyRewardEnabled(weeklyOffsetIndex, weeklyNeedNum))
            {
                m_ExistWReward.SetActive(true);
                m_NoWReward.SetActive(false);
                m_WeeklyText.text = GameUtility.GetFormatString(StringType.WeekBattle_Num, weeklyNeedNum[weeklyOffsetIndex]);
            }
            else
            {
                m_ExistWReward.SetActive(false);
                m_NoWReward.SetActive(true);
            }

            if (uInfoData.CouldGetWeeklyReward(weeklyOffsetIndex, weeklyNeedNum))
                m_CanGetWReward.SetActive(true);
            else
                m_CanGetWReward.SetActive(false);
        }

        public void OnStartButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Play counts are read again first, so the decision uses current data and not the
            // values from init.
            RefreshTime();
            if (m_CanStartTime <= 0)
            {
                BuyTime();
            }
            else
            {
                Singleton<GameAnalysisManager>.Instance.SendWeeklyStarEvent();
                // The used-play count is raised and saved before the level loads.
                uInfoData.WeekBattleStartTime++;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                LevelManager.Instance.LoadLevel(Level.Battle, null);
                ShowPanelAnimator(true);
            }
        }

        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Dragging stays off until the next open animation completes. OpenWeekBattlePanel is
            // passed as the return callback, so leaving the other system reopens this panel.
            m_CanDarg = false;
            ClosePanelDirect(false);
            Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(Singleton<GameUIManager>.Instance.OpenWeekBattlePanel);
        }

        public void OnCharButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(false);
            Singleton<GameUIManager>.Instance.OpenCharacterSystemManager(Singleton<GameUIManager>.Instance.OpenWeekBattlePanel);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ShowPanelAnimator(true);
            ClosePanelDirect(true);
        }

        public void OnHelpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_WeekBattleInfoPanel.ShowPanel(UIPanelType.None, true, true);
        }

        /// <summary>
        /// The clicked item's data is used only for the info popup. A claim always takes the reward
        /// at dailyOffsetIndex, the one the scroll currently reports. After a claim the badge is
        /// redrawn from the user data.
        /// </summary>
        public void OnDailyRewardButtonClick(UserItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (uInfoData.CouldGetDailyReward(dailyOffsetIndex, dailyNeedNum))
            {
                uInfoData.GainWeekBattleDailyReward(dailyOffsetIndex);
                UserItemData item = m_CurrentLevelData.WeekBattle.DailyReward[dailyOffsetIndex];
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item, false);
                Singleton<UserDataManager>.Instance.AddItem(item);
                RefreshDailyReward();
                Singleton<GameAnalysisManager>.Instance.SendWeeklyGetRewardEvent((int)item.ItemId);
            }
            else
            {
                m_itemInfo.RefreshPanel(data);
            }
        }

        /// <summary>
        /// Same as the daily handler, but it uses the weekly offset, the weekly reward list and the
        /// weekly gain call.
        /// </summary>
        public void OnWeekRewardButtonClick(UserItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (uInfoData.CouldGetWeeklyReward(weeklyOffsetIndex, weeklyNeedNum))
            {
                uInfoData.GainWeekBattleWeeklyReward(weeklyOffsetIndex);
                UserItemData item = m_CurrentLevelData.WeekBattle.WeeklyReward[weeklyOffsetIndex];
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item, false);
                Singleton<UserDataManager>.Instance.AddItem(item);
                RefreshWeeklyReward();
                Singleton<GameAnalysisManager>.Instance.SendWeeklyGetRewardEvent((int)item.ItemId);
            }
            else
            {
                m_itemInfo.RefreshPanel(data);
            }
        }

        public void OnDRewardArrowClick(int changeNum)
        {
            // The target is not clamped here. For example, offset 2 plus 1 gives 3 even when only
            // 3 rewards exist.
            int newIdx = dailyOffsetIndex + changeNum;
            dailyRewardScroll.SetDragIndex(newIdx, true);
        }

        public void OnWRewardArrowClick(int changeNum)
        {
            int newIdx = weeklyOffsetIndex + changeNum;
            weeklyRewardScroll.SetDragIndex(newIdx, true);
        }

        public void OnBossInfoButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            MoveBossinfoPanel();
        }
        /// <summary>
        /// The state flag flips immediately, and the button stays disabled until the slide tween
        /// completes. This keeps a second click from starting a new 270-unit move from a mid-tween
        /// position. Opening uses a 0.5 s elastic ease and closing a 0.3 s back ease.
        /// </summary>
        void MoveBossinfoPanel()
        {
            if (!m_BossInfoOpen)
            {
                m_BossInfoButton.transform.DOLocalMoveX(m_BossInfoButton.transform.localPosition.x + 270, 0.5f).SetEase(Ease.InOutElastic).OnComplete(() => { m_BossInfoButton.enabled = true; });
            }
            else
            {
                m_BossInfoButton.transform.DOLocalMoveX(m_BossInfoButton.transform.localPosition.x - 270, 0.3f).SetEase(Ease.InBack).OnComplete(() => { m_BossInfoButton.enabled = true; });
            }
            m_BossInfoOpen = !m_BossInfoOpen;
            m_BossInfoButton.enabled = false;
        }

        /// <summary>
        /// Same checks as BuyTime, but a purchase made from this button only refreshes the counter
        /// and does not start a battle.
        /// </summary>
        public void OnBuyTimeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CanStartTime <= 0)
            {
                int buyNum = uInfoData.WeekBattleBuyTime;
                int canBuyTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
                if (buyNum < canBuyTime)
                {
                    Singleton<GameUIManager>.Instance.OpenBuyTimePanel(buyNum, canBuyTime, ThisPanel, RefreshTime);
                }
                else
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
            }
        }

        private void BuyTime()
        {
            if (m_CanStartTime <= 0)
            {
                int buyNum = uInfoData.WeekBattleBuyTime;
                int canBuyTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
                if (buyNum < canBuyTime)
                {
                    // OnBuyTimeSuccess is the success callback, so a purchase made from the start
                    // button goes on to start the battle.
                    Singleton<GameUIManager>.Instance.OpenBuyTimePanel(buyNum, canBuyTime, ThisPanel, OnBuyTimeSuccess);
                }
                else
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
            }
        }

        /// <summary>
        /// OnStartButtonClick re-reads the counts itself. If the purchase raised the plays above 0,
        /// the battle starts; otherwise the buy flow opens again.
        /// </summary>
        void OnBuyTimeSuccess()
        {
            RefreshTime();
            OnStartButtonClick();
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            // Dragging is enabled only here, once the open animation is over.
            m_CanDarg = true;
            ShowPanelAnimator(false);
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            // Grid items and the boss render are released on close. InitPanel rebuilds them.
            m_DailyGird.ClearData(true);
            m_WeeklyGird.ClearData(true);
            bossRenderImg.HideRender(true);
        }

        public void OnClickReplayButton()
        {
        }

        void ResetPos()
        {
            // Returns to the lower stop, y 0; z is held at -110.
            m_LevelPanelUI.localPosition = new Vector3(0, 0, -110);
        }

        #region IDragPanel

        /// <summary>
        /// Moves only while the new y lies strictly between 0 and 324. A step that would reach or
        /// pass a bound is dropped whole: for example, y 300 with delta 30 would give 330, so the
        /// panel does not move. OnDragEnd then snaps it to a stop.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float tempy = (m_LevelPanelUI.localPosition.y + delta.y);
                if (tempy < 324f && tempy > 0f)
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                // The last delta decides the stop: upward snaps to 324, zero or downward snaps to
                // 0, each over 0.2 s.
                if (delta.y > 0)
                    m_LevelPanelUI.DOLocalMoveY(324f, 0.2f);
                else if (delta.y <= 0)
                    m_LevelPanelUI.DOLocalMoveY(0f, 0.2f);
            }
        }

        #endregion
    }


}
