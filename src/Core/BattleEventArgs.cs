using System;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex.Core
{
    /// <summary>
    /// What one eliminate pass cleared, by id.
    /// </summary>
    public class EliminateArg : EventArgs
    {
        public Dictionary<int, int> Counter;
    }

    /// <summary>
    /// Sent when the board has settled after a move: the attack to make, and whether the move was
    /// a swap.
    /// </summary>
    public class EliminateEndArg : EventArgs
    {
        public CoreEliminateInfoCommand Command;
        public bool IsSwtich;
        public bool IsMoLiCanUseSkill;
    }

    public class EliminateCollectArg : EventArgs
    {
        public List<CoreCommand> Commands = new List<CoreCommand>();
    }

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
