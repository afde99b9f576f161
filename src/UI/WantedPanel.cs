/*
 * Shows the Wanted level screen: a grid of the level's enemies marked beaten or not, a
 * remaining-attempts counter with a buy button, a popup describing a clicked enemy, and a level
 * panel the player can drag vertically. InitPanel fills all of this from GameManager's current
 * level and user data, and it does nothing unless that level is a Wanted level. Dragging works
 * only after the open animation has finished and stops when the player leaves for another screen.
 * The start button spends one attempt, saves it and loads the battle. With no attempts left, it
 * opens the buy panel, whose success callback runs the start button logic again.
 */
using UnityEngine;
using PelviRio;
using DG.Tweening;
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Wanted系统
    /// </summary>
    public class WantedPanel : UIPanelBase, IDragPanel
    {
        /// <summary>
        /// One entry per enemy in WantedEnemyList, rebuilt by RefreshGird. OnEnemyClick casts its
        /// items to WantedItem.
        /// </summary>
        public UGUI_Gird m_Gird;
        public RankPanel m_RankPanel;
        public Transform m_LevelPanelUI;
        /// <summary>
        /// InitPanel passes this panel to it as the IDragPanel.
        /// </summary>
        public DragPanel m_DragPanel;
        public Text m_CanStartTimeText;
        /// <summary>
        /// Only one of this button and the gray one is active, and only while no attempts remain.
        /// </summary>
        public GameObject m_BuyTimeButton;
        public GameObject m_BuyTimeButtonGray;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        /// <summary>
        /// The enemy popup; RefreshWantedInfo positions it and fills it in.
        /// </summary>
        public WantedInfo m_WantedInfo;
        public WantedInfoPanel m_WantedInfoPanel;
        public Image m_ReplayButton;
        /// <summary>
        /// 按钮横向偏移
        /// </summary>
        public float m_BuyTimeTextNormalPosX = 27.1f;
        /// <summary>
        /// X position of the counter text when neither buy button is shown. RefreshTime chooses
        /// between this value and m_BuyTimeTextNormalPosX.
        /// </summary>
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;
        /// <summary>
        /// Remaining attempts: the configured maximum minus the starts already used. Zero or less
        /// means none remain. RefreshTime must set it before the start and buy handlers read it.
        /// </summary>
        private int m_CanStartTime;
        /// <summary>
        /// Gates OnDrag and OnDragEnd. Set true after the open animation and cleared when the panel
        /// is left through a button.
        /// </summary>
        private bool m_CanDarg = false;

        /// <summary>
        /// 缓存当前难关数据
        /// </summary>
        private LevelData m_CurrentLevelData;

        void Update()
        {
            if (m_Gird.enabled)
            {
                // Each arrow is visible only while the grid has not reached that end.
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        /// <summary>
        /// 刷新面板
        /// </summary>
        public void InitPanel()
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            if (m_CurrentLevelData == null) return;
            // On either early return the panel is not shown and its old contents stay as they
            // were.
            if (m_CurrentLevelData.LevelType != LevelType.Wanted) return;

            // Hides a popup left open from an earlier visit.
            CloseInfoPanel();

            RefreshTime();

            ResetPos();

            m_DragPanel.Init(this);

            // Dragging the grid closes the popup through OnDragGird.
            m_Gird.SetOnDargCallBack(OnDragGird);

            RefreshGird();
            m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);

            if (UserDataManager.Instance.UserLevelData.HadNewWantedEnemy)
            {
                // The screen stays locked until DoSomethingAfterOpenAnim shows the unlock tip and
                // releases it.
                GameUIManager.Instance.LockScreen(true, true);
            }

            UserDataManager.Instance.UserInfoData.FirstOpenPanel(NewMaskType.WantedCanPlay);

            ShowPanelDirect(UIPanelType.WantedPanel, false);
        }

        /// <summary>
        /// 刷新时间
        /// </summary>
        private void RefreshTime()
        {
            int max = GameConfigDataManager.Instance.WantedCanPlayTime;

            // For example, a maximum of 5 with 2 starts used gives 3 and shows "3/5". With 5 used
            // it gives 0, which is shown in red.
            m_CanStartTime = max - UserDataManager.Instance.UserInfoData.WantedStartTime;

            if (m_CanStartTime > 0)
            {
                m_CanStartTimeText.text = string.Format("{0}/{1}", m_CanStartTime, max);
            }
            else
            {
                m_CanStartTimeText.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, max);
            }

            // 显示购买按钮
            if (m_CanStartTime <= 0)
            {
                int have = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int max1 = GameConfigDataManager.Instance.WantedCanBuyTime;
                // Buying is allowed while the purchases made are below the configured cap. For
                // example, a cap of 3 with 3 bought shows only the gray button.
                bool haveTime = have < max1;
                m_BuyTimeButton.SetActive(haveTime);
                m_BuyTimeButtonGray.SetActive(!haveTime);
                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNormalPosX, 0);
            }
            else
            {
                m_BuyTimeButton.SetActive(false);
                m_BuyTimeButtonGray.SetActive(false);
                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNoAddButtonPosX, 0);
            }
        }

        /// <summary>
        /// 刷新Gird
        /// </summary>
        private void RefreshGird()
        {
            // Clearing first keeps a repeat InitPanel from adding the enemies twice.
            m_Gird.ClearData(true);

            int index = UserDataManager.Instance.UserInfoData.WantedBeatIndex;

            for (int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                // Every index up to and including WantedBeatIndex counts as beaten. An index of 1
                // marks items 0 and 1 beaten, and an index of -1 marks none. The third argument is
                // always the opposite of the second.
                bool hadBeated = i > index ? false : true;
                m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], hadBeated, !hadBeated, OnEnemyClick));
            }

            m_Gird.Validate();
        }

        public void OnStartButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            
            // 没有挑战次数
            if (m_CanStartTime <= 0)
            {
                BuyTime();
                return;
            }

            //data Check
            int enemyCount = m_CurrentLevelData.GetWantedCanPlayEnemyCount();
            if (enemyCount <= 0)
            {
                GameUIManager.Instance.ShowMessage("error, enemy count is 0");
                return;
            }

            // Analysis
            GameAnalysisManager.Instance.SendWantedStart();

            // Task
            UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.PlayWantedLevel, false);
            // The attempt is counted and written to file before the battle level loads.
            UserDataManager.Instance.UserInfoData.WantedStartTime += 1;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

            LevelManager.Instance.LoadLevel(Level.Battle, null);
        }

        public void OnBattleButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // Drag is disabled before closing. The main UI stays hidden, and OpenWantedPanel is
            // passed on as the callback.
            m_CanDarg = false;
            ClosePanelDirect(false);

            GameUIManager.Instance.OpenBattleSystemPanel(GameUIManager.Instance.OpenWantedPanel);
        }

        public void OnCharButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            m_CanDarg = false;

            ClosePanelDirect(false);

            GameUIManager.Instance.OpenCharacterSystemManager(GameUIManager.Instance.OpenWantedPanel);
        }

        //点击背景关闭信息
        public void OnBgClick()
        {
            CloseInfoPanel();
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // Closing with showMainUI set to true returns to the main UI.
            m_CanDarg = false;

            const bool showMainUI = true;

            ClosePanelDirect(showMainUI);
        }

        public void OnHelpButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            CloseInfoPanel();

            m_WantedInfoPanel.ShowPanel(UIPanelType.None, true, true);
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            // 关闭面板动画结束后清理数据
            m_Gird.ClearData(true);
        }

        /// <summary>
        /// 购买挑战时间
        /// </summary>
        public void OnBuyTimeButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // Acts only when no attempts remain. On success it only refreshes the counter, unlike
            // BuyTime, which also starts the level.
            if (m_CanStartTime <= 0)
            {
                int have = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int max = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (have < max)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(have, max, ThisPanel, RefreshTime);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        /// <summary>
        /// Reached from the start button. Its success callback goes on to start the level.
        /// </summary>
        private void BuyTime()
        {
            // 没有挑战次数
            if (m_CanStartTime <= 0)
            {
                int have = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int max = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (have < max)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(have, max, ThisPanel, OnBuyTimeSuccess);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        private void OnBuyTimeSuccess()
        {
            RefreshTime();

            // If RefreshTime still leaves no attempts, this opens the buy panel again rather than
            // starting.
            OnStartButtonClick();
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            // Dragging and the unlock tip wait until the panel has finished animating in.
            m_CanDarg = true;

            // 获得新敌人
            if (UserDataManager.Instance.UserLevelData.HadNewWantedEnemy)
            {
                GameUIManager.Instance.OpenTipMessagePanel(StringType.Wanted_UnLockTitle, StringType.Wanted_UnLockText);
                GameUIManager.Instance.LockScreen(false, true);
                // Records that the newly unlocked enemy has been shown.
                UserDataManager.Instance.UserLevelData.ShowUnLockWantedEnemy();
            }
        }

        private void OnEnemyClick(WantedData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                WantedItem item = (WantedItem)m_Gird.Items[i];
                // Compares the data by reference. If no item matches, no popup is shown.
                if (item.Data.Data == data)
                {
                    RefreshWantedInfo(data, item.transform.localPosition);
                    return;
                }
            }
        }

        /// <summary>
        /// 刷新详细
        /// </summary>
        /// <param name="data"></param>
        /// <param name="itempos"></param>
        private void RefreshWantedInfo(WantedData data, Vector3 itempos)
        {
            Vector3 size = m_WantedInfo.GetPanelHalfSize();
            Vector3 pos = new Vector3(71.0f, 149.0f, 0);

            // Converts the item's position into the grid's parent space by adding the content
            // offset, then lifts the popup above the item by its half height plus 149.
            Vector3 localpos = itempos + m_Gird.ContentLocalPosition;

            float y = size.y + pos.y;
            localpos += new Vector3(0, y, 0);

            // leftWidth is how far the popup's right edge passes x = 320, and rightWidth is how
            // far its left edge falls below x = -320. With a half-width of 100 and x = 250,
            // leftWidth is 30, so the popup moves to 220 and the arrow is offset by 30. At x =
            // -250, rightWidth is -30, so the popup moves to -220.
            float leftWidth = localpos.x + size.x - 320;
            float rightWidth = localpos.x - size.x + 320;

            if (leftWidth > 0)
            {
                localpos -= new Vector3(leftWidth, 0, 0);//左边超出了部分，将面板向左推送出矩形
                m_WantedInfo.SetArrow(leftWidth);
            }
            else if (rightWidth < 0)
            {
                localpos -= new Vector3(rightWidth, 0, 0);//右边超出了部分，将面板向右推送出矩形
                m_WantedInfo.SetArrow(rightWidth);
            }
            else
            {
                m_WantedInfo.SetArrow(0);
            }

            // Placed before InitInfo, which shows the popup.
            m_WantedInfo.transform.localPosition = localpos;
            m_WantedInfo.InitInfo(data);
        }

        private void CloseInfoPanel()
        {
            m_WantedInfo.ClosePanel();
        }

        /// <summary>
        /// 拖动Gird时关闭 Info
        /// </summary>
        public void OnDragGird()
        {
            CloseInfoPanel();
        }

        public void OnClickReplayButton()
        {
        }

        /// <summary>
        /// 重置面板位置
        /// </summary>
        private void ResetPos()
        {
            m_LevelPanelUI.localPosition = Vector3.zero;
        }

        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg == false) return;

            CloseInfoPanel();

            // The move applies only if the new y stays strictly between 0 and 324. Otherwise the
            // whole delta is dropped, so from y = 300 a delta of 30 leaves the panel where it is.
            float y = m_LevelPanelUI.localPosition.y + delta.y;

            if (y < 324 && y > 0)
            {
                m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg == false) return;

            // Snaps to the top (324) or the bottom (0) over 0.2 seconds, based on the sign of the
            // final drag delta.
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
