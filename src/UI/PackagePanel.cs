/*
 * Rebuilds the bag grid from the package data on each InitPanel: every held item becomes a
 * PackageItemData with an EquipState worked out from its type, count and owner, then the grid is
 * padded to m_PageCount cells and shown. A click on a filled cell opens PackageInfo, whose button
 * routes by state and item type to collecting, the character store, compounding, seed level-up or
 * using the item. Compounding and using an item call InitPanel again so the cells match the new
 * counts.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The bag: one grid cell per item held, padded with empty cells to a full page. A cell
    /// opens the item's info, whose button leads to what the item's state offers, or uses it.
    /// </summary>
    public class PackagePanel : UIPanelBase
    {
        [SerializeField] private UGUI_Gird m_Gird;
        [SerializeField] private PackageInfo m_PackageInfo;
        [SerializeField] private Text m_ItemCount;
        [SerializeField] private int m_PageCount = 20;

        public void InitPanel()
        {
            List<UserItemData> items = Singleton<UserDataManager>.Instance.UserPackageData.GetAllItem();
            // InitPanel runs again after each change, so the old cells are cleared before the new
            // ones are added.
            m_Gird.ClearData(true);
            for (int i = 0; i < items.Count; i++)
            {
                // A piece of a character not yet held is built in the character store, or sought;
                // enough pieces of a weapon or equipment are compounded here.
                EquipState state = EquipState.None;
                // Only a piece gets a target, the item its CompoundItemId names; for other items
                // target is null and only the equipped check below applies.
                ItemData target = items[i].Data.ItemType == ItemType.Piece ? ItemDataManager.Instance.GetData(items[i].Data.GetPieceData().CompoundItemId) : null;
                if (target != null && target.ItemType == ItemType.Character && Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(target.GetCharacterId()) == null)
                {
                    // Example: a character piece with NeedCount 30 held 25 times gets CanCollect;
                    // at 30 or more it gets CanCompound.
                    state = items[i].Count >= items[i].Data.GetPieceData().NeedCount ? EquipState.CanCompound : EquipState.CanCollect;
                }
                else if (target != null && target.ItemType != ItemType.Character && items[i].Count >= items[i].Data.GetPieceData().NeedCount)
                {
                    // A piece of a character the player already holds matches neither branch above
                    // and can at most be marked Equipped below.
                    state = EquipState.CanCompound;
                }
                else if (Singleton<UserDataManager>.Instance.UserCharacterData.GetEquipOwner(items[i].ItemId) != null)
                {
                    state = EquipState.Equipped;
                }
                m_Gird.AddData(new PackageItemData(new EquipItemData(items[i], state, -1), OnItemClick));
            }
            Singleton<GameUIManager>.Instance.AddNullItemToGird(m_Gird, m_PageCount, OnItemClick);
            m_Gird.Validate();
            m_ItemCount.text = items.Count.ToString();
            ShowPanelDirect(UIPanelType.PackagePanel, false);
        }

        private void OnItemClick(EquipItemData data)
        {
            // A cell whose item Id is 0 opens no info.
            if (data.ItemData.Id != 0)
            {
                m_PackageInfo.InitInfo(data, OnInfoButtonClick);
            }
        }

        private void OnInfoButtonClick(EquipItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            m_PackageInfo.ClosePanel();
            // The branches are tried in order, so CanCollect or CanCompound wins over the item's
            // type; other states go on to the seed, energy and random-bag checks.
            if (data.ItemState == EquipState.CanCollect)
            {
                Singleton<GameUIManager>.Instance.OpenQuickGainPanel(data.ItemData.Id, UIPanelType.PackagePanel);
            }
            else if (data.ItemState == EquipState.CanCompound && ItemDataManager.Instance.GetData(data.ItemData.GetPieceData().CompoundItemId).ItemType == ItemType.Character)
            {
                // A character piece ready to compound goes to the character store, where
                // characters are made, not to CompoundItem.
                Singleton<GameUIManager>.Instance.OpenCharStorePanel();
            }
            else if (data.ItemState == EquipState.CanCompound)
            {
                CompoundItem(data.ItemData);
            }
            else if (data.ItemData.ItemType == ItemType.Seed)
            {
                Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(data, InitPanel);
            }
            else if (data.ItemData.ItemType == ItemType.EnergyItem && user.UserPackageData.UseItem(data.ItemData.Id, 1))
            {
                // The drink's Arg is the energy it gives.
                user.AddEnergy(data.ItemData.GetArg(0));
                // Reached only when UseItem took one item; if it fails the click changes nothing.
                InitPanel();
            }
            else if (data.ItemData.ItemType == ItemType.RandomItem && user.UserPackageData.UseItem(data.ItemData.Id, 1))
            {
                // A random bag gives one draw of the call store.
                UserItemData reward = LotteryDrawDataManager.Instance.RandomOne();
                user.AddItem(reward);
                Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(reward, data.ItemData.ItemName, false);
                InitPanel();
            }
        }

        // Pieces and cash make the piece's weapon or equipment, as the character store makes a
        // character.
        private void CompoundItem(ItemData piece)
        {
            UserDataManager user = Singleton<UserDataManager>.Instance;
            PieceData pieceData = piece.GetPieceData();
            // UseItem runs only when the cash is enough, so pieces are never spent on a compound
            // that cannot be paid.
            if (user.UserCurrencyData.Cash >= pieceData.NeedCash && user.UserPackageData.UseItem(piece.Id, pieceData.NeedCount))
            {
                // Example: with NeedCount 10 and NeedCash 500, ten pieces and 500 cash are spent
                // and one CompoundItemId item is added.
                user.AddCash(-pieceData.NeedCash);
                ItemData itemdata = ItemDataManager.Instance.GetData(pieceData.CompoundItemId);
                if (itemdata.IsNewNotice)
                {
                    Singleton<GameUIManager>.Instance.OpenNewChar(itemdata, null);
                }
                user.AddItem(pieceData.CompoundItemId, 1);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                Singleton<GameAnalysisManager>.Instance.SendCompoundItemEvent(itemdata.Id, pieceData.NeedCash);
                InitPanel();
            }
            else
            {
                // Either failure, too little cash or UseItem refusing the pieces, shows the cash
                // panel.
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
