/*
 * Copies offset_X and offset_Y into the first material's texture offset on the FixedUpdate after
 * either value changes.
 */
using UnityEngine;

namespace Garvibex
{
    public class ShaderOffsetSet : MonoBehaviour, IAvatarScript
    {
        public float offset_X;
        public float offset_Y;
        private Material m_Mat;
        void Start()
        {
            m_Mat = GetComponent<Renderer>().materials[0];
        }

        private float m_LastoffsetX = 0f;
        private float m_LastoffsetY = 0f;
        void FixedUpdate()
        {
            // Because the last values start at zero, offsets left at (0, 0) are never written.
            if (offset_X!=m_LastoffsetX||offset_Y!=m_LastoffsetY)
            {
                m_Mat.mainTextureOffset = new Vector2(offset_X, offset_Y);
            }
            m_LastoffsetX = offset_X;
            m_LastoffsetY = offset_Y;
        }
    }
}
