using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Divination page: the player's coin, the last drawn item and the way to the draw preview.
    /// </summary>
    public class DivinationPanel : UIPanelBase
    {
        [SerializeField] private Text m_CoinText;
        [SerializeField] private DiShowItemPanel m_ShowItemPanel;

        public void InitPanel()
        {
            m_CoinText.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Coin.ToString();
            m_ShowItemPanel.gameObject.SetActive(false);
            ShowPanelDirect(UIPanelType.DivinationPanel, false);
        }

        public void OnPreViewButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenCallPreViewPanel(CallStoreType.Divnation);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
