/*
 * Shows one daily task row: its description, progress bar, reward icon and claim state.
 * DailyTaskItemData works out that state from a progress count and a claimed flag when it is
 * constructed. It also defines the sort order used by the grid. Clicks pass the whole item data
 * back through its callback to the owner.
 */
using PelviRio;
using PelviRio.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class DailyTaskItem : DragItem
    {
        public Image m_RewardImage;
        public Text m_RewardCount;
        public Text m_TaskDes;
        public Slider m_ProgressSlider;
        public Text m_SliderText;
        public GameObject m_RotImage;
        public GameObject m_InProgressObj;
        public GameObject m_CompleteObj;
        public GameObject m_CanRewardObj;
        public List<RewardItemSprite> m_RewardItemSprites;
        public List<RewardItemText> m_RewardItemText;
        private DailyTaskItemData m_Data;

        public DailyTaskItemData Data
        {
            get { return m_Data; }
        }

        public override void InitItem(IDragItemData data)
        {
            DailyTaskItemData itemData = (DailyTaskItemData)data;
            // A new instance with the same count and reward type as the current one does not
            // redraw. Any change in object, count or state does. On the first call m_Data is null,
            // and the first comparison already decides the result.
            if (m_Data != itemData || m_Data.HadCount != itemData.HadCount || m_Data.RewardType != itemData.RewardType)
            {
                m_Data = itemData;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_TaskDes.text = m_Data.Data.TaskDes;
                // Only one of the three state objects is active at a time. The extra image is
                // shown only when a reward can be claimed.
                bool isComplete = m_Data.RewardType == UIRewardType.Complete;

                if (m_Data.RewardType == UIRewardType.InProgress)
                {
                    m_InProgressObj.SetActive(true);
                    m_CanRewardObj.SetActive(false);
                    m_CompleteObj.SetActive(false);
                    m_RotImage.SetActive(false);
                }
                else if (m_Data.RewardType == UIRewardType.CanReward)
                {
                    m_InProgressObj.SetActive(false);
                    m_CanRewardObj.SetActive(true);
                    m_CompleteObj.SetActive(false);
                    m_RotImage.SetActive(true);
                }
                else if (m_Data.RewardType == UIRewardType.Complete)
                {
                    m_InProgressObj.SetActive(false);
                    m_CanRewardObj.SetActive(false);
                    m_CompleteObj.SetActive(true);
                    m_RotImage.SetActive(false);
                }
                // HadCount is clamped to NeedCount in the data constructor, so the bar tops out at
                // 1. For example, 3 of 5 gives 0.6 and "3/5".
                m_ProgressSlider.value = (float)m_Data.HadCount / (float)m_Data.Data.NeedCount;
                m_SliderText.text = string.Format("{0}/{1}", m_Data.HadCount, m_Data.Data.NeedCount);
                m_RewardImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Reward.Data.ItemIcon);
                m_RewardCount.text = m_Data.Data.Reward.Count.ToString();
                GameUIManager.Instance.ChangeAllRewardUIType(m_RewardItemSprites, m_Data.RewardType);
                GameUIManager.Instance.ChangeAllRewardUIType(m_RewardItemText, m_Data.RewardType);
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }

    public class DailyTaskItemData : IComparable, IDragItemData
    {
        private DailyTaskData m_Data;
        private int m_HadCount;
        private Callback<DailyTaskItemData> m_Callback;
        private UIRewardType m_RewardType = UIRewardType.InProgress;

        public DailyTaskItemData(DailyTaskData data, int hadCount,bool hadComplete, Callback<DailyTaskItemData> callback)
        {
            m_Data = data;
            // Progress is clamped to NeedCount. For example, hadCount 7 with need 5 stores 5. The
            // CanReward check below uses the unclamped value.
            m_HadCount = hadCount > m_Data.NeedCount ? m_Data.NeedCount : hadCount;
            // The claimed flag takes priority over progress. A claimed task is Complete even when
            // its count is below the need. Otherwise it is CanReward at or above the need, and
            // InProgress below it.
            if(hadComplete){
                m_RewardType = UIRewardType.Complete;
            }else if (hadCount >= m_Data.NeedCount)
            {
                m_RewardType = UIRewardType.CanReward;
            }
            m_Callback = callback;
        }

        public DailyTaskData Data
        {
            get { return m_Data; }
        }

        public int HadCount
        {
            get { return m_HadCount; }
        }

        public UIRewardType RewardType
        {
            get { return m_RewardType; }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }

        public int CompareTo(object obj)
        {
            int result = 0;
            DailyTaskItemData comparedata = obj as DailyTaskItemData;
            // This sorts by reward type first and Id second. The type is weighted by 1000000, so
            // it dominates while Ids stay below that. For example, type 1 with Id 5 against type 0
            // with Id 20 gives 1000005 minus 20, a positive value, so the first sorts after.
            result = (int)m_RewardType * 1000000 + m_Data.Id - ((int)(comparedata.m_RewardType) * 1000000 + comparedata.Data.Id);
            return result;
        }
    }
}
