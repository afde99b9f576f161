using UnityEngine;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One cell of a UGUI_Gird; each kind of item shows its own IDragItemData.
    /// </summary>
    public class DragItem : MonoBehaviour
    {
        public virtual void InitItem(IDragItemData data)
        {
        }

        /// <summary>
        /// Also shows the icon named targetIconName.
        /// </summary>
        public virtual void InitItem(IDragItemData data, string targetIconName)
        {
            InitItem(data);
        }

        public virtual void Refresh()
        {
        }

        public virtual void ClearData()
        {
        }

        public virtual void SetShowCount(bool showCount = true)
        {
        }
    }
}
