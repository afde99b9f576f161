using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The number of daily signs taken, opened from the sign-in page.
    /// </summary>
    public class TotalSignInfoPanel : UIPanelBase
    {
        [SerializeField] private Text m_HadGetCount;

        public void InitPanel()
        {
            m_HadGetCount.text = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCount(SignType.Daily).ToString();
            ShowPanel(UIPanelType.None, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
