// Stands in for UnityEngine.UI.Slider: a value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float m_Value;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }

        private RectTransform m_HandleRect;

        public RectTransform handleRect
        {
            // Unset, this stub makes a blank "Handle" child; Unity returns null.
            get { return m_HandleRect == null ? (m_HandleRect = ScrollRect.BlankChild(transform, "Handle")) : m_HandleRect; }
            set { m_HandleRect = value; }
        }
    }
}
