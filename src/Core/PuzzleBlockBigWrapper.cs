/*
 * Init keeps the large tile and its anchor coordinate, positions the object at the tile's own
 * Position and draws it through Refresh. Refresh reloads the sprite only when the tile's name
 * changes, and it pulses unless told to skip. SetBigBlockState turns a hit into an animated
 * refresh and death into a fade. Remove ends tweens, clears the kept state and returns the object
 * to the AssetManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.Core
{
    /// <summary>
    /// The picture of a large tile over its cells: placed at its anchor cell's corner, it shows
    /// the tile's sprite for its life, shakes when hit and fades out when the tile is gone.
    /// </summary>
    public class PuzzleBlockBigWrapper : MonoBehaviour
    {
        public Image m_image;

        private CoreBigBlock m_bigBlock;
        private Coordinate m_coord = Coordinate.Default;

        public Image Image
        {
            get { return m_image; }
        }

        public Coordinate Coord
        {
            get { return m_coord; }
        }

        public void Init(BlockWrapperInitArg arg, CoreBigBlock bigBlock)
        {
            m_bigBlock = bigBlock;
            m_coord = arg.Coord;
            transform.localScale = Vector3.one;
            // Uses the tile's Position rather than a position derived from arg.Coord.
            transform.localPosition = bigBlock.Position;
            // A tile placed with the pan skips the pulse.
            Refresh(arg.isFirstInPan);
        }

        public void Refresh(bool isIgnoreAnim)
        {
            if (m_image == null || m_bigBlock == null)
            {
                return;
            }
            string imageName = m_bigBlock.Name;
            // An empty name keeps the current sprite, and a matching name avoids a reload.
            if (!string.IsNullOrEmpty(imageName) && (m_image.sprite == null || m_image.sprite.name != imageName))
            {
                m_image.sprite = SpriteUtility.GetSprite(imageName);
            }
            m_image.enabled = true;
            if (!isIgnoreAnim)
            {
                // Scales to 1.1 over 0.15 s and back once (two yoyo loops), ending at scale 1.
                transform.DOScale(1.1f, 0.15f).SetLoops(2, LoopType.Yoyo);
            }
        }

        public void SetBigBlockState(BigBlockState state)
        {
            if (state == BigBlockState.BigBlock_Eliminate)
            {
                Refresh(false);
            }
            else if (state == BigBlockState.BigBlock_Dead && m_image != null)
            {
                m_image.DOFade(0f, 0.3f);
            }
        }

        public void Remove(bool shouldImmediately = true)
        {
            // Passing true completes running tweens, so scale and fade reach their end values
            // first.
            transform.DOKill(true);
            m_bigBlock = null;
            m_coord = Coordinate.Default;
            if (m_image != null)
            {
                // Restores the alpha that a death fade lowered, so a reused object starts opaque.
                m_image.color = Color.white;
            }
            if (shouldImmediately)
            {
                AssetManager.Instance.DeSpawn(gameObject);
            }
            else
            {
                AssetManager.Instance.DeSpawn(gameObject, 0.5f);
            }
        }
    }
}
