// Stands in for UnityEngine.UI.Selectable and Button: interactable, and onClick fired by a pointer click.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled)
            {
                onClick.Invoke();
            }
        }
    }
}
