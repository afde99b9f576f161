using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The slot event: its name and whether the current time window still has a play.
    /// </summary>
    public class SlotPanel : UIPanelBase
    {
        [SerializeField] private Text m_ActiveName;
        [SerializeField] private GameObject m_CanPlay;

        public void InitPanel()
        {
            ActiveData data = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Slot);
            m_ActiveName.text = data != null ? data.ActiveName : string.Empty;
            m_CanPlay.SetActive(Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.Slot));
            ShowPanel(UIPanelType.SlotPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
