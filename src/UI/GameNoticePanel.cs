using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A notice shown over the game as it arrives: its kind, value and the hours it stays valid.
    /// </summary>
    public class GameNoticePanel : UIPanelBase
    {
        [SerializeField] private Text m_NoticeType;
        [SerializeField] private Text m_NoticeArg;
        [SerializeField] private Text m_InvalidTime;

        public void InitPanel(UserNoticeData data)
        {
            m_NoticeType.text = data.NoticeType.ToString();
            m_NoticeArg.text = data.NoticeArg.ToString();
            m_InvalidTime.text = ((int)data.InvalidTime.TotalHours).ToString();
            ShowPanel(UIPanelType.GameNoticePanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
