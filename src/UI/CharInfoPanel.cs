/*
 * Reads the name, description and icon from the ItemData of the given EquipItemData and shows the
 * panel, which its exit button closes.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Info pop-up of a character item: its name, picture and description.
    /// </summary>
    public class CharInfoPanel : UIPanelBase
    {
        [SerializeField] private Text m_CharName;
        [SerializeField] private Text m_CharDes;
        [SerializeField] private Image m_CharIcon;

        public void RefreshPanel(EquipItemData data)
        {
            // data must be non-null and carry an ItemData; nothing here checks for null.
            ItemData item = data.ItemData;
            m_CharName.text = item.ItemName;
            m_CharDes.text = item.ItemDes;
            m_CharIcon.sprite = SpriteUtility.GetSprite(item.ItemIcon);
            ShowPanel(UIPanelType.CharInfoPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
