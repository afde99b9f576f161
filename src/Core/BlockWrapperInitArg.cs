namespace Garvibex.Core
{
    /// <summary>
    /// What a block wrapper is made from: its block, cell and scene; InitTrans puts it at the
    /// block's position at once.
    /// </summary>
    public class BlockWrapperInitArg
    {
        public CoreBlock Block;
        public Coordinate Coord;
        public PuzzlePanScene PanScene;
        public bool isFirstInPan;
        public bool InitTrans = true;
    }
}
