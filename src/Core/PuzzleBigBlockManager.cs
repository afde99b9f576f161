/*
 * Keeps scene-side wrappers for big blocks in step with the core big-block manager. Each big
 * block, keyed by its coordinate, has one PuzzleBlockBigWrapper and a list of the blank-cell
 * wrappers it covers. AddWrapper builds these from core data and RemoveWrapper tears them down.
 * RefreshAll drops wrappers whose core block is gone, and PanMoveY re-keys everything when the pan
 * shifts vertically. Clear and Reset only empty the dictionaries; they do not remove any
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

using PelviRio;


namespace Garvibex.Core
{
    public class PuzzleBigBlockManager
    {
        private PuzzlePanScene m_panScene;
        private CoreBigBlockManager m_coreManager;

        /// <summary>
        /// Both dictionaries are filled and emptied together. PanMoveY reads the blank list with
        /// the indexer, so it expects every big-wrapper key to exist here as well.
        /// </summary>
        public Dictionary<Coordinate, PuzzleBlockBigWrapper> BigBlockWrappers = new Dictionary<Coordinate, PuzzleBlockBigWrapper>();
        public Dictionary<Coordinate, List<PuzzleBlockBlankWrapper>> BlankBlockWrappers = new Dictionary<Coordinate, List<PuzzleBlockBlankWrapper>>();

        public PuzzleBigBlockManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreManager = m_panScene.Pan.BigBlockManager;
        }

        #region public functions

        /// <summary>
        /// Does nothing if the core manager has no big block at this coordinate. Calling it again
        /// for the same coordinate replaces the big wrapper entry and appends the blank wrappers to
        /// the existing list.
        /// </summary>
        public void AddWrapper(Coordinate bigBlockCoord)
        {
            if (m_coreManager.BigBlocks.ContainsKey(bigBlockCoord))
            {
                CoreBigBlock coreBlock = m_coreManager.BigBlocks[bigBlockCoord];
                BlockWrapperInitArg arg = new BlockWrapperInitArg();
                arg.PanScene = m_panScene;
                arg.Coord = bigBlockCoord;
                arg.isFirstInPan = GameManager.Instance.FirstInPan;

                GameObject go = AssetManager.Instance.LoadInstance(coreBlock.Data.Prefab, m_panScene.moveVars.MoveBlock);

                PuzzleBlockBigWrapper bigBlockWrapper = go.GetComponent<PuzzleBlockBigWrapper>(); 
                bigBlockWrapper.Init(arg, coreBlock);
                BigBlockWrappers[bigBlockWrapper.Coord] = bigBlockWrapper;

                if (!BlankBlockWrappers.ContainsKey(bigBlockWrapper.Coord))
                {
                    BlankBlockWrappers.Add(bigBlockWrapper.Coord, new List<PuzzleBlockBlankWrapper>());
                }

                // Uses the indexer, so the core manager must hold a blank list for every big
                // block.
                List<CoreBlankBlock> blankBlockList = m_coreManager.BlankBlocks[bigBlockCoord];
                for (int i = 0; i < blankBlockList.Count; i++)
                {
                    PuzzleBlockBlankWrapper wrapper = m_panScene[blankBlockList[i].Coord] as PuzzleBlockBlankWrapper;
                    // When the cell has no blank wrapper, the scene is asked to rebuild that
                    // coordinate and the cell is read again. A cell that still holds none adds
                    // null, and RemoveWrapper's existence check skips such entries.
                    if (wrapper == null)
                    {
                        m_panScene.RefreshCoordinate(blankBlockList[i].Coord);
                    }
                    wrapper = m_panScene[blankBlockList[i].Coord] as PuzzleBlockBlankWrapper;
                    BlankBlockWrappers[bigBlockWrapper.Coord].Add(wrapper);
                }
            }
        }

        /// <summary>
        /// Acts only while the big wrapper object still exists and has a blank list; otherwise both
        /// entries stay in place. Each live blank is cleared from the scene grid at its BlockCoord
        /// and then removed. The big wrapper itself is always removed with false, whatever
        /// shouldImmediately is.
        /// </summary>
        public void RemoveWrapper(Coordinate coord, bool shouldImmediately = true)
        {
            if (BigBlockWrappers.ContainsKey(coord))
            {
                PuzzleBlockBigWrapper bigWrapper = BigBlockWrappers[coord];
                if (bigWrapper && BlankBlockWrappers.ContainsKey(coord))
                {
                    for (int i = 0; i < BlankBlockWrappers[coord].Count; i++)
                    {
                        var blank = BlankBlockWrappers[coord][i];
                        if (blank)
                        {
                            m_panScene.PlaceWrapper(null, blank.BlockCoord);
                            blank.RemoveSelf(shouldImmediately);
                        }
                    }
                    bigWrapper.Remove(false);
                    BlankBlockWrappers.Remove(coord);
                    BigBlockWrappers.Remove(coord);
                }
            }
        }

        public void Reset()
        {
            Clear();
        }

        public void Clear()
        {
            BlankBlockWrappers.Clear();
            BigBlockWrappers.Clear();
        }

        /// <summary>
        /// Builds new dictionaries instead of editing the ones being enumerated, since changing a
        /// Dictionary during foreach throws. Keys move by offsetY, so (3, 4) with offset 2 becomes
        /// (3, 6). Whether an entry is kept depends on its old y being below PANHEIGHT; otherwise
        /// its big wrapper is removed at once and its blank list is dropped.
        /// </summary>
        public void PanMoveY(int offsetY)
        {
            Dictionary<Coordinate, PuzzleBlockBigWrapper> bigBlocks = new Dictionary<Coordinate, PuzzleBlockBigWrapper>();
            Dictionary<Coordinate, List<PuzzleBlockBlankWrapper>> blankBlocks = new Dictionary<Coordinate, List<PuzzleBlockBlankWrapper>>();
            List<PuzzleBlockBlankWrapper> blankBlockList = null;

            foreach (var oldCoord in BigBlockWrappers.Keys)
            {
                var bigBlockWrapper = BigBlockWrappers[oldCoord];
                blankBlockList = BlankBlockWrappers[oldCoord];
                Coordinate newCoord = oldCoord;
                newCoord.y += offsetY;
                if (oldCoord.y < CoreDefine.PANHEIGHT)
                {
                    bigBlocks.Add(newCoord, bigBlockWrapper);
                    blankBlocks.Add(newCoord, blankBlockList);
                }
                else
                {
                    bigBlockWrapper.Remove(true);
                }
            }

            BigBlockWrappers.Clear();
            BlankBlockWrappers.Clear();

            BigBlockWrappers = bigBlocks;
            BlankBlockWrappers = blankBlocks;
        }
       
        /// <summary>
        /// Coordinates whose core big block is gone are collected first and removed after the loop,
        /// because RemoveWrapper edits BigBlockWrappers. The check uses wrapper.Coord, but removal
        /// uses the dictionary key.
        /// </summary>
        public void RefreshAll(bool isIgnoreAnim = false)
        {
            List<Coordinate> droppedCoords = new List<Coordinate>();
            foreach (var pair in BigBlockWrappers)
            {
                var wrapper = pair.Value;
                if (m_coreManager.BigBlocks.ContainsKey(wrapper.Coord))
                {
                    wrapper.Refresh(isIgnoreAnim);
                }
                else
                {
                    droppedCoords.Add(pair.Key);
                }
            }
            foreach (var coord in droppedCoords)
            {
                RemoveWrapper(coord);
            }
        }

        public void Refresh(Coordinate coord, bool isIgnoreAnim = false)
        {
            if (BigBlockWrappers.ContainsKey(coord))
            {
                BigBlockWrappers[coord].Refresh(isIgnoreAnim);
            }
        }

        public void PlayBigBlockFx(Coordinate coord)
        {
        }

        #endregion
    }
}
