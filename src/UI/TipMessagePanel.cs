/*
 * Shows a title and a body text in a tip panel, and closes it with a click sound on exit.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class TipMessagePanel : UIPanelBase
    {
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Content;

        public void InitPanel(string title, string content)
        {
            // Both texts are set before ShowPanel so the panel opens already showing them.
            m_Title.text = title;
            m_Content.text = content;
            ShowPanel(UIPanelType.TipMessagePanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
