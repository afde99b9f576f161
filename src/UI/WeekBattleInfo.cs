/*
 * Shows a popup with an enemy's name, looked up by character id, and its tip text. InitInfo fills
 * it in and shows it only for non-null data. GetPanelHalfSize and SetArrow let a caller fit the
 * popup beside an item and point its arrow. ClosePanel passes through only while the popup is
 * showing.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class WeekBattleInfo : UIPanelBase
    {
        public Text m_EnemyName;
        public Text m_EnemyInfo;
        public RectTransform m_Rect;
        public RectTransform m_Arrow;

        private WantedData m_Data;
        private bool m_InitSize;
        private Vector3 m_HalfSize = new Vector3();

        public void InitInfo(WantedData data)
        {
            m_Data = data;
            // Null data leaves the text and the visibility unchanged.
            if (m_Data != null)
            {
                RefreshPanel();

                ShowPanel(UIPanelType.None, false, false);
            }
        }

        // 刷新显示信息
        private void RefreshPanel()
        {
            CharacterData character = CharacterDataManager.Instance.GetSafeData(m_Data.CharacterId);
            m_EnemyName.text = character.Name;
            m_EnemyInfo.text = m_Data.EnemyTip;
        }

        /// <summary>
        /// 获取面板大小的一半
        /// </summary>
        /// <returns></returns>
        public Vector3 GetPanelHalfSize()
        {
            if (!m_InitSize)
            {
                // Half the rect size, with 20 added to the height. For example, a size of 200×120
                // gives (100, 80, 0).
                m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f + 20, 0);
            }

            return m_HalfSize;
        }

        /// <summary>
        /// 设置箭头指向
        /// </summary>
        /// <param name="x"></param>
        public void SetArrow(float x)
        {
            // Only the arrow's x changes; its y stays the same.
            m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
        }

        public override void ClosePanel()
        {
            // Closing is skipped when the popup is not showing.
            if (m_IsPanelShow)
            {
                base.ClosePanel();
            }
        }
    }
}
