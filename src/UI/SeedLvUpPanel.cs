/*
 * Upgrades a seed into the item it compounds into, opened from either the package or a world tree
 * fruit. Each InitPanel overload records its source, fills the before and after info, and enables
 * the upgrade button only when enough items are owned. The package path also lets the player
 * choose how many upgrades to perform. LvUpButtonClick dispatches on the recorded source. The
 * package path spends a multiple of the seed cost and adds that many upgraded items. The world
 * tree path spends the fruit's item and replaces the plant in that tree slot.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class SeedLvUpPanel : UIPanelBase
    {
        public WorldTreeLvUpInfo m_BeforeInfo;
        public WorldTreeLvUpInfo m_AfterInfo;

        public Text m_BeforeItemCount;
        public Button m_LvUpButton;
        public Text m_CompoundCountText;

        public GameObject m_SelectCountObj;
        public Image m_AddButton;
        public Image m_CutDownButton;
        public Image m_AddButtonGray;
        public Image m_CutDownButtonGray;

        /// <summary>
        /// The package-path state below is valid only after the seed overload of InitPanel.
        /// m_CompoundCount is kept between 1 and m_CanCompoundMaxCount by the add and cut-down
        /// handlers.
        /// </summary>
        private EquipItemData m_Currentseed;
        private int m_CompoundCount;
        private int m_SeedHadCount;
        private int m_SeedCompoundNeedCount;
        private int m_CanCompoundMaxCount;
        private Callback m_SuccessCallBack;

        private WorldTreeFruit m_CurrentFruit;
        /// <summary>
        /// packge = 0, worldtree = 1
        /// </summary>
        private SeedLvUpFromType m_PanelType;

        /// <summary>
        /// The source, callback and seed are stored first. The panel is shown only for a seed item
        /// with a nonzero CompoundItemId, so any other input leaves it hidden.
        /// </summary>
        public void InitPanel(EquipItemData seed, Callback successcallback)
        {
            m_PanelType = SeedLvUpFromType.Package;
            m_CurrentFruit = null;
            m_SelectCountObj.SetActive(true);
            m_SuccessCallBack = successcallback;
            m_Currentseed = seed;
            if (m_Currentseed != null && m_Currentseed.ItemData.ItemType == ItemType.Seed)
            {
                var data = m_Currentseed.ItemData.GetSeedData();
                if (data.CompoundItemId != 0)
                {
                    m_BeforeInfo.InitInfo(m_Currentseed.ItemData);
                    var afterseed = ItemDataManager.Instance.GetData(data.CompoundItemId);
                    m_AfterInfo.InitInfo(afterseed);
                    m_SeedHadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_Currentseed.ItemData.Id);
                    m_SeedCompoundNeedCount = data.NeedCount;
                    // Integer division gives the number of whole upgrades possible. For example, 7
                    // owned at 3 each gives 2. With fewer than the cost, the maximum is 0 while
                    // the count stays 1, the button is disabled, and both step buttons show gray.
                    m_CanCompoundMaxCount = m_SeedHadCount / m_SeedCompoundNeedCount;
                    m_CompoundCount = 1;
                    bool result = m_SeedHadCount >= m_SeedCompoundNeedCount;
                    m_LvUpButton.interactable = result;
                    m_LvUpButton.GetComponent<ButtonAutoSize>().SetDisable(!result);
                    RefreshAddCutDownButton();
                    ShowPanel(UIPanelType.None);
                }
            }
        }

        /// <summary>
        /// The world tree path has no count selector and performs one upgrade. A null fruit leaves
        /// the panel unshown.
        /// </summary>
        public void InitPanel(WorldTreeFruit fruit)
        {
            m_PanelType = SeedLvUpFromType.WorldTree;
            m_CurrentFruit = fruit;
            m_SelectCountObj.SetActive(false);
            if(m_CurrentFruit != null)
            {
                
                m_BeforeInfo.InitInfo(m_CurrentFruit.FruitItemData);
                var afterseed = ItemDataManager.Instance.GetData(m_CurrentFruit.SeedData.CompoundItemId);
                m_AfterInfo.InitInfo(afterseed);

                int currentCount = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_CurrentFruit.FruitItemData.Id);
                // The fruit path requires one item fewer than NeedCount. For example, a NeedCount
                // of 5 requires 4, shown as "currentCount/4".
                int needCount = m_CurrentFruit.SeedData.NeedCount - 1;
                m_BeforeItemCount.text = string.Format("{0}/{1}", currentCount, needCount);
                bool result = currentCount >= needCount;
                m_LvUpButton.interactable = result;
                m_LvUpButton.GetComponent<ButtonAutoSize>().SetDisable(!result);

                ShowPanel(UIPanelType.None);
            }
        }

        /// <summary>
        /// Shows the owned count against the total needed for the chosen number of upgrades. For
        /// example, 7 owned with 2 upgrades at 3 each shows "7/6".
        /// </summary>
        private void RefreshCountDes()
        {
            m_BeforeItemCount.text = string.Format("{0}/{1}", m_SeedHadCount, m_SeedCompoundNeedCount * m_CompoundCount);
        }

        private void RefreshCountText()
        {
            m_CompoundCountText.text = m_CompoundCount.ToString();
        }

        /// <summary>
        /// Increases the count up to the maximum. A click at the limit does nothing, not even the
        /// click sound.
        /// </summary>
        public void OnAddButtonClick()
        {
            if(m_CompoundCount < m_CanCompoundMaxCount)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_CompoundCount++;
                RefreshAddCutDownButton();
            }
        }

        public void OnCutDownButtonClick()
        {
            if(m_CompoundCount > 1)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_CompoundCount--;
                RefreshAddCutDownButton();
            }
        }

        /// <summary>
        /// Must run after every change to m_CompoundCount. It grays each step button at its bound
        /// and rewrites both count labels.
        /// </summary>
        private void RefreshAddCutDownButton()
        {
            bool result = m_CompoundCount <= 1;
            m_CutDownButton.enabled = !result;
            m_CutDownButtonGray.enabled = result;

            result = m_CompoundCount >= m_CanCompoundMaxCount;
            m_AddButton.enabled = !result;
            m_AddButtonGray.enabled = result;

            RefreshCountDes();
            RefreshCountText();
        }

        public void LvUpButtonClick()
        {
            if(m_PanelType == SeedLvUpFromType.Package)
            {
                PackageLvUpFunction();
            }
            else if(m_PanelType == SeedLvUpFromType.WorldTree)
            {
                WorldTreeLvUpFunction();
            }
        }

        /// <summary>
        /// Checks the seed again before spending. The upgraded items are added only when UseItem
        /// returns true for the full cost. The success callback runs before the panel closes, and
        /// the analytics event is sent with source code 2.
        /// </summary>
        private void PackageLvUpFunction()
        {
            if(m_Currentseed !=null && m_Currentseed.ItemData.ItemType == ItemType.Seed)
            {
                var data = m_Currentseed.ItemData.GetSeedData();
                if (data.CompoundItemId == 0)
                {
                    GameDebug.LogError("lvup seed data error compounditemid is 0, id is" + m_Currentseed.ItemData.Id);
                    return;
                }
                if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_Currentseed.ItemData.Id, m_CompoundCount * m_SeedCompoundNeedCount))
                {
                    Singleton<UserDataManager>.Instance.AddItem(data.CompoundItemId, m_CompoundCount);
                    if (m_SuccessCallBack != null)
                    {
                        m_SuccessCallBack();
                    }
                    ClosePanel();

                    Singleton<GameAnalysisManager>.Instance.SendWorldTreeLevelUpEvent(m_Currentseed.ItemData.Id, 2);
                }
                else
                {
                    GameDebug.LogError("use item error!, id:" + m_Currentseed.ItemData.Id);
                }
            }
            else
            {
                GameDebug.LogError("m_current fruit data is null");
            }
        }


        /// <summary>
        /// The order runs: spend NeedCount - 1 fruit items, fire the package refresh event, replace
        /// the plant at FruitIndex with the compound item, play the fruit's animation, close, play
        /// the sound, and send analytics with source code 1. A failed UseItem only logs an error.
        /// </summary>
        private void WorldTreeLvUpFunction()
        {
            if(m_CurrentFruit != null && m_CurrentFruit.SeedData != null && m_CurrentFruit.FruitItemData != null)
            {
                if (m_CurrentFruit.SeedData.CompoundItemId == 0)
                {
                    GameDebug.LogError("lvup seed data error compounditemid is 0, index is" + m_CurrentFruit.FruitIndex);
                    return;
                }
                if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_CurrentFruit.FruitItemData.Id,m_CurrentFruit.SeedData.NeedCount - 1))
                {
                    Singleton<EventSystem>.Instance.FireRefreshSeedPackageEvent(this, null);
                    Singleton<UserDataManager>.Instance.UserInfoData.
                        ReplaceWorldTreePlant(m_CurrentFruit.FruitIndex, m_CurrentFruit.SeedData.CompoundItemId) ;
                    m_CurrentFruit.PlayLvUpAnim();
                    ClosePanel();
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_FruitLvUp);

                    Singleton<GameAnalysisManager>.Instance.SendWorldTreeLevelUpEvent(m_CurrentFruit.FruitItemData.Id, 1);
                }
                else
                {
                    GameDebug.LogError("use item error!, id:" + m_CurrentFruit.FruitItemData.Id);
                }
            }
            else
            {
                GameDebug.LogError("m_current fruit data is null");
            }

           
        }
    }
}
