/*
 * Asks the player to choose how to pay for one product. InitPanel stores the order id and product
 * name and shows the panel; each pay button closes the panel and hands those values to the
 * platform manager. SMS payment uses only the product name, while SDK payment uses both.
 */
using UnityEngine;
using PelviRio;
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class PayPanel : UIPanelBase
    {
        private string m_Productname = string.Empty;
        private string m_Orderid = string.Empty;

        public void InitPanel(string orderid, string productname)
        {
            m_Productname = productname;
            m_Orderid = orderid;
            ShowPanel(UIPanelType.None,true,true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void SMSPayButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<PlatFormManager>.Instance.PayBySMS(m_Productname);
        }

        public void SDKPayButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<PlatFormManager>.Instance.PayBySDK(m_Orderid, m_Productname);
        }
    }
}
