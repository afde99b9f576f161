using System;
using System.Collections.Generic;

namespace Garvibex.Battle
{
    /// <summary>
    /// The level's goals left: the enemy goal (type) and the blocks still to collect.
    /// </summary>
    public class BattlePassLevelLimitArg : EventArgs
    {
        public EnemyKillType type;
        public List<BlockLimitData> Data;
    }

    public class BattlePlayerStateChangeArg : EventArgs
    {
        public BattleCharController controller;
        public bool IsDead;
    }

    /// <summary>
    /// Asks the add-move panel to offer more moves or time for the limit type.
    /// </summary>
    public class ShowAddMoveArg : EventArgs
    {
        public LimitType type;
        public LevelType lvType;
        public WeekBetFailType failtype;
    }
}
