/*
 * Follows whole tutorial paths from a guest login. Login boots the start scene with no answering
 * server, runs a setup callback on the loaded user data and clicks guest login. InWorld waits for
 * the World panel and sets the server time from the local clock. ReadLine and Plot compare the
 * dialogue shown with the plot table by id. The tests cover the start tutorial after the demo, the
 * equip-weapon tutorial's one-time gift and skip, and the change-name tutorial's saved name.
 */
using System;
using System.IO;
using Garvibex.Battle;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Garvibex.Tests.TestScreen;

namespace Garvibex.Tests
{
    public class TutorialJobTests : WorldJobTest
    {
        // The start scene, no server answering (port 9); the player is set up before the guest login.
        private void Login(Action player)
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            Engine.PersistentDataPath = m_Dir;
            Engine.LoadScene(Engine.StartScene);
            Assert.True(RunUntil(() => GameManager.Instance.InitOk));
            Engine.RunFrames(60);
            // The setup runs after init and before the click, so the login and the World see the
            // tutorials and levels it sets.
            player();
            Engine.Find("Scene0Manager").GetComponent<Scene0Manager>().GuestLoginButtonClick();
        }

        private static WorldMainPanel InWorld()
        {
            // Up to 900 frames for the panel to appear, then 60 more for the World to start its
            // tutorial.
            Assert.True(RunUntil(() => Engine.Find("WorldMain/WorldMainPanel") != null, 900));
            Engine.RunFrames(60);
            TimeManager.Instance.SetServerTime(TimeManager.Instance.GetTimeNowStamp());
            return Engine.Find("WorldMain/WorldMainPanel").GetComponent<WorldMainPanel>();
        }

        // The plot's line once read, then the tap that goes on.
        private static string ReadLine()
        {
            // 60 frames for the line to show, its text taken before the tap, and 30 frames after
            // it for the next step to begin.
            Engine.RunFrames(60);
            UIDialogueUnit line = Object.FindObjectOfType<UIDialogueUnit>();
            string text = line.Content.text;
            line.OnButtonPress();
            Engine.RunFrames(30);
            return text;
        }

        private static string Plot(int id)
        {
            return TutorialPlotDataManager.Instance.GetData(id).PlotString;
        }

        [Fact]
        public void NewPlayerOutOfTheDemoGetsTheStartTutorialsDrawAndItsCharacterInTheTeam()
        {
            // A new player goes into the demo battle, skips its tutorial and leaves it for the World by
            // the back key.
            Login(() => { });
            // Waits for the demo battle's scene state machine to reach state 1 and then for its
            // dialogue to appear.
            Assert.True(RunUntil(() => Object.FindObjectOfType<BattleMain>() != null && Object.FindObjectOfType<BattleMain>().PanScene.Fsm.CurrentStateID == 1));
            Assert.True(RunUntil(() => Object.FindObjectOfType<UIDialogueUnit>() != null));
            UIDialogueUnit demo = Object.FindObjectOfType<UIDialogueUnit>();
            // Skipping asks first; the confirm box is found under the dialogue's own parent, and
            // accepting it ends the demo tutorial.
            demo.SkipTutorial();
            Engine.RunFrames(10);
            demo.transform.parent.GetComponentInChildren<ConfBoxPanel>().OnOkButtonClick();
            Engine.RunFrames(10);
            // The back key in battle opens the confirm box on the higher canvas, and accepting it
            // leads to the World.
            PlatFormManager.Instance.OnAndroidReturnButtonClick();
            Engine.RunFrames(30);
            Engine.Find("GameManager/GameUIManager/HigherCanvas/ConfBoxPanel").GetComponent<ConfBoxPanel>().OnOkButtonClick();
            WorldMainPanel world = InWorld();
            // Coins before the start tutorial, to show later that its single draw costs nothing.
            int coin = User.UserCurrencyData.Coin;

            Assert.Equal(TutorialType.StartGame, UI.InTutorialType);
            Assert.Equal(Plot(17000101), ReadLine());
            world.OnCallStoreButtonClick();
            Engine.RunFrames(30);
            Object.FindObjectOfType<CallHallPanel>().OnCallStoreButtonClick();
            Assert.Equal(Plot(17000103), ReadLine());
            Object.FindObjectOfType<CallStorePanel>().OnCallOneButtonClick();
            Engine.RunFrames(30);
            NewCharPanel newChar = Object.FindObjectOfType<NewCharPanel>();
            Assert.True(newChar.gameObject.activeInHierarchy);
            // The new character panel names the character of item 99002.
            Assert.Equal(CharacterDataManager.Instance.GetData(ItemDataManager.Instance.GetData(99002).GetCharacterId()).Name, newChar.transform.Find("ItemName").GetComponent<Text>().text);
            // Character 60003 is not yet in the team while the draw is shown; it joins only after
            // the last plot line below.
            Assert.DoesNotContain(User.UserCharacterData.GetAllOnBattleCharacter(), c => c.DataId == 60003);
            Assert.Equal(Plot(17000105), ReadLine());

            Assert.False(UI.InTutorial);
            Assert.Equal(coin, User.UserCurrencyData.Coin);
            Assert.Contains(User.UserCharacterData.GetAllOnBattleCharacter(), c => c.DataId == 60003);
            Assert.True(User.UserInfoData.IsTutorialComplete(TutorialType.StartGame));
        }

        [Fact]
        public void EquipWeaponAtIndexOneGivesItsGiftOnceAndItsPlotIsSkipped()
        {
            int cash = 0;
            int coin = 0;
            // The baselines are taken after passing level 150001 but before the World, so the
            // asserts below measure only what entering the World gives.
            Login(() =>
            {
                User.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
                User.UserLevelData.PassLevel(150001, 1, 100);
                cash = User.UserCurrencyData.Cash;
                coin = User.UserCurrencyData.Coin;
            });
            InWorld();

            Assert.Equal(TutorialType.EquipWeapon, UI.InTutorialType);
            // Entering the World with this tutorial pays 150 cash and 20 coins over those
            // baselines.
            Assert.Equal(cash + 150, User.UserCurrencyData.Cash);
            Assert.Equal(coin + 20, User.UserCurrencyData.Coin);
            UIDialogueUnit line = Object.FindObjectOfType<UIDialogueUnit>();
            // This tutorial's dialogue offers a skip button; skipping asks for confirmation like
            // the demo's.
            Assert.True(line.SkipButton.activeSelf);
            line.SkipTutorial();
            Engine.RunFrames(10);
            line.transform.parent.GetComponentInChildren<ConfBoxPanel>().OnOkButtonClick();
            Engine.RunFrames(10);
            Assert.False(UI.InTutorial);
            // Skipping ends the tutorial and also removes the plot manager.
            Assert.Null(Object.FindObjectOfType<PlotManager>());

            // Back to the start screen (no debug panels) and into the World again: no second start.
            PlatFormManager.Instance.OnAndroidReturnButtonClick();
            Engine.RunFrames(30);
            Engine.Find("GameManager/GameUIManager/HigherCanvas/ConfBoxPanel").GetComponent<ConfBoxPanel>().OnOkButtonClick();
            Assert.True(RunUntil(() => Engine.Find("Scene0Manager") != null));
            Engine.RunFrames(60);
            Scene0Manager scene0 = Engine.Find("Scene0Manager").GetComponent<Scene0Manager>();
            Assert.False(scene0.DEBUGPanel.activeSelf);
            Assert.False(scene0.LOGPanel.activeSelf);
            // Starting again from the start screen must bring no second tutorial and no second
            // gift: cash stays at the first +150.
            scene0.StartGameButtonClick();
            InWorld();
            Assert.False(UI.InTutorial);
            Assert.Equal(cash + 150, User.UserCurrencyData.Cash);
        }

        [Fact]
        public void NameTypedInSettingsIsSavedAndShowsInTheRankRow()
        {
            Login(() =>
            {
                User.UserInfoData.CompleteTutorial((int)TutorialType.StartGame);
                // Together with the completed start tutorial, this level state leads the World
                // into the change-name tutorial.
                User.UserLevelData.ResetLevel(6);
            });
            WorldMainPanel world = InWorld();
            Assert.Equal(TutorialType.ChangeName, UI.InTutorialType);
            Assert.Equal(Plot(17000301), ReadLine());

            world.OnSettingButtonClick();
            Engine.RunFrames(30);
            SettingPanel setting = Object.FindObjectOfType<SettingPanel>();
            // The input text is set directly, then the change button takes it.
            setting.transform.Find("NameInput").GetComponent<InputField>().text = "Rin";
            setting.OnChangeNameButtonClick();
            setting.OnExitButtonClick();
            world.OnWantedButtonClick();
            Engine.RunFrames(30);

            RankPanel rank = Object.FindObjectOfType<RankPanel>();
            // The first row of the wanted panel's rank list shows the new name.
            Assert.Equal("Rin", rank.m_Gird.Items[0].transform.Find("FriendName").GetComponent<Text>().text);
            // Running Init again and reading the name checks that it was written to the saved user
            // data and not only held in memory.
            User.Init();
            Assert.Equal("Rin", User.UserInfoData.Name);
        }
    }
}
