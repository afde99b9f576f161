/*
 * Runs the one-time purchase activities OneRMBBuy and SixRMBBuy. The buy button is shown only
 * while the matching purchase is not yet owned. A click starts a platform purchase using the
 * product id in ActiveArg2. A purchase-success event for that same product id then either rebuilds
 * the whole ActivePanel or hides the button.
 */
using PelviRio;
using PelviRio.UI;
using UnityEngine;

namespace Garvibex.UI
{
    public class OneRMBBuyPanel : BaseActiveUI
    {
        public GameObject m_Button;
        private ActiveData m_Data;
        private ActivePanel m_manager;

        void Start()
        {
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            EventSystem.Instance.BuySomethingSuccessHandler += BuySomethingEventCallBack;
        }

        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.BuySomethingSuccessHandler -= BuySomethingEventCallBack;
            }
        }

        private void BuySomethingEventCallBack(object obj, BuySomethingSuccessArg arg)
        {
            // Events for other product ids are ignored, and so are events that arrive before
            // InitPanel has set m_Data.
            if (m_Data != null && arg.ProductId == m_Data.ActiveArg2)
            {
                // The OneRMBBuy type, while IsSixRMBHadBuy is false, reinitialises the whole
                // activity panel. Every other case just hides the button.
                if (m_Data.Type == ActiveType.OneRMBBuy && !UserDataManager.Instance.UserCurrencyData.IsSixRMBHadBuy())
                {
                    m_manager.InitPanel();
                }
                else
                {
                    m_Button.SetActive(false);
                }
            }
        }

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_manager = manager;
            m_Data = activedata;
            if (activedata.Type == ActiveType.OneRMBBuy)
            {
                // Any other activity type leaves the button as it was.
                m_Button.SetActive(!UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy());
            }
            else if (activedata.Type == ActiveType.SixRMBBuy)
            {
                m_Button.SetActive(!UserDataManager.Instance.UserCurrencyData.IsSixRMBHadBuy());
            }
        }

        public void OnBuyClick()
        {
            bool hadBuy = false;
            if (m_Data.Type == ActiveType.OneRMBBuy)
            {
                hadBuy = UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy();
            }
            else if (m_Data.Type == ActiveType.SixRMBBuy)
            {
                hadBuy = UserDataManager.Instance.UserCurrencyData.IsSixRMBHadBuy();
            }
            // An owned purchase shows a message instead. A missing product id is logged, and no
            // purchase starts.
            if (!hadBuy)
            {
                if (m_Data != null && !string.IsNullOrEmpty(m_Data.ActiveArg2))
                {
                    PlatFormManager.Instance.StartBuySomething(m_Data.ActiveArg2);
                }
                else
                {
                    GameDebug.LogError("onermbbuy productname is null!");
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.OneRMBBuy_HadBuy);
            }
        }
    }
}
