/*
 * Fills in the coin count and the new marks of the two buttons from GameUIManager each time
 * InitPanel runs, then shows the hall directly; the buttons only open the call store or divination
 * through GameUIManager.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The hall leading to the call store and to divination, each marked while it has a free
    /// draw.
    /// </summary>
    public class CallHallPanel : UIPanelBase
    {
        [SerializeField] private Text m_CoinText;
        [SerializeField] private GameObject m_CallStoreButton;
        [SerializeField] private GameObject m_DivinationButton;

        public void InitPanel()
        {
            m_CoinText.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Coin.ToString();
            // The marks are read when the panel is shown, so a free draw used up in the call store
            // or in divination shows here only after InitPanel runs again.
            GameUtility.AddNewMask(m_CallStoreButton, Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.FreeCall));
            GameUtility.AddNewMask(m_DivinationButton, Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.DivCanCallCard));
            ShowPanelDirect(UIPanelType.CallHallPanel, false);
        }

        public void OnCallStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenCallStorePanel();
        }

        public void OnDivinationButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenDivinationPanel();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
