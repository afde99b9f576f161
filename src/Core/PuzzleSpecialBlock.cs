/*
 * Binds one CoreSpecialBlock to the Image on the same object. Init stores the block and loads a
 * sprite by the name in its data, and Place then copies the block's position, scale and rotation
 * onto the transform, so Init must run before Place or Block is read.
 */
using UnityEngine;

using Garvibex.Battle;
using UnityEngine.UI;

namespace Garvibex.Core
{
    public class PuzzleSpecialBlock : MonoBehaviour
    {
        private CoreSpecialBlock m_specialBlock;
        private Image m_image;

        public CoreSpecialBlock Block
        {
            get 
            {
                return m_specialBlock;
            }
        }

        public void Init(CoreSpecialBlock block)
        {
            m_specialBlock = block;
            m_image = GetComponent<Image>();
            m_image.sprite = SpriteUtility.GetSprite(block.Data.Name);
        }


        /// <summary>
        /// 设置特殊块的位姿
        /// </summary>
        public void Place()
        {
            transform.localPosition = m_specialBlock.Position;
            transform.localScale = m_specialBlock.Scale;
            // Rotation is set in world space from Euler angles, while position and scale above are
            // local to the parent.
            transform.rotation = Quaternion.Euler(m_specialBlock.Rotation);
        }
    }
}
