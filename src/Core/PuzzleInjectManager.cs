/*
 * Chooses and plays the animation states for blocks taking part in the core inject manager's
 * spreading. A source block plays the infect state. A destination block first finds, through
 * InjectOnePairs, the source it is paired with, then plays a state picked from its position
 * relative to that source.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using DG.Tweening;
using Garvibex;

namespace Garvibex.Core
{
    public class PuzzleInjectManager
    {
        private PuzzlePanScene m_panScene;
        private CoreInjectionManager m_coreInjectManager;

        public PuzzleInjectManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreInjectManager = pan.Pan.InjectManager;
        }

        public void PlayInjectSourceAnimation(PuzzleBlockWrapper node)
        {
            var state = InjectAnimState.InfectSource_Infect;
            node.PlayEmotion(state.ToString());
        }

        public void PlayInjectDestinationAnimation(PuzzleBlockWrapper node)
        {
            CoreBlock destination = null;
            // Scans each source's block list for a block at this node's coordinate; the first
            // match wins and both loops stop.
            foreach (var pair in m_coreInjectManager.InjectOnePairs)
            {
                CoreBlock key = pair.Key;
                List<CoreBlock> blocks = pair.Value;
                for (int i = 0; i < blocks.Count; ++i)
                {
                    if (blocks[i].Coord == node.Block.Coord)
                    {
                        destination = key;
                        break;
                    }
                }

                if (destination != null)
                {
                    break;
                }
            }

            if (destination != null)
            {
                string state = null;
                // A source with this ID makes the destination play the infect state instead of a
                // direction-based one.
                if (destination.ID == 140078)
                {
                    state = InjectAnimState.InfectSource_Infect.ToString();
                }
                else
                {
                    // This default covers offsets not listed below, such as diagonal or farther
                    // cells. Example: with the source at (3,4), a node at (3,3) has y one less and
                    // gets nianyexia, while a node at (2,4) gets nianyezuo.
                    state = "nianyeyou";

                    if (node.Block.Coord.x == destination.Coord.x && node.Block.Coord.y == destination.Coord.y + 1)
                    {
                        state = "nianyeyou";
                    }
                    else if (node.Block.Coord.x == destination.Coord.x && node.Block.Coord.y == destination.Coord.y - 1)
                    {
                        state = "nianyexia";
                    }
                    else if (node.Block.Coord.x == destination.Coord.x + 1 && node.Block.Coord.y == destination.Coord.y)
                    {
                        state = "nianyeyou";
                    }
                    else if (node.Block.Coord.x == destination.Coord.x - 1 && node.Block.Coord.y == destination.Coord.y)
                    {
                        state = "nianyezuo";
                    }
                }

                node.PlayEmotion(state);
            }
            else
            {
                // When no pairing is found, an error is logged and no animation plays.
                Debug.LogError("Can't find source infect source");
            }
        }
    }
}
