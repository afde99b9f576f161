/*
 * Keeps at most one loaded model as a child of its own transform and remembers the model's name,
 * so SetModel with the same name keeps the existing instance and its animation state.
 */
using Garvibex.Battle;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// One character model under AvatarRenderManager's root, away from the scene.
    /// </summary>
    public class AvatarRenderItem : MonoBehaviour
    {
        private GameObject m_Model;
        private string m_ModelName;

        public void SetModel(string modelname)
        {
            // With the same name nothing is destroyed or loaded; with another name the old
            // instance is destroyed before the new one is loaded under this transform.
            if (m_ModelName != modelname)
            {
                if (m_Model != null)
                {
                    Destroy(m_Model);
                }
                m_ModelName = modelname;
                m_Model = PelviRio.Singleton<AssetManager>.Instance.LoadInstance(modelname, transform);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void HideGameObject()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A model's effects hang under a child named "Particle".
        /// </summary>
        public void HideParticle()
        {
            // The search starts on this item's own children and is replaced by a search on the
            // model once one is loaded, so a loaded model's Particle child is the one hidden.
            Transform particle = transform.Find("Particle");
            if (m_Model != null)
            {
                particle = m_Model.transform.Find("Particle");
            }
            if (particle != null)
            {
                particle.gameObject.SetActive(false);
            }
        }

        public void PlayAction(CharActionType action)
        {
            if (m_Model != null)
            {
                Animator animator = m_Model.GetComponent<Animator>();
                if (animator != null)
                {
                    // The action's enum name is the Animator state name played, so each
                    // CharActionType member maps to a state of exactly that name.
                    animator.Play(action.ToString());
                }
            }
        }
    }
}
