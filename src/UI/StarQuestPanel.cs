using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Star quests of the level scenes: a row per quest, how many there are and how many have a
    /// reward waiting, refreshed each time the panel is shown. A quest's reward is claimed once,
    /// when the scene has the stars it needs.
    /// </summary>
    public class StarQuestPanel : UIPanelBase
    {
        [SerializeField] private Text m_QuestCount;
        [SerializeField] private Text m_CanRewardCount;
        public UGUI_Gird m_Gird;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            RefreshPanel();
            base.ShowPanelDirect(type, NeedMask);
        }

        private void RefreshPanel()
        {
            Dictionary<LevelScene, UserStarQuestData> data = StarQuestDataManager.Instance.GetNowQuestData();
            int canReward = 0;
            m_Gird.ClearData(true);
            foreach (var item in data)
            {
                if (item.Value.Type == UIRewardType.CanReward)
                {
                    canReward++;
                }
                int star = Singleton<UserDataManager>.Instance.UserLevelData.GetLevelSceneStarCount(item.Key);
                m_Gird.AddData(new StarQuestItemData(StarQuestDataManager.Instance.GetData((int)item.Key), star, item.Value.Type, OnQuestClick));
            }
            m_Gird.Validate();
            m_QuestCount.text = data.Count.ToString();
            m_CanRewardCount.text = canReward.ToString();
        }

        /// <summary>
        /// Only a quest whose scene has its stars and whose reward is not taken gives the reward.
        /// </summary>
        private void OnQuestClick(StarQuestItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (data.RewardType == UIRewardType.CanReward)
            {
                Singleton<UserDataManager>.Instance.UserCurrencyData.GetStarQuestReward(data.Data.Id);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                Singleton<UserDataManager>.Instance.AddItem(data.Data.Reward);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Data.Reward, false);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.StarQuest);
                RefreshPanel();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
