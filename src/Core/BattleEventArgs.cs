using System;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex.Core
{
    /// <summary>
    /// An in-battle item chosen on the item bar: its kind and item id.
    /// </summary>
    public class BlockProperArg : EventArgs
    {
        public BlockProperType Proper;
        public int Item;
    }

    public enum LevelFailReasonType
    {
        None = 0,
        BatFly,
    }

    public class LevelFailArg : EventArgs
    {
        public LevelFailReasonType failReason;
    }

    public class SkillReadyToPanArg : EventArgs
    {
        public BattleCharController Atker;
        public SkillData skill;
    }

    /// <summary>
    /// A character's skill handed to the board.
    /// </summary>
    public class SkillToPanEventArg : EventArgs
    {
        public class SkillInfo
        {
            public int SkillID;
        }

        public SkillInfo Info;
    }

    public enum BigBlockState
    {
        BigBlock_Normal = 0,
        BigBlock_Eliminate,
        BigBlock_Dead,
    }
}
