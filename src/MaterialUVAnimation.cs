/*
 * Scrolls the texture offset of the renderer's first shared material at m_XSpeed and m_YSpeed per
 * second, in edit mode too. It retries the material lookup on each FixedUpdate until one is found.
 */
using UnityEngine;

namespace Garvibex
{
    [ExecuteInEditMode]
    public class MaterialUVAnimation : MonoBehaviour
    {
        public float m_XSpeed;
        public float m_YSpeed;

        private Material m_Mat;
        //用Renderer能取到所有用到的Materials；而且当编辑器下编辑Scene正在播放的物体属性时，Materials属性会刷新
        private Renderer m_Render;     

        private void Start()
        {
            InitMat();
        }
        private void FixedUpdate()
        {
            if (m_Mat != null)
            {
                float x = Time.time * m_XSpeed % 1f;//为了TextOffset在(0,1)取值，不至于过大
                float y = Time.time * m_YSpeed % 1f;
                m_Mat.mainTextureOffset = new Vector2(x, y);
            }
            else
            {
                InitMat();
            }
        }

        //初始化材质
        private void InitMat()
        {
            m_Render = GetComponent<Renderer>();

            // Because sharedMaterials is used, the scroll applies to every renderer that shares
            // that material.
            if (m_Render != null
                && m_Render.sharedMaterials.Length > 0)
                m_Mat = m_Render.sharedMaterials[0];
        }
    }      
}
