/*
 * Wraps an AvatarRenderImage with name, selection and effect objects for CharStorePanel. Init
 * keeps the manager and index, and OnItemClick reports that index back through IUISystemManager
 * until ClearData drops the manager.
 */
using Garvibex.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One character on the char store's roll: its model and name; a click tells the store
    /// which child was clicked.
    /// </summary>
    public class CharSystemShowItem : MonoBehaviour
    {
        public AvatarRenderImage m_Render;
        [SerializeField] private Text m_CharName;
        [SerializeField] private GameObject m_SelectObj;
        [SerializeField] private GameObject m_Effect;
        private IUISystemManager m_Manager;
        private int m_Index;

        public void Init(GameCharacterData data, bool showrender, CharStorePanel manager, int index)
        {
            m_Manager = manager;
            m_Index = index;
            m_CharName.text = data.Data.Name;
            m_Render.Init(data);
            // AvatarRenderImage.Init always shows the render, so the model is hidden right after
            // it when showrender is false.
            m_Render.HideRender(!showrender);
        }

        public void SelectChar(bool isselect)
        {
            m_SelectObj.SetActive(isselect);
        }

        public void TriggerAction(CharActionType action)
        {
            m_Render.TriggerAction(action);
        }

        public void OnItemClick()
        {
            if (m_Manager != null)
            {
                m_Manager.OnChildClick(m_Index);
            }
        }

        public void ClearData()
        {
            // Without a manager, later clicks are ignored, so a cleared item cannot report a stale
            // index.
            m_Manager = null;
            m_Render.HideRender(true);
        }

        public void ClearEffect()
        {
            m_Effect.SetActive(false);
        }
    }
}
