using System;
using System.IO;
using System.Threading;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    public class WorldMapTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-worldmap-" + Guid.NewGuid().ToString("N"));

        // Requests still out (to the closed port) end here: the network manager outlives the test.
        public void Dispose()
        {
            System.Collections.IList pending = (System.Collections.IList)typeof(PelviRio.NetworkManager)
                .GetField("m_InProgramHttp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(PelviRio.NetworkManager.Instance);
            for (int i = 0; i < 500 && pending.Count > 0; i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(2);
            }
            Engine.Reset();
            Directory.Delete(m_Dir, true);
        }

        private static UserDataManager User
        {
            get { return UserDataManager.Instance; }
        }

        // Guest start from the start scene into the World (no server answers: port 9), past the
        // demo level.
        private WorldMainPanel World()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            for (int i = 0; i < 3000 && !GameManager.Instance.InitOk; i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(1);
            }
            Engine.RunFrames(60);
            User.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
            Engine.Find("Scene0Manager").GetComponent<Scene0Manager>().GuestLoginButtonClick();
            return BackToWorld();
        }

        // The World loaded again, as after a battle.
        private static WorldMainPanel BackToWorld()
        {
            if (Engine.Scene == "World")
            {
                LevelManager.Instance.LoadLevel(Level.World);
                Engine.RunFrames(2);
            }
            for (int i = 0; i < 600 && Engine.Find("WorldMain/WorldMainPanel") == null; i++)
            {
                Engine.RunFrames(1);
            }
            Engine.RunFrames(10);
            return Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
        }

        private static T Shown<T>() where T : Object
        {
            Engine.RunFrames(20);
            return Object.FindObjectOfType<T>();
        }

        // The player's click on a level of the map; false when nothing there takes it.
        private static bool Press(string scene, int level)
        {
            return Engine.Pointer("click", Engine.Find("WorldMain/" + scene + "/Level " + level), Vector2.zero);
        }

        private static void Pass(int from, int to)
        {
            for (int id = from; id <= to; id++)
            {
                User.UserLevelData.PassLevel(id, 1, 100);
            }
        }

        [Fact]
        public void AnOpenLevelIsPressedOnTheMapAndOpensItsPanelALockedOneIsNot()
        {
            World();

            Assert.False(Press("Scene 1", 2));
            Assert.Null(Shown<UILevelPanel>());
            Assert.True(Press("Scene 1", 1));
            Assert.Equal("Level 1", Shown<UILevelPanel>().transform.Find("LevelTitle").GetComponent<Text>().text);
            Assert.Equal(150001, GameManager.Instance.CurrentLevel);
        }

        [Fact]
        public void TheGateAfterLevel3HoldsTheMapUntilCoinsOpenIt()
        {
            WorldMainPanel map = World();
            GameObject cloud = map.m_UnLockCloud.transform.Find("Cloud").gameObject;
            Assert.False(cloud.activeSelf);
            Pass(150001, 150003);
            map = BackToWorld();
            cloud = map.m_UnLockCloud.transform.Find("Cloud").gameObject;

            Assert.True(cloud.activeSelf);
            Assert.Equal("Scene 1", map.m_SceneName.text);
            Assert.False(Press("Scene 2", 4));
            User.AddCoin(29 - User.UserCurrencyData.Coin);
            map.m_UnLockCloud.OnCloudClick();
            UnLockPanel gate = Shown<UnLockPanel>();
            Assert.Equal("30", gate.m_NeedCoin.text);
            gate.OnCoinUnLockClick();
            Assert.NotNull(Shown<ConfBoxPanel>());
            Assert.False(Press("Scene 2", 4));

            User.AddCoin(1);
            gate.OnCoinUnLockClick();
            Engine.RunFrames(20);
            Assert.False(cloud.activeSelf);
            Assert.Equal("Scene 2", map.m_SceneName.text);
            Assert.True(Press("Scene 2", 4));
            Assert.Equal(150004, GameManager.Instance.CurrentLevel);
        }

        // The next level is CurrentLevel + 1 (GameManager.IsPlayingLastLevel, LoadingMain): after
        // Level 9 it is the boss index, after the boss the normal level that follows it. A reset
        // to Level 3 (a friend's message) stands at the gate as a pass does.
        [Fact]
        public void TheBossIndexFollowsLevel9AndLevel11FollowsTheBoss()
        {
            World();
            User.UserLevelData.ResetLevel(3);
            Assert.Equal(150004, User.UserLevelData.TryUnLockLevel);
            User.UserLevelData.UnLockLevel();
            Pass(150004, 150009);
            BackToWorld();

            Assert.False(Press("Scene 2", 11));
            Assert.True(Press("Scene 2", 10));
            HighLevelPanel boss = Shown<HighLevelPanel>();
            Assert.Equal("Level 10", boss.m_LevelTitle.text);
            Assert.NotEqual(string.Empty, boss.transform.Find("Level1EnemyObj/EnemyName").GetComponent<Text>().text);

            User.UserLevelData.PassLevel(150011, 1, 100);
            Assert.Equal(150011, User.UserLevelData.CurrentLevel);
            BackToWorld();
            Assert.True(Press("Scene 2", 11));
            Assert.Equal(150012, GameManager.Instance.CurrentLevel);
            Assert.True(GameManager.Instance.IsPlayingLastLevel());
            Assert.Single(LevelDataManager.Instance.GetLevelIdsByIndex(1));
        }
    }
}
