/*
 * Wraps an EquipItemData for one package slot, together with a click callback, an optional
 * addition-button callback and a flag asking the slot to show a compound effect. The constructors
 * either take an existing EquipItemData or build one in EquipState.None from user or static item
 * data, with a limit of -1 unless one is given. CompareTo orders items by id shifted by a per-type
 * score, so an ascending sort puts higher-scored types first.
 */
using UnityEngine;
using System;
using PelviRio.UI;
using JsonFx.Json;
using PelviRio;

namespace Garvibex.UI
{
    public class PackageItemData : IComparable, IDragItemData
    {
        EquipItemData m_Data;
        Callback<EquipItemData> m_Callback;
        Callback<EquipItemData> m_AdditionCallback;
        /// <summary>
        /// Read by PackageItem both for change detection and for toggling its particle, so changing
        /// it alone is enough to trigger a redraw.
        /// </summary>
        bool m_ShowCompoundEffect;

        public bool ShowCompoundEffect
        {
            get { return m_ShowCompoundEffect; }
        }

        public EquipItemData Data
        {
            get
            {
                return m_Data;
            }
        }

        public PackageItemData(EquipItemData data, Callback<EquipItemData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public PackageItemData(UserItemData data, Callback<EquipItemData> callback, int limite = -1)
        {
            m_Data = new EquipItemData(data, EquipState.None, limite);
            m_Callback = callback;
        }

        /// <summary>
        /// A null ItemData is replaced by a default one, and the wrapped entry gets that item's id
        /// with a count of 0. This overload sets no click callback, so clicks do nothing.
        /// </summary>
        public PackageItemData(ItemData data)
        {
            if (data == null)
            {
                data = new ItemData();
            }
            m_Data = new EquipItemData(new UserItemData(data.Id, 0), EquipState.None, -1);
            m_Callback = null;
        }

        public PackageItemData(ItemData data, Callback<EquipItemData> callback)
        {
            if (data == null)
            {
                data = new ItemData();
            }
            m_Data = new EquipItemData(new UserItemData(data.Id, 0), EquipState.None, -1);
            m_Callback = callback;
        }

        public void SetAdditionCb(Callback<EquipItemData> cb)
        {
            m_AdditionCallback = cb;
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }

        public void OnAdditionBtnClick()
        {
            if (m_AdditionCallback != null)
            {
                m_AdditionCallback(m_Data);
            }
        }

        /// <summary>
        /// PackageItem compares this between old and new data, so setting or clearing the callback
        /// forces a slot redraw.
        /// </summary>
        public bool ContainAdditionCb()
        {
            return m_AdditionCallback != null;
        }

        public void ShowCanCompoundEffect(bool show)
        {
            m_ShowCompoundEffect = show;
        }


        public int CompareTo(object obj)
        {
            int retValue = 0;
            PackageItemData data = obj as PackageItemData;
            // Each side is Id minus its type score, and the difference gives the order. A
            // Character with id 1001 scores 1001 - 500000 = -498999, while a Piece with id 1001
            // scores 1001, so the Character sorts first. Ids must stay within the 100000 gaps for
            // types to stay grouped.
            retValue = m_Data.ItemData.Id - GetItemTypeScore(m_Data.ItemData.ItemType) - (data.Data.ItemData.Id - GetItemTypeScore(data.Data.ItemData.ItemType));
            return retValue;
        }

        /// <summary>
        /// 获得种类排序分数
        /// </summary>
        /// <returns>The struct score.</returns>
        /// <param name="type">Type.</param>
        int GetItemTypeScore(ItemType type)
        {
            // Higher scores sort earlier: Character, then Weapon, then Equipment, then any other
            // type, with Piece last.
            int retValue = 0;
            if (type == ItemType.Character)
            {
                retValue = 500000;
            }
            else if(type==ItemType.Weapon)
            {
                retValue = 400000;
            }
            else if(type==ItemType.Equipment)
            {
                retValue = 300000;
            }
            else if(type==ItemType.Piece)
            {
                retValue = 0;
            }
            else
            {
                retValue = 100000;
            }
            return retValue;
        }
    }
}
