/*
 * Sets the first material's texture offset to 0 or 0.5 on each axis, as chosen by four flags
 * checked on every FixedUpdate. The offset is written only when it changes.
 */
using UnityEngine;

namespace Garvibex{
	public class ShaderOffsetChange : MonoBehaviour, IAvatarScript
	{
		public bool m_offsetX0 ;
        public bool m_offsetX05;
        public bool m_offsetY0 ;
        public bool m_offsetY05 ;
       
        private Material m_Mat;
		void Start()
		{
			m_Mat = GetComponent<Renderer>().materials[0];
		}

        private float m_LastoffsetX = 0f;
        private float m_LastoffsetY = 0f;
		void FixedUpdate()
		{
		    float offsetX = 0f;
		    float offsetY = 0f;
            // Nothing happens unless at least one X flag and one Y flag are set; when both flags
            // of an axis are set, the 0 flag wins.
            if (!(m_offsetX0 == false && m_offsetX05 == false)
                && !(m_offsetY0 == false && m_offsetY05 == false))
		    {
		        if (m_offsetX0 == true)
		        {
		            offsetX = 0f;

		            if (m_offsetY0 == true)
		            {
                        offsetY = 0f;
		            }
		            else if (m_offsetY05 == true)
		            {
                        offsetY = 0.5f;
                    }
		        }
                else if(m_offsetX05 == true)
		        {
                    offsetX = 0.5f;

                    if (m_offsetY0 == true)
                    {
                        offsetY = 0f;
                    }
                    else if (m_offsetY05 == true)
                    {
                        offsetY = 0.5f;
                    }
                }
		    }
		    else
		    {
		        return;
		    }

            // The last values start at zero, so a first choice of (0, 0) is never written and the
            // material keeps its own offset.
            if ((m_LastoffsetX != offsetX) || (m_LastoffsetY != offsetY))
			{
                m_LastoffsetX = offsetX;
                m_LastoffsetY = offsetY;
				m_Mat.mainTextureOffset = new Vector2(offsetX,offsetY);
			}
		}


	}
}
