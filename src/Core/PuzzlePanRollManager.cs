/*
 * Presents the pan-roll mechanic that the pan's CorePanRollManager computes. It picks the sprite
 * name for a rolling cell, plays the roll FX for the cell's roll state, then plays a countdown
 * hint, and fades block images back in. The owner has to call Update each frame to drive the
 * private timer.
 */
using PelviRio;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Core
{
    public class PuzzlePanRollManager
    {
        private PuzzlePanScene m_panScene;
        private CorePanRollManager m_corePanRollManager;

        /// <summary>
        /// Only the Pan and Block states have FX names, so PlayPanRollAction throws for any other
        /// state.
        /// </summary>
        private Dictionary<PanRollState, string> actionDict = new Dictionary<PanRollState, string>();

        private Timer m_timer;

        public PuzzlePanRollManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_corePanRollManager = pan.Pan.PanRollManager;
            m_timer = new Timer();
            initActionDict();
        }

        private void initActionDict()
        {
            actionDict.Add(PanRollState.Pan, "FX_PanBlock_Roll_Roll1");
            actionDict.Add(PanRollState.Block, "FX_PanBlock_Roll_Roll2");
        }

        public void Update()
        {
            m_timer.Update();
        }

        public string GetCurrentPanSpriteName(Coordinate coord)
        {
            var spriteName = m_panScene.Pan.PanBlockArray[coord.x, coord.y].PanData.Name;
            var panRollState = m_panScene.Pan.PanRollManager.GetPanRollState(coord);

            // Cells in the Pan roll state show the roll sprite in place of the pan data's own
            // name.
            if (panRollState == PanRollState.Pan)
            {
                spriteName = "PanBlock_RollPan";
            }
            return spriteName;
        }

        public void PlayPanRollAction(Coordinate coord)
        {
            var panRollState = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
            var actionName = actionDict[panRollState];

            var panImage = m_panScene.PanBlockArray[coord.x, coord.y];
            // The pan image stays hidden while the roll FX plays. It is shown again in the FX
            // completion callback, after the hint has started with the current round countdown.
            panImage.enabled = false;

            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord, actionName, m_panScene.FXManager.BackRoot.transform, 0.8f, (GameObject obj) =>
            {
                PlayPanRollHintAction(coord, m_corePanRollManager.RoundCD);
                panImage.enabled = true;
            });
        }

        public void PlayPanRollHintAction(Coordinate coord, int currentCD)
        {
            var actionNames = new string[] { "FX_PanBlock_Roll_Tips_Red", "FX_PanBlock_Roll_Tips_Yellow", "FX_PanBlock_Roll_Tips_Green" };
            // currentCD indexes the three hint names: 0 is red, 1 yellow and 2 green; any other
            // value throws.
            var actionName = actionNames[currentCD];

            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord, actionName, m_panScene.FXManager.BackRoot.transform, 1f, null);
        }

        public void PlayWrapperAction(Coordinate coord)
        {
			PuzzleBlockWrapper wrapper = m_panScene[coord];
			if(wrapper != null && wrapper.Image != null)
			{
				Color color = wrapper.Image.color;
				// Alpha drops to 0 at once. The empty sequence serves only as a 0.5 s delay before
				// a 0.2 s fade back to full alpha.
				wrapper.Image.color = new Color(color.r, color.g, color.b, 0f);
				var seq = DOTween.Sequence().SetDelay(0.5f).OnComplete(() =>
				{
					wrapper.Image.DOFade(1, 0.2f);
				});	
			}
        }
    }
}
