using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// A block several cells wide and high, anchored at its top-left cell. Its Rect runs downward:
    /// yMin is the top row and yMax lies one row below the bottom row.
    /// </summary>
    public class CoreBigBlock : CoreBlock
    {
        private CoreBlock m_giftBlock;

        public CoreBigBlock(BlockInitArg arg) : base(arg)
        {
        }

        public Rect Rect
        {
            get
            {
                int width = Data.BlockSize.Count > 0 ? Data.BlockSize[0] : 1;
                int height = Data.BlockSize.Count > 1 ? Data.BlockSize[1] : 1;
                return new Rect(Coord.x, Coord.y, width, -height);
            }
        }

        /// <summary>
        /// The block dropped when the big block went.
        /// </summary>
        public CoreBlock GiftBlock
        {
            get { return m_giftBlock; }
            set { m_giftBlock = value; }
        }

        public Coordinate GiftCoord
        {
            get { return m_giftBlock != null ? m_giftBlock.Coord : Coord; }
        }

        public void CoordMoveY(int offsetY)
        {
            SetCoord(new Coordinate(Coord.x, Coord.y + offsetY));
        }
    }
}
