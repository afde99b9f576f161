using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One goal slot of the battle's top bar: the goal's icon and what is left of it, or, in the
    /// first slot, the boss to beat. Collected pieces fly to the slot of their type.
    /// </summary>
    public class UIPassLevelLimitItem : MonoBehaviour
    {
        public Image m_Image;
        public Text m_Count;
        public Text m_BossText;
        [SerializeField] private GameObject m_CompleteObj;
        private CollectType m_ShowType;
        private bool m_IsHide = true;

        public CollectType ShowType
        {
            get
            {
                return m_ShowType;
            }
        }

        public bool IsHide
        {
            get
            {
                return m_IsHide;
            }
        }

        public void Show(BlockLimitData data)
        {
            m_IsHide = false;
            m_ShowType = data.Type;
            gameObject.SetActive(true);
            BattleTargetItem target = new BattleTargetItem();
            target.m_Image = m_Image;
            target.Init(data);
            m_BossText.gameObject.SetActive(false);
            m_Count.gameObject.SetActive(data.Count > 0);
            m_Count.text = data.Count.ToString();
            m_CompleteObj.SetActive(data.Count <= 0);
        }

        public void Hide()
        {
            m_IsHide = true;
            gameObject.SetActive(false);
        }

        public void ShowBoss()
        {
            m_IsHide = false;
            gameObject.SetActive(true);
            m_Count.gameObject.SetActive(false);
            m_BossText.gameObject.SetActive(true);
        }

        public void ShowWantedBoss()
        {
            ShowBoss();
            m_CompleteObj.SetActive(false);
        }

        /// <summary>
        /// Enemies still to beat on a wanted level.
        /// </summary>
        public void ChangeWantedBossProgress(int count)
        {
            m_BossText.text = count.ToString();
        }

        public void SetComplete(bool complete)
        {
            m_CompleteObj.SetActive(complete);
            m_Count.gameObject.SetActive(!complete && !m_BossText.gameObject.activeSelf);
        }

        /// <summary>
        /// Clears icon and numbers, for the intro's fly-in to show them again.
        /// </summary>
        public void FadeImageAndCount()
        {
            m_Image.DOFade(0, 0f);
            m_Count.DOFade(0, 0f);
            m_BossText.DOFade(0, 0f);
        }

        /// <summary>
        /// A collected piece has arrived: the slot pulses once.
        /// </summary>
        public void DoTargetShow()
        {
            transform.DOKill(true);
            transform.localScale = Vector3.one;
            transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
        }
    }
}
