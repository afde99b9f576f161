/*
 * Shows the ways to obtain one item: an item header above a grid. The grid holds one row per
 * usable level id from the item's ItemGain, followed by a store row and a divination row. Each
 * row's callback is one of this panel's click handlers, which play a click sound, close this panel
 * and open the matching screen. The panel type passed to InitPanel is remembered. After the close
 * animation, that opener is also closed, unless the exit button has cleared it.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class QuickGainPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public RewardItemInfo m_ItemInfo;

        private UIPanelType m_OpenPanelType;

        /// <summary>
        /// An item id that ItemDataManager cannot find leaves the panel unshown and its previous
        /// state untouched.
        /// </summary>
        public void InitPanel(int itemid,UIPanelType type)
        {
            var itemData = ItemDataManager.Instance.GetData(itemid);
            if(itemData != null)
            {
                m_OpenPanelType = type;
                m_ItemInfo.Init(itemData);
                // The grid is cleared first, so reopening for another item does not keep the
                // earlier rows.
                m_Gird.ClearData();
                m_Gird.ClearItem();

                for (int i = 0; i < itemData.ItemGain.Count; i++)
                {
                    Level_QuickGainItemData data = new Level_QuickGainItemData(itemData.ItemGain[i], OnItemClick);
                    
                    if (data.Level.Count > 0)
                    {
                        m_Gird.AddData(data);
                    }
                }

                m_Gird.AddData(new CallStore_QuickGainItemData(OnCallStoreItemClick));
                m_Gird.AddData(new Divination_QuickGainItemData(OnDivnationItemClick));

                m_Gird.Validate();
                ShowPanel(UIPanelType.QuickGainPanel);
            }
        }

        public void OnCallStoreItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.OpenCallStorePanel();
        }


        /// <summary>
        /// The panel closes only when OpenDivinationPanel returns true. Otherwise it stays open
        /// after the click sound.
        /// </summary>
        public void OnDivnationItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<GameUIManager>.Instance.OpenDivinationPanel())
            {
                ClosePanel();
            }
        }

        public void OnItemClick(List<int> level)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.StartLevel(level);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            // Clearing the opener type after ClosePanel means that if the close animation ends
            // later, DoSomethingAfterCloseAnim closes none of the opening panels.
            m_OpenPanelType = UIPanelType.None;
        }

        /// <summary>
        /// Package, character store and equipment openers each close their own panel. Any other
        /// value, including None, closes nothing before the base handling runs.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            if (m_OpenPanelType == UIPanelType.PackagePanel)
            {
                Singleton<GameUIManager>.Instance.ClosePackagePanel();
            }else if(m_OpenPanelType == UIPanelType.CharStorePanel)
            {
                Singleton<GameUIManager>.Instance.CloseCharStorePanel();
            }else if(m_OpenPanelType == UIPanelType.EquipmentSystemPanel)
            {
                Singleton<GameUIManager>.Instance.CloseEquipPanel();
            }
            base.DoSomethingAfterCloseAnim();
        }

    }
}
