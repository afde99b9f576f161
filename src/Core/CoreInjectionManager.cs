/*
 * CheckInjection first clears the previous call's output. It then does nothing if RemoveInjection
 * has run since the last RoundEnd or Reset. Otherwise it collects the tracked sources that have a
 * target kind, were not thrown this turn and still sit on their own cell. It tries them in random
 * order until one has a plain, unbuffed neighbour to convert. RoundEnd clears the turn state that
 * CheckInjection reads, so it has to follow that turn's check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Injection sources spread: at the end of a turn in which no injection block was cleared,
    /// one source turns one plain neighbour into its target kind.
    /// </summary>
    public class CoreInjectionManager
    {
        private CoreBlockPan m_pan;
        private List<CoreBlock> m_injections = new List<CoreBlock>();
        /// <summary>
        /// Filled by AddInjection when isCharacter is set; CheckInjection skips these sources until
        /// RoundEnd or Reset empties the list.
        /// </summary>
        private List<CoreBlock> m_thrownThisRound = new List<CoreBlock>();
        private Dictionary<CoreBlock, List<CoreBlock>> m_injectOnePairs = new Dictionary<CoreBlock, List<CoreBlock>>();
        private List<CoreBlock> m_injectedBlocks = new List<CoreBlock>();
        /// <summary>
        /// Set by any RemoveInjection call, even for a block that was not tracked, and cleared only
        /// by RoundEnd or Reset.
        /// </summary>
        private bool m_isEliminatedThisRound;

        public CoreInjectionManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// The source that spread this turn and the blocks it took.
        /// </summary>
        public Dictionary<CoreBlock, List<CoreBlock>> InjectOnePairs
        {
            get { return m_injectOnePairs; }
        }

        public List<CoreBlock> InjectedBlocks
        {
            get { return m_injectedBlocks; }
        }

        public void Reset()
        {
            Clear();
            m_injections.Clear();
            m_thrownThisRound.Clear();
            m_isEliminatedThisRound = false;
        }

        /// <summary>
        /// Empties only the per-check results, which CheckInjection does at its start; tracked
        /// sources and turn state are left alone.
        /// </summary>
        public void Clear()
        {
            m_injectOnePairs.Clear();
            m_injectedBlocks.Clear();
        }

        /// <summary>
        /// A source a character threw this turn waits a turn before it spreads.
        /// </summary>
        public void AddInjection(CoreBlock block, bool isCharacter)
        {
            // The guard keeps a source listed once, so adding it twice does not double its chance
            // in the random pick.
            if (!m_injections.Contains(block))
            {
                m_injections.Add(block);
            }
            if (isCharacter)
            {
                m_thrownThisRound.Add(block);
            }
        }

        public void RemoveInjection(CoreBlock block)
        {
            m_injections.Remove(block);
            m_isEliminatedThisRound = true;
        }

        /// <summary>
        /// Spreads if it should and tells whether a block was taken.
        /// </summary>
        public bool CheckInjection()
        {
            Clear();
            if (m_isEliminatedThisRound)
            {
                return false;
            }
            List<CoreBlock> sources = new List<CoreBlock>();
            for (int i = 0; i < m_injections.Count; i++)
            {
                CoreBlock block = m_injections[i];
                // A source is not a candidate if its kind maps to None, if it was thrown this
                // turn, or if it no longer occupies its own cell.
                if (GetTargetType(block) != BlockType.None && !m_thrownThisRound.Contains(block) && m_pan[block.Coord] == block)
                {
                    sources.Add(block);
                }
            }
            while (sources.Count > 0)
            {
                CoreBlock source = sources[Random.Range(0, sources.Count)];
                // Removing each picked source means the loop tries every candidate at most once.
                // For example, with A and B, if A has no eligible neighbour, B is tried next.
                sources.Remove(source);
                List<Coordinate> nears = m_pan.GetValidNearCoords(source.Coord);
                List<CoreBlock> targets = new List<CoreBlock>();
                for (int i = 0; i < nears.Count; i++)
                {
                    CoreBlock near = m_pan[nears[i]];
                    if (near != null && CoreDefine.IsNormal(near.ID) && !near.IsBuffEffected)
                    {
                        targets.Add(near);
                    }
                }
                if (targets.Count > 0)
                {
                    CoreBlock target = targets[Random.Range(0, targets.Count)];
                    m_pan.BlockChangeToType(target, (int)GetTargetType(source), 0, BlockGenerateFromType.Spawn);
                    m_injectOnePairs.Add(source, new List<CoreBlock>() { target });
                    m_injectedBlocks.Add(target);
                    // Returning after the first conversion means at most one block changes per
                    // call, so InjectOnePairs never holds more than one entry.
                    return true;
                }
            }
            return false;
        }

        public void RoundEnd()
        {
            m_isEliminatedThisRound = false;
            m_thrownThisRound.Clear();
        }

        private BlockType GetTargetType(CoreBlock source)
        {
            if (source.Type == BlockType.Block_Infect_Source)
            {
                return BlockType.Block_Infect_Target;
            }
            if (source.Type == BlockType.Block_Inject_SourceTwo)
            {
                return BlockType.Block_Inject_TargetTwo;
            }
            return BlockType.None;
        }
    }
}
