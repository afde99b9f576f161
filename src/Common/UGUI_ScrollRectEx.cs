using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;

namespace Common
{
    /// <summary>
    /// Pages the UGUI_Gird on its object one cell at a time: letting go ends on the nearest cell, and
    /// every page change reports the cell's index.
    /// </summary>
    public class UGUI_ScrollRectEx : MonoBehaviour, IPointerUpHandler
    {
        public float m_MoveTime = 0.2f;

        private Callback<int> m_OnIndexChanged;

        private UGUI_Gird Gird
        {
            get
            {
                return GetComponent<UGUI_Gird>();
            }
        }

        public void SetOnIndexChangedCallback(Callback<int> callback)
        {
            m_OnIndexChanged = callback;
        }

        /// <summary>
        /// Scrolls to the cell at index, sliding when anim is true, and reports the index.
        /// </summary>
        public void SetDragIndex(int index, bool anim)
        {
            RectTransform content = Gird.Scroll.content;
            float x = -index * Gird.m_CellSize.x;
            content.DOKill();
            if (anim)
            {
                content.DOAnchorPosX(x, m_MoveTime);
            }
            else
            {
                content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
            }
            if (m_OnIndexChanged != null)
            {
                m_OnIndexChanged(index);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            int index = Mathf.FloorToInt(-Gird.Scroll.content.anchoredPosition.x / Gird.m_CellSize.x + 0.5f);
            SetDragIndex(Mathf.Clamp(index, 0, Mathf.Max(Gird.DataCount - 1, 0)), true);
        }
    }
}
