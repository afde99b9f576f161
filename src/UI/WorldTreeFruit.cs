/*
 * One planted slot on the world tree. InitFruit looks up the planted item and shows the slot only
 * if the item is a seed; otherwise it logs the ids and removes the plant from user data. While the
 * fruit grows, Update recomputes progress every 60 seconds from the stored start time, and the
 * fruit becomes claimable once elapsed minutes reach the seed's GrowTime. A claimable fruit shows
 * its ripe icon and a reward marker, and a click claims it; a click on a growing fruit goes to the
 * owning panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Datas;
using Common;
using PelviRio;

namespace Garvibex.UI
{
    public class WorldTreeFruit : MonoBehaviour
    {
        public Image m_FruitImage;
        public GameObject m_RewardObj;
        public Slider m_TimeSlider;
        public List<Image> m_Star;
        public GameObject m_LvUpAnim;

        private WorldTreePanel m_Manager;
        private ItemData m_FruitItemData;
        private SeedData m_SeedData;
        private DateTime m_starttime;
        private bool m_CanGet;
        /// <summary>
        /// Seconds since the last growth check; reset to 0 after each check.
        /// </summary>
        private float m_Timer;
        private int m_FruitIndex;
        protected FruitType m_FruitType;
        public ItemData FruitItemData { get { return m_FruitItemData; } }
        public SeedData SeedData { get { return m_SeedData; } }
        public bool CanGet { get { return m_CanGet; } }
        public DateTime StartTime { get { return m_starttime; } }
        public int FruitIndex { get { return m_FruitIndex; } }
        public FruitType FruitType { get { return m_FruitType; } }

        public virtual void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata)
        {
            m_Manager = manager;
            m_FruitIndex = plantdata.Index;
            m_FruitItemData = ItemDataManager.Instance.GetData(plantdata.ItemId);
            // On the error path below, the slot's active state, images and fruit type are left
            // unchanged.
            if (m_FruitItemData != null && m_FruitItemData.ItemType == ItemType.Seed)
            {
                gameObject.SetActive(true);
                m_starttime = plantdata.StartPlantTime;
                m_SeedData = m_FruitItemData.GetSeedData();
                if (m_SeedData != null)
                {
                    RefreshStar(m_FruitItemData.ItemStar);
                }
                // A fruit already stored as claimable skips the time calculation.
                m_CanGet = plantdata.CanGet;
                if (plantdata.CanGet)
                {
                    GrowEnd();
                }
                else
                {
                    RefreshTime();
                }
                RefreshImage();
                m_FruitType = FruitType.NormalFruit;
            }
            else
            {
                GameDebug.LogError(string.Format("fruititem error! id:{0},index{1}", plantdata.ItemId, plantdata.Index));
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);
            }
        }

        /// <summary>
        /// Centres the first star count icons. For 3 stars: half is 1 and the offset is -20, giving
        /// -20, 0, 20. For 4 stars: -40 + 10 = -30, giving -30, -10, 10, 30. Every icon is
        /// positioned, but only the first star icons are enabled.
        /// </summary>
        private void RefreshStar(int star)
        {
            int INTERVAL = 20;
            bool even = star % 2 == 0;
            int half = star / 2;
            int xoffset = -(INTERVAL * half);
            if (even)
            {
                xoffset += (int)(INTERVAL * 0.5f);
            }
            for (int i = 0; i < m_Star.Count; i++)
            {
                bool show = i < star;
                m_Star[i].enabled = show;
                m_Star[i].rectTransform.anchoredPosition = new Vector2(xoffset + (i * INTERVAL), 0);
            }
        }

        public void HideFruit()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (!m_CanGet)
            {
                m_Timer += Time.deltaTime;
                // Growth is checked about once a minute, so progress can lag by up to 60 seconds
                // after InitFruit's first check.
                if(m_Timer > 60f)
                {
                    RefreshTime();
                    m_Timer = 0;
                }
            }
            // The reward marker stays hidden while the reward panel is open.
            if (m_CanGet && !Singleton<GameUIManager>.Instance.IsRewardPanelShow())
            {
                m_RewardObj.SetActive(true);
            }
            else
            {
                m_RewardObj.SetActive(false);
            }
        }

        protected void RefreshTime()
        {
            if (m_SeedData == null)
            {
                return;
            }
            // The negated TotalMinutes of GetLeftTime is used as elapsed minutes, truncated to an
            // int. For example, a result of -30 minutes with GrowTime 120 gives a slider of 0.25.
            TimeSpan currentLeft = Singleton<TimeManager>.Instance.GetLeftTime((m_starttime));
            int max = m_SeedData.GrowTime;
            int current = (int)(-currentLeft.TotalMinutes);
            if (current >= max)
            {
                GrowEnd();
            }
            else
            {
                m_CanGet = false;
                m_TimeSlider.value = (float)current / (float)max;
            }
        }

        public void GrowEnd()
        {
            m_CanGet = true;
            m_TimeSlider.value = 1;
            RefreshImage();
        }

        /// <summary>
        /// Differs from GrowEnd only in also recording the grown state in user data via
        /// SetFruitGrowEnd.
        /// </summary>
        public void QuickGrowEnd()
        {
            m_CanGet = true;
            m_TimeSlider.value = 1;
            Singleton<UserDataManager>.Instance.UserInfoData.SetFruitGrowEnd(m_FruitIndex);
            RefreshImage();
        }

        private void RefreshImage()
        {
            // A grown seed shows its fruit icon; otherwise the planted item's icon is used.
            if (CanGet && m_SeedData != null)
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_SeedData.FruitIcon);
            }
            else
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_FruitItemData.ItemIcon);
            }
        }

        public void OnFruitClick()
        {
            if (CanGet)
            {
                GetReward();
            }
            else
            {
                m_Manager.OnFruitClick(this);
            }
        }

        public void PlayLvUpAnim()
        {
            GameUtility.PlayGameObjectAnim(m_LvUpAnim, 2f);
        }

        /// <summary>
        /// Returns true only when a reward was granted. force skips the growth check. The plant is
        /// removed from user data after the item is added.
        /// </summary>
        public virtual bool GetReward(bool force = false)
        {
            bool result = false;
            if (m_CanGet || force)
            {
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.AddItem(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit);
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);
                result = true;
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeGetFruitEvent(FruitItemData.Id, SeedData.FruitRewardItem);
            }
            return result;
        }
    }

}
