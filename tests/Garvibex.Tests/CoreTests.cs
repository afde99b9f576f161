/*
 * Tests the puzzle board model without any scene. Board loads every data table and builds a
 * CoreBlockPan from one LevelPan entry. Swap mirrors how a player's swap is turned into matched
 * units, Settle runs the eliminate and fall stages until the board reports the cycle has ended,
 * and Hit feeds a skill's cells straight to elimination. The stages share the pan's MatchedUnit
 * and EliminateUnits lists. Where a test runs the stages, it calls PreEliminate, Eliminate,
 * Generate and EndFalling in that order, emptying MatchedUnit after PreEliminate and
 * EliminateUnits after Eliminate. Each fact builds its own pan, and most of them depend on the
 * fixed layout of that pan's entry.
 */
using System.Collections.Generic;
using Garvibex;
using Garvibex.Core;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Garvibex.Tests
{
    public class CoreTests
    {
        // Board coords: x the column, y the row counted from the bottom.
        static Coordinate C(int x, int y)
        {
            return new Coordinate(x, y);
        }

        static void Load(string name, System.Func<string, bool> load)
        {
            // Reads Resources text asset Data/<name> and hands its text to the given loader. The
            // name is the assert message, so a failing table is named in the output.
            Assert.True(load(Resources.Load<TextAsset>("Data/" + name).text), name);
        }

        static CoreBlockPan Board(int panId)
        {
            // The engine is reset before any table is loaded. The eliminate and explode tables
            // come from built-in classes rather than text assets.
            Engine.Reset(1);
            Assert.True(EliminateDataManager.Instance.LoadData(new BuildinEliminateData().EliminateData));
            Assert.True(ExplodeDataManager.Instance.LoadData(new BuildinExplodeData().ExplodeData));
            Load("Match", MatchDataManager.Instance.LoadData);
            Load("Move", MoveDataManager.Instance.LoadData);
            Load("Turn", TurnDataManager.Instance.LoadData);
            Load("BlockTrigger", BlockTriggerDataManager.Instance.LoadData);
            Load("AutoMove", AutoMoveDataManager.Instance.LoadData);
            Load("BlockEffect", BlockEffectDataManager.Instance.LoadData);
            Load("PanBlock", PanBlockDataManager.Instance.LoadData);
            Load("Transporter", TransporterDataManager.Instance.LoadData);
            Load("BlockInstance", BlockInstanceDataManager.Instance.LoadData);
            Load("BlockBuff", BlockBuffDataManager.Instance.LoadData);
            Load("BlockExtra", BlockExtraDataManager.Instance.LoadData);
            Load("BlockObstacle", BlockObstacleDataManager.Instance.LoadData);
            Load("BlockSpecial", BlockSpecialDataManager.Instance.LoadData);
            Load("LevelPan", LevelPanDataManager.Instance.LoadData);
            // The pan is built with null as its second argument and must be initialised before
            // use.
            CoreBlockPan pan = new CoreBlockPan(LevelPanDataManager.Instance.GetData(panId), null);
            pan.Init();
            return pan;
        }

        // What the puzzle scene does with a player's swap: try it on the board and undo it when
        // it makes nothing; a five goes off with the other block's colour, two specials go off
        // together, else both cells' runs go to the eliminate cycle.
        static bool Swap(CoreBlockPan pan, Coordinate a, Coordinate b)
        {
            CoreBlock from = pan[a];
            CoreBlock to = pan[b];
            pan.SwitchTwoBlock(from, to);
            // The swap is tried on the board and put back when CanSwitchThenMatch says it makes
            // nothing. In that case no matched unit is added and false is returned.
            if (!pan.CanSwitchThenMatch(from, to))
            {
                pan.SwitchTwoBlock(from, to);
                return false;
            }
            FindBlockMethods fromType = from.Data.ExplodeData.ExplodeType;
            FindBlockMethods toType = to.Data.ExplodeData.ExplodeType;
            // A SameColor block is always placed first in the unit, whichever side it was swapped
            // from, with the other block second.
            if (fromType == FindBlockMethods.SameColor || toType == FindBlockMethods.SameColor)
            {
                bool fromIsFive = fromType == FindBlockMethods.SameColor;
                pan.AddMatchedUnit(new CoreMatchListUnit(fromIsFive ? from : to, fromIsFive ? to : from, TriggerType.SwitchMatch));
            }
            else if (fromType != FindBlockMethods.None && toType != FindBlockMethods.None)
            {
                pan.AddMatchedUnit(new CoreMatchListUnit(from, to, TriggerType.SwitchMatch));
            }
            else
            {
                // Otherwise each cell's own match check is added, one for the moved-from block's
                // cell and one for the moved-to block's cell.
                pan.AddMatchedUnit(pan.CheckMatchSingle(from.Coord));
                pan.AddMatchedUnit(pan.CheckMatchSingle(to.Coord));
            }
            return true;
        }

        // The eliminate and fall stages, run until the board settles.
        static void Settle(CoreBlockPan pan)
        {
            // One pass eliminates, refills and lets blocks fall. Passes repeat until
            // CheckEliminateEnd reports nothing left to clear, so chain reactions from the falling
            // blocks are handled too.
            do
            {
                pan.PreEliminate();
                pan.MatchedUnit.Clear();
                pan.Eliminate();
                pan.EliminateUnits.Clear();
                pan.Generate();
                pan.EndFalling();
            } while (!pan.CheckEliminateEnd());
        }

        // A skill's hit over the given cells, as a character skill hands it to the board.
        static void Hit(CoreBlockPan pan, params Coordinate[] coords)
        {
            // The unit starts from the block at the first coordinate, and the rest are added as
            // extra cells. Hit stops after Eliminate, so callers run Generate and EndFalling
            // themselves.
            CoreMatchListUnit unit = new CoreMatchListUnit(pan[coords[0]], TriggerType.Skill);
            for (int i = 1; i < coords.Length; i++)
            {
                unit.Coords.Add(coords[i]);
            }
            pan.AddMatchedUnit(unit);
            pan.PreEliminate();
            pan.MatchedUnit.Clear();
            pan.Eliminate();
            pan.EliminateUnits.Clear();
        }

        [Fact]
        public void SwapIntoALineOfThreeClearsItAndTheColumnsFallAndRefill()
        {
            CoreBlockPan pan = Board(101);
            CoreBlock above0 = pan[C(0, 1)];
            CoreBlock above2 = pan[C(2, 2)];
            CoreBlock farTop = pan[C(8, 8)];
            // After the swap of (2,0) and (2,1), these three blocks form row 0 from x = 0 to 2.
            List<CoreBlock> line = new List<CoreBlock>() { pan[C(0, 0)], pan[C(1, 0)], pan[C(2, 1)] };

            Assert.True(Swap(pan, C(2, 0), C(2, 1)));
            pan.PreEliminate();
            pan.MatchedUnit.Clear();
            pan.Eliminate();
            for (int i = 0; i < line.Count; i++)
            {
                Assert.False(line[i].IsActive);
            }
            pan.EliminateUnits.Clear();
            pan.Generate();
            pan.EndFalling();

            // With (0,0) cleared, the block from (0,1) drops one row. In column 2 the swapped-down
            // block drops to (2,0) and the one from (2,2) to (2,1). Column 8 was not touched.
            Assert.Same(above0, pan[C(0, 0)]);
            Assert.Same(above2, pan[C(2, 1)]);
            Assert.Same(farTop, pan[C(8, 8)]);
            // The top row of each of the three emptied columns is refilled with a block in the
            // Free state.
            for (int x = 0; x < 3; x++)
            {
                Assert.NotNull(pan[C(x, 8)]);
                Assert.Equal(BlockState.Free, pan[C(x, 8)].State);
            }
        }

        [Fact]
        public void RandomBoardStartsWithoutALineAndWithAMove()
        {
            for (int panId = 1; panId <= 3; panId++)
            {
                CoreBlockPan pan = Board(panId);
                for (int i = 0; i < pan.ValidCoords.Count; i++)
                {
                    Assert.Equal(MatchMethod.None, pan.CheckMatchSingle(pan.ValidCoords[i]).Method);
                }
                Assert.True(pan.CheckValidMove());
            }
        }

        [Fact]
        public void SwapThatMakesNoLineIsRefusedAndUndone()
        {
            CoreBlockPan pan = Board(101);
            CoreBlock a = pan[C(8, 0)];
            CoreBlock b = pan[C(8, 1)];

            // Neither block moves and no matched unit is left behind.
            Assert.False(Swap(pan, C(8, 0), C(8, 1)));
            Assert.Same(a, pan[C(8, 0)]);
            Assert.Same(b, pan[C(8, 1)]);
            Assert.Empty(pan.MatchedUnit);
        }

        [Fact]
        public void LineOfFourMakesALineSkillAndLineOfFiveMakesAFive()
        {
            CoreBlockPan pan = Board(101);

            // This swap makes a line of five, which leaves a MatchFive block at (6,7) after
            // settling.
            Assert.True(Swap(pan, C(6, 7), C(6, 8)));
            Assert.Equal(MatchMethod.MatchFive, pan.MatchedUnit[0].Method);
            Settle(pan);
            CoreBlock five = pan[C(6, 7)];
            Assert.Equal(BlockType.MatchFive, five.Type);

            // A horizontal line of four leaves a Skill_Warrior_MatchH block at (2,4).
            Assert.True(Swap(pan, C(2, 4), C(2, 5)));
            Assert.Equal(MatchMethod.MatchFourH, pan.MatchedUnit[0].Method);
            Settle(pan);
            Assert.Equal(BlockType.Skill_Warrior_MatchH, pan[C(2, 4)].Type);

            // Hit, the H skill clears its whole row.
            List<CoreBlock> row = new List<CoreBlock>();
            // The nine blocks of row 4 are captured before the hit, since the hit clears the cells
            // they sit in.
            for (int x = 0; x < 9; x++)
            {
                row.Add(pan[C(x, 4)]);
            }
            Hit(pan, C(2, 4));
            Assert.True(row.TrueForAll(b => !b.IsActive));
            pan.Generate();
            pan.EndFalling();
            Settle(pan);

            // The five swapped with a colour clears that whole colour.
            Coordinate below = five.Coord + new Coordinate(0, -1);
            // The colour is taken from the block below the five before the swap. Afterwards no
            // remaining block on the board has that colour.
            MatchType colour = pan[below].MatchType;
            Assert.True(CoreDefine.IsMatchable(colour));
            Assert.True(Swap(pan, five.Coord, below));
            pan.PreEliminate();
            pan.MatchedUnit.Clear();
            pan.Eliminate();
            for (int i = 0; i < pan.ValidCoords.Count; i++)
            {
                CoreBlock block = pan[pan.ValidCoords[i]];
                Assert.True(block == null || block.MatchType != colour);
            }
        }

        [Fact]
        public void BeltMovesItsBlocksRoundAndTransporterCarriesAFallingBlockThrough()
        {
            CoreBlockPan pan = Board(102);
            // The belt loop runs (6,1) → (7,1) → (7,2) → (6,2) → back to (6,1). After one belt
            // move, the block at loop[i] sits at loop[(i + 1) % 4].
            Coordinate[] loop = { C(6, 1), C(7, 1), C(7, 2), C(6, 2) };
            CoreBlock[] before = new CoreBlock[4];
            for (int i = 0; i < 4; i++)
            {
                before[i] = pan[loop[i]];
            }
            Assert.True(pan.CheckBeltMove());
            pan.BeltManager.PerformBeltMove();
            for (int i = 0; i < 4; i++)
            {
                Assert.Same(before[i], pan[loop[(i + 1) % 4]]);
            }

            // Walls at (1,4) and (1,5); the entrance (1,6) feeds the exit (1,3) below them.
            CoreBlock carried = pan[C(1, 6)];
            CoreBlock below = pan[C(1, 7)];
            // Emptying (1,3) makes the transporter move the block at its entrance (1,6) to (1,3).
            // The block from (1,7) falls into (1,6), and the wall cell (1,4) stays empty.
            pan.RemoveBlock(pan[C(1, 3)]);
            pan.Generate();
            pan.EndFalling();
            Assert.Same(carried, pan[C(1, 3)]);
            Assert.Same(below, pan[C(1, 6)]);
            Assert.Null(pan[C(1, 4)]);
        }

        [Fact]
        public void MoleBurrowsAndHealsAndBatClimbsThenFliesOffTheTop()
        {
            CoreBlockPan pan = Board(103);
            CoreBlock mole = pan[C(4, 4)];
            Assert.True(pan.MoleManager.CheckAutoMove());
            pan.MoleManager.PerformAutoMove();
            Assert.Contains(mole, pan.MoleManager.MovedBlocks);
            // The mole moves exactly one cell. MovedFromBlocks holds a block at its old cell
            // (4,4).
            Assert.Equal(1, CoreUtility.Distance(C(4, 4), mole.Coord));
            Assert.Equal(C(4, 4), pan.MoleManager.MovedFromBlocks[0].Coord);
            pan.MoleManager.Clear();

            // A hurt mole stays put and is whole again after a turn without hits.
            Assert.False(mole.Eliminate(false));
            // One hit leaves the mole with 1 life and stops it moving. Healing is offered only
            // after the second RoundEnd, which brings life back to 2.
            Assert.Equal(1, mole.Life);
            Assert.False(pan.MoleManager.CheckAutoMove());
            pan.RoundEnd();
            Assert.False(pan.MoleManager.CheckAutoRecover());
            pan.RoundEnd();
            Assert.True(pan.MoleManager.CheckAutoRecover());
            pan.MoleManager.PerformAutoRecover();
            Assert.Equal(2, mole.Life);
            // Because of &&, the first hit is checked to return false before the second is made.
            // The second hit then removes the mole.
            Assert.True(mole.Eliminate(false) == false && mole.Eliminate(false));

            CoreBlock bat = pan[C(7, 3)];
            Assert.True(pan.BatManager.CheckMove());
            // MovedPairs maps the bat's new cell to its old one: it climbs from (7,3) to (7,4).
            // Once swapped into the top row at (7,8), its next move lists it as flying off.
            Assert.Equal(C(7, 3), pan.BatManager.MovedPairs[C(7, 4)]);
            Assert.Empty(pan.BatManager.FliedCoords);
            pan.BatManager.Clear();
            pan.SwitchTwoBlock(bat, pan[C(7, 8)]);
            Assert.True(pan.BatManager.CheckMove());
            Assert.Equal(new List<Coordinate>() { C(7, 8) }, pan.BatManager.FliedCoords);
        }

        [Fact]
        public void InfectionSpreadsShieldAbsorbsItsColourAndCrystalChangesColour()
        {
            CoreBlockPan pan = Board(104);
            CoreBlock source = pan[C(1, 7)];
            Assert.True(pan.InjectManager.CheckInjection());
            CoreBlock taken = pan.InjectManager.InjectedBlocks[0];
            Assert.Equal(BlockType.Block_Infect_Target, taken.Type);
            Assert.Equal(1, CoreUtility.Distance(source.Coord, taken.Coord));
            // InjectOnePairs maps the source block to the blocks it infected, here one neighbour
            // at distance 1.
            Assert.Same(taken, pan.InjectManager.InjectOnePairs[source][0]);
            // A turn in which an infected block was cleared spreads nothing.
            pan.CheckBeforeRemove(taken);
            pan.RemoveBlock(taken);
            Assert.False(pan.InjectManager.CheckInjection());
            pan.RoundEnd();
            Assert.True(pan.InjectManager.CheckInjection());

            // The Warrior shield keeps cleared Warriors from the battle's count, stops a line
            // blast, and goes after four hits.
            CoreBlock shield = pan[C(7, 5)];
            CoreBlockCounter counter = new CoreBlockCounter(pan);
            counter.AddBlock((int)BlockType.Warrior, true, false);
            counter.AddBlock((int)BlockType.Sniper, true, false);
            // A Warrior goes into TotalCounter but not Counter, while a Sniper is counted in
            // Counter.
            Assert.False(counter.Counter.ContainsKey((int)BlockType.Warrior));
            Assert.Equal(1, counter.TotalCounter[(int)BlockType.Warrior]);
            Assert.Equal(1, counter.Counter[(int)BlockType.Sniper]);
            // A row blast started from (0,5) reaches the shield at (7,5) but not (8,5) beyond it.
            // The shield then takes three hits and goes on the fourth.
            List<Coordinate> row = pan.GetTriggerExplodeBlocks(new TriggerInput(pan[C(0, 5)], 0), FindBlockMethods.Row);
            Assert.Contains(C(7, 5), row);
            Assert.DoesNotContain(C(8, 5), row);
            for (int i = 0; i < 3; i++)
            {
                Assert.False(shield.Eliminate(false));
            }
            Assert.True(shield.Eliminate(false));

            CoreBlock crystal = pan[C(4, 2)];
            MatchType first = crystal.MatchType;
            Assert.True(CoreDefine.IsMatchable(first));
            Assert.True(pan.CrystalManager.CheckCrystal());
            pan.CrystalManager.HandlerAllCrystal();
            Assert.NotEqual(first, crystal.MatchType);
            // The crystal's name follows its new colour after HandlerAllCrystal.
            Assert.Equal("Block_Crystal_" + crystal.MatchType, crystal.Name);
        }

        [Fact]
        public void ClearTouchingJuiceSpreadsItAndRollingCellTurnsOverEveryThirdTurn()
        {
            CoreBlockPan pan = Board(105);
            // Cells (2,8) and (3,8) are cleared next to juice and become juice. (4,8) was not
            // cleared and stays Normal.
            Hit(pan, C(1, 8), C(2, 8), C(3, 8));
            Assert.Equal(PanBlockType.Juice, pan.PanBlockArray[2, 8].Type);
            Assert.Equal(PanBlockType.Juice, pan.PanBlockArray[3, 8].Type);
            Assert.Equal(PanBlockType.Normal, pan.PanBlockArray[4, 8].Type);
            pan.Generate();
            pan.EndFalling();

            CoreBlock onRoll = pan[C(8, 8)];
            Assert.True(pan.PanRollManager.CheckPanRoll());
            // CheckShouldPerformPanRoll answers false, false, then true, once every third call.
            Assert.False(pan.PanRollManager.CheckShouldPerformPanRoll());
            Assert.False(pan.PanRollManager.CheckShouldPerformPanRoll());
            Assert.True(pan.PanRollManager.CheckShouldPerformPanRoll());
            pan.PanRollManager.RollToOtherSide();
            Assert.Equal(PanRollState.Pan, pan.PanRollManager.GetPanRollState(C(8, 8)));
            // After the roll the cell shows the pan side and holds no block, and CheckGenerate
            // finds nothing to refill. Rolling back returns the same block.
            Assert.Null(pan[C(8, 8)]);
            Assert.False(pan.CheckGenerate());
            pan.PanRollManager.RollToOtherSide();
            Assert.Same(onRoll, pan[C(8, 8)]);
        }

        [Fact]
        public void BigBlockGoesAfterItsLivesWithAGiftAndBearIsCollectedWhenItsJamIsGone()
        {
            CoreBlockPan pan = Board(106);
            CoreBigBlock lantern = pan.BigBlockManager.BigBlocks[C(6, 5)];
            Assert.Equal(3, lantern.Life);
            // The blank at (7,4) is part of the lantern anchored at (6,5), so hits on it count
            // against the lantern's 3 lives. The third hit removes the lantern and places its
            // Gift_Warrior at GiftCoord.
            CoreBlankBlock blank = (CoreBlankBlock)pan[C(7, 4)];
            Assert.Same(lantern, blank.BigBlock);
            Assert.False(blank.Eliminate(false));
            Assert.False(blank.Eliminate(false));
            Assert.True(blank.Eliminate(false));
            Assert.Empty(pan.BigBlockManager.BigBlocks);
            Assert.Null(pan[C(6, 5)]);
            Assert.Equal(BlockType.Gift_Warrior, lantern.GiftBlock.Type);
            Assert.Same(lantern.GiftBlock, pan[lantern.GiftCoord]);

            CoreSpecialBlock bear = pan.SpecialBlocks[0];
            // The bear covers two cells. Hitting (7,0) turns that cell Normal while the bear
            // stays, and hitting (8,0) as well collects it.
            Assert.Equal(new List<Coordinate>() { C(7, 0), C(8, 0) }, bear.CoverCoords);
            Hit(pan, C(7, 0));
            Assert.Equal(PanBlockType.Normal, pan.PanBlockArray[7, 0].Type);
            Assert.Single(pan.SpecialBlocks);
            Hit(pan, C(8, 0));
            Assert.Empty(pan.SpecialBlocks);
        }

        [Fact]
        public void CollectBlockIsTakenAtItsSpotBombCountsDownEnergyChargesBuffHoldsItsBlock()
        {
            CoreBlockPan pan = Board(107);
            CoreBlock frisbee = pan[C(4, 1)];
            pan.RemoveBlock(pan[C(4, 0)]);
            Assert.True(pan.CheckCollectBlockFall());
            pan.Generate();
            pan.EndFalling();
            // It lands on the spot to be collected, and the board refills behind it.
            Assert.Equal(C(4, 0), frisbee.Coord);
            Assert.True(frisbee.ShouldCollectNow());
            Assert.NotNull(pan[C(4, 0)]);
            Assert.NotSame(frisbee, pan[C(4, 0)]);

            CoreBlock bomb = pan[C(2, 6)];
            // Each CheckBomb call that reports a bomb lowers its countdown, here from 5 to 4.
            Assert.Equal(5, bomb.LifeCD);
            Assert.True(pan.CheckBomb());
            Assert.Equal(4, bomb.LifeCD);

            CoreBlock energy = pan[C(6, 6)];
            Assert.False(pan.EnergyManager.CheckPerformEnergy());
            // One hit charges the energy block. PerformEnergy then leaves nothing more to perform.
            Assert.False(energy.Eliminate(false));
            Assert.True(pan.EnergyManager.CheckPerformEnergy());
            pan.EnergyManager.PerformEnergy();
            Assert.False(pan.EnergyManager.CheckPerformEnergy());

            // The corners are outside the board: no block, and the edge pieces name their sides.
            Assert.False(pan.IsValidCoord(C(0, 8)));
            Assert.Null(pan[C(0, 8)]);
            // Corner (0,8) is outside the board and has no block, yet still gets an edge piece
            // name.
            Assert.Equal("RD", pan.FetchEnvelopName(0, 8));

            CoreBlock iced = pan[C(5, 3)];
            Assert.True(iced.IsBuffEffected);
            Assert.False(iced.CanSwitch);
            // A hit on the buffed block removes the buff but leaves the same block in place.
            Hit(pan, C(5, 3));
            Assert.Same(iced, pan[C(5, 3)]);
            Assert.False(iced.IsBuffEffected);
        }
    }
}
