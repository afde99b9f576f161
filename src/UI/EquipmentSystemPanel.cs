using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One character's equipment: its name, the names of what it wears and the weapons and
    /// equipment of the package it can put on (id and name). An item clicked is put on, or taken
    /// off when worn.
    /// </summary>
    public class EquipmentSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_CharName;
        [SerializeField] private Text m_EquipNames;
        [SerializeField] private Text m_PackageEquips;
        private GameCharacterData m_Data;

        public void InitPanel(GameCharacterData data)
        {
            m_Data = data;
            m_CharName.text = data.Data.Name;
            List<int> equips = data.EquipmentInfo();
            List<string> names = new List<string>();
            for (int i = 0; i < equips.Count; i++)
            {
                ItemData item = ItemDataManager.Instance.GetData(equips[i]);
                if (item != null)
                {
                    names.Add(item.ItemName);
                }
            }
            m_EquipNames.text = string.Join(" ", names.ToArray());
            List<string> free = new List<string>();
            foreach (UserItemData had in Singleton<UserDataManager>.Instance.UserPackageData.GetAllItem())
            {
                if ((had.Data.ItemType == ItemType.Weapon || had.Data.ItemType == ItemType.Equipment) && !equips.Contains(had.ItemId))
                {
                    free.Add(had.ItemId + " " + had.Data.ItemName);
                }
            }
            m_PackageEquips.text = string.Join(", ", free.ToArray());
        }

        /// <summary>
        /// An item's button: put on when the package holds it, taken off when worn.
        /// </summary>
        public void OnEquipClick(int itemId)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            if (m_Data.EquipmentInfo().Contains(itemId))
            {
                chars.TakeOff(m_Data, itemId);
            }
            else
            {
                chars.Equip(m_Data, itemId);
            }
            InitPanel(m_Data);
        }

        public void ClosePanelAndClearData()
        {
            ClosePanelDirect(true);
            m_Data = null;
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelAndClearData();
        }
    }
}
