using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelviRio.UI
{
    /// <summary>
    /// Colours its text, and when asked its outline, by UIRewardType; the colours are listed in
    /// the enum's order.
    /// </summary>
    public class RewardItemText : MonoBehaviour
    {
        public Text m_Text;
        public Outline m_OutLine;
        public List<Color> m_TypeColors = new List<Color>();
        public List<Color> m_TypeOutLineColors = new List<Color>();

        public void SetRewardType(UIRewardType type, bool changeOutLine)
        {
            int index = (int)type;
            if (index < m_TypeColors.Count)
            {
                m_Text.color = m_TypeColors[index];
            }
            if (changeOutLine && index < m_TypeOutLineColors.Count)
            {
                SetOutLineColor(m_TypeOutLineColors[index]);
            }
        }

        public void SetOutLineColor(Color color)
        {
            m_OutLine.effectColor = color;
        }
    }
}
