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
            Assert.True(load(Resources.Load<TextAsset>("Data/" + name).text), name);
        }

        static CoreBlockPan Board(int panId)
        {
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
            CoreBlockPan pan = new CoreBlockPan(LevelPanDataManager.Instance.GetData(panId), null);
            pan.Init();
            return pan;
        }

        // What the puzzle scene does with a player's swap: try it on the board, undo it when it
        // makes nothing, else hand both cells' runs to the eliminate cycle.
        static bool Swap(CoreBlockPan pan, Coordinate a, Coordinate b)
        {
            CoreBlock from = pan[a];
            CoreBlock to = pan[b];
            pan.SwitchTwoBlock(from, to);
            if (!pan.CanSwitchThenMatch(from, to))
            {
                pan.SwitchTwoBlock(from, to);
                return false;
            }
            pan.AddMatchedUnit(pan.CheckMatchSingle(from.Coord));
            pan.AddMatchedUnit(pan.CheckMatchSingle(to.Coord));
            return true;
        }

        // The eliminate and fall stages, run until the board settles.
        static void Settle(CoreBlockPan pan)
        {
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

        [Fact]
        public void SwapIntoALineOfThreeClearsItAndTheColumnsFallAndRefill()
        {
            CoreBlockPan pan = Board(1);
            CoreBlock above0 = pan[C(0, 1)];
            CoreBlock above2 = pan[C(2, 2)];
            CoreBlock farTop = pan[C(8, 8)];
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

            Assert.Same(above0, pan[C(0, 0)]);
            Assert.Same(above2, pan[C(2, 1)]);
            Assert.Same(farTop, pan[C(8, 8)]);
            for (int x = 0; x < 3; x++)
            {
                Assert.NotNull(pan[C(x, 8)]);
                Assert.Equal(BlockState.Free, pan[C(x, 8)].State);
            }
        }
    }
}
