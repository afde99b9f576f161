/*
 * Shows the name and details of one item in a popup. Both overloads end in the UserItemData one,
 * which refills the texts only for non-null data that differs from what it last showed (compared
 * with !=), and opens the panel in every case.
 */
using PelviRio;
using PelviRio.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ItemInfoPanel : UIPanelBase
    {
        public Text m_ItemName;
        public RewardItemInfo m_ItemInfo;
        private UserItemData m_data;

        public void RefreshPanel(UserItemData data)
        {
            if(data != null && m_data != data)
            {
                m_data = data;
                m_ItemName.text = data.Data.ItemName;
                m_ItemInfo.Init(data.Data, 1);
            }
            ShowPanel(UIPanelType.ItemInfoPanel, true, true);
        }

        /// <summary>
        /// Wraps the equipment's id and count in a new UserItemData and shows it through the other
        /// overload.
        /// </summary>
        public void RefreshPanel(EquipItemData data)
        {
            RefreshPanel(new UserItemData(data.EquipItemId, data.EquipItemCount));
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
