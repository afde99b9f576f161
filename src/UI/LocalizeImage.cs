/*
 * Keeps an Image's sprite in the user's language: it applies the localized sprite once in Awake,
 * then reapplies it on each localize refresh raised by the event system, from Start until the
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class LocalizeImage : MonoBehaviour
    {
        private Image m_Image;

        public string m_SpriteName;

        /// <summary>
        /// The sprite is loaded before the language suffix is added; GetLocalizeSprite adds the
        /// suffix itself, so the first image is already in the user's language.
        /// </summary>
        void Awake()
        {
            RefreshLocalizeEvent(this, null);

            LanguageType language = Singleton<UserDataManager>.Instance.UserInfoData.Language;
            // Chinese keeps the base name; any other language appends an underscore and its enum
            // name, so "title" with language X becomes "title_X" for later refreshes. The EndsWith
            // check stops the suffix from being added twice.
            if (language != LanguageType.Zh_CN && !m_SpriteName.EndsWith(language.ToString()))
            {
                m_SpriteName = m_SpriteName + "_" + language.ToString();
            }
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
            // The event system instance may already be null when this object is destroyed, so the
            // unsubscribe is guarded.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshLocalizeHandler -= RefreshLocalizeEvent;
            }
        }

        private void RefreshLocalizeEvent(object obj, System.EventArgs arg)
        {
            // The Image is looked up on first use and cached; without one, refreshes do nothing.
            if (m_Image == null)
            {
                m_Image = GetComponent<Image>();
            }

            if (m_Image != null)
            {
                SpriteUtility.GetLocalizeSprite(m_Image, m_SpriteName, true);
            }
        }
    }
}
