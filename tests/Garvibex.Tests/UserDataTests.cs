/*
 * Checks that user data saved through UserDataManager comes back after a reload, that a damaged
 * save is read from its backup, and that a save damaged together with its backup resets all data
 * to defaults. The constructor gives each test its own empty save folder and builds the UI and
 * game data that UserDataManager and the panels need. Dispose resets the engine and deletes that
 * folder. Reload runs Init on the singleton again, so every check made after it sees the values
 * read back from disk.
 */
using System;
using System.IO;
using Garvibex.UI;
using PelviRio;
using UnityEngine.Host;
using Xunit;

namespace Garvibex.Tests
{
    public class UserDataTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a new folder and no test
        /// sees another test's saves.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-save-" + Guid.NewGuid().ToString("N"));

        public UserDataTests()
        {
            // Clears engine state left by an earlier test before the save path is pointed at this
            // folder.
            Engine.Reset();
            Engine.PersistentDataPath = m_Dir;
            // GameUIManager.Instance only exists once this prefab is instantiated, and the draw
            // test uses it.
            UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("GameUIManager"));
            Singleton<GameDataManager>.Instance.Init();
        }

        public void Dispose()
        {
            Engine.Reset();
            // The delete is recursive, so it removes the save files and their backups.
            Directory.Delete(m_Dir, true);
        }

        private static UserDataManager Reload()
        {
            UserDataManager.Instance.Init();
            return UserDataManager.Instance;
        }

        private void Damage(string file)
        {
            // Replaces the named save file, such as "InfoData" or "BACKUPPackageData", with text
            // that is not a save, so its next read fails.
            File.WriteAllText(Path.Combine(m_Dir, file), "BROKEN-SAVE");
        }

        [Fact]
        public void EachSaveComesBackAsSavedAfterReload()
        {
            // Only the info, level and package data are written with WriterToFile. The coins,
            // character and notice still come back after the reload, so those calls must save for
            // themselves.
            UserDataManager data = Reload();
            data.UserInfoData.Name = "Mira";
            data.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
            data.WriterToFile(UserDataType.InfoData);
            data.UserLevelData.AddUnLockFriend(12, 3);
            data.WriterToFile(UserDataType.LevelData);
            data.AddCoin(250);
            data.UserCharacterData.ForStartGame();
            data.UserPackageData.AddItem(new UserItemData(90016, 4));
            data.WriterToFile(UserDataType.PackageData);
            data.UserNoticeBoxData.AddNotice(new UserNoticeData(30, NoticeType.BonusNotice));

            data = Reload();

            Assert.Equal("Mira", data.UserInfoData.Name);
            // Completing the StartGame tutorial and saving InfoData is what turns this flag off.
            Assert.False(data.IsPlayerFirstInGame);
            // The second argument of AddUnLockFriend is the key for GetUnLockFriend, so key 3
            // returns friend 12.
            Assert.Equal(new[] { 12 }, data.UserLevelData.GetUnLockFriend(3));
            Assert.Equal(250, data.UserCurrencyData.Coin);
            Assert.NotNull(data.UserCharacterData.GetCharacterHad(60003));
            Assert.Single(data.UserCharacterData.GetAllOnBattleCharacter());
            Assert.Equal(4, data.UserPackageData.GetItemCount(90016));
            UserNoticeData notice = Assert.Single(data.UserNoticeBoxData.GetDataByType(NoticeType.BonusNotice));
            Assert.Equal(30, notice.NoticeArg);
            Assert.True(data.UserNoticeBoxData.HadNewSystemNotice());
        }

        [Fact]
        public void DamagedSaveIsReadFromItsBackup()
        {
            UserDataManager data = Reload();
            data.UserInfoData.Name = "Mira";
            data.AddCoin(70);
            // The backup holds the name "Mira" and 70 coins. Then "Noor" is written and 5 coins
            // are added, giving 75. Damaging both files makes the reload use the backup, so the
            // checks expect "Mira" and 70.
            data.SaveBackUp();
            data.UserInfoData.Name = "Noor";
            data.WriterToFile(UserDataType.InfoData);
            data.AddCoin(5);
            Damage("InfoData");
            Damage("CurrencyData");

            data = Reload();
            Assert.Equal("Mira", data.UserInfoData.Name);
            Assert.Equal(70, data.UserCurrencyData.Coin);
        }

        [Fact]
        public void SaveDamagedWithItsBackupResetsEverySaveToDefaults()
        {
            UserDataManager data = Reload();
            int startEnergy = data.UserCurrencyData.Energy;
            data.UserInfoData.Name = "Mira";
            data.WriterToFile(UserDataType.InfoData);
            data.AddCoin(70);
            data.SaveBackUp();
            // Only the package file and its backup are damaged, yet the coins, the name and the
            // energy all go back to their start values.
            Damage("PackageData");
            Damage("BACKUPPackageData");

            data = Reload();

            Assert.Equal(0, data.UserCurrencyData.Coin);
            Assert.Equal(startEnergy, data.UserCurrencyData.Energy);
            Assert.Equal(string.Empty, data.UserInfoData.Name);
        }

        [Fact]
        public void CoinsEnergyAndItemsAddedAndSpentAreWhatIsSaved()
        {
            UserDataManager data = Reload();
            int energy = data.UserCurrencyData.Energy;
            // 100 - 30 leaves 90 coins, which is the value checked after the reload.
            data.AddCoin(100);
            data.AddCoin(-30);
            data.AddEnergy(-5);
            data.AddItem(90016, 3);
            data.AddItem(97001, 2);
            data.AddItem(99003);
            data.AddItem(99003);

            data = Reload();
            Assert.Equal(90, data.UserCurrencyData.Coin);
            // The test never sets the cash, character 60002 or item 99103 directly.
            Assert.Equal(1000, data.UserCurrencyData.Cash);
            Assert.NotNull(data.UserCharacterData.GetCharacterHad(60002));
            Assert.Equal(10, data.UserPackageData.GetItemCount(99103));
            Assert.Equal(energy - 5, data.UserCurrencyData.Energy);
            Assert.Equal(3, data.UserPackageData.GetItemCount(90016));

            // Asking for 4 when 3 are held fails. Using 2 then leaves 1, and the reload shows that
            // count was saved.
            Assert.False(data.UserPackageData.UseItem(90016, 4));
            Assert.True(data.UserPackageData.UseItem(90016, 2));
            Assert.Equal(1, Reload().UserPackageData.GetItemCount(90016));
        }
    
        [Fact]
        public void DrawWithTooFewCoinsSpendsNothing()
        {
            UserDataManager data = Reload();
            data.UserCurrencyData.SetFreeCallTime();
            // The coins are one short of the cost of one draw.
            data.AddCoin(GameConfigDataManager.Instance.CallOneStoreCost - 1);
            GameUIManager.Instance.Init();
            GameUIManager.Instance.OpenCallStorePanel();
            CallStorePanel panel = (CallStorePanel)UnityEngine.Object.FindObjectOfType(typeof(CallStorePanel));

            panel.OnCallOneButtonClick();

            data = Reload();
            // After the refused draw, the coins, the items and character 60003 are all as they
            // were before the click.
            Assert.Equal(GameConfigDataManager.Instance.CallOneStoreCost - 1, data.UserCurrencyData.Coin);
            Assert.Empty(data.UserPackageData.GetAllItem());
            Assert.Null(data.UserCharacterData.GetCharacterHad(60003));
        }
    }
}
