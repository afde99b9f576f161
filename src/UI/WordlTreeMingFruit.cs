/*
 * A world-tree fruit that reports itself as FruitType.MingFruit and, when claimed, runs the same
 * reward steps as the base fruit plus a Ming plant-time increment and a refresh of the world-tree
 * badge.
 */
using UnityEngine;
using UnityEngine.UI;

using Datas;
using Common;
using PelviRio;

namespace Garvibex.UI
{
    public class WordlTreeMingFruit : WorldTreeFruit
    {
        public override void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata)
        {
            base.InitFruit(manager, plantdata);
            // Set after the base call because the base sets NormalFruit on success. This also runs
            // on the base's error path.
            m_FruitType = FruitType.MingFruit;
        }

        public override bool GetReward(bool force = false)
        {
            bool result = false;
            if (CanGet || force)
            {
                // Uses CanGet, the same flag the base checks; force skips the check.
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.AddItem(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit);
                Singleton<UserDataManager>.Instance.UserInfoData.AddMingFruitPlantTime();
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(FruitIndex);
                result = true;
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WorldTree);
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeGetFruitEvent(FruitItemData.Id, SeedData.FruitRewardItem);
            }
            return result;
        }
    }
}
