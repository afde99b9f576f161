using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    /// <summary>
    /// Passes the drags on its area to the panel given to Init.
    /// </summary>
    public class DragPanel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private IDragPanel m_Panel;
        private Vector2 m_DragTotal;

        public void Init(IDragPanel panel)
        {
            m_Panel = panel;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_DragTotal = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_DragTotal += eventData.delta;
            if (m_Panel != null)
            {
                m_Panel.OnDrag(eventData.delta);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_Panel != null)
            {
                m_Panel.OnDragEnd(m_DragTotal);
            }
        }
    }
}
