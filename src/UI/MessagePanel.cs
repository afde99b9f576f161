/*
 * Shows a short message that fades out over m_TotalTime seconds on an ease-in curve and closes its
 * panel when the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class MessagePanel : UIPanelBase
    {
        public CanvasGroup m_Group;
        public Text m_Text;
        private float m_TotalTime = 2.0f;

        public void Open(string message)
        {
            // Completing the old fade first runs its close callback; alpha and text are then
            // reset, so a new message restarts the full fade.
            m_Group.DOKill(true);
            m_Group.alpha = 1;
            m_Text.text = message;
            ShowPanelDirect(UIPanelType.MessagePanel, false);
            m_Group.DOFade(0,m_TotalTime).SetEase(Ease.InCubic).OnComplete(CloseAnimEnd);
        }

        private void CloseAnimEnd()
        {
            ClosePanelDirect(true);
        }
    }
}
