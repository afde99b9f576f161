/*
 * Event data carrying a level's data and its game-end type.
 */
using System;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class ShowGameEndArg : EventArgs
    {
        public LevelData data;
        public GameEndType type;
    }
}
