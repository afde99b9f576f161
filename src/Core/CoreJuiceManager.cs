/*
 * TryExpandJuice gathers every cell a clear unit touches: its normal pairs, plus each trigger's
 * own cell and the cells it hits. If any of these is a juice cell, it flags all of them through
 * ForcePrepareJuice. Flagged cells are recorded so that ClearAllPreparedJuice can unset them all.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Juice spreads through clears: a clear that touches a juice cell readies every cell it
    /// clears to turn into juice.
    /// </summary>
    public class CoreJuiceManager
    {
        private CoreBlockPan m_pan;
        /// <summary>
        /// Holds every cell flagged by ForcePrepareJuice; a cell that is already of juice kind is
        /// never added.
        /// </summary>
        private List<CorePanBlock> m_prepared = new List<CorePanBlock>();

        public CoreJuiceManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {
            ClearAllPreparedJuice();
        }

        public void ForcePrepareJuice(CorePanBlock panBlock)
        {
            if (panBlock != null && panBlock.Type != PanBlockType.Juice)
            {
                panBlock.IsJuicePrepared = true;
                m_prepared.Add(panBlock);
            }
        }

        public void TryExpandJuice(CoreEliminateUnit unit)
        {
            List<Coordinate> coords = new List<Coordinate>(unit.NormalPairs);
            for (int i = 0; i < unit.TriggerPairs.Count; i++)
            {
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> pair in unit.TriggerPairs[i].Pair)
                {
                    coords.Add(pair.Key.Coord);
                    coords.AddRange(pair.Value);
                }
            }

            bool touchesJuice = false;
            // The scan stops at the first juice cell it finds.
            for (int i = 0; i < coords.Count && !touchesJuice; i++)
            {
                CorePanBlock panBlock = GetPanBlock(coords[i]);
                touchesJuice = panBlock != null && panBlock.Type == PanBlockType.Juice;
            }
            if (!touchesJuice)
            {
                return;
            }
            for (int i = 0; i < coords.Count; i++)
            {
                // Off-board coordinates give null and juice cells are skipped inside
                // ForcePrepareJuice, so only non-juice cells on the board get flagged.
                ForcePrepareJuice(GetPanBlock(coords[i]));
            }
        }

        public void ClearAllPreparedJuice()
        {
            for (int i = 0; i < m_prepared.Count; i++)
            {
                m_prepared[i].IsJuicePrepared = false;
            }
            m_prepared.Clear();
        }

        private CorePanBlock GetPanBlock(Coordinate coord)
        {
            // Checking validity first keeps off-board coordinates from indexing past the array.
            return m_pan.IsValidCoord(coord) ? m_pan.PanBlockArray[coord.x, coord.y] : null;
        }
    }
}
