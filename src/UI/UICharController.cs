using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    /// <summary>
    /// Takes the pointer on a character's picture: a click reports the child's index to its
    /// manager, a drag its movement, and the release the drag's end.
    /// </summary>
    public class UICharController : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerUpHandler
    {
        private IUISystemManager m_Manager;
        private int m_Index;

        public void Init(IUISystemManager manager, int index)
        {
            m_Manager = manager;
            m_Index = index;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && m_Manager != null)
            {
                m_Manager.OnChildClick(m_Index);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (enabled && m_Manager != null)
            {
                m_Manager.OnDrag(eventData.delta);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (enabled && m_Manager != null)
            {
                m_Manager.OnDragEnd(eventData.delta);
            }
        }
    }
}
