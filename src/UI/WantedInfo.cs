//*************************************************************************
//	创建日期:	2016-8-10 15:41
//	文件名称:	WantedInfo.cs
//	说    明:	显示格斗情报介绍
//*************************************************************************
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
	public class WantedInfo : UIPanelBase
	{
        public Text m_EnemyName;
        public Text m_EnemyInfo;
        public RectTransform m_Rect;
        public RectTransform m_Arrow;

        private WantedData m_Data;
        private bool m_InitSize = false;
        private Vector3 m_HalfSize = new Vector3();

        /// <summary>
        /// With null data the panel is neither refreshed nor shown.
        /// </summary>
        public void InitInfo(WantedData data)
        {
            this.m_Data = data;

            if (m_Data != null)
            {
                this.RefreshPanel();
                this.ShowPanel();
            }
        }
        
        /// <summary>
        /// A locked enemy shows the lock name and text. An unlocked one shows the character's name
        /// and the EnemyTip. The character data is fetched in both cases.
        /// </summary>
        private void RefreshPanel()
        {
            CharacterData characterdata = CharacterDataManager.Instance.GetSafeData(m_Data.CharacterId);
            bool islock = m_Data.IsEnemyLock();

            if (islock)
            {
                m_EnemyName.text = GameUtility.GetString(StringType.Wanted_LockEnemyName);
                m_EnemyInfo.text = GameUtility.GetString(StringType.Wanted_LockEnemyText);
            }
            else
            {
                m_EnemyName.text = characterdata.Name;
                m_EnemyInfo.text = m_Data.EnemyTip;
            }
        }

        /// <summary>
        /// Returns half the rect's width and half its height plus 20, with z = 0. For example,
        /// sizeDelta (300, 200) gives (150, 120, 0).
        /// </summary>
        public Vector3 GetPanelHalfSize()
        {
            if (!m_InitSize)
            {
                m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f , m_Rect.sizeDelta.y * 0.5f + 20, 0);
            }

            return m_HalfSize;
        }

        /// <summary>
        /// Changes only the arrow's x; its anchored y is kept.
        /// </summary>
        public void SetArrow(float x)
        {
            m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
        }

        /// <summary>
        /// Closes only while the panel is shown, so repeated close calls do not run the base close
        /// again.
        /// </summary>
        public override void ClosePanel()
        {
            if(this.m_IsPanelShow)
            {
                base.ClosePanel();          
            }
        }
	}
}
