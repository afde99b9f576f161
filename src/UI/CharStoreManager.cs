/*
 * Container that switches between the character store panel and the character reward panel and
 * keeps the two tab buttons in step. The active tab's button is set to CanReward and the other to
 * InProgress. Opening the container rebuilds and shows the store. Exiting clears the store's data,
 * closes both panels, and then closes the container itself.
 */
using UnityEngine;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharStoreManager : UIPanelBase
    {
        public CharStorePanel           m_StorePanel;
        public CharRewardPanel          m_RewardPanel;

        public RewardItemSprite         m_CharButton;
        public RewardItemSprite         m_RewardButton;

        public override void ShowPanelDirect( UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            // Runs before the base show, so the store is rebuilt and the reward panel closed by
            // the time the container appears.
            InitPanel();
            base.ShowPanelDirect( type,NeedMask );
        }

        private void InitPanel()
        {
            // Each switch closes one panel before showing the other, so only one is open at a
            // time.
            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.InitPanel();
            m_StorePanel.ShowPanelDirect( UIPanelType.CharStorePanel );
            m_CharButton.SetRewardType( UIRewardType.CanReward );
            m_RewardButton.SetRewardType( UIRewardType.InProgress );
        }

        /// <summary>
        /// Same steps as OnCharStoreButtonClick. Neither rebuilds the store, so its data and scroll
        /// position stay as they were left.
        /// </summary>
        public void RetrunToStorePanel()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.ShowPanelDirect( UIPanelType.CharStorePanel );
            m_CharButton.SetRewardType( UIRewardType.CanReward );
            m_RewardButton.SetRewardType( UIRewardType.InProgress );
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_StorePanel.ClearData();
            m_StorePanel.ClosePanelDirect();
            m_RewardPanel.ClosePanelDirect();
            ClosePanelDirect();
        }

        public void OnHonorButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_StorePanel.ClosePanelDirect();
            // The panel is shown before InitPanel, and CharRewardPanel.InitPanel rebuilds its grid
            // and calls ShowPanelDirect again.
            m_RewardPanel.ShowPanelDirect( UIPanelType.CharRewardPanel );
            m_RewardPanel.InitPanel();
            m_CharButton.SetRewardType( UIRewardType.InProgress );
            m_RewardButton.SetRewardType( UIRewardType.CanReward );
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_RewardPanel.ClosePanelDirect();
            m_StorePanel.ShowPanelDirect( UIPanelType.CharStorePanel );
            m_CharButton.SetRewardType( UIRewardType.CanReward );
            m_RewardButton.SetRewardType( UIRewardType.InProgress );
        }
    }
}
