/*
 * Lists the character reward entries and lets the player claim the ones that are ready.
 * RefreshPanel takes every entry from CharRewardDataManager and sorts it. It then rebuilds the
 * grid with one item per entry, each wired to OnRewardItemClick. A claim adds the reward item,
 * marks the entry as taken, and saves the currency data. It then rebuilds the grid before showing
 * the reward popup and refreshing the new-mark.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JsonFx.Json;
using PelviRio;
using Garvibex.Battle;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharRewardPanel : UIPanelBase
    {
        public UGUI_Gird    m_Gird;

        private static Callback mh;
        public CharRewardPanel()
        {
        }

        public void InitPanel()
        {
            RefreshPanel();
            ShowPanelDirect( UIPanelType.CharRewardPanel );
        }

        public void RefreshPanel()
        {
            List<UserCharRewardData>    sortdatas = CharRewardDataManager.Instance.GetAllRewardData();
            RefreshGird( sortdatas );
        }

        public void RefreshGird(List<UserCharRewardData> data )
        {
            // List.Sort works in place with the entries' own comparison, so the caller's list is
            // reordered and the grid follows that order.
            data.Sort();
            m_Gird.ClearData();
            for( int i = 0; i < data.Count; i ++ )
            {
                m_Gird.AddData( new CharRewardItemData( data[i], OnRewardItemClick ) );
            }
            m_Gird.Validate();
        }

        private void OnRewardItemClick( UserCharRewardData data )
        {
            // Clicks on entries in any other state do nothing.
            if( data.Type == UIRewardType.CanReward )
            {
                UserItemData    RewardItem = data.Data.Reward;
                Singleton<UserDataManager>.Instance.AddItem( RewardItem );
                Singleton<UserDataManager>.Instance.UserCurrencyData.GetCharReward( data.Data.Id );
                Singleton<UserDataManager>.Instance.WriterToFile( UserDataType.CurrencyData );

                // The grid is rebuilt after the save so that the claimed entry shows its updated
                // state before the popup opens.
                RefreshPanel();

                Singleton<GameUIManager>.Instance.OpenGetRewardPanel( RewardItem, false );
                Singleton<GameUIManager>.Instance.RefreshNewMask( NewMaskType.CharReward );
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect();
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ChangePanelDirect( UIPanelType.CharStorePanel, delegate(){
                Singleton<GameUIManager>.Instance.OpenCharStorePanel();
            } );
        }
    }
}
