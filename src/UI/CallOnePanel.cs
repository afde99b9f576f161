using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Result page of a single draw inside the call store, beside CallTenPanel.
    /// </summary>
    public class CallOnePanel : MonoBehaviour
    {
        public CallStorePanel m_Manager;
        [SerializeField] private RewardItem m_Item;
        [SerializeField] private Text m_ItemName;
        [SerializeField] private Text m_CallOneCost;

        /// <summary>
        /// An item that came as pieces shows the pieces; a new character, weapon or equipment
        /// opens its reveal screen on top.
        /// </summary>
        public void InitPanel(CallStoreItemData data, int callonecost)
        {
            ShowPanelDirect();
            UserItemData show = data.m_PieceData != null ? data.m_PieceData : data.m_ItemData;
            m_Item.Init(show);
            m_ItemName.text = show.Data.ItemName;
            m_CallOneCost.text = callonecost.ToString();
            ItemData item = data.m_ItemData.Data;
            if (item.IsNewNotice && (item.ItemType == ItemType.Character || item.ItemType == ItemType.Weapon || item.ItemType == ItemType.Equipment))
            {
                Singleton<GameUIManager>.Instance.OpenNewChar(item, data.m_PieceData, null);
            }
        }

        public void OnCallButtonClick()
        {
            m_Manager.OnCallOneButtonClick();
        }

        public void ClosePanelDirect()
        {
            gameObject.SetActive(false);
        }

        public void ShowPanelDirect()
        {
            gameObject.SetActive(true);
        }
    }
}
