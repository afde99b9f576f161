using System;
using System.IO;
using System.Linq;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    /// <summary>
    /// Battle features end to end: obstacles, items, the demo tutorial, sharing and the week
    /// battle. Each test starts afresh through BattleTests.StartBattle.
    /// </summary>
    public class BattleJobTests
    {
        // A swap that lines blocks up; "avoid" keeps a target's blocks out of it.
        private static Coordinate[] FindSwap(CoreBlockPan pan, int avoid = 0)
        {
            // Only right and up neighbours are tried, so each adjacent pair is tried once, from
            // its lower cell.
            Coordinate[] steps = { new Coordinate(1, 0), new Coordinate(0, 1) };
            foreach (Coordinate a in pan.ValidCoords)
            {
                foreach (Coordinate step in steps)
                {
                    Coordinate b = a + step;
                    // Empty cells and cells that can't switch are skipped before any trial swap.
                    if (!pan.ValidCoords.Contains(b) || !pan.CanSwitch(a) || !pan.CanSwitch(b) || pan[a] == null || pan[b] == null)
                    {
                        continue;
                    }
                    CoreBlock from = pan[a];
                    CoreBlock to = pan[b];
                    pan.SwitchTwoBlock(from, to);
                    bool match = pan.CanSwitchThenMatch(from, to);
                    // The same pair swapped again undoes the trial, so the board is left as it was
                    // found.
                    pan.SwitchTwoBlock(from, to);
                    // Avoid compares block IDs; the default 0 excludes only blocks whose ID is 0.
                    if (match && from.ID != avoid && to.ID != avoid)
                    {
                        return new[] { a, b };
                    }
                }
            }
            // Null when no swap matches; callers index the result and then throw.
            return null;
        }

        /// <summary>
        /// Null while no end panel is active, so it serves as the loops' stop test.
        /// </summary>
        private static string EndType()
        {
            UIGameEndPanel panel = Object.FindObjectOfType<UIGameEndPanel>();
            return panel != null && panel.gameObject.activeInHierarchy ? panel.transform.Find("EndType").GetComponent<Text>().text : null;
        }

        // Swaps the player's eye finds until the end panel opens.
        private static void PlayToEnd(BattleMain main)
        {
            // At most 30 swaps, 240 frames each for cascades to settle; the caller asserts the end
            // type.
            for (int i = 0; i < 30 && EndType() == null; i++)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan);
                BattleTests.Swipe(main, swap[0], swap[1]);
                Engine.RunFrames(240);
            }
            // Exceptions logged by the engine fail the test even if play went on.
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void EveryObstacleLevelPlaysToItsEndWithItsObstacleActing()
        {
            // Belts and a transporter: the board shows the belts and plays through.
            BattleMain main = BattleTests.StartBattle(150006);
            Assert.NotEmpty(main.PanScene.ExtraRoot.transform.Cast<Transform>());
            PlayToEnd(main);
            Assert.Equal(GameEndType.Win.ToString(), EndType());

            // Shields of each colour guard that colour's blocks until they are broken.
            main = BattleTests.StartBattle(150008);
            Assert.NotEmpty(main.PanScene.Pan.ShieldManager.ShieldDict);
            PlayToEnd(main);
            Assert.Equal(GameEndType.Win.ToString(), EndType());

            // The bomb counts down on its block each move.
            main = BattleTests.StartBattle(150013);
            // Five moves on the bomb's countdown; one swipe takes it to four.
            CoreBlock bomb = main.PanScene.Pan.BombBlocks[0];
            Text cd = bomb.Wrapper.transform.Find("LifeCD").GetComponent<Text>();
            Assert.Equal("5", cd.text);
            Coordinate[] swap = FindSwap(main.PanScene.Pan);
            BattleTests.Swipe(main, swap[0], swap[1]);
            Assert.Equal("4", cd.text);
        }

        // The hammer readied from the item bar breaks the block at the cell.
        private static void Hammer(BattleMain main, Coordinate cell)
        {
            // Items1 is the hammer's slot. The 200 frames let the break play out.
            Engine.Pointer("click", main.PanScene.ProperManager.transform.Find("Items1").GetComponent<UIBattleItem>().m_Button.gameObject, Vector2.zero);
            Engine.Pointer("click", main.PanScene[cell].gameObject, Vector2.zero);
            Engine.RunFrames(200);
        }

        [Fact]
        public void ABombHammeredAwayNoLongerCountsDownToAFail()
        {
            BattleMain main = BattleTests.StartBattle(150013);
            // Items added after the battle started show on the bar only after the refresh event.
            UserDataManager.Instance.AddItem(new UserItemData(90015, 1));
            EventSystem.Instance.FireRefreshBattleItemEvent(null, null);
            Hammer(main, main.PanScene.Pan.BombBlocks[0].Coord);
            Assert.Empty(main.PanScene.Pan.BombBlocks);
            // Five moves would have run the bomb's countdown from 5 to 0; with it hammered, no
            // fail panel opens.
            for (int i = 0; i < 5; i++)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan);
                BattleTests.Swipe(main, swap[0], swap[1]);
                Engine.RunFrames(240);
            }
            Assert.Null(EndType());
        }

        [Fact]
        public void TheUncoveredBearFliesToItsTargetAndCountsTowardTheWin()
        {
            // The bear lies under two jam cells; breaking the jam uncovers it.
            BattleMain main = BattleTests.StartBattle(150012);
            UIPassLevelLimitItem target = main.PanScene.TargetPanel.GetUILimintItemByType(CollectType.Bear_TwoFour);
            Assert.Equal("1", target.m_Count.text);
            // Two hammers, one for each jam cell over the bear.
            UserDataManager.Instance.AddItem(new UserItemData(90015, 2));
            EventSystem.Instance.FireRefreshBattleItemEvent(null, null);
            // The loop runs over a copy, so the cover cells changing while hammering can't break
            // it.
            foreach (Coordinate cell in main.PanScene.Pan.SpecialBlocks[0].CoverCoords.ToList())
            {
                Hammer(main, cell);
            }
            Assert.Empty(main.PanScene.SpecialRoot.transform.Cast<Transform>());
            Assert.Equal("0", target.m_Count.text);
            PlayToEnd(main);
            Assert.Equal(GameEndType.Win.ToString(), EndType());
        }

        [Fact]
        public void TheTopBarShowsTheMovesLeftGoingDownPerSwapAndUpWithTheAddMoveItem()
        {
            BattleMain main = BattleTests.StartBattle(150001);
            Text limit = main.PanScene.transform.Find("TargetPanel/LimitText").GetComponent<Text>();
            // Level 150001 starts with 20 moves; one swap leaves 19.
            Assert.Equal("20", limit.text);
            Coordinate[] swap = FindSwap(main.PanScene.Pan);
            BattleTests.Swipe(main, swap[0], swap[1]);
            Assert.Equal("19", limit.text);

            UserDataManager.Instance.UserPackageData.AddItem(new UserItemData(90016, 1));
            for (int i = 0; i < 30 && main.BattleTurn > 0; i++)
            {
                // Swaps without the 140001 block are tried first, so the level runs out of moves
                // before its targets are met; any swap is the fallback.
                swap = FindSwap(main.PanScene.Pan, 140001) ?? FindSwap(main.PanScene.Pan);
                BattleTests.Swipe(main, swap[0], swap[1]);
            }
            Engine.RunFrames(30);
            Assert.Equal("0", limit.text);
            main.AddMovePanel.UseItemButtonClick();
            Engine.RunFrames(5);
            // The add-move item 90016 takes the count from 0 to 5, and the board takes clicks
            // again.
            Assert.Equal("5", limit.text);
            Assert.False(main.PanScene.IsClickDisabled);

            // A time limit shows the seconds left as they run down.
            main = BattleTests.StartBattle(150003);
            limit = main.PanScene.transform.Find("TargetPanel/LimitText").GetComponent<Text>();
            Engine.RunFrames(60);
            // The label is the seconds left rounded up: 58.3 shows "59".
            Assert.Equal(Mathf.CeilToInt(main.BattleTime).ToString(), limit.text);
            Assert.True(main.BattleTime < 59f);
        }

        [Fact]
        public void TheItemBarShowsTheOwnedItemsAndOneIsUsedFromIt()
        {
            UserItemData hammers = new UserItemData(90015, 2);
            BattleMain main = BattleTests.StartBattle(150001);
            UserDataManager.Instance.AddItem(hammers);
            EventSystem.Instance.FireRefreshBattleItemEvent(null, null);
            Transform bar = main.PanScene.ProperManager.transform;
            UIBattleItem hammer = bar.Find("Items1").GetComponent<UIBattleItem>();
            Assert.Equal("icon_hummer", hammer.m_ItemImage.sprite.name);
            Assert.Equal("2", hammer.m_Count.text);
            Assert.True(hammer.m_Button.interactable);
            // Items0 holds no owned item, so its button takes no clicks.
            Assert.False(bar.Find("Items0").GetComponent<UIBattleItem>().m_Button.interactable);

            // The hammer readied from the bar breaks the block clicked; a move is not spent.
            Engine.Pointer("click", hammer.m_Button.gameObject, Vector2.zero);
            Assert.True(main.PanScene.ProperManager.InProperReady);
            // The first cell whose block has CanUseFan set.
            Coordinate cell = main.PanScene.Pan.ValidCoords.Find(c => main.PanScene.Pan[c].Data.CanUseFan);
            CoreBlock block = main.PanScene.Pan[cell];
            Engine.Pointer("click", main.PanScene[cell].gameObject, Vector2.zero);
            Engine.RunFrames(120);
            Assert.NotSame(block, main.PanScene.Pan[cell]);
            Assert.Equal("1", hammer.m_Count.text);
            // A new block fills the hammered cell, one hammer is spent, and the 20 moves are
            // untouched.
            Assert.Equal(20, main.BattleTurn);
        }

        [Fact]
        public void TheDemoTutorialLetsOnlyTheTaughtSwapThroughAndGoesOnAfterIt()
        {
            BattleMain main = BattleTests.StartBattle(GameUtility.DemoLevelID);
            CoreBlockPan pan = main.PanScene.Pan;
            UIDialogueUnit dialogue = Object.FindObjectOfType<UIDialogueUnit>();
            Text line = dialogue.transform.Find("Content").GetComponent<Text>();
            Assert.Equal("Swap two blocks to make a line of three.", line.text);

            // While the line is read no swap goes through, not even the taught one.
            Coordinate[] other = FindSwap(pan);
            BattleTests.Swipe(main, other[0], other[1]);
            // (2,4) to (3,4) is the swap the tutorial teaches.
            BattleTests.Swipe(main, new Coordinate(2, 4), new Coordinate(3, 4));
            // 30 moves left means neither swipe went through.
            Assert.Equal(30, main.BattleTurn);

            // Then the board takes the taught swap only, with the line still shown.
            dialogue.OnButtonPress();
            Engine.RunFrames(10);
            BattleTests.Swipe(main, other[0], other[1]);
            Assert.Equal(30, main.BattleTurn);
            BattleTests.Swipe(main, new Coordinate(2, 4), new Coordinate(3, 4));
            // The other swap is still refused; only the taught one spends a move.
            Assert.Equal(29, main.BattleTurn);
            Engine.RunFrames(30);
            Assert.Equal("Lines of four and five make special blocks.", line.text);
            Assert.True(main.PanScene.IsTutorial);
        }

        [Fact]
        public void AWonLevelsEndPanelSharesItsPassLevelShot()
        {
            BattleMain main = BattleTests.StartBattle(150001);
            string shot = Path.Combine(Engine.PersistentDataPath, "passlevel.png");
            // The pass-level shot is already in the persistent folder when the board first waits.
            Assert.True(File.Exists(shot));
            PlayToEnd(main);
            Assert.Equal(GameEndType.Win.ToString(), EndType());
            UIGameEndPanel panel = Object.FindObjectOfType<UIGameEndPanel>();
            Assert.True(panel.transform.Find("SharedButton").gameObject.activeSelf);

            // Without a UDID the player is told so; with one the shot goes to the share.
            UserDataManager.Instance.UserInfoData.UDID = string.Empty;
            panel.OnSharedButtonClick();
            Engine.RunFrames(30);
            // The host engine logs share calls; no such line means nothing was shared.
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("ShareSDK.ShareContent"));
            UserDataManager.Instance.UserInfoData.UDID = "u1";
            panel.OnSharedButtonClick();
            Engine.RunFrames(30);
            // The share's image is passlevel.png under AssetManager's persistent path.
            Assert.Contains(Engine.Log, l => l.StartsWith("ShareSDK.ShareContent") && l.Contains("imagePath=" + AssetManager.Instance.PersistentDataPath + "/passlevel.png"));
        }

        [Fact]
        public void TheWeekBattlePlaysOnItsOwnLayoutAndItsEndPanelsResetBringsTheLayoutBack()
        {
            // The week's activity, which the World's week battle button sets.
            BattleMain main = BattleTests.StartBattle(152001);
            // Set by hand, since the battle was started without the World's button.
            UserDataManager.Instance.UserInfoData.WeekBattleId = 8;
            Assert.True(main.PanScene.moveVars.IsWeekBattle);
            Assert.Same(main.PanScene.PanMask.sprite, main.PanScene.PanRootMask.sprite);
            // At most 40 swaps, until the moves run out and the add-move panel opens.
            for (int i = 0; i < 40 && main.BattleTurn > 0; i++)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan);
                BattleTests.Swipe(main, swap[0], swap[1]);
            }
            Engine.RunFrames(30);
            // Giving up on more moves leads to the week battle's own end panel.
            main.AddMovePanel.ExitButtonClick();
            Engine.RunFrames(60);
            WeekBattleEndPanel end = Object.FindObjectOfType<WeekBattleEndPanel>();
            Assert.True(end.gameObject.activeInHierarchy);

            end.OnResetButtonClick();
            Engine.RunFrames(30);
            Object.FindObjectOfType<ConfBoxPanel>().OnOkButtonClick();
            // Reset is confirmed, then 300 frames for the level to reload with 30 moves and layout
            // 200001.
            Engine.RunFrames(300);
            Assert.Equal(30, main.BattleTurn);
            Assert.Equal(LevelPanDataManager.Instance.GetData(200001).BlockConfig, main.PanScene.Pan.PanConfig.BlockConfig);
        }

        [Fact]
        public void TheWeekBoardSinksARowWhenTheObstaclesInViewAreCleared()
        {
            // Layout 200001: the view's bottom row holds a jam at x 0; the row below, out of view, one at x 8.
            BattleMain main = BattleTests.StartBattle(152001);
            CoreBlockPan pan = main.PanScene.Pan;
            Assert.Equal(160002, pan.PanBlockArray[0, 0].ID);
            Assert.Equal(160001, pan.PanBlockArray[8, 0].ID);
            // Stops once the jam at (0,0) is gone, or after 25 swaps.
            for (int i = 0; i < 25 && pan.PanBlockArray[0, 0].ID == 160002; i++)
            {
                Coordinate[] swap = FindSwap(pan);
                BattleTests.Swipe(main, swap[0], swap[1]);
            }
            // Cleared, the board sank a row: the next row's jam is at the bottom, drawn there, and
            // once the slide is over every block sits in its cell.
            Engine.RunFrames(30);
            Assert.Equal(160002, pan.PanBlockArray[8, 0].ID);
            // Exactly one block object is active under the root: the jam that sank into view.
            Transform jam = main.PanScene.PanBlockRoot.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf);
            Assert.Equal((Vector3)CoreUtility.CoordinateToPosition(new Coordinate(8, 0)), jam.localPosition);
            // After the slide the moving root is back at zero, and the view cell (4,8) sits where
            // the model puts it.
            Assert.Equal(Vector3.zero, main.PanScene.moveVars.MoveBlock.localPosition);
            Assert.Equal(main.PanScene[new Coordinate(4, 8)].transform.localPosition, pan[new Coordinate(4, 8)].Position);
        }
    }
}
