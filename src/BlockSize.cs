/*
 * A value type holding an integer width and height. Equality, hashing and the == and != operators
 * all come down to comparing both fields.
 */
using UnityEngine;

namespace Garvibex
{
    public struct BlockSize
    {
        public int width;
        public int height;
        /// <summary>
        /// A shared zero-by-zero size.
        /// </summary>
        public static BlockSize Default = new BlockSize(0, 0);
        public BlockSize(int w, int h)
        {
            width = w;
            height = h;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is BlockSize))
            {
                return false;
            }
            BlockSize bs = (BlockSize)obj;
            return bs.width == width && bs.height == height;
        }

        public override int GetHashCode()
        {
            // XOR of both fields, so swapped sizes get the same hash: 2^3 and 3^2 are both 1.
            // Equals then tells them apart.
            return width ^ height;
        }

        public override string ToString()
        {
            // Height is printed before width, so new BlockSize(2, 3) gives "Height : 3 Width : 2".
            return string.Format("Height : {0} Width : {1}", height.ToString(), width.ToString());
        }

        public static bool operator ==(BlockSize size1, BlockSize size2)
        {
            if (ReferenceEquals(size1, size2))
            {
                return true;
            }

            if (((object)size1 == null) || ((object)size2 == null))
            {
                return false;
            }

            // Two sizes are equal when both fields match.
            return size1.width == size2.width && size2.height == size1.height;
        }

        public static bool operator !=(BlockSize size1, BlockSize size2)
        {
            return !(size1 == size2);
        }

    }
}
