/*
 * Lists the daily tasks inside ActivePanel and handles their clicks. RefreshGird builds one
 * DailyTaskItemData per task from the stored progress and claimed flags, then sorts and shows
 * them. A click on a claimable task records the claim, grants the reward and rebuilds the list. A
 * click on an unfinished task sends the player to the screen matching its task type, often closing
 * the activity panel through ActivePanel.OnExitButtonClick.
 */
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class DailyTaskPanel : BaseActiveUI
    {
        public UGUI_Gird m_Gird;
        private ActivePanel m_Manager;
        /// <summary>
        /// This is the type of the first task in list order that is below its need. An in-progress
        /// CompleteDailyTask click uses it to redirect the player.
        /// </summary>
        private DailyTaskType m_FirstUnCompleteTaskType;

        public override void InitPanel(ActivePanel manager,ActiveData activedata)
        {
            m_Manager = manager;
            RefreshGird();
        }

        private void RefreshGird()
        {
            m_FirstUnCompleteTaskType = DailyTaskType.None;
            List<DailyTaskData> dataList = DailyTaskDataManager.Instance.GetAllData();
            m_Gird.ClearData(true);
            int completeTaskCount = 0;
            // This runs before any count or claimed flag is read, so the values read afterwards
            // come after it.
            UserDataManager.Instance.UserInfoData.CheckTime();
            for (int i = 0; i < dataList.Count; i++)
            {
                int hadCount = UserDataManager.Instance.UserInfoData.GetDailyTaskCount(dataList[i].TaskType);
                bool hadComplete = UserDataManager.Instance.UserInfoData.IsDailyTaskRewardComplete(dataList[i].Id);
                
                if(m_FirstUnCompleteTaskType == DailyTaskType.None && hadCount < dataList[i].NeedCount)
                {
                    m_FirstUnCompleteTaskType = dataList[i].TaskType;
                }

                // A task counts as done when it reaches its need or has been claimed.
                if(hadCount >= dataList[i].NeedCount || hadComplete)
                {
                    completeTaskCount++;
                }
                
                // The CompleteDailyTask row shows how many tasks done so far in list order, not a
                // stored count. Only tasks at or before it in dataList are included. For example,
                // with two earlier tasks done, it gets hadCount 2.
                if(dataList[i].TaskType == DailyTaskType.CompleteDailyTask)
                {
                    hadCount = completeTaskCount;
                }
                m_Gird.AddData(new DailyTaskItemData(dataList[i], hadCount, hadComplete, OnDailyTaskClick));
            }
            m_Gird.SortData();
            m_Gird.Validate();
        }

        private void OnDailyTaskClick(DailyTaskItemData data)
        {
            AudioManager.Instance.PlayButtonClick();
            if (data.RewardType == UIRewardType.CanReward)
            {
                UserDataManager.Instance.UserInfoData.GetDailyTaskReward(data.Data.Id);
                GameUIManager.Instance.OpenGetRewardPanel(data.Data.Reward, false);
                UserDataManager.Instance.AddItem(data.Data.Reward);
                // The grid is rebuilt after the claim is recorded, so this row now builds as
                // Complete and the sort moves it.
                RefreshGird();
                GameAnalysisManager.Instance.SendGetActiveReward(ActiveType.DailyTask, data.Data.Reward);
                GameAnalysisManager.Instance.SendGetActiveRewardEvent(ActiveType.DailyTask,data.Data.Id);
            }else if(data.RewardType == UIRewardType.InProgress)
            {
                DailyTaskType type= data.Data.TaskType;
                if(data.Data.TaskType == DailyTaskType.CompleteDailyTask)
                {
                    // The meta task has no screen of its own, so it borrows the first unfinished
                    // task's type. If every task met its need, the type stays None and no case
                    // matches.
                    type = m_FirstUnCompleteTaskType;
                }
                switch(type)
                {
                    case DailyTaskType.NormalLevel:
                    case DailyTaskType.HighLevel:
                        CloseActivePanel();
                        break;
                    case DailyTaskType.CompleteDailyTask:
                        
                        break;
                    case DailyTaskType.BuyCashItem:
                        if (GameUIManager.Instance.OpenStorePanel(StoreType.Cash))
                        {
                            CloseActivePanel();
                        }
                        break;
                    case DailyTaskType.CallDivCard:
                        CloseActivePanel();
                        if(GameUIManager.Instance.OpenDivinationPanel(null))
                        {
                            CloseActivePanel();
                        }
                        break;
                    case DailyTaskType.GetMingFruit:
                        CloseActivePanel();
                        GameUIManager.Instance.OpenWorldTreePanel();
                        break;
                    case DailyTaskType.RequestEnergy:
                        CloseActivePanel();
                        GameUIManager.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
                        break;
                    case DailyTaskType.Sign:
                        // Sign stays inside the activity panel and switches to the sign tab
                        // instead of closing.
                        if (m_Manager != null)
                        {
                            m_Manager.SelectSign();
                        }
                        break;
                    case DailyTaskType.HeroLearn:
                        if (GameUIManager.Instance.OpenLvUpSystemPanel(null))
                        {
                            CloseActivePanel();
                        }
                        break;
                    case DailyTaskType.PlayWantedLevel:
                        UnLockFuncData funcData = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
                        // The Wanted screen opens only when the current level index reaches the
                        // unlock level. Otherwise a tip shows the required level.
                        if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex >= funcData.NeedLevelIndex)
                        {
                            GameUIManager.Instance.OpenWantedPanel();
                            CloseActivePanel();
                        }
                        else
                        {
                            string mess = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), funcData.NeedLevelIndex);
                            GameUIManager.Instance.ShowMessage(mess);
                        }
                        break;
                }
            }
        }

        private void CloseActivePanel()
        {
            if (m_Manager != null)
            {
                m_Manager.OnExitButtonClick();
            }
        }
    }
}
