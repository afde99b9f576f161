namespace Garvibex.Battle
{
    /// <summary>
    /// Marks an object whose play runs on a state machine (the puzzle scene, the battle).
    /// </summary>
    public interface IFSMHost
    {
    }
}
