using DG.Tweening;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// A mole: it shows the block it ate fading under it, plays its state animations, and is hurt
    /// or recovers with its life.
    /// </summary>
    public class PuzzleBlockMoleWrapper : PuzzleBlockWrapper
    {
        public void SetMoleState(MoleState state)
        {
            PlayEmotion(state.ToString());
        }

        /// <summary>
        /// The eaten block's sprite shows under the mole and fades out in half a second.
        /// </summary>
        public void PlayEatenSpriteAction(Sprite eaten)
        {
            if (eaten == null || m_subImage == null)
            {
                return;
            }
            m_subImage.sprite = eaten;
            m_subImage.enabled = true;
            m_subImage.color = Color.white;
            m_subImage.DOFade(0f, 0.5f).OnComplete(() =>
            {
                m_subImage.enabled = false;
            });
        }

        public void Eliminated()
        {
            Refresh(true);
            PlayEmotion(m_block.Life > 0 ? "Hurt" : "Dead");
        }

        public void Recover()
        {
            Refresh(true);
            PlayEmotion("Recover");
        }
    }
}
