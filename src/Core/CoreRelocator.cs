/*
 * Collects the cells the board marks as relocatable and the blocks on them. It then shuffles those
 * blocks, places each trial order on the board and asks the board for a valid move, putting the
 * original blocks back after every try. The first order that has a move is copied into
 * RelocateArray by cell. After a failed Perform every entry of RelocateArray is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Reshuffles the blocks that may move among their cells until the board has a move. The
    /// result waits in RelocateArray for the board to apply; the board itself is left as it was.
    /// </summary>
    public class CoreRelocator
    {
        /// <summary>
        /// Upper bound on shuffles per Perform; after 20 tries without a move Perform returns
        /// false.
        /// </summary>
        private const int MAXTRY = 20;

        private CoreBlockPan m_pan;
        /// <summary>
        /// Sized to the full board and indexed [x, y]; after a successful Perform only relocatable
        /// cells hold a block, and the rest are null.
        /// </summary>
        private CoreBlock[,] m_relocateArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

        public CoreRelocator(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public CoreBlock[,] RelocateArray
        {
            get { return m_relocateArray; }
        }

        public void Reset()
        {
            ClearArray();
        }

        public void ClearArray()
        {
            System.Array.Clear(m_relocateArray, 0, m_relocateArray.Length);
        }

        /// <summary>
        /// True when a shuffle with a move was found.
        /// </summary>
        public bool Perform()
        {
            // Cleared first so a failed call leaves no layout from an earlier call.
            ClearArray();
            List<Coordinate> coords = new List<Coordinate>();
            List<CoreBlock> blocks = new List<CoreBlock>();
            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                Coordinate coord = m_pan.ValidCoords[i];
                if (m_pan.CanRelocate(coord))
                {
                    coords.Add(coord);
                    blocks.Add(m_pan[coord]);
                }
            }
            // With fewer than two movable blocks a shuffle cannot change the layout.
            if (blocks.Count < 2)
            {
                return false;
            }

            bool found = false;
            // A separate list, so blocks keeps the original order used to restore the board.
            List<CoreBlock> shuffled = new List<CoreBlock>(blocks);
            for (int tries = 0; tries < MAXTRY && !found; tries++)
            {
                // Fisher–Yates shuffle: j is drawn from [0, i], since the int Random.Range
                // excludes its max; with three blocks, i=2 picks from 0..2, then i=1 from 0..1.
                // Each try reshuffles the previous try's order.
                for (int i = shuffled.Count - 1; i > 0; i--)
                {
                    int j = Random.Range(0, i + 1);
                    CoreBlock temp = shuffled[i];
                    shuffled[i] = shuffled[j];
                    shuffled[j] = temp;
                }
                Place(shuffled, coords);
                // CheckValidMove reads the board, so the trial layout must be placed before this
                // call.
                found = m_pan.CheckValidMove();
                if (found)
                {
                    for (int i = 0; i < coords.Count; i++)
                    {
                        m_relocateArray[coords[i].x, coords[i].y] = shuffled[i];
                    }
                }
                // Restores each cell's original block on every try, whether or not it had a move.
                Place(blocks, coords);
            }
            return found;
        }

        private void Place(List<CoreBlock> blocks, List<Coordinate> coords)
        {
            for (int i = 0; i < coords.Count; i++)
            {
                m_pan.PlaceBlock(blocks[i], coords[i]);
            }
        }
    }
}
