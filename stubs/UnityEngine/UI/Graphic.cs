// Stands in for UnityEngine.UI.Graphic and MaskableGraphic: the base of Text and Image, keeping color, material and raycastTarget.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Material m_Material;

        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public virtual Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }
}
