using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// The cloud over the first locked level of the world map; it follows that level's lock
    /// point, opens the unlock panel when tapped and plays its clearing animation when the level
    /// unlocks.
    /// </summary>
    public class UnLockCloud : MonoBehaviour
    {
        [SerializeField] private GameObject m_Cloud;
        [SerializeField] private Animator m_Animator;
        [SerializeField] private UnLockPanel m_UnLockPanel;
        private Transform m_LockPos;

        public void Init()
        {
            m_LockPos = null;
            m_Cloud.SetActive(false);
        }

        /// <summary>
        /// A null lock point means nothing is locked: the cloud hides.
        /// </summary>
        public void RefreshLock(Transform lockpos)
        {
            m_LockPos = lockpos;
            m_Cloud.SetActive(lockpos != null);
            if (lockpos != null)
            {
                m_Cloud.transform.position = lockpos.position;
            }
        }

        public void OnCloudClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            m_UnLockPanel.InitPanel();
        }

        public void UnLockAnim()
        {
            if (m_Cloud.activeSelf)
            {
                m_Animator.Play("UnLockCloud_UnLock");
            }
        }
    }
}
