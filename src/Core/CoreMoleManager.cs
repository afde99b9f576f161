/*
 * Tracks each mole's life, idle turn count and appear state, and exposes check/perform pairs for
 * moving, healing and appearing. Their results land in lists that Clear empties. PerformAutoMove
 * takes each mole that is on its cell, at full life and not waiting to appear, and moves it to a
 * random cell from the auto-move manager. It never reuses a cell that another mole already used in
 * the same pass. RoundEnd counts idle turns by comparing life with the value stored at the
 * previous RoundEnd, and PerformAutoRecover heals a mole once that count reaches its recover
 * turns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Moles burrow each turn: an unhurt mole trades places with a block its move pattern picks
    /// (a plain mole a neighbour, a ninja mole any cell), and eats a collect block it lands on,
    /// giving it back when it dies. A hurt mole stays put and heals after its recover turns. A
    /// mole a character threw first plays its appearing.
    /// </summary>
    public class CoreMoleManager
    {
        private CoreBlockPan m_pan;
        private List<CoreBlock> m_moles = new List<CoreBlock>();
        /// <summary>
        /// Turns in a row in which a mole's life stayed unchanged, counted in RoundEnd and set back
        /// to 0 by a life change or a heal.
        /// </summary>
        private Dictionary<CoreBlock, int> m_idleRounds = new Dictionary<CoreBlock, int>();
        /// <summary>
        /// Each mole's life as of the last RoundEnd, heal or AddMole, used to spot a hit.
        /// </summary>
        private Dictionary<CoreBlock, int> m_lastLife = new Dictionary<CoreBlock, int>();
        /// <summary>
        /// Moles thrown by a character; CanMove rejects them until PerformMoleAppear moves them to
        /// AppearBlocks.
        /// </summary>
        private List<CoreBlock> m_pendingAppear = new List<CoreBlock>();

        /// <summary>
        /// Neither Clear nor RemoveMole touches this; only Reset empties it.
        /// </summary>
        private Dictionary<CoreBlock, int> m_moleCollectDic = new Dictionary<CoreBlock, int>();
        private List<CoreBlock> m_movedBlocks = new List<CoreBlock>();
        private List<CoreBlock> m_movedFromBlocks = new List<CoreBlock>();
        private List<CoreBlock> m_autoRecoverBlocks = new List<CoreBlock>();
        private List<CoreBlock> m_appearBlocks = new List<CoreBlock>();

        public CoreMoleManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        #region Properties
        /// <summary>
        /// Each mole holding an eaten block, with that block's id.
        /// </summary>
        public Dictionary<CoreBlock, int> MoleCollectDic
        {
            get { return m_moleCollectDic; }
        }

        public List<CoreBlock> MovedBlocks
        {
            get { return m_movedBlocks; }
        }

        /// <summary>
        /// The blocks now in the cells the moles left.
        /// </summary>
        public List<CoreBlock> MovedFromBlocks
        {
            get { return m_movedFromBlocks; }
        }

        public List<CoreBlock> AutoRecoverBlocks
        {
            get { return m_autoRecoverBlocks; }
        }

        public List<CoreBlock> AppearBlocks
        {
            get { return m_appearBlocks; }
        }
        #endregion

        public void Reset()
        {
            Clear();
            m_moles.Clear();
            m_idleRounds.Clear();
            m_lastLife.Clear();
            m_pendingAppear.Clear();
            m_moleCollectDic.Clear();
        }

        /// <summary>
        /// Empties only the per-step result lists; the moles and their counters stay.
        /// </summary>
        public void Clear()
        {
            m_movedBlocks.Clear();
            m_movedFromBlocks.Clear();
            m_autoRecoverBlocks.Clear();
            m_appearBlocks.Clear();
        }

        public void AddMole(CoreBlock block, bool isCharacter)
        {
            m_moles.Add(block);
            m_lastLife[block] = block.Life;
            m_idleRounds[block] = 0;
            if (isCharacter)
            {
                m_pendingAppear.Add(block);
            }
        }

        public void RemoveMole(CoreBlock block)
        {
            m_moles.Remove(block);
            m_idleRounds.Remove(block);
            m_lastLife.Remove(block);
            m_pendingAppear.Remove(block);
        }

        #region AutoMove
        /// <summary>
        /// Ignores cells that other moles would take, so PerformAutoMove can still end up moving
        /// fewer moles than this suggests.
        /// </summary>
        public bool CheckAutoMove()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                if (CanMove(m_moles[i]) && GetMoveCoords(m_moles[i]).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void PerformAutoMove()
        {
            // Cells used so far in this pass. For example, if one mole moves from (2,2) to (2,3),
            // no later mole may pick either cell.
            List<Coordinate> taken = new List<Coordinate>();
            for (int i = 0; i < m_moles.Count; i++)
            {
                CoreBlock mole = m_moles[i];
                if (!CanMove(mole))
                {
                    continue;
                }
                List<Coordinate> coords = GetMoveCoords(mole);
                coords.RemoveAll(c => taken.Contains(c));
                if (coords.Count == 0)
                {
                    continue;
                }
                Coordinate from = mole.Coord;
                Coordinate to = coords[Random.Range(0, coords.Count)];
                CoreBlock target = m_pan[to];
                // A collect block is taken rather than swapped: its id is stored, it is removed,
                // the mole goes into its cell, and a fresh block is spawned into the cell the mole
                // left.
                if (CoreDefine.IsCollectBlock(target.ID))
                {
                    m_moleCollectDic[mole] = target.ID;
                    m_pan.CheckBeforeRemove(target);
                    m_pan.RemoveBlock(target);
                    m_pan.PlaceBlock(mole, to);
                    // target now names the spawned block, so MovedFromBlocks gets the block that
                    // fills the old cell.
                    target = m_pan.Spawner.Spawn(from, from);
                    m_pan.PlaceBlock(target, from);
                }
                else
                {
                    m_pan.SwitchTwoBlock(mole, target);
                }
                taken.Add(from);
                taken.Add(to);
                m_movedBlocks.Add(mole);
                m_movedFromBlocks.Add(target);
            }
        }

        private bool CanMove(CoreBlock mole)
        {
            return m_pan[mole.Coord] == mole && mole.Life >= FullLife(mole) && !m_pendingAppear.Contains(mole);
        }

        private List<Coordinate> GetMoveCoords(CoreBlock mole)
        {
            MovePattern pattern = mole.Type == BlockType.MoleNinja ? MovePattern.Random : MovePattern.Nearby;
            List<Coordinate> coords = m_pan.AutoMoveManager.GetAutomoveCoords(mole.Coord, pattern);
            // Dropping the mole's own cell keeps a pick from being a move in place.
            coords.Remove(mole.Coord);
            return coords;
        }
        #endregion

        #region AutoRecover
        public bool CheckAutoRecover()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                if (CanRecover(m_moles[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public void PerformAutoRecover()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                CoreBlock mole = m_moles[i];
                if (CanRecover(mole))
                {
                    mole.Life = FullLife(mole);
                    // Updating the stored life keeps RoundEnd from reading the heal as a change.
                    m_lastLife[mole] = mole.Life;
                    m_idleRounds[mole] = 0;
                    m_autoRecoverBlocks.Add(mole);
                }
            }
        }

        private bool CanRecover(CoreBlock mole)
        {
            CoreEliminateData data = mole.Data.EliminateData;
            // For example, with RecoverCD 2, a mole hit in one turn ends that turn with idle 0. It
            // reaches 1 and then 2 over the next two unhit turns, and can heal from then on.
            return data.AutoRecover && mole.Life < FullLife(mole) && m_idleRounds[mole] >= data.RecoverCD;
        }

        private int FullLife(CoreBlock mole)
        {
            // A table value of 0 or below still gives a full life of 1.
            return Mathf.Max(1, mole.Data.EliminateData.EliminateArg1);
        }
        #endregion

        #region Appear
        public bool CheckMoleAppear()
        {
            return m_pendingAppear.Count > 0;
        }

        public void PerformMoleAppear()
        {
            m_appearBlocks.AddRange(m_pendingAppear);
            m_pendingAppear.Clear();
        }
        #endregion

        /// <summary>
        /// A hurt mole that was not hit again this turn counts one more idle turn.
        /// </summary>
        public void RoundEnd()
        {
            for (int i = 0; i < m_moles.Count; i++)
            {
                CoreBlock mole = m_moles[i];
                // For example, a life of 3 at the last RoundEnd and 2 now resets the count to 0;
                // an unchanged 2 next turn makes it 1.
                m_idleRounds[mole] = mole.Life == m_lastLife[mole] ? m_idleRounds[mole] + 1 : 0;
                m_lastLife[mole] = mole.Life;
            }
        }
    }
}
