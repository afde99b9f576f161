/*
 * Shows a caption, turns the double-drop marker on or off, and fills one reward row per item
 * before opening the panel. Rows built by earlier calls are reused, and spare ones are hidden. The
 * single-item overload wraps its item in a one-element list and follows the same path.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The rewards of a random draw under a caption, one RewardItem a reward.
    /// </summary>
    public class RandomRewardPanel : UIPanelBase
    {
        [SerializeField] private Text m_Text;
        [SerializeField] private Transform m_ItemRoot;
        [SerializeField] private GameObject m_DoubleDrop;
        [SerializeField] private string m_ItemName = "RewardItem";
        /// <summary>
        /// Rows are only ever added here, never removed, so index i stays the same row across
        /// calls.
        /// </summary>
        private List<RewardItem> m_Items = new List<RewardItem>();

        public void InitPanel(UserItemData data, string text, bool isDoubleDrop)
        {
            InitPanel(new List<UserItemData> { data }, text, isDoubleDrop);
        }

        public void InitPanel(List<UserItemData> datalist, string text, bool isDoubleDrop)
        {
            m_Text.text = text;
            m_DoubleDrop.SetActive(isDoubleDrop);
            for (int i = 0; i < datalist.Count; i++)
            {
                // A new row is loaded from the asset named m_ItemName under m_ItemRoot only when
                // the list is too short. For example, 5 rewards followed by 3 loads nothing the
                // second time, and the next loop hides rows 3 and 4.
                if (i >= m_Items.Count)
                {
                    GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(m_ItemName, m_ItemRoot);
                    m_Items.Add(obj.GetComponent<RewardItem>());
                }
                m_Items[i].gameObject.SetActive(true);
                m_Items[i].Init(datalist[i]);
            }
            for (int i = datalist.Count; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(false);
            }
            ShowPanel(UIPanelType.RandomRewardPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
