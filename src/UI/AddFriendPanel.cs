using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Shows the player's own id for a friend to add, and invites friends from the social
    /// platform.
    /// </summary>
    public class AddFriendPanel : UIPanelBase
    {
        [SerializeField] private Text m_MyName;
        [SerializeField] private Text m_MyUDID;

        public void InitPanel()
        {
            m_MyName.text = Singleton<UserDataManager>.Instance.UserInfoData.Name;
            m_MyUDID.text = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            ShowPanel(UIPanelType.AddFriendPanel, true, true);
        }

        public void OnInviteButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<PlatFormManager>.Instance.FetchSocialFriends();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
