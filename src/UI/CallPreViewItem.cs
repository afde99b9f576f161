using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One row of the draw preview: the star class and the names of the items of that class.
    /// </summary>
    public class CallPreViewItem : MonoBehaviour
    {
        [SerializeField] private Text m_StarText;
        [SerializeField] private Text m_ItemNames;
        [SerializeField] private float m_TitleHeight = 60f;
        [SerializeField] private float m_LineHeight = 120f;
        [SerializeField] private int m_CountPerLine = 5;

        /// <summary>
        /// Returns the row's height: the title and one line per m_CountPerLine items.
        /// </summary>
        public float InitItem(List<int> itemids, int star, CallStoreType type)
        {
            m_StarText.text = star.ToString();
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < itemids.Count; i++)
            {
                ItemData data = ItemDataManager.Instance.GetData(itemids[i]);
                if (data != null)
                {
                    if (names.Length > 0)
                    {
                        names.Append(' ');
                    }
                    names.Append(data.ItemName);
                }
            }
            m_ItemNames.text = names.ToString();
            int lines = (itemids.Count + m_CountPerLine - 1) / m_CountPerLine;
            return m_TitleHeight + lines * m_LineHeight;
        }
    }
}
