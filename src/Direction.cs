namespace Garvibex
{
    /// <summary>
    /// The four neighbour directions, in the order of CoreDefine.DIRCOORDINATE.
    /// </summary>
    public enum Direction
    {
        Left = 0,
        Right,
        Up,
        Down,
        DirectionCount,
    }
}
