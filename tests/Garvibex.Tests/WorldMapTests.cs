/*
 * Starts a guest in the World with WorldJobTest.World and changes level progress through
 * UserDataManager. BackToWorld then reloads the map so it is drawn from that progress, and Press
 * clicks a level through Engine.Pointer. A false from Press is how the tests show that a level is
 * locked. Shown waits for animations to finish before reading which panel is open.
 */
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
    public class WorldMapTests : WorldJobTest
    {
        // The World loaded again, as after a battle.
        private static WorldMainPanel BackToWorld()
        {
            // In the World scene the level is loaded again so the panel is built anew. In any
            // other scene the loop only waits for the panel to appear.
            if (Engine.Scene == "World")
            {
                LevelManager.Instance.LoadLevel(Level.World);
                Engine.RunFrames(2);
            }
            // Waits up to 600 frames for the panel, then 10 more before reading it.
            for (int i = 0; i < 600 && Engine.Find("WorldMain/WorldMainPanel") == null; i++)
            {
                Engine.RunFrames(1);
            }
            Engine.RunFrames(10);
            return Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
        }

        // The player's click on a level of the map; false when nothing there takes it.
        private static bool Press(string scene, int level)
        {
            return Engine.Pointer("click", Engine.Find("WorldMain/" + scene + "/Level " + level), Vector2.zero);
        }

        private static void Pass(int from, int to)
        {
            // The range is inclusive, so 150001 to 150003 passes three levels.
            for (int id = from; id <= to; id++)
            {
                User.UserLevelData.PassLevel(id, 1, 100);
            }
        }

        [Fact]
        public void AnOpenLevelIsPressedOnTheMapAndOpensItsPanelALockedOneIsNot()
        {
            World();

            // On a new start Level 2 takes no click and opens no panel. Level 1 opens its panel
            // and sets CurrentLevel to 150001.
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
            // The gate cloud stays hidden until Level 3 is passed.
            Assert.False(cloud.activeSelf);
            Pass(150001, 150003);
            map = BackToWorld();
            cloud = map.m_UnLockCloud.transform.Find("Cloud").gameObject;

            Assert.True(cloud.activeSelf);
            Assert.Equal("Scene 1", map.m_SceneName.text);
            Assert.False(Press("Scene 2", 4));
            // Sets the coins to exactly 29, one under the cost of 30 shown on the gate. The unlock
            // then brings up a ConfBoxPanel, and Level 4 stays locked.
            User.AddCoin(29 - User.UserCurrencyData.Coin);
            map.m_UnLockCloud.OnCloudClick();
            UnLockPanel gate = Shown<UnLockPanel>();
            Assert.Equal("30", gate.m_NeedCoin.text);
            gate.OnCoinUnLockClick();
            Assert.NotNull(Shown<ConfBoxPanel>());
            Assert.False(Press("Scene 2", 4));

            // With 30 coins the unlock clears the cloud and moves the map title to Scene 2.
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
            // After the reset, the gate's target is 150004. UnLockLevel opens it without spending
            // coins.
            User.UserLevelData.ResetLevel(3);
            Assert.Equal(150004, User.UserLevelData.TryUnLockLevel);
            User.UserLevelData.UnLockLevel();
            Pass(150004, 150009);
            BackToWorld();

            // With 150009 passed, Level 10 is the open level and shows the boss panel, while Level
            // 11 stays locked.
            Assert.False(Press("Scene 2", 11));
            Assert.True(Press("Scene 2", 10));
            HighLevelPanel boss = Shown<HighLevelPanel>();
            Assert.Equal("Level 10", boss.m_LevelTitle.text);
            Assert.NotEqual(string.Empty, boss.transform.Find("Level1EnemyObj/EnemyName").GetComponent<Text>().text);

            // Passing 150011 makes it the current level, and pressing Level 11 then sets
            // GameManager's CurrentLevel to 150012.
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
