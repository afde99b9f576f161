/*
 * Shows one call result as a single clickable item, preferring its piece data over the drawn item,
 * and opens the item info view when clicked.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class DiShowItemPanel : UIPanelBase
    {
        public PackageItem m_Item;

        public void ShowItem(CallStoreItemData data)
        {
            if (data.m_PieceData != null)
            {
                m_Item.InitItem(new PackageItemData(data.m_PieceData, OnClickItem, -1));
            }
            else
            {
                m_Item.InitItem(new PackageItemData(data.m_ItemData,OnClickItem,-1));
            }
        }



        void OnClickItem(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

    }
}
