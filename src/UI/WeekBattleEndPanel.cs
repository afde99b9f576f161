/*
 * Shows the end-of-round results for a week battle. It totals the collected items and the coin
 * reward, sends a score update when anything was collected, and shows the rank panel and share
 * reward button. The screen stays locked until the open animation finishes, and the game is then
 * marked as ended. The reset button either spends an attempt after a confirmation or opens the buy
 * panel. Both routes then pick a random week-battle level and fire the reset events. A
 * share-success event, subscribed for the component's lifetime, updates the share state, and the
 * level panel drags vertically like the Wanted panel.
 */
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// 周赛结束面板
    /// </summary>
    public class WeekBattleEndPanel : UIPanelBase, IDragPanel
    {
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;
        
        //积分
        public Text m_Score;
        //金币
        public Text m_RewardCoin;
        
        /// <summary>
        /// Filled from GameManager's current level in InitPanel.
        /// </summary>
        public RankPanel m_RankPanel;
        
        public SharedRewardButton m_SharedRewardButton;
        public Image m_ReplayButton;
        public Sprite m_StartRecordspr;
        public Sprite m_StopRecordspr;
        
        /// <summary>
        /// Gates dragging and sharing. It becomes true only after the open animation.
        /// </summary>
        private bool m_CanDarg = false;

        /// <summary>
        /// 缓存当前难关数据
        /// </summary>
        private LevelData m_CurrentLevelData;
        private int m_ScoreValue;
        private int m_CollectValue;
        /// <summary>
        /// 0 means not shared, 1 means a share was started from the button, and 2 means the
        /// share-success event arrived.
        /// </summary>
        private int m_IsShared;

        private void Start()
        {
            // The subscription lasts as long as the component exists, whether or not the panel is
            // showing.
            RegistEvent();
        }
        
        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.SharedSuccessHandler += SharedSuccessEvent;
        }

        private void UnRegistEvent()
        {
            // Skips unsubscribing when the EventSystem instance is null.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.SharedSuccessHandler -= SharedSuccessEvent;
            }
        }

        private void SharedSuccessEvent(object obj, EventArgs arg)
        {
            m_IsShared = 2;
        }
        
        /// <summary>
        /// 初始化面板
        /// </summary>
        public void InitPanel(List<BlockLimitData> limitList, int score, Texture2D bgtex)
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            if (m_CurrentLevelData == null) return;
            if (m_CurrentLevelData.LevelType != LevelType.WeekBattle) return;

            // The share state is reset on every init.
            m_IsShared = 0;
            int cash = 0;
            int good = 0;
            // good sums the Count of every limit entry, and cash adds PerCashCount times
            // each entry's count. For example, counts 2 and 3 at 10 per item give cash 50 and good
            // 5.
            for (int i = 0; i < limitList.Count; i++)
            {
                good += limitList[i].Count;
                cash += m_CurrentLevelData.WeekBattle.PerCashCount * limitList[i].Count;
            }

            m_CollectValue = good;
            m_ScoreValue = score;

            // The update is sent only when at least one item was collected.
            if (good > 0)
            {
                // 上传服务器
                UpdateWeekBattleScoreCmd cmd = new UpdateWeekBattleScoreCmd();
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                // The score sent comes from the user's stored weekly score and rank id, not from
                // the score argument.
                cmd.Score = UserDataManager.Instance.UserInfoData.WeekBattleWeekScore.ToString();
                cmd.WeekBattleRankId = UserDataManager.Instance.UserInfoData.WeekBattleRankId.ToString();
                NetworkManager.Instance.Send(cmd);
            }

            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
            m_DragPanel.Init(this);
            // 文字
            m_Score.text = "X" + good;
            // 金币
            m_RewardCoin.text= cash.ToString();
            
            m_SharedRewardButton.Init();

            // 锁屏
            GameUIManager.Instance.LockScreen(true, true);

            ShowPanelDirect(UIPanelType.WeekBattleEndPanel, true);

            // 上传数据
            UserDataManager.Instance.UploadAll(false, false);
            
            // m_IsShared was reset to 0 at the start of this method.
            GameAnalysisManager.Instance.SendWeeklyCompleteEvent(m_CollectValue, m_ScoreValue, m_IsShared); 
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            m_CanDarg = true;

            // 解锁
            GameUIManager.Instance.LockScreen(false, true);

            // Marks the game as ended only once the results are fully shown.
            GameManager.Instance.IsGameEnd = true;
        }

        public void OnResetButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            if (m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                // For example, 3 allowed plays with 3 already started leaves 0 and goes to the buy
                // path.
                int time = GameConfigDataManager.Instance.WeekBattleCanPlayTime - UserDataManager.Instance.UserInfoData.WeekBattleStartTime;
                if (time <= 0)  // 没有挑战次数
                {
                    int have = UserDataManager.Instance.UserInfoData.WeekBattleBuyTime;
                    int max = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
                    if (have < max)
                    {
                        // A successful purchase runs the same reset as the confirmation box.
                        GameUIManager.Instance.OpenBuyTimePanel(have, max, UIPanelType.WeekBattlePanel, ResetOkCallBack);
                    }
                    else
                    {
                        GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }
                }
                else
                {
                    string message = GameUtility.GetString(StringType.WeekBattle_ResetTip);
                    GameUIManager.Instance.OpenConBox(message, ResetOkCallBack);
                }
            }
        }

        private void ResetOkCallBack()
        {
            // Analysis
            GameAnalysisManager.Instance.SendWeeklyStarEvent();
            // CurrentLevel is replaced before the three reset events fire.
            GameManager.Instance.CurrentLevel = LevelDataManager.Instance.RandomWeekBattleLevel();
            EventSystem.Instance.FireResetPanDataEvent(this, null);
            EventSystem.Instance.FireResetGameBattleEvent(this, null);
            EventSystem.Instance.FireResetGamePuzzleEvent(this, null);

            // Task
            UserDataManager.Instance.UserInfoData.WeekBattleStartTime += 1;
            // The attempt count is incremented and written to file only after a reset is confirmed
            // or bought.
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

            // 回收ConBox
            GameUIManager.Instance.CloseConBox();

            const bool showMainUI = true;

            ClosePanelDirect(showMainUI);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // All timers are stopped before the World level loads.
            Singleton<UnityTimer>.Instance.StopALL();

            LevelManager.Instance.LoadLevel(Level.World, null);
            GameUIManager.Instance.OpenMainUIInNextWorld(GameUIManager.Instance.OpenWeekBattlePanel);
        }

        public void OnSharedButtonClick()
        {
            if (m_CanDarg == false) return;

            AudioManager.Instance.PlayButtonClick();

            // UI处理
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                // Without active data for the stored week-battle id, the error is logged and no
                // share happens.
                ActiveData data = ActiveDataManager.Instance.GetData(UserDataManager.Instance.UserInfoData.WeekBattleId);
                if (data == null)
                {
                    GameDebug.LogError("Can't find activeId :" + UserDataManager.Instance.UserInfoData.WeekBattleId);
                    return;
                }
                string shareName = "Share" + data.ActiveArg2;
                // The screenshot is built from the collected count, and the share name comes from
                // the active data.
                string shareImgPath = ScreenShotManager.Instance.GetWeekBattleShot("WeekBattleShot", m_CollectValue, shareName);
                PlatFormManager.Instance.ShareImgToWeChatMoments(shareImgPath);
                // Set right after requesting the share. The success event later raises it to 2.
                m_IsShared = 1;
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            m_SharedRewardButton.PanelExit();
        }

        public void OnClickReplayButton()
        {
        }

        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg == false) return;

            // Same bounds as the Wanted panel: the move applies only while the new y stays
            // strictly between 0 and 324. No popup is closed here.
            float y = m_LevelPanelUI.localPosition.y + delta.y;

            if (y < 324 && y > 0)
            {
                m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg == false) return;

            // Snaps to 324 or 0 over 0.2 seconds, based on the sign of the last delta.
            if (delta.y > 0)
            {
                m_LevelPanelUI.DOLocalMoveY(324, 0.2f);
            }
            else if (delta.y <= 0)
            {
                m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
            }
        }
    }
}
