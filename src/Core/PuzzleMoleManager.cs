/*
 * Drives the board visuals for mole behaviour that the pan's CoreMoleManager computes. Each
 * Perform method first lets the core manager fill its block lists. It then refreshes the affected
 * cells, plays sprite actions on the resulting mole wrappers, clears the core lists and ends the
 * given check node. The Check methods only forward to the core manager.
 */
using UnityEngine;
using PelviRio;
using DG.Tweening;

namespace Garvibex.Core
{
    public class PuzzleMoleManager
    {
        private PuzzlePanScene m_panScene;
        private CoreMoleManager m_coreManager;
        private PuzzleFXManager m_fxManager;

        public PuzzleMoleManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreManager = m_panScene.Pan.MoleManager;
            m_fxManager = m_panScene.FXManager;
        }
        
        public bool CheckAutoMove ()
        {
            return m_coreManager.CheckAutoMove ();
        }

        public bool CheckAutoRecover ()
        {
            return m_coreManager.CheckAutoRecover ();
        }

        public bool CheckMoleAppear ()
        {
            return m_coreManager.CheckMoleAppear ();
        }

        /// <summary>
        /// Cells the moles moved to get the eaten animation and the eat state. Cells they moved
        /// from are refreshed and have their image hidden. The eat sound plays once when either
        /// list is non-empty.
        /// </summary>
        public void PerformAutoMove (CheckNode node)
        {
            m_coreManager.PerformAutoMove ();
            bool isPlayAudio = false;
            for (int i = 0; i < m_coreManager.MovedBlocks.Count; ++i)
            {
                var block = m_coreManager.MovedBlocks[i];
                //refresh sprite
                var thisWrapper = m_panScene[block.Coord];
                // The cell's old sprite is captured before RefreshCoordinate rebuilds the cell, so
                // the eaten animation gets the sprite the cell showed before.
                var sprite = thisWrapper.Image.sprite;
                Sprite backgroundSprite = null;
                if (sprite != null)
                {
                    backgroundSprite = SpriteUtility.GetSprite(m_panScene[block.Coord].Image.sprite.name);
                }

                m_panScene.RefreshCoordinate (block.Coord);
                
                var destWrapper = m_panScene[block.Coord];
                var moleDestWrapper = destWrapper as PuzzleBlockMoleWrapper;
                
                // The cast expects a mole wrapper at the destination cell after the refresh.
                moleDestWrapper.SetMoleState (MoleState.MoleNormal_Eat);
                
                //play sprite action
                moleDestWrapper.PlayEatenSpriteAction (backgroundSprite);
                isPlayAudio = true;
            }

            for (int i = 0; i < m_coreManager.MovedFromBlocks.Count; ++i)
            {
                var block = m_coreManager.MovedFromBlocks[i];

                m_panScene.RefreshCoordinate (block.Coord);
                var fromDestWrapper = m_panScene[block.Coord];
                if (fromDestWrapper.Image)
                {
                    fromDestWrapper.Image.enabled = false;
                }

                isPlayAudio = true;
            }

            if (isPlayAudio)
            {
                Singleton<AudioManager>.Instance.Play (AudioType.Audio_MoleEat);
            }
            
            // Clear has to follow both loops because they read the core lists. The elimination
            // check is then made ready with the scene's BlockSwitched value before this node ends.
            m_coreManager.Clear ();
            m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady (m_panScene.BlockSwitched);
            node.SetEnd ();
        }
        
        public void PerformAutoRecover (CheckNode node)
        {
            m_coreManager.PerformAutoRecover ();
            //play action
            for (int i = 0; i < m_coreManager.AutoRecoverBlocks.Count; ++i)
            {
                m_panScene.RefreshCoordinate (m_coreManager.AutoRecoverBlocks[i].Coord);
                //play sprite action
                var moleWrapper = m_panScene[m_coreManager.AutoRecoverBlocks[i].Coord] as PuzzleBlockMoleWrapper;
                moleWrapper.Recover ();
            }
            
            m_coreManager.Clear ();
            node.SetEnd ();
        }

        public void PerformMoleAppear (CheckNode node)
        {
            m_coreManager.PerformMoleAppear ();

            for (int i = 0; i < m_coreManager.AppearBlocks.Count; ++i)
            {
                var block = m_coreManager.AppearBlocks[i];
                // Grass FX starts for every appearing mole at once, and the wrapper swap below
                // waits 0.25 s, so it happens partway into the 0.7 s effect.
                m_fxManager.PlayAppearGrassAction (block.Coord, 0.7f);
            }
            
            Singleton<UnityTimer>.Instance.StartTimer (0.25f, () => 
            {
                
                for (int i = 0; i < m_coreManager.AppearBlocks.Count; ++i)
                {
                    var block = m_coreManager.AppearBlocks[i];
                    
                    var oldWrapper = m_panScene[block.Coord];
                    var sprite = oldWrapper.Image.sprite;
                    Sprite backgroundSprite = null;
                    
                    if (sprite != null)
                    {
                        backgroundSprite = SpriteUtility.GetSprite (m_panScene[block.Coord].Image.sprite.name);
                    }

                    m_panScene.RefreshCoordinate (block.Coord);

                    var newWrapper = m_panScene[block.Coord];
                    var moleWrapper = newWrapper as PuzzleBlockMoleWrapper;
                        
                    moleWrapper.PlayEatenSpriteAction (backgroundSprite);
                    moleWrapper.SetMoleState (MoleState.MoleNormal_Eat);
                }

                // Clearing happens inside this timer because AppearBlocks is read here; clearing
                // earlier would leave nothing to swap.
                m_coreManager.Clear ();
            });
            
            // The node ends after 0.7 s, the same time as the grass FX, so the next check waits
            // for the whole appear sequence.
            Singleton<UnityTimer>.Instance.StartTimer (0.7f, () => 
            {
                node.SetEnd ();
            });
        }
    }
}
