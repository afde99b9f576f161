/*
 * Keeps a share button's coin badge in step with the coin the user info says a share would still
 * pay. Init subscribes once to the shared-reward event, refreshes the badge and sets the platform
 * manager's TryGetSharedReward flag. PanelExit clears that flag and unsubscribes, and OnDestroy
 * calls PanelExit so the handler does not stay attached to a destroyed object.
 */
using System;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The coin badge of a share button: shown while sharing still pays coin, and refreshed
    /// when a share's reward has been given.
    /// </summary>
    public class SharedRewardButton : MonoBehaviour
    {
        [SerializeField] private GameObject m_RewardObj;
        [SerializeField] private Text m_RewardCoin;
        /// <summary>
        /// Stops Init from adding the handler a second time when it runs again before PanelExit.
        /// </summary>
        private bool m_Registed;

        public void Init()
        {
            if (!m_Registed)
            {
                m_Registed = true;
                Singleton<EventSystem>.Instance.GetSharedRewardHandler += OnGetSharedReward;
            }
            Refresh();
            Singleton<PlatFormManager>.Instance.TryGetSharedReward = true;
        }

        public void PanelExit()
        {
            // These null checks let PanelExit run from OnDestroy even when the singletons no
            // longer exist.
            if (Singleton<PlatFormManager>.Instance != null)
            {
                Singleton<PlatFormManager>.Instance.TryGetSharedReward = false;
            }
            if (m_Registed && Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.GetSharedRewardHandler -= OnGetSharedReward;
            }
            m_Registed = false;
        }

        void OnDestroy()
        {
            PanelExit();
        }

        private void OnGetSharedReward(object sender, EventArgs arg)
        {
            Refresh();
        }

        private void Refresh()
        {
            int coin = Singleton<UserDataManager>.Instance.UserInfoData.CanGetSharedReward();
            // A value of zero or less hides the badge, but the coin text is still set.
            m_RewardObj.SetActive(coin > 0);
            m_RewardCoin.text = coin.ToString();
        }
    }
}
