using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// A panel opens by scaling up, with its mask behind it when asked, and closes by scaling down
    /// and going inactive. ShowPanel is for pop-ups; ShowPanelDirect is for full-screen panels,
    /// which go on GameUIManager's panel stack (it hides and restores the world behind them). Each
    /// end of an animation calls the DoSomethingAfter... hook and reports the panel shown or hidden.
    /// While a panel is open GameUIManager.InOpenPanel marks its type, so reloading it leaves it on.
    /// </summary>
    public class UIPanelBase : MonoBehaviour
    {
        public GameObject m_Mask;
        public UIAnimationData m_AnimData = new UIAnimationData();

        protected bool m_IsPanelShow = false;

        #region private
        private UIPanelType m_ThisPanel = UIPanelType.None;
        private bool m_IsDirect = false;
        private bool m_InQueue = false;
        private Callback m_CloseCallBack;

        private void Open(UIPanelType type, bool needMask, bool needAnim, bool isDirect)
        {
            m_ThisPanel = type;
            m_IsDirect = isDirect;
            m_IsPanelShow = true;
            SetInOpenPanel(true);
            if (isDirect && !m_InQueue)
            {
                m_InQueue = true;
                GameUIManager.Instance.EnQueueUI(type, m_AnimData);
            }
            gameObject.SetActive(true);
            if (m_Mask != null)
            {
                m_Mask.SetActive(needMask);
            }
            transform.DOKill();
            if (needAnim && m_AnimData.OpenTime > 0)
            {
                transform.localScale = Vector3.zero;
                transform.DOScale(1, m_AnimData.OpenTime).SetEase(Ease.OutBack).OnComplete(DoSomethingAfterOpenAnim);
            }
            else
            {
                transform.localScale = Vector3.one;
                DoSomethingAfterOpenAnim();
            }
        }

        private void Close()
        {
            m_IsPanelShow = false;
            if (m_InQueue)
            {
                m_InQueue = false;
                GameUIManager.Instance.DeQueueUI(m_ThisPanel, m_AnimData);
            }
            transform.DOKill();
            if (m_AnimData.CloseTime > 0)
            {
                transform.DOScale(0, m_AnimData.CloseTime).SetEase(Ease.InBack).OnComplete(CloseEnd);
            }
            else
            {
                CloseEnd();
            }
        }

        private void CloseEnd()
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
            SetInOpenPanel(false);
            DoSomethingAfterCloseAnim();
            Callback callback = m_CloseCallBack;
            m_CloseCallBack = null;
            if (callback != null)
            {
                callback();
            }
        }

        private void SetInOpenPanel(bool isOpen)
        {
            if (m_ThisPanel != UIPanelType.None)
            {
                GameUIManager.Instance.InOpenPanel[m_ThisPanel] = isOpen;
            }
        }

        private void FirePanelShowed(bool isShow)
        {
            PanelShowedArg arg = new PanelShowedArg();
            arg.type = m_ThisPanel;
            arg.isShow = isShow;
            EventSystem.Instance.FirePanelShowedEvent(this, arg);
        }
        #endregion

        #region public
        public bool IsPanelShow
        {
            get
            {
                return m_IsPanelShow;
            }
        }

        /// <summary>
        /// The type the panel was last shown as.
        /// </summary>
        public UIPanelType ThisPanel
        {
            get
            {
                return m_ThisPanel;
            }
        }

        /// <summary>
        /// The callback runs once, after the next close has finished.
        /// </summary>
        public void SetCloseCallBack(Callback callback)
        {
            m_CloseCallBack = callback;
        }

        public virtual void ShowPanel(UIPanelType type = UIPanelType.None, bool NeedMask = false, bool NeedAnim = true)
        {
            Open(type, NeedMask, NeedAnim, false);
        }

        public virtual void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            Open(type, NeedMask, true, true);
        }

        public virtual void ClosePanel()
        {
            Close();
        }

        /// <summary>
        /// Closes a full-screen panel and takes it off the panel stack; showMainUI is false when
        /// another full-screen panel follows.
        /// </summary>
        public void ClosePanelDirect(bool showMainUI = true)
        {
            Close();
        }

        /// <summary>
        /// Leaves this full-screen panel for the panel type, which the callback opens.
        /// </summary>
        public void ChangePanelDirect(UIPanelType type, Callback callback)
        {
            GameUIManager.Instance.LastChangePanelType = type;
            ClosePanelDirect(false);
            if (callback != null)
            {
                callback();
            }
        }

        public virtual void OnExitButtonClick()
        {
            if (m_IsDirect)
            {
                ClosePanelDirect(true);
            }
            else
            {
                ClosePanel();
            }
        }
        #endregion

        #region protected
        protected virtual void DoSomethingAfterOpenAnim()
        {
            FirePanelShowed(true);
        }

        protected virtual void DoSomethingAfterCloseAnim()
        {
            FirePanelShowed(false);
        }
        #endregion
    }
}
