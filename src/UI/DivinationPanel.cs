/*
 * A call first checks div cash against the current cost and then draws an item from
 * DivinationDataManager; only after that does it spend the cash and record the call time and the
 * daily task. The cards are then filled for show, the item is added and saved, and the result
 * panel shows it. The cost label, the new mark and the upload follow. CallCost is read again after
 * SetDivCardTime, so the label shows the cost of the next call.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Divination: calling the cards spends div cash (the day's first call divination_cost, each
    /// further call that day calldivcardAgain_cost) and draws one item from the divination table.
    /// </summary>
    public class DivinationPanel : UIPanelBase
    {
        /// <summary>
        /// The order must match the weights list built in OnCallCardButtonClick: index 0 is weapon,
        /// 1 equipment, 2 character.
        /// </summary>
        static readonly ItemType[] CardTypes = { ItemType.Weapon, ItemType.Equipment, ItemType.Character };

        [SerializeField] private Text m_DivCashText;
        [SerializeField] private Text m_CostText;
        [SerializeField] private DiShowItemPanel m_ShowItemPanel;
        [SerializeField] private List<DivCardItem> m_Cards = new List<DivCardItem>();

        public void InitPanel()
        {
            RefreshCost();
            m_ShowItemPanel.gameObject.SetActive(false);
            ShowPanelDirect(UIPanelType.DivinationPanel, false);
        }

        int CallCost
        {
            get
            {
                // Read on each use, so the cost switches as soon as IsHadDivCard starts reporting
                // true.
                return Singleton<UserDataManager>.Instance.UserInfoData.IsHadDivCard() ? GameConfigDataManager.Instance.CallDivCardAgainCost : GameConfigDataManager.Instance.DivinationCost;
            }
        }

        void RefreshCost()
        {
            m_DivCashText.text = Singleton<UserDataManager>.Instance.UserCurrencyData.DivCash.ToString();
            m_CostText.text = CallCost.ToString();
        }

        /// <summary>
        /// Calls the cards: each shows a kind (weights divCard_WeaponRP/EquipRP/CharRP) and a family;
        /// the cards of the drawn item's kind light up.
        /// </summary>
        public void OnCallCardButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            int cost = CallCost;
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.DivCash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            UserItemData randomData = DivinationDataManager.Instance.RandomOne();
            // When no item is drawn, nothing is spent or recorded.
            if (randomData == null)
            {
                return;
            }
            Singleton<UserDataManager>.Instance.AddDivCash(-cost);
            Singleton<UserDataManager>.Instance.UserInfoData.SetDivCardTime();
            Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.CallDivCard);
            GameConfigDataManager config = GameConfigDataManager.Instance;
            List<int> weights = new List<int> { config.DivCardWeaponRP, config.DivCardEquipRP, config.DivCardCharRP };
            for (int i = 0; i < m_Cards.Count; i++)
            {
                ItemType cardType = CardTypes[LotteryDataBase.RandomIndex(weights)];
                m_Cards[i].Init(cardType, (BlockType)MathUtility.GetIntRandom((int)BlockType.Assassin + 1, (int)BlockType.Warrior));
                // A card lights up only when its randomly chosen kind equals the drawn item's
                // kind, so any number of cards may light, including none.
                m_Cards[i].ShowEffect(cardType == randomData.Data.ItemType);
            }
            UserItemData subPieceData = Singleton<UserDataManager>.Instance.AddItem(randomData);
            // A character that arrives whole changes the character data, while a character that
            // arrives as pieces, and every other kind, changes the package data, so only that one
            // is written.
            if (randomData.Data.ItemType == ItemType.Character && subPieceData == null)
            {
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
            }
            else
            {
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
            }
            m_ShowItemPanel.gameObject.SetActive(true);
            // The result panel receives the item and its piece form, if any, in the same pair type
            // the call store uses.
            m_ShowItemPanel.ShowItem(new CallStoreItemData(randomData, subPieceData));
            RefreshCost();
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.DivCanCallCard);
            Singleton<UserDataManager>.Instance.UploadAll(false, false);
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
