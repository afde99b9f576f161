/*
 * Sends one friend message, of the notice type given to InitPanel, to all the player's friends;
 * with no friends it opens the add-friend panel instead.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Asks every friend for energy or for an unlock; the answers come back as notices.
    /// </summary>
    public class FriendRequestPanel : UIPanelBase
    {
        [SerializeField] private Text m_FriendCount;
        /// <summary>
        /// Chosen by InitPanel; its name is sent as the message's notice type.
        /// </summary>
        private NoticeType m_Type;

        public void InitPanel(NoticeType type)
        {
            m_Type = type;
            // The count is read once at init; OnSendButtonClick reads the friend list again when
            // clicked.
            m_FriendCount.text = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID().Count.ToString();
        }

        public void OnSendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            List<string> friends = info.GetFriendsUDID();
            if (friends.Count > 0)
            {
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = info.UDID;
                cmd.Name = info.Name;
                cmd.IconIndex = info.IconIndex;
                // An unlock request names the level the player stands at; the answer unlocks it.
                cmd.NoticeArg = m_Type == NoticeType.RequestUnLockNotice ? Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex : 0;
                cmd.NoticeType = m_Type.ToString();
                // The friend list is copied into the command, so the command does not share the
                // list GetFriendsUDID returned.
                cmd.SendFriends = new List<string>(friends);
                NetworkManager.Instance.Send(cmd);
                // The panel closes in both branches; only the no-friend branch goes on to open
                // another panel.
                ClosePanel();
            }
            else
            {
                ClosePanel();
                Singleton<GameUIManager>.Instance.OpenAddFriendPanel();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
