//*************************************************************************
//	创建日期:	2016-8-10 18:15
//	文件名称:	WantedEndPanel.cs
//	说    明:	格斗胜任通关界面
//*************************************************************************
using UnityEngine;
using Garvibex.UI;
using PelviRio;
using PelviRio.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class WantedEndPanel : UIPanelBase, IDragPanel
    {
        public UGUI_Gird m_Gird;
        public RankPanel m_RankPanel;
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public Text m_Score;
        public Text m_NoWanted;

        public Image m_BG;
        public SharedRewardButton m_SharedRewardButton;
        public Image m_ReplayButton;

        /// <summary>
        /// Stays false until the open animation finishes. It gates both dragging and the share
        /// button.
        /// </summary>
        private bool m_CanDarg = false;
        private LevelData m_CurrentLevelData;

        // 本次游戏的分数
        private int m_ScoreValue = 0;
        /// <summary>
        /// Index of the last enemy beaten in this run; it is reported to analytics.
        /// </summary>
        private int m_BeatIndex = 0;

        // 0：未分享 1：已分享 2：分享成功
        private int m_IsShared = 0;


        void Start()
        {
            this.RegistEvent();
        }

        void OnDestroy()
        {
            this.UnRegistEvent();
        }

        private void RegistEvent()
        {
            EventSystem.Instance.SharedSuccessHandler += this.SharedSuccessEvent;
        }

        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.SharedSuccessHandler -= this.SharedSuccessEvent;
            }
        }

        /// <summary>
        /// Each frame while the grid is enabled, an arrow shows only when the grid is not already
        /// at that edge.
        /// </summary>
        void Update()
        {
            if (m_Gird.enabled)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        /// <summary>
        /// Raised after a share succeeds; it moves the share state from 1 to 2.
        /// </summary>
        private void SharedSuccessEvent(object obj, EventArgs arg)
        {
            m_IsShared = 2;
        }

        /// <summary>
        /// Does nothing unless the current level exists and is a Wanted level. A positive score is
        /// sent to the server every time, and the local WantedScore is raised only when the new
        /// score is higher. The screen is locked before showing; DoSomethingAfterOpenAnim unlocks
        /// it. The reward list is built from the grid after RefreshGird, using the same first or
        /// normal drop choice as DoSomethingAfterOpenAnim.
        /// </summary>
        public void InitPanel(int beforebeatindex, int beatindex, int score, Texture2D bgtex)
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;

            if (m_CurrentLevelData != null)
            {
                if (m_CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    // 需要发送到服务器一次
                    if (score > 0)
                    {
                        // 本地记录
                        if (UserDataManager.Instance.UserInfoData.WantedScore < score)
                        {
                            UserDataManager.Instance.UserInfoData.WantedScore = score;
                        }
                        UpdateWantedScoreCmd cmd = new UpdateWantedScoreCmd();
                        cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                        cmd.Score = score.ToString();
                        NetworkManager.Instance.Send(cmd);
                    }

                    // A negative beatindex means no enemy was beaten this run; the grid then ends
                    // up empty.
                    m_NoWanted.enabled = beatindex < 0;

                    m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
                    m_DragPanel.Init(this);
                    m_IsShared = 0;
                    m_BeatIndex = beatindex;
                    m_ScoreValue = score;
                    m_Score.text = score.ToString();
                    this.RefreshGird(beforebeatindex, beatindex);
                    this.RefreshBG(bgtex);
                    m_SharedRewardButton.Init();

                    GameUIManager.Instance.LockScreen(true, true);
                    this.ShowPanelDirect(UIPanelType.WantedEndPanel, true);

                    List<UserItemData> rewardlist = new List<UserItemData>();

                    for (int i = 0; i < m_Gird.Items.Count; i++)
                    {
                        WantedItem item = (WantedItem)m_Gird.Items[i];

                        if (item.Data.FirstBeat)
                        {
                            rewardlist.Add(item.Data.Data.FirstDrop);
                        }
                        else 
                        {
                            rewardlist.Add(item.Data.Data.NormalDrop);
                        }
                    }

                    GameAnalysisManager.Instance.SendWantedComplete(m_BeatIndex, m_ScoreValue, m_IsShared, rewardlist);
                    UserDataManager.Instance.UploadAll(false, false);
                }
            }
        }

        /// <summary>
        /// Adds enemies 0 through beatindex, all marked beaten. Those up to beforebeatindex were
        /// beaten before and get the normal drop; the rest are first beats. For example, before 1
        /// and beat 3 gives items 0 and 1 as normal and items 2 and 3 as first.
        /// </summary>
        private void RefreshGird(int beforebeatindex, int beatindex)
        {
            m_Gird.ClearData();

            for (int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                if (i <= beatindex)
                {
                    if (i <= beforebeatindex)
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, false, null));
                    }
                    else 
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, true, null));
                    }
                }
            }

            m_Gird.Validate();

            // With more than three items, the content scrolls left after 0.67 s. For beatindex 5:
            // targetx = 3 × -140 + 40 = -380, and duration = 3 × 0.17 = 0.51 s.
            if (beatindex > 2)
            {
                UnityTimer.Instance.StartTimer(0.67f, () =>
                {
                    float targetx = (beatindex - 2) * -140 + 40f;
                    float duration = (beatindex - 2) * 0.17f;
                    m_Gird.Scroll.content.DOAnchorPosX(targetx, duration);
                });
            }
        }

        /// <summary>
        /// Enables dragging and sharing. It sets IsGameEnd at once, but unlocks the screen and
        /// opens one reward panel per grid item only after a 0.6 s timer.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim()
        {
            this.m_CanDarg = true;

            UnityTimer.Instance.StartTimer(0.6f, () =>
            {
                GameUIManager.Instance.LockScreen(false, true);

                for (int i = 0; i < m_Gird.Items.Count; i++ )
                {
                    WantedItem item = (WantedItem)m_Gird.Items[i];

                    if (item.Data.FirstBeat)
                    {
                        GameUIManager.Instance.OpenGetRewardPanel(item.Data.Data.FirstDrop);
                    }
                    else 
                    {
                        GameUIManager.Instance.OpenGetRewardPanel(item.Data.Data.NormalDrop);                    
                    }
                }
            });
            GameManager.Instance.IsGameEnd = true;
        }

        public void OnResetButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // canplaytime is the configured play count minus the starts already used. For example,
            // 3 - 3 = 0 leads to the buy path, which is offered only while WantedBuyTime is below
            // the buy limit. Otherwise a confirm box is shown. Both paths end in ResetOkCallBack.
            if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                int canplaytime = GameConfigDataManager.Instance.WantedCanPlayTime - UserDataManager.Instance.UserInfoData.WantedStartTime;

                if (canplaytime <= 0)
                {
                    int buytime = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                    int canbuytime = GameConfigDataManager.Instance.WantedCanBuyTime;

                    if (buytime < canbuytime)
                    {
                        GameUIManager.Instance.OpenBuyTimePanel(buytime, canbuytime, UIPanelType.WantedPanel, this.ResetOkCallBack);
                    }
                    else 
                    {
                        GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }
                }
                else 
                {
                    string tip = GameUtility.GetString(StringType.Wanted_ResetTip);

                    GameUIManager.Instance.OpenConBox(tip, this.ResetOkCallBack);
                }
            }
        }

        /// <summary>
        /// Fires the puzzle and battle reset events, counts one more Wanted start and saves it,
        /// then removes the background and closes the confirm box and this panel.
        /// </summary>
        private void ResetOkCallBack()
        {
            GameAnalysisManager.Instance.SendWantedStart();

            EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
            EventSystem.Instance.FireResetGameBattleEvent(this, null);

            UserDataManager.Instance.UserInfoData.WantedStartTime++;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

            this.ClearBG();
            GameUIManager.Instance.CloseConBox();
            this.ClosePanelDirect();
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // Stops all timers first, so the pending scroll and reward timers do not run after the
            // World level starts loading.
            UnityTimer.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World);
        }

        /// <summary>
        /// Works only after the open animation and only with a UDID. It shoots the last three items
        /// at most: Count - 3, clamped to 0, so 5 items give items 2, 3 and 4. Their local
        /// positions are recorded before the screenshot call.
        /// </summary>
        public void OnSharedButtonClick()
        {
            if (m_CanDarg)
            {
                AudioManager.Instance.PlayButtonClick();

                if (UserDataManager.Instance.UserInfoData.HadUDID())
                {
                    List<GameObject> gos = new List<GameObject>();
                    List<Vector3> poss = new List<Vector3>();
                    int startindex = m_Gird.Items.Count - 3;
                    startindex = startindex < 0 ? 0 : startindex;

                    for (int i = startindex; i < m_Gird.Items.Count; i++)
                    {
                        gos.Add(m_Gird.Items[i].gameObject);
                        poss.Add(m_Gird.Items[i].transform.localPosition);
                    }

                    string name = ScreenShotManager.Instance.GetWantedShot("WantedShot", gos, m_ScoreValue);

                    for (int i = 0; i < gos.Count; i++)
                    {
                        // Puts each item back under the scroll content at its recorded position,
                        // with zero rotation and unit scale.
                        gos[i].transform.SetParent(m_Gird.Scroll.content.transform);
                        gos[i].transform.localPosition = poss[i];
                        gos[i].transform.localEulerAngles = Vector3.zero;
                        gos[i].transform.localScale = Vector3.one;
                    }

                    PlatFormManager.Instance.ShareImgToWeChatMoments(name);
                    // Marks the share as started; SharedSuccessEvent later sets 2.
                    m_IsShared = 1;
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
                }
            }
        }

        /// <summary>
        /// Runs after the close animation: clears the grid and background, and tells the share
        /// button the panel has exited.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Gird.ClearData();
            this.ClearBG();
            m_SharedRewardButton.PanelExit();
        }

        /// <summary>
        /// A null texture leaves the background unchanged. Otherwise the image is shown and the
        /// battle camera event is sent with isshow false.
        /// </summary>
        public void RefreshBG(Texture2D tex)
        {
            if (tex != null)
            {
                m_BG.material.mainTexture = tex;
                m_BG.gameObject.SetActive(true);
                this.SendHideBattleCameraEvent(false);
            }
        }

        /// <summary>
        /// Acts only while a texture is set, so calling it from both ResetOkCallBack and the close
        /// animation sends the isshow true event once.
        /// </summary>
        private void ClearBG()
        {
            if (m_BG.material.mainTexture != null)
            {
                m_BG.gameObject.SetActive(false);
                m_BG.material.mainTexture = null;
                this.SendHideBattleCameraEvent(true);
            }
        }

        private void SendHideBattleCameraEvent(bool isshow)
        {
            HideBattleCameraArg arg = new HideBattleCameraArg();
            arg.isshow = isshow;
            EventSystem.Instance.FireHideBattleCameraEvent(this, arg);
        }

        public void OnClickReplayButton()
        {

        }

        /// <summary>
        /// Moves the panel vertically only when the new y stays strictly between 0 and 324. A step
        /// that would cross a limit is dropped, not clamped: y 300 with delta 30 gives 330 and no
        /// move.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float sumy = m_LevelPanelUI.localPosition.y + delta.y;
                if (sumy < 324f && sumy > 0)
                {
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
                }
            }
        }

        /// <summary>
        /// Snaps to 324 if the last drag delta went up, otherwise to 0, over 0.2 s.
        /// </summary>
        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                if (delta.y > 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(324f, 0.2f);
                }
                else if (delta.y <= 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
                }
            }
        }
    }
}
