/*
 * Grid cell showing one reward: an icon and an "X" count taken from the UserItemData in its
 * WeekBattleItemData. A click passes through to the data's callback.
 */
using UnityEngine.UI;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class WeekBattleItem : DragItem
    {
        public Text m_RewardTitle;
        public Image m_RewardIcon;
        public Text m_RewardCount;
        
        private WeekBattleItemData m_Data;
        public WeekBattleItemData Data { get { return m_Data; } }

        public override void ClearData()
        {
            m_Data = null;
        }
        
        public override void InitItem(IDragItemData data)
        {
            WeekBattleItemData itemdata = (WeekBattleItemData) data;
            // Re-initialising with the same data object skips Refresh. After ClearData, the same
            // object is refreshed again.
            if (itemdata != m_Data)
            {
                m_Data = itemdata;
                Refresh();
            }
        }

        public override void SetShowCount(bool showCount = true)
        {
            m_RewardCount.enabled = showCount;
        }
        
        public override void Refresh()
        {
            // With no data, or data holding a null item, the icon and count keep their previous
            // values.
            if (m_Data != null)
            {
                UserItemData itemdata = m_Data.Data;
                if (itemdata != null)
                {
                    m_RewardIcon.sprite = SpriteUtility.GetSprite(itemdata.Data.ItemIcon);
                    m_RewardCount.text = "X" + itemdata.Count;
                }
            }
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }
}
