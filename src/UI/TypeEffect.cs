using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Typewriter for the Text on this object: StartType takes the text it holds and shows it a
    /// few letters a frame; Finish shows all of it. myEvent fires once when a typing ends.
    /// </summary>
    public class TypeEffect : MonoBehaviour
    {
        public float CharsPerSecond = 20f;
        public UnityEvent myEvent = new UnityEvent();

        private Text m_Text;
        private string m_Words = string.Empty;
        private float m_Timer;
        private bool m_IsTyping;

        public void StartType()
        {
            m_Text = GetComponent<Text>();
            m_Words = m_Text != null ? m_Text.text : string.Empty;
            if (m_Text != null)
            {
                m_Text.text = string.Empty;
            }
            m_Timer = 0f;
            m_IsTyping = true;
        }

        void Update()
        {
            if (!m_IsTyping)
            {
                return;
            }
            m_Timer += Time.deltaTime;
            int count = Mathf.Min(m_Words.Length, (int)(m_Timer * CharsPerSecond));
            if (m_Text != null)
            {
                m_Text.text = m_Words.Substring(0, count);
            }
            if (count >= m_Words.Length)
            {
                Finish();
            }
        }

        public void Finish()
        {
            if (!m_IsTyping)
            {
                return;
            }
            m_IsTyping = false;
            if (m_Text != null)
            {
                m_Text.text = m_Words;
            }
            myEvent.Invoke();
            myEvent.RemoveAllListeners();
        }
    }
}
