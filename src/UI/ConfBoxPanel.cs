/*
 * Confirm box that keeps either a plain ok callback or an ok callback with a stored argument, plus
 * an optional cancel callback. Every opener sets all four fields, so a reopened box keeps nothing
 * from the previous caller. Show then writes the message, sets the cancel button, and shows the
 * panel.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Confirm box. The ok button only runs the ok callback, which closes the box itself (most
    /// pass GameUIManager.CloseConBox); the exit button closes it and runs the cancel callback.
    /// </summary>
    public class ConfBoxPanel : UIPanelBase
    {
        [SerializeField] private Text m_Message;
        [SerializeField] private GameObject m_CancelButton;
        private Callback m_OkCallBack;
        private Callback m_CancelCallBack;
        private Callback<object> m_OkArgCallBack;
        private object m_OkArg;

        public void Open(string message, Callback okcallback)
        {
            Open(message, okcallback, (Callback)null);
        }

        public void Open(string message, Callback okcallback, Callback cancelcallback)
        {
            m_OkArgCallBack = null;
            m_OkArg = null;
            m_OkCallBack = okcallback;
            m_CancelCallBack = cancelcallback;
            Show(message, true);
        }

        public void Open(string message, Callback<object> okcallback, object arg)
        {
            m_OkCallBack = null;
            m_CancelCallBack = null;
            m_OkArgCallBack = okcallback;
            m_OkArg = arg;
            Show(message, true);
        }

        /// <summary>
        /// The exit-game box has no cancel button; only the back key or ok leave it.
        /// </summary>
        public void OpenExitGame(string message, Callback okcallback)
        {
            m_OkArgCallBack = null;
            m_OkArg = null;
            m_OkCallBack = okcallback;
            m_CancelCallBack = null;
            Show(message, false);
        }

        private void Show(string message, bool showcancel)
        {
            m_Message.text = message;
            m_CancelButton.SetActive(showcancel);
            // When the box is already visible, a second Open only replaces the text, button and
            // callbacks in place, without showing the panel again.
            if (!IsPanelShow)
            {
                ShowPanel(UIPanelType.ConfBoxPanel, true, true);
            }
        }

        public void OnOkButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_OkCallBack != null)
            {
                m_OkCallBack();
            }
            else if (m_OkArgCallBack != null)
            {
                // Passes back the exact object given to the argument overload of Open.
                m_OkArgCallBack(m_OkArg);
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The callback is read before closing and run after, so it finds the box closed and
            // may open a new one.
            Callback cancel = m_CancelCallBack;
            ClosePanel();
            if (cancel != null)
            {
                cancel();
            }
        }
    }
}
