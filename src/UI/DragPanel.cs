/*
 * Adds up each drag's pointer movement between press and release and passes it to the panel given
 * to Init: each step as it comes, then the whole drag on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    /// <summary>
    /// Passes the drags on its area to the panel given to Init.
    /// </summary>
    public class DragPanel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        private IDragPanel m_Panel;
        private Vector2 m_DragTotal;
        private bool m_Dragged;

        public void Init(IDragPanel panel)
        {
            m_Panel = panel;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press starts a new total, so a press and release with no drag in between reports
            // nothing to the panel.
            m_DragTotal = Vector2.zero;
            m_Dragged = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_DragTotal += eventData.delta;
            m_Dragged = true;
            // Without Init the total still builds, but nothing is told.
            if (m_Panel != null)
            {
                m_Panel.OnDrag(eventData.delta);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_Panel != null && m_Dragged)
            {
                m_Panel.OnDragEnd(m_DragTotal);
            }
        }
    }
}
