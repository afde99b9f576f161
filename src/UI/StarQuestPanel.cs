using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Star quests of the level scenes: how many there are and how many have a reward waiting,
    /// refreshed each time the panel is shown.
    /// </summary>
    public class StarQuestPanel : UIPanelBase
    {
        [SerializeField] private Text m_QuestCount;
        [SerializeField] private Text m_CanRewardCount;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            Dictionary<LevelScene, UserStarQuestData> data = StarQuestDataManager.Instance.GetNowQuestData();
            int canReward = 0;
            foreach (var item in data)
            {
                if (item.Value.Type == UIRewardType.CanReward)
                {
                    canReward++;
                }
            }
            m_QuestCount.text = data.Count.ToString();
            m_CanRewardCount.text = canReward.ToString();
            base.ShowPanelDirect(type, NeedMask);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
