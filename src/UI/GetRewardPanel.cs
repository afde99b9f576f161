using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Shows one reward of GameUIManager's queue; the next one waits until this panel is closed.
    /// </summary>
    public class GetRewardPanel : UIPanelBase
    {
        [SerializeField] private RewardItemInfo m_ItemInfo;
        [SerializeField] private Text m_ItemName;
        [SerializeField] private Text m_PieceText;
        [SerializeField] private GameObject m_DoubleDrop;

        public void InitPanel(GetRewardItem item)
        {
            m_ItemName.text = item.data.Data.ItemName;
            m_ItemInfo.Init(item.data);
            m_DoubleDrop.SetActive(item.isDoubleDrop);
            // An item the player already had comes as pieces instead.
            m_PieceText.gameObject.SetActive(item.pieceData != null);
            if (item.pieceData != null)
            {
                m_PieceText.text = string.Format(GameUtility.GetString(StringType.NewChar_HadTip), item.pieceData.Count, item.pieceData.Data.ItemName);
            }
            ShowPanel(UIPanelType.GetRewardPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
