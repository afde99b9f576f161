/*
 * Fills an item description block with the item's icon, its description text and, when above one,
 * a count. The UserItemData overload forwards the item definition together with its owned count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RewardItemInfo : MonoBehaviour
    {
        public Image m_ItemImage;
        public Text m_ItemDes;
        public Text m_Count;



        public void Init(ItemData data,int Count = 1)
        {
            var sprite = SpriteUtility.GetSprite(data.ItemIcon);
            m_ItemImage.sprite = sprite;
            m_ItemDes.text = data.ItemDes;
            // For a count of 1 or less, the label is hidden and its old text is left in place.
            bool nocount = Count > 1;
            m_Count.enabled = nocount;
            if (nocount)
            {
                m_Count.text = Count.ToString();
            }
        }

        public void Init(UserItemData data)
        {
            Init(data.Data, (int)data.Count);
        }
    }
}
