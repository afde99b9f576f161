using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Detail of a system or bonus notice inside the notice box: its kind, value and the hours
    /// it stays valid.
    /// </summary>
    public class NoticeInfoPanel : UIPanelBase
    {
        [SerializeField] private Text m_NoticeType;
        [SerializeField] private Text m_NoticeArg;
        [SerializeField] private Text m_InvalidTime;

        public void InitPanel(UserNoticeData data)
        {
            m_NoticeType.text = data.NoticeType.ToString();
            m_NoticeArg.text = data.NoticeArg.ToString();
            m_InvalidTime.text = ((int)data.InvalidTime.TotalHours).ToString();
            ShowPanel(UIPanelType.None, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
