namespace Garvibex.Battle
{
    /// <summary>
    /// A move of the puzzle scene's state machine; each state maps a transition's kind to the
    /// state it leads to.
    /// </summary>
    public abstract class PSTransition
    {
    }

    public class PSToIdleTransition : PSTransition
    {
    }

    public class PSToSwitchTransition : PSTransition
    {
    }

    public class PSToEliminateTransition : PSTransition
    {
    }

    public class PSToFallingTransition : PSTransition
    {
    }

    public class PSToRelocateTransition : PSTransition
    {
    }

    public class PSToLockTransition : PSTransition
    {
    }

    /// <summary>
    /// Takes the battle to a failed level.
    /// </summary>
    public class BattleToLevelFailedTransition
    {
    }
}
