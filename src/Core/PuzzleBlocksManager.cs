namespace Garvibex.Core
{
    /// <summary>
    /// The puzzle scene's keeper of block wrappers made and removed during play. The board holds
    /// it for the scene; its members come with the scene's wrappers.
    /// </summary>
    public class PuzzleBlocksManager
    {
    }
}
