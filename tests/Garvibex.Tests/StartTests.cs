/*
 * Boots the start scene against a server URL nobody answers, then checks each way out of it. These
 * are the buttons on the start screen after boot, guest login into the World or, for a new player,
 * into the demo battle, the back key's return from the World, and a store purchase after social
 * login. Each test instance uses its own data directory, removed in Dispose after an engine reset.
 * ReturningPlayer is called between Boot and the login click to skip the demo.
 */
using System;
using System.IO;
using Garvibex.Battle;
using Garvibex.UI;
using Garvibex.World;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    public class StartTests : IDisposable
    {
        /// <summary>
        /// A new directory per instance, so every test starts with no saved player.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "garvibex-start-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Engine.Reset();
            // Only deleted when the game has created it.
            if (Directory.Exists(m_Dir))
            {
                Directory.Delete(m_Dir, true);
            }
        }

        // The start scene as the player opens it; no update or game server answers (port 9).
        private Scene0Manager Boot()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            // Waits for GameManager's init, then runs 60 more frames before the start screen's
            // Scene0Manager is returned.
            Assert.True(RunUntil(() => GameManager.Instance.InitOk));
            Engine.RunFrames(60);
            return Engine.Find("Scene0Manager").GetComponent<Scene0Manager>();
        }

        /// <summary>
        /// Marks the start tutorial complete and every level passed in the loaded user data;
        /// without it the guest login goes to the demo battle instead of the World.
        /// </summary>
        private static void ReturningPlayer()
        {
            UserDataManager.Instance.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
            UserDataManager.Instance.UserLevelData.PassAllLevel();
        }

        [Fact]
        public void BootEndsOnTheStartScreenWithTheLoginButtons()
        {
            Scene0Manager scene0 = Boot();

            // With no server answering, boot ends with the progress slider hidden, both login
            // buttons at full scale and the start button scaled to zero.
            Assert.False(scene0.m_Slider.gameObject.activeSelf);
            Assert.Equal(Vector3.one, scene0.m_SocialLoginButton.transform.localScale);
            Assert.Equal(Vector3.one, scene0.m_GuestLoginButton.localScale);
            Assert.Equal(Vector3.zero, scene0.m_StartGameButton.transform.localScale);
        }

        [Fact]
        public void GuestStartGoesThroughLoadingIntoTheWorldWithItsStars()
        {
            Scene0Manager scene0 = Boot();
            ReturningPlayer();

            scene0.GuestLoginButtonClick();
            // The Loading scene must appear within 30 frames of the click, before the World is
            // waited for with the default count.
            Assert.True(RunUntil(() => Engine.Scene == "Loading", 30));
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            Engine.RunFrames(5);

            LevelScene scene = Engine.Find("WorldMain").GetComponent<WorldMain>().GetCurrentLevelScene();
            WorldMainPanel panel = Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
            Assert.Equal(Level.World, LevelManager.Instance.CurrentLevel);
            // The panel's star count and scene name must match the user data and scene table for
            // the level scene that WorldMain reports as current.
            Assert.Equal(UserDataManager.Instance.UserLevelData.GetLevelSceneStarCount(scene).ToString(), panel.m_StarCount.text);
            Assert.Equal(LevelSceneDataManager.Instance.GetSceneName(scene), panel.m_SceneName.text);
        }

        [Fact]
        public void FirstTimeGuestGoesToTheDemoLevel()
        {
            Scene0Manager scene0 = Boot();

            scene0.GuestLoginButtonClick();
            // Without ReturningPlayer the same click leads to a BattleMain in the Battle scene at
            // the demo level id.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BattleMain>() != null));

            Assert.Equal("Battle", Engine.Scene);
            Assert.Equal(GameUtility.DemoLevelID, GameManager.Instance.CurrentLevel);
        }

        [Fact]
        public void BackKeyInTheWorldAsksAndThenReturnsToTheStartScreen()
        {
            Scene0Manager scene0 = Boot();
            ReturningPlayer();
            scene0.GuestLoginButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));

            // Escape does not leave at once: two frames later the confirm box on the higher canvas
            // asks with the exit-world string.
            Engine.Key(KeyCode.Escape);
            Engine.RunFrames(2);
            GameObject confirm = Engine.Find("GameManager/GameUIManager/HigherCanvas/ConfBoxPanel");
            Assert.True(confirm.activeSelf);
            Assert.Equal(GameUtility.GetString(StringType.AndroidReturn_ExitWorld), confirm.transform.Find("Message").GetComponent<Text>().text);

            // Accepting leads back to the Main scene and the Main level within five frames.
            confirm.GetComponent<ConfBoxPanel>().OnOkButtonClick();
            Engine.RunFrames(5);
            Assert.Equal("Main", Engine.Scene);
            Assert.Equal(Level.Main, LevelManager.Instance.CurrentLevel);
        }

        [Fact]
        public void StorePurchaseAfterSocialLoginStaysUnpaidAndGrantsNothing()
        {
            Scene0Manager scene0 = Boot();
            ReturningPlayer();
            scene0.SocialLoginButtonClick();
            // Social login must report IsLogin within 30 frames; only then is the start button
            // clicked.
            Assert.True(RunUntil(() => PlatFormManager.Instance.IsLogin, 30));
            scene0.StartGameButtonClick();
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null));
            // No server answers, so the server time is set from the local clock before the store
            // opens.
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            int coin = UserDataManager.Instance.UserCurrencyData.Coin;

            Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>().OnStoreButtonClick();
            StorePanel store = Engine.Find("GameManager/GameUIManager/FrontCanvas/StorePanel").GetComponent<StorePanel>();
            store.ToggleClick((int)StoreType.Coin);
            // Buys the first coin product; the purchase only shows up as a "Pay " call recorded on
            // the Android bridge.
            store.OnProductClick(0);
            Engine.RunFrames(30);

            string pay = Android.Calls.Find(call => call.StartsWith("Pay "));
            // The part after "Pay " starts with the product name and a bar. For example, "Pay
            // Coins|42" gives "Coins|42", and Split('|')[1] is "42", the order id used below.
            Assert.StartsWith(StoreCoinDataManager.Instance.GetAllData()[0].ProductName + "|", pay.Substring(4));
            // No unchecked order is removed for this id, and the coin count stays at its value
            // before the purchase.
            Assert.False(UserDataManager.Instance.UserCurrencyData.RemoveUnCheckOrderId(pay.Split('|')[1]));
            Assert.Equal(coin, UserDataManager.Instance.UserCurrencyData.Coin);
        }
    }
}
