/*
 * Fills and handles the panel for unlocking the next level, which offers three routes: enough
 * friends, paying coins, or enough stars. InitPanel reads the requirements for the level the user
 * is trying to unlock, caches whether each route is open along with the coin cost, and shows the
 * panel. Each click handler then plays the button sound and either unlocks the level and closes,
 * or sends the user to a fallback (a friend request, the coin shortage panel, or a level to earn
 * stars).
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class UnLockPanel:UIPanelBase
    {
        public List<Image> m_FriendIcon;
        public Text m_FriendButtonText;
        public Text m_NeedCoin;
        public Slider m_StarSilder;
        public Text m_SilderText;
        public Text m_StarButtonText;

        /// <summary>
        /// Set by InitPanel and read by the click handlers. If no unlock data is found, they keep
        /// values from an earlier call, or false and 0 on a fresh panel.
        /// </summary>
        private bool m_FriendCanUnLock;
        private bool m_StarCanUnLock;

        private int m_NeedCoinValue;

        public void InitPanel()
        {
            UnLockLevelData unlock=UnLockLevelDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel);
            if (unlock != null)
            {
                List<int> unlockfriend = Singleton<UserDataManager>.Instance.UserLevelData.GetUnLockFriend(unlock.Id);

                // Three or more listed friends open the friend route; otherwise the button invites
                // more friends.
                if(unlockfriend.Count>=3)
                {
                    m_FriendCanUnLock = true;
                    m_FriendButtonText.text = "解锁";
                }
                else
                {
                    m_FriendCanUnLock = false;
                    m_FriendButtonText.text = "邀请";
                }
                for(int i=0;i<m_FriendIcon.Count;++i)
                {
                    // Icons fill left to right for as many friends as are listed; extra friends
                    // beyond the icon count are not shown.
                    bool haveFriend=(i<unlockfriend.Count)?true:false;
                    m_FriendIcon[i].enabled = haveFriend;
                    if(haveFriend)
                    {
                        m_FriendIcon[i].sprite = SpriteUtility.GetPortrait(unlockfriend[i]);
                    }
                }

                m_NeedCoin.text = unlock.NeedCoin.ToString();
                m_NeedCoinValue = unlock.NeedCoin;
                int allstar = Singleton<UserDataManager>.Instance.UserLevelData.GetALLStarCount();
                // Dividing only when allstar is below NeedStar keeps a zero NeedStar out of the
                // division for non-negative totals. For example, 12 of 30 stars sets the slider to
                // 0.4 and the text to "12/30".
                if(allstar>=unlock.NeedStar)
                {
                    m_StarCanUnLock = true;
                    m_StarSilder.value = 1;
                    m_StarButtonText.text = "解锁";
                }
                else
                {
                    m_StarCanUnLock = false;
                    m_StarSilder.value = (float)allstar / (float)unlock.NeedStar;
                    m_StarButtonText.text = "前往";
                }
                m_SilderText.text =string.Format("{0}/{1}", allstar, unlock.NeedStar);
            }
            ShowPanel(UIPanelType.UnLockPanel);
        }

        public void OnFriendUnLockClick()
        {
              Singleton<AudioManager>.Instance.PlayButtonClick();

            if(m_FriendCanUnLock)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                ClosePanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestUnLockNotice);
            }
        }

        public void OnCoinUnLockClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // A zero cost, which is also the value when no unlock data was loaded, never unlocks
            // and opens the shortage panel instead.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_NeedCoinValue&&m_NeedCoinValue>0)
            {
                // The coins are taken before the unlock call, by adding a negative amount.
                Singleton<UserDataManager>.Instance.AddCoin(-m_NeedCoinValue);
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                ClosePanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
            }
        }

        public void OnStarUnLockClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if (m_StarCanUnLock)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                ClosePanel();
            }
            else
            {
                // The fallback looks up unlock data by UnLockLevelId, not the TryUnLockLevel used
                // in InitPanel. It jumps to the first level in that scene without three stars.
                UnLockLevelData unlock = UnLockLevelDataManager.Instance.GetData(
                    Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId);

                if(unlock!=null)
                {
                    RefreshCurrentLevelArg arg = new RefreshCurrentLevelArg();

                    arg.Levelid = LevelDataManager.Instance.GetFirstNot3StarLevelInLevelScene(unlock.UnLockLevelScene);
                    Singleton<EventSystem>.Instance.FireRefreshCurrentLevelEvent(this, arg);
                }

                // The panel closes whether or not a target level was found.
                ClosePanel();
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            ClosePanel();
        }
    }
}
