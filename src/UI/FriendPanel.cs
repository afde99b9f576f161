/*
 * Lists the player's friends each time the panel is shown: the number of friend UDIDs and the
 * names of those that have friend info.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The player's friends, by name, refreshed each time the panel is shown.
    /// </summary>
    public class FriendPanel : UIPanelBase
    {
        [SerializeField] private Text m_FriendCount;
        [SerializeField] private Text m_FriendNames;

        /// <summary>
        /// The texts are filled before the base show, so the panel opens with the current list
        /// rather than the one from its last showing.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            List<string> udids = info.GetFriendsUDID();
            List<string> names = new List<string>();
            for (int i = 0; i < udids.Count; i++)
            {
                FriendInfo friend = info.GetFriendInfoByUDID(udids[i]);
                // A UDID without friend info is still counted but gives no name, so the count can
                // be larger than the names shown.
                if (friend != null)
                {
                    names.Add(friend.Name);
                }
            }
            m_FriendCount.text = udids.Count.ToString();
            m_FriendNames.text = string.Join(" ", names.ToArray());
            base.ShowPanelDirect(type, NeedMask);
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenAddFriendPanel();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
