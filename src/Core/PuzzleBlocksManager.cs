/*
 * Keeps two pending wrapper lists, and each list ignores nulls and duplicates.
 * CheckGenerateWrapper seats each listed wrapper that is off the scene and has a live block, but
 * only when its block's scene cell is empty. It then empties the list. CheckWrapperRemoved frees
 * listed wrappers that are off the scene and whose block is no longer active. Wrappers that fail a
 * check are dropped from the list, not kept for later.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// The puzzle scene's keeper of block wrappers made and displaced during play: when the board
    /// idles, made wrappers left off the board are seated on their block's cell and displaced
    /// wrappers whose block is gone are freed.
    /// </summary>
    public class PuzzleBlocksManager
    {
        private PuzzlePanScene m_panScene;
        private List<PuzzleBlockWrapper> m_generateList = new List<PuzzleBlockWrapper>();
        private List<PuzzleBlockWrapper> m_removeList = new List<PuzzleBlockWrapper>();

        public PuzzleBlocksManager(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
        }

        public void AddGenerateWrapperList(PuzzleBlockWrapper wrapper)
        {
            if (wrapper != null && !m_generateList.Contains(wrapper))
            {
                m_generateList.Add(wrapper);
            }
        }

        public void AddRemoveWrapperList(PuzzleBlockWrapper wrapper)
        {
            if (wrapper != null && !m_removeList.Contains(wrapper))
            {
                m_removeList.Add(wrapper);
            }
        }

        public void CheckGenerateWrapper()
        {
            for (int i = 0; i < m_generateList.Count; i++)
            {
                PuzzleBlockWrapper wrapper = m_generateList[i];
                // Skips a wrapper already on the scene, one whose block is gone, and one whose
                // cell another wrapper holds.
                if (wrapper != null && !wrapper.IsActive && wrapper.Block != null && wrapper.Block.IsActive
                    && m_panScene[wrapper.BlockCoord] == null)
                {
                    m_panScene.PlaceWrapper(wrapper, wrapper.BlockCoord);
                    // Moves the seated wrapper to its cell's position.
                    wrapper.RefreshPosition();
                }
            }
            // Cleared even for wrappers that were not seated, so each add gives one attempt.
            m_generateList.Clear();
        }

        public void CheckWrapperRemoved()
        {
            // Iterates a copy cleared beforehand, so wrappers added while removing wait for the
            // next call.
            List<PuzzleBlockWrapper> list = new List<PuzzleBlockWrapper>(m_removeList);
            m_removeList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                PuzzleBlockWrapper wrapper = list[i];
                if (wrapper != null && !wrapper.IsActive && wrapper.Block != null && !wrapper.Block.IsActive)
                {
                    // true despawns at once.
                    wrapper.Remove(true);
                }
            }
        }

        public void Reset()
        {
            m_generateList.Clear();
            m_removeList.Clear();
        }
    }
}
