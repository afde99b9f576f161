/*
 * Fills a Text with a localized string by id, once in Awake and again on every localize refresh
 * event for as long as the component lives; the Text component is found on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class LocalizeText : MonoBehaviour
    {
        public int m_StringId;
        private Text m_Text;

        void Awake()
        {
            RefreshLocalizeEvent(this, null);
        }

        void Start()
        {
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshLocalizeHandler += RefreshLocalizeEvent;
        }

        private void UnRegistEvent()
        {
            // Guarded because the event system instance can be null when this object is destroyed.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshLocalizeHandler -= RefreshLocalizeEvent;
            }
        }

        private void RefreshLocalizeEvent(object obj, System.EventArgs arg)
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            if (m_Text != null)
            {
                int newid = m_StringId;
                // Ids below 180000 are shifted up by 185000 before lookup, so 1200 reads string
                // 186200; ids of 180000 and above are used unchanged.
                if (m_StringId < 180000)
                {
                    newid += 185000;
                }

                m_Text.text = GameUtility.GetString(newid);
            }
        }
    }
}
