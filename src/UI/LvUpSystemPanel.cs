using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The hero's learning: the block being learned and the minutes done of those its step needs
    /// (a learning run counts as it goes), and the next block with its cash and level. A block is
    /// started for its cash (HeroLvUp); each of its steps is learned in six- or twelve-hour runs
    /// paid in cash by the hour (GameConfig), a run gives its random item when it ends and can be
    /// finished early for coins by the hour left. It refreshes each time it is shown.
    /// </summary>
    public class LvUpSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_LearnBlock;
        [SerializeField] private Text m_LearnTime;
        [SerializeField] private Text m_NextBlock;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            HeroData hero = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            if (hero.StartLearnMin > 0 && GetRunLeftMin(hero) == 0)
            {
                EndLearnRun(hero);
            }
            RefreshPanel();
            base.ShowPanelDirect(type, NeedMask);
        }

        private void RefreshPanel()
        {
            HeroData hero = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            m_LearnBlock.text = hero.InProgressLearnBlock.ToString();
            if (GetNeedMin(hero) > 0)
            {
                int nowMin = hero.NowMin + hero.StartLearnMin - GetRunLeftMin(hero);
                m_LearnTime.text = string.Format("{0}/{1}", nowMin, GetNeedMin(hero));
            }
            else
            {
                m_LearnTime.text = string.Empty;
            }
            HeroLvUpData next = GetNextBlock(hero);
            m_NextBlock.text = next == null ? string.Empty : string.Format("{0} {1} {2}", next.LearnBlockType, next.NeedCash, next.NeedLevel);
        }

        // The first block neither learned nor in progress.
        private static HeroLvUpData GetNextBlock(HeroData hero)
        {
            List<HeroLvUpData> all = HeroLvUpDataManager.Instance.GetAllData();
            return all.Find(d => !hero.AddBlockType.Contains(d.LearnBlockType) && d.LearnBlockType != hero.InProgressLearnBlock);
        }

        // Minutes the step in progress needs; 0 without a block in progress.
        private static int GetNeedMin(HeroData hero)
        {
            HeroLvUpData data = HeroLvUpDataManager.Instance.GetDataByBlockType(hero.InProgressLearnBlock);
            return hero.InProgressLearnBlock == LearnBlockType.None || data == null ? 0 : (int)(data.NeedHour[hero.LearnProgress] * 60);
        }

        // Minutes of the learning run still to go.
        private static int GetRunLeftMin(HeroData hero)
        {
            int passed = (int)(-Singleton<TimeManager>.Instance.GetLeftTime(hero.StartLearnTime).TotalMinutes);
            return Math.Max(0, hero.StartLearnMin - passed);
        }

        /// <summary>
        /// Starts the next block, when no block is in progress, for its cash from its level on.
        /// </summary>
        public void OnLearnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            HeroData hero = user.UserCharacterData.HeroData;
            HeroLvUpData next = GetNextBlock(hero);
            if (hero.InProgressLearnBlock != LearnBlockType.None || next == null)
            {
                return;
            }
            if (user.UserLevelData.CurrentLevelIndex < next.NeedLevel)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedPassLevel);
            }
            else if (user.UserCurrencyData.Cash < next.NeedCash)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
            else
            {
                user.AddCash(-next.NeedCash);
                hero.InProgressLearnBlock = next.LearnBlockType;
                hero.LearnProgress = 0;
                hero.NowMin = 0;
                hero.StartLearnMin = 0;
                SaveAndRefresh();
            }
        }

        public void OnLearnSixHourClick()
        {
            StartLearnRun(6, GameConfigDataManager.Instance.LearnSixHourCost);
        }

        public void OnLearnTwelveHourClick()
        {
            StartLearnRun(12, GameConfigDataManager.Instance.LearnTwelveHourCost);
        }

        // A run of the hours, or of what the step still needs when less, paid by the hour.
        private void StartLearnRun(int hours, int hourCost)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            HeroData hero = user.UserCharacterData.HeroData;
            if (GetNeedMin(hero) == 0 || hero.StartLearnMin > 0)
            {
                return;
            }
            int runMin = Math.Min(hours * 60, GetNeedMin(hero) - hero.NowMin);
            int cost = Mathf.CeilToInt(runMin / 60f * hourCost);
            if (user.UserCurrencyData.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            user.AddCash(-cost);
            hero.StartLearnTime = Singleton<TimeManager>.Instance.GetTimeNow();
            hero.StartLearnMin = runMin;
            user.UserInfoData.AddDailyTaskCount(DailyTaskType.HeroLearn);
            SaveAndRefresh();
        }

        /// <summary>
        /// Ends the learning run now, for coins by the hour it still had to go.
        /// </summary>
        public void OnFinishButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            HeroData hero = user.UserCharacterData.HeroData;
            if (hero.StartLearnMin <= 0)
            {
                return;
            }
            int cost = Mathf.CeilToInt(GetRunLeftMin(hero) / 60f) * GameConfigDataManager.Instance.FinishLearnCost;
            if (user.UserCurrencyData.Coin < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
                return;
            }
            user.AddCoin(-cost);
            EndLearnRun(hero);
        }

        // The run's minutes count for the step; a step done moves on, and after the last one the
        // block is learned. The run gives the random item of its length.
        private void EndLearnRun(HeroData hero)
        {
            int item = hero.StartLearnMin > 6 * 60 ? GameConfigDataManager.Instance.LearnRandomItemTwelve : GameConfigDataManager.Instance.LearnRandomItemSix;
            hero.NowMin += hero.StartLearnMin;
            hero.StartLearnMin = 0;
            if (hero.NowMin >= GetNeedMin(hero))
            {
                hero.NowMin = 0;
                hero.LearnProgress++;
                if (hero.LearnProgress >= HeroLvUpDataManager.Instance.GetDataByBlockType(hero.InProgressLearnBlock).NeedHour.Count)
                {
                    hero.AddBlockType.Add(hero.InProgressLearnBlock);
                    hero.InProgressLearnBlock = LearnBlockType.None;
                    hero.LearnProgress = 0;
                }
            }
            List<UserItemData> reward = new List<UserItemData> { new UserItemData(item, 1) };
            Singleton<UserDataManager>.Instance.AddItem(reward);
            Singleton<GameUIManager>.Instance.OpenGetRewardPanel(reward);
            SaveAndRefresh();
        }

        private void SaveAndRefresh()
        {
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            RefreshPanel();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
