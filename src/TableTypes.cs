/*
 * Enumerations that give names to the integer kinds read from rule tables for matching,
 * elimination, block search, triggers and additions.
 */
namespace Garvibex
{
    // The kinds the rule tables store as numbers, in the order the tables number them.

    public enum MatchType
    {
        /// <summary>
        /// Invalid at -1 leaves 0 for None, and each unnumbered member counts up from the one
        /// before, so Warrior is 1 and SwitchMatch is 7; a member inserted mid-list renumbers every
        /// later one.
        /// </summary>
        Invalid = -1,
        None = 0,
        Warrior,
        Sniper,
        Wizard,
        Healer,
        Supporter,
        Assassin,
        SwitchMatch,
    }

    public enum CoreEliminateType
    {
        Invalid = -1,
        Self = 0,
        Nearby,
        Collect,
    }

    public enum FindBlockMethods
    {
        /// <summary>
        /// Here the sentinel is None at -1 and Self takes 0, so Row is 3 and SelfNoArg is 21.
        /// </summary>
        None = -1,
        Self = 0,
        SquareSmall,
        SquareBig,
        Row,
        Column,
        X,
        SameColor,
        Cross,
        AllBlocks,
        Nearby,
        RandomRC,
        Triangle,
        III,
        FixTarge,
        Center,
        Envelop,
        RandomCount,
        RowOneRandom,
        Mi,
        LeftLean,
        RightLean,
        SelfNoArg,
    }

    public enum BlockTriggerType
    {
        None = 0,
        LineFive,
    }

    public enum WorkTrigger
    {
        None = 0,
        Eliminated,
    }

    public enum TurnRole
    {
        None = 0,
    }

    public enum AfterTurnType
    {
        None = 0,
    }

    public enum AddType
    {
        None = 0,
        Move,
        Time,
    }

    public enum BSType
    {
        None = 0,
        TurnBlock,
    }

    public enum BSAttachType
    {
        None = 0,
    }

    public enum PreferType
    {
        None = 0,
    }
}
