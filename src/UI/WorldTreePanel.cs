using System.Collections.Generic;
using Common;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The world tree: a seed from the package is planted in a free fruit slot (the Ming fruit's
    /// slot while today's Ming fruits are still to come) and shows in the slot of its index. A ripe
    /// fruit gives its reward when clicked; a growing one opens its seed level-up, or ripens at
    /// once for coins by the minute left (GameConfig WorldTreeFruitQuickCompletePrice). A fruit
    /// levelled up shows and pays as its new seed.
    /// </summary>
    public class WorldTreePanel : UIPanelBase
    {
        [SerializeField] private WordlTreeMingFruit m_MingFruit;
        [SerializeField] private WorldTreeFruit m_Fruit1;
        [SerializeField] private WorldTreeFruit m_Fruit2;
        [SerializeField] private WorldTreeFruit m_Fruit3;
        [SerializeField] private Text m_PlantCount;
        private List<WorldTreeFruit> m_Fruits = new List<WorldTreeFruit>();
        private bool m_SeedChanged;

        void Awake()
        {
            Singleton<EventSystem>.Instance.RefreshSeedPackageHandler += OnRefreshSeedPackage;
        }

        void OnDestroy()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshSeedPackageHandler -= OnRefreshSeedPackage;
            }
        }

        // Fired before the fruit's plant takes its new seed: the fruits take it on the next frame.
        private void OnRefreshSeedPackage(object sender, System.EventArgs arg)
        {
            m_SeedChanged = true;
        }

        public void InitPanel()
        {
            m_Fruits = new List<WorldTreeFruit> { m_MingFruit, m_Fruit1, m_Fruit2, m_Fruit3 };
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

        // A fruit whose plant was picked leaves its slot.
        void Update()
        {
            List<WorldTreePlantData> plants = Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlants();
            for (int i = 0; i < m_Fruits.Count; i++)
            {
                if (m_Fruits[i].gameObject.activeSelf && !plants.Exists(p => p.Index == i))
                {
                    m_Fruits[i].HideFruit();
                }
                else if (m_SeedChanged && m_Fruits[i].gameObject.activeSelf)
                {
                    m_Fruits[i].InitFruit(this, plants.Find(p => p.Index == i));
                }
            }
            m_SeedChanged = false;
            m_PlantCount.text = plants.Count.ToString();
        }

        public void OnPlantSeedClick(int seedId)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            for (int i = 0; i < m_Fruits.Count; i++)
            {
                bool free = !m_Fruits[i].gameObject.activeSelf && (i > 0 || user.UserInfoData.IsMingFruitCanPlant());
                if (free)
                {
                    if (user.UserPackageData.UseItem(seedId, 1))
                    {
                        user.UserInfoData.AddWorldTreePlant(i, seedId);
                        user.WriterToFile(UserDataType.PackageData);
                        InitPanel();
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenQuickGainPanel(seedId, UIPanelType.None);
                    }
                    return;
                }
            }
        }

        public void OnFruitClick(WorldTreeFruit fruit)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(fruit);
        }

        /// <summary>
        /// The growing fruit of the slot ripens now, for its price.
        /// </summary>
        public void OnQuickGrowClick(int index)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            WorldTreeFruit fruit = m_Fruits[index];
            if (!fruit.gameObject.activeSelf || fruit.CanGet)
            {
                return;
            }
            double leftMin = fruit.SeedData.GrowTime + Singleton<TimeManager>.Instance.GetLeftTime(fruit.StartTime).TotalMinutes;
            int cost = Mathf.CeilToInt((float)leftMin * GameConfigDataManager.Instance.WorldTreeFruitQuickCompletePrice);
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
                return;
            }
            Singleton<UserDataManager>.Instance.AddCoin(-cost);
            fruit.QuickGrowEnd();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
