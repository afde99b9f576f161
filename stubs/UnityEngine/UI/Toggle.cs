// Stands in for UnityEngine.UI.Toggle and ScrollRect: keep isOn (telling onValueChanged) and the scroll content.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool m_IsOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            m_IsOn = value;
        }

        /// <summary>
        /// Unlike Unity, this stub ignores which pointer button clicked and any ToggleGroup.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled)
            {
                isOn = !isOn;
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        internal static RectTransform BlankChild(Transform parent, string name)
        {
            RectTransform child = (RectTransform)new GameObject(name).transform;
            child.SetParent(parent, false);
            return child;
        }

        private RectTransform m_Content;

        // A placeholder ScrollRect gets a blank Content child, as a prefab's would be wired.
        public RectTransform content
        {
            get { return m_Content == null ? (m_Content = BlankChild(transform, "Content")) : m_Content; }
            set { m_Content = value; }
        }
    }
}
