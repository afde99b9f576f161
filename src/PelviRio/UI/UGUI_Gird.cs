using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Garvibex;
using Garvibex.UI;

namespace PelviRio.UI
{
    /// <summary>
    /// A scrolling grid: AddData collects the data, Validate lays out one item per data, loading
    /// the prefab m_ItemName for each item it lacks. Items fill m_LineCount rows (columns when
    /// vertical) of m_CellSize cells.
    /// </summary>
    public class UGUI_Gird : MonoBehaviour, IDragHandler
    {
        public ScrollRect m_Scroll;
        public string m_ItemName;
        public Vector2 m_CellSize = new Vector2(100, 100);
        public bool m_Horizontal = true;
        public int m_LineCount = 1;

        #region private
        private List<IDragItemData> m_Datas = new List<IDragItemData>();
        private List<DragItem> m_Items = new List<DragItem>();
        private Callback m_OnDragCallBack;

        private float ViewWidth
        {
            get
            {
                return ((RectTransform)m_Scroll.transform).rect.width;
            }
        }

        private DragItem CreateItem(IDragItemData data)
        {
            string name = m_ItemName;
            // A grid given no item name shows each data as the item named after its class
            // (PackageItemData: PackageItem), or after a base class's.
            for (System.Type t = data.GetType(); string.IsNullOrEmpty(name) && t != null; t = t.BaseType)
            {
                string n = t.Name.EndsWith("Data") ? t.Name.Substring(0, t.Name.Length - 4) : null;
                if (n != null && t.Assembly.GetType(t.Namespace + "." + n) != null)
                {
                    name = n;
                }
            }
            DragItem item = AssetManager.Instance.LoadUIScript<DragItem>(name, m_Scroll.content);
            if (item == null)
            {
                GameDebug.LogError("UGUI_Gird item has no DragItem: " + name);
            }
            return item;
        }
        #endregion

        #region public
        public ScrollRect Scroll
        {
            get
            {
                return m_Scroll;
            }
        }

        public List<DragItem> Items
        {
            get
            {
                return m_Items;
            }
        }

        public int DataCount
        {
            get
            {
                return m_Datas.Count;
            }
        }

        public Vector3 ContentLocalPosition
        {
            get
            {
                return m_Scroll.content.localPosition;
            }
        }

        /// <summary>
        /// True when a horizontal grid is scrolled to its left end.
        /// </summary>
        public bool IsLeft
        {
            get
            {
                return m_Scroll.content.anchoredPosition.x >= -1;
            }
        }

        /// <summary>
        /// True when a horizontal grid is scrolled to its right end.
        /// </summary>
        public bool IsRight
        {
            get
            {
                return m_Scroll.content.anchoredPosition.x <= ViewWidth - m_Scroll.content.sizeDelta.x + 1;
            }
        }

        public void AddData(IDragItemData data)
        {
            m_Datas.Add(data);
        }

        /// <summary>
        /// Sorts the data by their own order (IComparable).
        /// </summary>
        public void SortData()
        {
            m_Datas.Sort();
        }

        /// <summary>
        /// Drops the data and hides the items, keeping them for the next Validate; resetPos also
        /// scrolls back to the start.
        /// </summary>
        public void ClearData(bool resetPos = false)
        {
            m_Datas.Clear();
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].ClearData();
                m_Items[i].gameObject.SetActive(false);
            }
            if (resetPos)
            {
                m_Scroll.content.anchoredPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// Gives the item objects back to the AssetManager.
        /// </summary>
        public void ClearItem()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].ClearData();
                AssetManager.Instance.DeSpawn(m_Items[i].gameObject);
            }
            m_Items.Clear();
        }

        /// <summary>
        /// Shows one item per data in order; scrolling is on only when the items don't fit.
        /// </summary>
        public void Validate()
        {
            for (int i = m_Items.Count; i < m_Datas.Count; i++)
            {
                DragItem item = CreateItem(m_Datas[i]);
                if (item == null)
                {
                    return;
                }
                m_Items.Add(item);
            }
            for (int i = 0; i < m_Items.Count; i++)
            {
                bool used = i < m_Datas.Count;
                m_Items[i].gameObject.SetActive(used);
                if (used)
                {
                    RectTransform rect = (RectTransform)m_Items[i].transform;
                    int line = i % m_LineCount;
                    int row = i / m_LineCount;
                    rect.anchoredPosition = m_Horizontal ? new Vector2(row * m_CellSize.x, -line * m_CellSize.y) : new Vector2(line * m_CellSize.x, -row * m_CellSize.y);
                    m_Items[i].InitItem(m_Datas[i]);
                }
            }
            int rows = (m_Datas.Count + m_LineCount - 1) / m_LineCount;
            Vector2 size = m_Horizontal ? new Vector2(rows * m_CellSize.x, m_LineCount * m_CellSize.y) : new Vector2(m_LineCount * m_CellSize.x, rows * m_CellSize.y);
            m_Scroll.content.sizeDelta = size;
            RectTransform view = (RectTransform)m_Scroll.transform;
            m_Scroll.enabled = m_Horizontal ? size.x > view.rect.width : size.y > view.rect.height;
        }

        public void SetContentAnchoredPos(Vector3 pos)
        {
            m_Scroll.content.anchoredPosition = pos;
        }

        public void SetAllItemShowCount(bool showCount)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].SetShowCount(showCount);
            }
        }

        /// <summary>
        /// The callback runs on each drag step over the grid.
        /// </summary>
        public void SetOnDargCallBack(Callback callback)
        {
            m_OnDragCallBack = callback;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_OnDragCallBack != null)
            {
                m_OnDragCallBack();
            }
        }
        #endregion
    }
}
