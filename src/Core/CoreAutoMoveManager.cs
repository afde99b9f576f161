/*
 * Finds target cells for automatic moves: the constructor binds each MovePattern to a finder
 * method, and GetAutomoveCoords calls the one for the requested pattern and returns its list of
 * coordinates. All finders read the shared pan and return only cells that hold a block, with
 * filters that differ per pattern.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// Auto move manager.
    /// 采用委托的方法
    /// MovePattern：
    /// 1：Nearby
    /// 2：Random
    /// 3：Upward
    /// </summary>
    public class CoreAutoMoveManager
    {
        private CoreBlockPan                                   m_pan;
        private Dictionary<MovePattern, GetCoordsDelegate>     m_delegateDict = new Dictionary<MovePattern, GetCoordsDelegate>();
        public CoreAutoMoveManager(CoreBlockPan pan)
        {
            m_pan = pan;
            m_delegateDict.Add(MovePattern.Nearby, GetNearbyCoords);
            m_delegateDict.Add(MovePattern.Random, GetRandomCoords);
            m_delegateDict.Add(MovePattern.Upward, GetUpwardCoords);
        }

        public List<Coordinate> GetAutomoveCoords(Coordinate baseCoord, MovePattern pattern)
        {
            // A pattern without a registered finder makes the indexer throw KeyNotFoundException.
            GetCoordsDelegate mydelegate = m_delegateDict[pattern];
            return mydelegate.Invoke(baseCoord);
        }

        /// <summary>
        /// Checks each offset in DIRCOORDINATE around baseCoord and keeps valid cells whose block
        /// is not buff-affected and is normal, a skill other than five, or a gift.
        /// </summary>
        private List<Coordinate> GetNearbyCoords(Coordinate baseCoord)
        {
            List<Coordinate> coords = m_pan.ValidCoords;
            List<Coordinate> nearGetCoords = new List<Coordinate>();
            List<Coordinate> dirCoords = new List<Coordinate>(CoreDefine.DIRCOORDINATE);
            for (int i = 0; i < dirCoords.Count; i++ )
            {
                Coordinate newCoord = dirCoords[i] + baseCoord;
                if (coords.Contains(newCoord))
                {
                    var block = m_pan[newCoord];
                    if(block != null && !block.IsBuffEffected)
                        if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID) || CoreDefine.IsGift(block.ID))
                        {
                            nearGetCoords.Add(block.Coord);
                        }
                }
            }

            return nearGetCoords;
        }

        private List<Coordinate> GetRandomCoords(Coordinate baseCoord)
        {
            List<Coordinate> coords = m_pan.ValidCoords;
            List<Coordinate> randomGetCoords = new List<Coordinate>();

            for (int i = 0; i < coords.Count; i++)
            {
                Coordinate newCoord = coords[i];
                var block = m_pan[newCoord];
                if (block != null)
                {
                    // By operator grouping, collect blocks qualify even when buff-affected, while
                    // the other kinds need IsBuffEffected false.
                    if ((!block.IsBuffEffected && (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID) || CoreDefine.IsGift(block.ID))) || CoreDefine.IsCollectBlock(block.ID))
                    {
                        randomGetCoords.Add(newCoord);
                    }
                }
            }

            return randomGetCoords;
        }

        /// <summary>
        /// Looks one row above, then two, and stops at the first block with CanSwitch, so the list
        /// has at most one entry. Example: base (3,5) checks (3,6), then (3,7) only if (3,6) is
        /// invalid, empty or not switchable.
        /// </summary>
        private List<Coordinate> GetUpwardCoords(Coordinate baseCoord)
        {
            List<Coordinate> upwardCoords = new List<Coordinate>();
            for(int row = 1; row <= 2; row++)
            {
                Coordinate newCoord = new Coordinate(baseCoord.x, baseCoord.y + row);
                if(m_pan.IsValidCoord(newCoord))
                {
                    var block = m_pan[newCoord];
                    if(block != null && block.CanSwitch)
                    {
                        upwardCoords.Add(block.Coord);
                        break;
                    }
                }
            }

            return upwardCoords;
        }
    }
}
