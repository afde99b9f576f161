/*
 * Tests that reset the engine, run the full GameDataManager.Init, and read values back through
 * each data manager. TableErrors filters the engine log for errors about tables or rows, and the
 * first test expects none. The tests check level and board layouts, items, characters, stores,
 * draws, strings, tasks, events and unlock rules. They also check that a missing table file is
 * logged once while the other tables still load.
 */
using System.IO;
using System.Linq;
using Garvibex.UI;
using PelviRio;
using UnityEngine.Host;
using Xunit;

namespace Garvibex.Tests
{
    public class DataTests
    {
        static string[] TableErrors()
        {
            // " row " is padded with spaces so that words merely containing "row", such as
            // "arrow", do not count.
            return Engine.Log.Where(line => line.StartsWith("Error:") && (line.Contains("data table") || line.Contains(" row "))).ToArray();
        }

        [Fact]
        public void InitLoadsEveryTableAndTheLevelsWithTheirBoards()
        {
            Engine.Reset();
            Singleton<GameDataManager>.Instance.Init();
            Assert.Empty(TableErrors());

            LevelData first = LevelDataManager.Instance.GetData(150001);
            Assert.Equal(LevelType.Normal, first.LevelType);
            Assert.Equal(LimitType.move, first.LimitType);
            Assert.Equal(20, first.LimitValue);
            Assert.Equal(140001, (int)first.CollectTarget[0].Type);
            LevelPanData pan = LevelPanDataManager.Instance.GetData(first.LevelPanID);
            // The board config has one row list per PANHEIGHT row.
            Assert.Equal(CoreDefine.PANHEIGHT, pan.PanConfig.Count);
            Assert.Equal(160001, pan.PanConfig[8][8]);
            Assert.Equal(0, pan.BlockConfig[4][4]);
            Assert.Empty(pan.TransporterConfig);
            Assert.Equal(160004, LevelPanDataManager.Instance.GetData(2).PanConfig[0][0]);

            Assert.Equal(LimitType.time, LevelDataManager.Instance.GetData(150003).LimitType);
            // These are the pool 1 boss levels that CostJobTests opens when a try is refused.
            Assert.Equal(new[] { 150010, 150011 }, LevelDataManager.Instance.GetAllHighLevelByPool(1));
            Assert.Equal(14, HighLevelRewardDataManager.Instance.GetAllRewardByLevel(150010).Count);
            Assert.Equal(3, LevelDataManager.Instance.GetData(LevelDataManager.Instance.RandomWantedLevel()).WantedEnemyList.Count);
            LevelData week = LevelDataManager.Instance.GetData(LevelDataManager.Instance.RandomWeekBattleLevel());
            Assert.Equal(new[] { 100, 1000 }, week.WeekBattle.DailyNeedNum);
            Assert.Equal("Scene 2", LevelSceneDataManager.Instance.GetSceneName(LevelScene.Scene2));
        }

        [Fact]
        public void ItemsCharactersStoresAndDrawsReadBack()
        {
            Engine.Reset();
            Singleton<GameDataManager>.Instance.Init();

            Assert.Equal(60001, ItemDataManager.Instance.GetData(99001).GetCharacterId());
            UserItemData pieces = ItemDataManager.Instance.GetItemToPiece(99003);
            Assert.Equal(99103, pieces.ItemId);
            Assert.Equal(30, pieces.Data.GetPieceData().NeedCount);
            Assert.Equal(2, ItemDataManager.Instance.GetData(97001).GetGiftBoxHad().Count);
            Assert.Equal(96002, ItemDataManager.Instance.GetData(96001).GetSeedData().CompoundItemId);
            Assert.Null(ItemDataManager.Instance.GetData(90001).GetSeedData());

            Assert.Equal("Char_HuoHu", CharModelDataManager.Instance.GetData(CharacterDataManager.Instance.GetData(60003).ModelId).ModelName);
            // Character 61001 exists but is not among the characters a player can use.
            Assert.DoesNotContain(61001, CharacterDataManager.Instance.GetAllCanUseCharacter());
            Assert.Equal("icon_huohu1", GameConfigDataManager.Instance.GetIconStr(1));
            Assert.Equal(60, GameConfigDataManager.Instance.CallOneStoreCost);

            Assert.Equal(IAPType.OneRMB, IAPDataManager.Instance.GetIAPDataByProductName("com.peldatro.maozhiming.1rmb").IAPType);
            Assert.Equal(4, EnergyLvDataManager.Instance.GetLvDataByProductName("com.peldatro.maozhiming.energyLv4").Id);
            Assert.Equal(190, StoreCoinDataManager.Instance.GetDataByProductName("com.peldatro.maozhiming.180coin").Count);
            Assert.True(StoreItemDataManager.Instance.GetDataByItemId(GameUtility.SweepItemId).IsInDisCount);
            Assert.False(StoreItemDataManager.Instance.GetDataByItemId(90016).IsInDisCount);

            Assert.Contains(FirCallTenDataManager.Instance.RandomOne().ItemId, new[] { 99001, 99003, 99004, 99005, 99006, 99007 });
            Assert.Equal(4, DivinationDataManager.Instance.GetCanDrowItemList().Count);
        }

        [Fact]
        public void EventsTasksAndStringsReadBack()
        {
            Engine.Reset();
            Singleton<GameDataManager>.Instance.Init();

            Assert.Equal("Not enough coins", GameUtility.GetString(StringType.CoinNotEnough));
            DailyTaskData task = DailyTaskDataManager.Instance.GetData(2);
            Assert.Equal(DailyTaskType.NormalLevel, task.TaskType);
            Assert.Equal("Pass 3 levels", task.TaskDes);

            Assert.True(ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Sign).IsOpen);
            ActiveData doubleDrop = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DoubleDrop);
            Assert.True(doubleDrop.IsClose);
            // Because DoubleDrop is closed, IsActiveOpen reports it as not open.
            Assert.False(ActiveDataManager.Instance.IsActiveOpen(ActiveType.DoubleDrop));
            Assert.DoesNotContain(ActiveDataManager.Instance.GetAllActiveData(), data => data.Type == ActiveType.WeekBattle);
            Assert.Equal("HummerPlot", TutorialDataManager.Instance.GetData(171001).PlotName);
            Assert.Equal(0.5f, BlockEffectDataManager.Instance.GetData(79).EliTime);
        }

        [Fact]
        public void FunctionsAndWantedEnemiesOpenByTheLevelIndex()
        {
            Engine.Reset();
            Singleton<GameDataManager>.Instance.Init();
            UserLevelData level = Singleton<UserDataManager>.Instance.UserLevelData;
            LevelData wanted = LevelDataManager.Instance.GetData(151001);

            // At level index 2, LvUp is unlocked but WeekBattle is not, two wanted enemies can be
            // fought and the third is locked; at index 3, WeekBattle unlocks.
            level.ResetLevel(2);
            Assert.True(UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.LvUp));
            Assert.False(UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle));
            Assert.Equal(2, wanted.GetWantedCanPlayEnemyCount());
            Assert.True(wanted.WantedEnemyList[2].IsEnemyLock());

            level.ResetLevel(3);
            Assert.True(UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.WeekBattle));
        }

        [Fact]
        public void MissingTableFileIsReportedAndTheRestStillLoads()
        {
            // The table file sits under the test output's Resources/Data; it is renamed with an
            // .off suffix so Init cannot find it.
            string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Data", "TipText.txt");
            File.Move(file, file + ".off");
            try
            {
                Engine.Reset();
                Singleton<GameDataManager>.Instance.Init();
                Assert.Contains("Error: data table TipText is missing", Engine.Log);
                // Exactly one table error appears, so the missing file does not cause errors in
                // other tables.
                Assert.Single(TableErrors());
                Assert.NotNull(TipImageDataManager.Instance.GetData(1));
                Assert.NotNull(LevelDataManager.Instance.GetData(150001));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests find the file again.
                File.Move(file + ".off", file);
            }
        }
    }
}
