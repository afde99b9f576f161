/*
 * Animates a localized loading label by appending zero to three dots, moving one step each time
 * more than m_Offset seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;


namespace Garvibex.UI
{
    public class  LoadingText : MonoBehaviour
    {
        public Text m_Text;
        public float m_Offset = 0.3f;
        private float m_Timer;
        private int m_TextStep;

        void Update()
        {
            m_Timer += Time.deltaTime;
            // The timer resets to 0 instead of subtracting m_Offset, so leftover time is dropped
            // and each step takes at least m_Offset seconds.
            if (m_Timer > m_Offset)
            {
                m_Timer = 0;
                ChangeText();
            }
        }

        private void ChangeText()
        {
            // Fetched on every step, so a language change shows on the next tick.
            string loadinstirng = GameUtility.GetString(StringType.Common_Loading);
            m_TextStep++;
            // The step cycles 1, 2, 3, 0; because it starts at 0, the very first change shows one
            // dot.
            if (m_TextStep > 3)
            {
                m_TextStep = 0;
            }
            if (m_TextStep == 0)
            {
                m_Text.text = loadinstirng;
            }
            else if (m_TextStep == 1)
            {
                m_Text.text = loadinstirng + ".";
            }
            else if (m_TextStep == 2)
            {
                m_Text.text = loadinstirng + "..";
            }
            else if (m_TextStep == 3)
            {
                m_Text.text = loadinstirng + "...";
            }
        }
    }
}
