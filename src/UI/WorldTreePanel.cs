using System.Collections.Generic;
using Common;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The world tree: each planted seed shows in the fruit slot of its index. A ripe fruit gives
    /// its reward when clicked; a growing one opens its seed level-up.
    /// </summary>
    public class WorldTreePanel : UIPanelBase
    {
        public List<WorldTreeFruit> m_Fruits = new List<WorldTreeFruit>();
        [SerializeField] private Text m_PlantCount;

        public void InitPanel()
        {
            List<WorldTreePlantData> plants = Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlants();
            for (int i = 0; i < m_Fruits.Count; i++)
            {
                m_Fruits[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < plants.Count; i++)
            {
                if (plants[i].Index >= 0 && plants[i].Index < m_Fruits.Count)
                {
                    m_Fruits[plants[i].Index].InitFruit(this, plants[i]);
                }
            }
            m_PlantCount.text = plants.Count.ToString();
            ShowPanelDirect(UIPanelType.WorldTreePanel, false);
        }

        public void OnFruitClick(WorldTreeFruit fruit)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(fruit);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
