/*
 * Plays whole battles through the game's own scenes. StartBattle boots the start scene, waits for
 * initialisation and loads a level into the Battle scene. Swipe sends pointer events to one board
 * block and runs frames until the board is idle again. FindSwap searches the model board for an
 * adjacent pair whose trial swap does or does not match. Each test starts its own battle, so the
 * engine reset and the fresh data directory in StartBattle come first every time. Results are read
 * from BattleMain's turn, score and enemy fields, the user data singletons and the end panel's
 * text.
 */
using System;
using System.IO;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Garvibex.Tests
{
    public class BattleTests
    {
        private const int Level1 = 150001;
        /// <summary>
        /// Block ID that FindSwap compares against both blocks of a candidate pair to tell swaps
        /// with a warrior from swaps without one.
        /// </summary>
        private const int Warrior = 140001;

        // The game as it starts (UI root, tables, user data), then the level loaded through the
        // Loading scene into the Battle scene, played until the board waits for the player.
        internal static BattleMain StartBattle(int levelId)
        {
            Engine.Reset(1);
            // The variable is set for the whole process, so it stays in place for every later test
            // run in the same process.
            Environment.SetEnvironmentVariable("GARVIBEX_SERVER_URL", "http://127.0.0.1:9/");
            // The directory name carries the process id. Deleting and recreating it means nothing
            // an earlier test wrote under this path is there when the start scene loads.
            string dir = Path.Combine(Path.GetTempPath(), "GarvibexBattleTests" + Environment.ProcessId);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            Engine.PersistentDataPath = dir;
            Engine.LoadScene(Engine.StartScene);
            // Waits up to 3000 frames, sleeping 1 ms after each, for GameManager to report InitOk.
            // If it never does, the loop simply ends and the later asserts fail.
            for (int i = 0; i < 3000 && !GameManager.Instance.InitOk; i++)
            {
                Engine.RunFrames(1);
                System.Threading.Thread.Sleep(1);
            }
            // Frames run after InitOk and before the level is chosen. CurrentLevel must be set
            // before LoadLevel, because the Battle scene is reached through LevelManager rather
            // than loaded directly.
            Engine.RunFrames(60);
            GameManager.Instance.CurrentLevel = levelId;
            LevelManager.Instance.LoadLevel(Level.Battle, null);
            Engine.RunFrames(300);
            BattleMain main = Object.FindObjectOfType<BattleMain>();
            // FSM state 1 is the state Swipe also waits for, the board waiting for input. Seeing
            // it here proves the 300 frames were enough to reach play.
            Assert.Equal(1, main.PanScene.Fsm.CurrentStateID);
            return main;
        }

        // A swipe on a block toward a neighbour, then the frames until the board waits again.
        internal static void Swipe(BattleMain main, Coordinate from, Coordinate to)
        {
            GameObject block = main.PanScene[from].gameObject;
            Engine.Pointer("down", block, Vector2.zero);
            // The drag delta is the step between the cells scaled by 40. For example, (2,4) to
            // (3,4) drags by (40, 0), and a step down drags by (0, -40).
            Engine.Pointer("drag", block, new Vector2(to.x - from.x, to.y - from.y) * 40f);
            Engine.Pointer("up", block, Vector2.zero);
            // Stops as soon as the FSM is back in state 1 with the stage Running, or after 900
            // frames, whichever comes first.
            for (int i = 0; i < 900 && (main.PanScene.Fsm.CurrentStateID != 1 || main.PanScene.CurrentStage != PanStage.Running); i++)
            {
                Engine.RunFrames(1);
            }
        }

        // The player's eye: a swap that lines blocks up, with or without a warrior in it.
        private static Coordinate[] FindSwap(CoreBlockPan pan, bool withWarrior, bool matching)
        {
            // Only right and up neighbours are tried, so each adjacent pair is visited once.
            Coordinate[] steps = { new Coordinate(1, 0), new Coordinate(0, 1) };
            foreach (Coordinate a in pan.ValidCoords)
            {
                foreach (Coordinate step in steps)
                {
                    Coordinate b = a + step;
                    if (!pan.ValidCoords.Contains(b) || !pan.CanSwitch(a) || !pan.CanSwitch(b))
                    {
                        continue;
                    }
                    CoreBlock from = pan[a];
                    CoreBlock to = pan[b];
                    // The swap is made on the model, tested, then made again to put both blocks
                    // back. The board is unchanged when FindSwap returns.
                    pan.SwitchTwoBlock(from, to);
                    bool match = pan.CanSwitchThenMatch(from, to);
                    pan.SwitchTwoBlock(from, to);
                    bool warrior = from.ID == Warrior || to.ID == Warrior;
                    // When matching is false, the warrior check is skipped. When it is true, the
                    // pair must contain a warrior exactly when withWarrior asks for one. If no
                    // pair qualifies, the result is null.
                    if (match == matching && (!matching || warrior == withWarrior))
                    {
                        return new[] { a, b };
                    }
                }
            }
            return null;
        }

        private static string EndType()
        {
            UIGameEndPanel panel = Object.FindObjectOfType<UIGameEndPanel>();
            // Returns null while the end panel is missing or inactive, which the loops below use
            // as "the battle is still going".
            return panel != null && panel.gameObject.activeInHierarchy ? panel.transform.Find("EndType").GetComponent<Text>().text : null;
        }

        [Fact]
        public void SwipeThatMatchesSpendsAMoveAndScoresOneThatDoesNotSwapsBack()
        {
            BattleMain main = StartBattle(Level1);
            CoreBlockPan pan = main.PanScene.Pan;

            // A swap that makes no line: the board puts the block back, and neither the turn count
            // (20 at the start) nor the score changes.
            Coordinate[] refused = FindSwap(pan, false, false);
            CoreBlock a = pan[refused[0]];
            Swipe(main, refused[0], refused[1]);
            Assert.Same(a, pan[refused[0]]);
            Assert.Equal(20, main.BattleTurn);
            Assert.Equal(0, main.Score);

            Coordinate[] swap = FindSwap(pan, false, true);
            Swipe(main, swap[0], swap[1]);
            // A matching swap spends one of the 20 moves. Afterwards every valid cell has a model
            // block, and its scene cell shows that same block.
            Assert.Equal(19, main.BattleTurn);
            Assert.True(main.Score > 0);
            foreach (Coordinate c in pan.ValidCoords)
            {
                Assert.NotNull(pan[c]);
                Assert.Same(pan[c], main.PanScene[c].Block);
            }
        }

        [Fact]
        public void AnItemChosenOnTheBarActsOnTheBlockClicked()
        {
            BattleMain main = StartBattle(Level1);
            CoreBlockPan pan = main.PanScene.Pan;
            // One of item 90014 is given. Choosing it on the bar sets InProperReady, and the next
            // block click uses it.
            UserDataManager.Instance.UserPackageData.AddItem(new UserItemData(90014, 1));
            Coordinate cell = pan.ValidCoords[0];

            main.PanScene.ProperManager.OnItemClick(90014);
            Assert.True(main.PanScene.ProperManager.InProperReady);
            Engine.Pointer("click", main.PanScene[cell].gameObject, Vector2.zero);
            Engine.RunFrames(5);

            // The clicked block becomes a MatchFive, the item count drops to 0 and no move is
            // spent.
            Assert.Equal(BlockType.MatchFive, pan[cell].Type);
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(90014));
            Assert.Equal(20, main.BattleTurn);
        }

        [Fact]
        public void CollectingTheTargetsWinsWithTheLastBonusAndSavesTheStars()
        {
            BattleMain main = StartBattle(Level1);
            for (int i = 0; i < 20 && EndType() == null; i++)
            {
                // Swaps with a warrior are preferred, with any matching swap as the fallback. At
                // most 20 swipes are made, with 240 extra frames each for the end panel to appear.
                Coordinate[] swap = FindSwap(main.PanScene.Pan, true, true) ?? FindSwap(main.PanScene.Pan, false, true);
                Swipe(main, swap[0], swap[1]);
                Engine.RunFrames(240);
            }

            Assert.Equal(GameEndType.Win.ToString(), EndType());
            Assert.Equal(PanStage.End, main.PanScene.CurrentStage);
            Assert.True(UserDataManager.Instance.UserLevelData.GetLevelStar(Level1) >= 1);
            Assert.Equal(Level1, UserDataManager.Instance.UserLevelData.CurrentLevel);
        }

        [Fact]
        public void OutOfMovesOffersMoreAndGivingUpFailsTheLevel()
        {
            BattleMain main = StartBattle(Level1);
            // Spends every move, preferring swaps without a warrior. The loop has no frame or
            // count limit of its own.
            while (main.BattleTurn > 0)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan, false, true) ?? FindSwap(main.PanScene.Pan, true, true);
                Swipe(main, swap[0], swap[1]);
            }
            Engine.RunFrames(30);
            AddMovePanel addMove = main.AddMovePanel;
            Assert.True(addMove.gameObject.activeInHierarchy);
            // With moves gone, the add-move panel is up and board clicks are disabled. Leaving it
            // ends the level as a fail that is not recorded as passed.
            Assert.True(main.PanScene.IsClickDisabled);

            addMove.ExitButtonClick();
            Engine.RunFrames(30);

            Assert.Equal(GameEndType.Fail.ToString(), EndType());
            Assert.False(UserDataManager.Instance.UserLevelData.IsLevelPass(Level1));
        }

        [Fact]
        public void MatchesHurtTheEnemyAndBeatingItWinsALevelWithNoTargets()
        {
            BattleMain main = StartBattle(GameUtility.DemoLevelID);
            // The demo's start tutorial runs over the board first; its lines are read through and
            // its taught swap made.
            Assert.True(main.PanScene.IsTutorial);
            for (int i = 0; i < 20 && Object.FindObjectOfType<PlotManager>() != null; i++)
            {
                Object.FindObjectOfType<UIDialogueUnit>()?.OnButtonPress();
                Engine.RunFrames(30);
                // A turn count still at 30 means no move has been spent yet, so the taught swap is
                // made. After that the count drops and the swipe is not repeated.
                if (main.BattleTurn == 30)
                {
                    Swipe(main, new Coordinate(2, 4), new Coordinate(3, 4));
                }
            }
            Assert.False(main.PanScene.IsTutorial);
            BattleCharController enemy = main.CurrentEnemy;
            int hp = enemy.Hp;
            Coordinate[] first = FindSwap(main.PanScene.Pan, false, true);
            Swipe(main, first[0], first[1]);
            // One matching swap is enough to lower the current enemy's Hp.
            Assert.True(enemy.Hp < hp);

            for (int i = 0; i < 30 && EndType() == null; i++)
            {
                Coordinate[] swap = FindSwap(main.PanScene.Pan, false, true) ?? FindSwap(main.PanScene.Pan, true, true);
                Swipe(main, swap[0], swap[1]);
                Engine.RunFrames(240);
            }

            // Winning here means the enemy is at 0 Hp and no current enemy remains, since this
            // level has no collection targets.
            Assert.Equal(0, enemy.Hp);
            Assert.Null(main.CurrentEnemy);
            Assert.Equal(GameEndType.Win.ToString(), EndType());
        }

        [Fact]
        public void TheBossMovesEveryThirdTurnTurningBlocksIntoClouds()
        {
            BattleMain main = StartBattle(150004);
            CoreBlockPan pan = main.PanScene.Pan;
            for (int turn = 1; turn <= 3; turn++)
            {
                // Before each of the three swipes, no block with ID 140055 is on the board. After
                // the third, exactly three are, and clicks are enabled again.
                Assert.DoesNotContain(pan.ValidCoords, c => pan[c] != null && pan[c].ID == 140055);
                Coordinate[] swap = FindSwap(pan, false, true);
                Swipe(main, swap[0], swap[1]);
            }
            Assert.Equal(3, pan.ValidCoords.FindAll(c => pan[c] != null && pan[c].ID == 140055).Count);
            Assert.False(main.PanScene.IsClickDisabled);
        }
    }
}
