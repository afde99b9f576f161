namespace Garvibex.Core
{
    /// <summary>
    /// Anything a clear can take off the board and count: a block, a buff, a pan block, a special
    /// block.
    /// </summary>
    public interface ICollectable
    {
        int ID { get; }

        Coordinate Coord { get; }
    }
}
