/*
 * Plays a sprite-sheet animation on the renderer's first material by moving the texture window
 * across a grid of m_TexCountX by m_TexCountY frames. Start sets up the material and the frame
 * count, and Update advances one frame each time the timer passes m_AnimSpeed seconds. RefreshUV
 * then turns the frame index into a texture scale and offset.
 */
using UnityEngine;

namespace Garvibex
{
    public class MaterialFrameAnimation : MonoBehaviour
    {
        /// <summary>
        /// 播放速度(单位:秒)
        /// </summary>
        public float m_AnimSpeed;

        /// <summary>
        /// UV资源在纹理中的布局(横向纹理数量)
        /// </summary>
        public int m_TexCountX;

        /// <summary>
        /// UV资源在纹理中的布局(竖向纹理数量)
        /// </summary>
        public int m_TexCountY;
        private Material m_Mat;

        /// <summary>
        /// 播到第几帧
        /// </summary>
        private int m_PlayIndex;
        /// <summary>
        /// 播放计时器
        /// </summary>
        private float m_PlayTimer;
        /// <summary>
        /// 总共帧数
        /// </summary>
        private int m_AnimCount;
        private void Start()
        {
            // Renderer.materials returns a per-renderer copy, so the offsets set here do not
            // affect other objects that use the same material.
            m_Mat = GetComponent<Renderer>().materials[0];
            m_PlayIndex = 0;
            m_AnimCount = m_TexCountX * m_TexCountY;
            RefreshUV();
        }

        private void Update()
        {
            m_PlayTimer += Time.deltaTime;
            if (m_PlayTimer > m_AnimSpeed)
            {
                // Resetting to zero drops any overshoot, and at most one frame advances per Update
                // however long that frame took.
                m_PlayTimer = 0f;
                if (m_PlayIndex >= m_AnimCount-1)
                {
                    m_PlayIndex = 0;
                }
                else
                {
                    m_PlayIndex++;
                }
                RefreshUV();
            }
        }

        /// <summary>
        /// 根据时间变化UV
        /// </summary>
        private void RefreshUV()
        {
            float xSpeed = 1f / m_TexCountX;
            float ySpeed = 1f / m_TexCountY;
            m_Mat.mainTextureScale = new Vector2(xSpeed,ySpeed);
            // Frames run left to right, then top to bottom. Example: with 4 columns and 2 rows,
            // index 5 gives column 1, row 1 and an offset of (0.25, 0).
            int currentX = m_PlayIndex % m_TexCountX;
            int currentY = m_PlayIndex / m_TexCountX;
            float x = currentX * xSpeed;
            float y = 1f - (currentY + 1) * ySpeed;
            m_Mat.mainTextureOffset = new Vector2(x,y);
        }
    }
}
