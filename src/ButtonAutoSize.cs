/*
 * Gives a button press feedback by scaling its transform to m_PressScale on pointer down and back
 * to one on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex
{
    /// <summary>
    /// Shrinks its button while pressed; a disabled one stays its size.
    /// </summary>
    public class ButtonAutoSize : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float m_PressScale = 0.9f;

        private bool m_Disable = false;

        public void SetDisable(bool disable)
        {
            m_Disable = disable;
            // Disabling restores full size at once, so a button disabled mid-press is not left
            // shrunk.
            if (disable)
            {
                transform.localScale = Vector3.one;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!m_Disable)
            {
                transform.localScale = Vector3.one * m_PressScale;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release always resets the scale, whether the button is disabled or not.
            transform.localScale = Vector3.one;
        }
    }
}
