/*
 * A scrolling-list row and its data object for one star quest. The data holds the quest, the
 * scene's current star count, its reward state and a click callback. The row looks up the scene
 * name by the quest's Id, shows "star/need" and turns on the marker for the current state. A click
 * is passed through the data to the callback, so whoever built the data decides what happens.
 */
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One scene's star quest row: the scene, its stars of the stars needed, and whether the
    /// reward can be claimed or is claimed.
    /// </summary>
    public class StarQuestItem : DragItem
    {
        public Text m_SceneName;
        public Text m_StarText;
        public GameObject m_InProgressObj;
        public GameObject m_CanRewardObj;
        public GameObject m_CompleteObj;
        private StarQuestItemData m_Data;

        public StarQuestItemData Data
        {
            get { return m_Data; }
        }

        public override void InitItem(IDragItemData data)
        {
            // The cast throws if the list hands over a different IDragItemData type.
            m_Data = (StarQuestItemData)data;
            Refresh();
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // The quest's Id is used as the scene id; if no scene is found, the name is left
                // empty.
                LevelSceneData scene = LevelSceneDataManager.Instance.GetData(m_Data.Data.Id);
                m_SceneName.text = scene != null ? scene.SceneName : string.Empty;
                // For example, 7 stars of 12 needed shows "7/12".
                m_StarText.text = string.Format("{0}/{1}", m_Data.Star, m_Data.Data.NeedStar);
                // Each marker matches exactly one state, so any other UIRewardType value leaves
                // all three off.
                m_InProgressObj.SetActive(m_Data.RewardType == UIRewardType.InProgress);
                m_CanRewardObj.SetActive(m_Data.RewardType == UIRewardType.CanReward);
                m_CompleteObj.SetActive(m_Data.RewardType == UIRewardType.Complete);
            }
        }

        public void OnClick()
        {
            // InitItem must have run first, because m_Data is used directly here.
            m_Data.OnClick();
        }
    }

    public class StarQuestItemData : IDragItemData
    {
        private StarQuestData m_Data;
        private int m_Star;
        private UIRewardType m_RewardType;
        private Callback<StarQuestItemData> m_Callback;

        public StarQuestItemData(StarQuestData data, int star, UIRewardType type, Callback<StarQuestItemData> callback)
        {
            m_Data = data;
            m_Star = star;
            m_RewardType = type;
            m_Callback = callback;
        }

        public StarQuestData Data
        {
            get { return m_Data; }
        }

        public int Star
        {
            get { return m_Star; }
        }

        public UIRewardType RewardType
        {
            get { return m_RewardType; }
        }

        public void OnClick()
        {
            // With no callback, a click does nothing.
            if (m_Callback != null)
            {
                m_Callback(this);
            }
        }
    }
}
