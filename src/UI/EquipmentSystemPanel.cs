using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One character's equipment: its name and the names of what it wears.
    /// </summary>
    public class EquipmentSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_CharName;
        [SerializeField] private Text m_EquipNames;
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
