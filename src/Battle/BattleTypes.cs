namespace Garvibex.Battle
{
    /// <summary>
    /// The side a battle character fights on.
    /// </summary>
    public enum CharacterGroup
    {
        Player = 0,
        Enemy,
    }

    /// <summary>
    /// Whether a level has an enemy goal, and whether it is beaten.
    /// </summary>
    public enum EnemyKillType
    {
        None = 0,
        Alive,
        Dead,
    }

    /// <summary>
    /// Why a week battle's run ended short of its bet.
    /// </summary>
    public enum WeekBetFailType
    {
        None = 0,
        LessThanFirst,
    }

    /// <summary>
    /// The pan's stage: waiting, in play, the two last-bonus stages after a win, over.
    /// </summary>
    public enum PanStage
    {
        Pending = 0,
        Running,
        LastBonus_1,
        LastBonus_2,
        End,
    }

    /// <summary>
    /// A swap's stage as it is tried.
    /// </summary>
    public enum SwitchStage
    {
        Switching = 0,
    }

    /// <summary>
    /// An in-battle item's stage: chosen and waiting for its cell, or acting on the board.
    /// </summary>
    public enum ProperStage
    {
        Ready = 0,
        Running,
    }
}
