/*
 * Holds one AvatarRenderItem per image and passes the show, hide, particle, scale and action calls
 * on to it. Init must come first: until it has run, m_RenderItem is null and every other method
 * does nothing. A later Init reuses the same item and only swaps the model, which AvatarRenderItem
 * skips when the model name is unchanged.
 */
using Garvibex.Battle;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// Shows a character's model in the UI: the model is a render item kept by
    /// AvatarRenderManager, made on the first Init and given a new model on each later Init.
    /// </summary>
    public class AvatarRenderImage : MonoBehaviour
    {
        private AvatarRenderItem m_RenderItem;

        public AvatarRenderItem RenderItem
        {
            get
            {
                return m_RenderItem;
            }
        }

        public void Init(GameCharacterData data)
        {
            string modelName = CharModelDataManager.Instance.GetData(data.Data.ModelId).ModelName;
            // The item is requested from AvatarRenderManager only once per image, so repeated Init
            // calls for different characters share one render item.
            if (m_RenderItem == null)
            {
                m_RenderItem = PelviRio.Singleton<AvatarRenderManager>.Instance.CreateRenderItem();
            }
            m_RenderItem.SetModel(modelName);
            // Init always leaves the render shown, so a caller that wants it hidden calls
            // HideRender(true) afterwards, as CharSystemShowItem does.
            HideRender(false);
        }

        public void HideRender(bool ishide)
        {
            if (m_RenderItem != null)
            {
                if (ishide)
                {
                    m_RenderItem.HideGameObject();
                }
                else
                {
                    m_RenderItem.Show();
                }
            }
        }

        public void HideParticle()
        {
            if (m_RenderItem != null)
            {
                m_RenderItem.HideParticle();
            }
        }

        public void SetRenderItemScale(Vector3 scale)
        {
            if (m_RenderItem != null)
            {
                m_RenderItem.transform.localScale = scale;
            }
        }

        public void TriggerAction(CharActionType action)
        {
            if (m_RenderItem != null)
            {
                m_RenderItem.PlayAction(action);
            }
        }
    }
}
