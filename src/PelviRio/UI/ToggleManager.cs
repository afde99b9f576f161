using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelviRio.UI
{
    /// <summary>
    /// A row of toggles of which one is on; switching one on tells the manager its index.
    /// </summary>
    public class ToggleManager : MonoBehaviour
    {
        public List<Toggle> m_Toggles = new List<Toggle>();

        private IToggleManager m_Manager;

        /// <summary>
        /// Switches the toggle at index on before listening, so the manager hears only later
        /// clicks.
        /// </summary>
        public void Init(IToggleManager manager, int index = 0)
        {
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                int toggleIndex = i;
                m_Toggles[i].onValueChanged.RemoveAllListeners();
                m_Toggles[i].isOn = i == index;
                m_Toggles[i].onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        // One of many: the others go off before the manager hears of it.
                        for (int j = 0; j < m_Toggles.Count; j++)
                        {
                            m_Toggles[j].isOn = j == toggleIndex;
                        }
                        OnToggleClick(toggleIndex);
                    }
                    else if (!m_Toggles.Exists(t => t.isOn))
                    {
                        // A click on the toggle that is on keeps it on.
                        m_Toggles[toggleIndex].SetIsOnWithoutNotify(true);
                    }
                });
            }
            m_Manager = manager;
        }

        /// <summary>
        /// Switches the toggle at index on and the others off, as a click on it does.
        /// </summary>
        public void ToggleClick(int index)
        {
            m_Toggles[index].isOn = true;
        }

        /// <summary>
        /// Tells the manager the toggle at index was switched on.
        /// </summary>
        public void OnToggleClick(int index)
        {
            if (m_Manager != null)
            {
                m_Manager.ToggleClick(index);
            }
        }
    }
}
