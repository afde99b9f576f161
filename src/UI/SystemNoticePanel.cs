//*************************************************************************
//	创建日期:	2016-8-30 16:00
//	文件名称:	SystemNoticePanel.cs
//	说    明:	系统公告界面
//*************************************************************************
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;
using System;
using Garvibex.UI;

namespace Garvibex.UI
{
    public class NoticeItemData : IDragItemData
    {
        private UserNoticeData m_Data;
        private Callback<UserNoticeData, bool> m_Callback;
        private NoticeType m_InNoticeBox;

        public NoticeItemData(UserNoticeData data, NoticeType boxtype, Callback<UserNoticeData, bool> callback)
        {
            m_Data = data;
            m_InNoticeBox = boxtype;
            m_Callback = callback;
        }

        public UserNoticeData Data
        {
            get { return m_Data; }
        }

        public NoticeType InNoticeBox
        {
            get { return m_InNoticeBox; }
        }

        public void OnClick(bool isok)
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data, isok);
            }
        }
    }

    public class SystemNoticePanel : UIPanelBase, IToggleManager
    {
        public UGUI_Gird m_Gird;
        public NoticeInfoPanel m_InfoPanel;
        public ToggleManager m_ToggleManager;
        public Text m_NonItemText;

        private NoticeType m_SelectType = NoticeType.SystemNotice;

        // 需要确认发送体力的好友UDID
        private List<string> m_TrySendFriendEnergy = new List<string>();

        void Start()
        {
            this.RegisterEvent();
        }

		void OnDestroy()
		{
			this.UnRegisterEvent();
		}

        public void RegisterEvent()
		{
			EventSystem.Instance.RefreshNoticeBoxHandler += this.RefreshNoticeBox;
		}

		public void UnRegisterEvent()
		{
			if (EventSystem.Instance != null)
			{
				EventSystem.Instance.RefreshNoticeBoxHandler -= this.RefreshNoticeBox;
			}
		}

        /// <summary>
        /// Runs InitPanel before the base show, so the toggles and list are rebuilt on every
        /// opening.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            this.InitPanel();
            base.ShowPanelDirect(type, NeedMask);
        }

        /// <summary>
        /// Handler for RefreshNoticeBoxHandler. It forces a hard refresh of the tab currently
        /// shown, so notice box changes show up even while the same tab stays selected.
        /// </summary>
        private void RefreshNoticeBox(object obj, EventArgs arg)
        {
            this.RefreshNoticeBox(m_SelectType, true, true);
        }

        /// <summary>
        /// Always starts on the system notice tab. ToggleManager.Init gets the enum value as the
        /// toggle index, the same mapping that ToggleClick casts back.
        /// </summary>
        public void InitPanel()
        {
            // 初始化完全为系统公共
            m_SelectType = NoticeType.SystemNotice;
            m_ToggleManager.Init(this, (int)m_SelectType);
            this.RefreshNoticeBox(m_SelectType, true, true);
        }

        /// <summary>
        /// Rebuilds the grid only when the tab changes or HardRefresh is set. ToggleClick passes
        /// the default false, so clicking the tab already shown does nothing. Only notices whose
        /// InvalidTime is still positive in hours are added, each wrapped with OnNoticeClick as its
        /// callback. ReSetContentPos is passed to ClearData; it is false after an accept or
        /// decline, so the list keeps its scroll position.
        /// </summary>
        private void RefreshNoticeBox(NoticeType type, bool HardRefresh = false, bool ReSetContentPos = true)
        {
            if (type != this.m_SelectType || HardRefresh)
            {
                this.m_SelectType = type;
                List<UserNoticeData> datalist = UserDataManager.Instance.UserNoticeBoxData.GetDataByType(this.m_SelectType);
                bool noticeavailable = datalist.Count > 0;
                // The empty-state text is shown only when GetDataByType returns no entries at all.
                m_NonItemText.enabled = !noticeavailable;
                m_Gird.ClearData(ReSetContentPos);

                for (int i = 0; i < datalist.Count; i++)
                {
                    if (datalist[i].InvalidTime.TotalHours > 0)
                    {
                        m_Gird.AddData(new NoticeItemData(datalist[i], m_SelectType, this.OnNoticeClick));
                    }
                }

                // Validate runs once, after all items are added.
                m_Gird.Validate();
            }
        }

        /// <summary>
        /// Routes a clicked notice by its NoticeType. System and bonus notices open the info panel,
        /// are marked read and stay in the box. A reset level notice only opens a confirm box and
        /// is removed later in ResetLevelCallBack. Every other type is deleted after handling,
        /// whether isok is true or false, so declining also removes it.
        /// </summary>
        private void OnNoticeClick(UserNoticeData data, bool isok)
        {
            AudioManager.Instance.PlayButtonClick();

            if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice)
            {
                this.m_InfoPanel.InitPanel(data);
                UserDataManager.Instance.UserNoticeBoxData.ReadNotice(data);
                // Saves the read state before the list is rebuilt, so the refresh reads the
                // updated box data.
                UserDataManager.Instance.WriterToFile(UserDataType.NoticeBoxData);
                this.RefreshNoticeBox(m_SelectType, true, true);
            }
            else if (data.NoticeType == NoticeType.ResetLevelNotice)
            {
                string tip = string.Format(GameUtility.GetString(StringType.ResetLevelNoticeTip), data.FromProgress);
                // The notice is passed as the confirm box argument; it comes back to
                // ResetLevelCallBack as an object.
                GameUIManager.Instance.OpenConBox(tip, this.ResetLevelCallBack, data);
            }
            else
            {
                if (data.NoticeType == NoticeType.AddFriendNotice)
                {
                    if (isok)
                    {
                        // On accept, adds the friend locally first and then sends AddFriendCmd
                        // carrying the player's own UDID and the sender's.
                        UserDataManager.Instance.UserInfoData.AddFriend(data);
                        AddFriendCmd cmd = new AddFriendCmd();
                        cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                        cmd.FriendUDID = data.FromUDID;
                        NetworkManager.Instance.Send(cmd);
                    }
                }
                else if (data.NoticeType == NoticeType.RequestEnergyNotice)
                {
                    if (isok)
                    {
                        // Accepted energy requests are not answered here. The sender's UDID is
                        // queued and the whole batch goes out in one command from
                        // OnExitButtonClick.
                        m_TrySendFriendEnergy.Add(data.FromUDID);
                    }
                }
                else if (data.NoticeType == NoticeType.SendEnergyNotice)
                {
                    // Unlike the other branches, this one ignores isok. Clicking a received energy
                    // notice always grants the energy item.
                    UserDataManager.Instance.AddItem(GameUtility.SmEnergyItem);
                }
                else if (data.NoticeType == NoticeType.RequestUnLockNotice)
                {
                    if (isok)
                    {
                        // Replies only to the requester. NoticeArg is passed back unchanged, so
                        // the reply refers to the same unlock the request named.
                        List<string> send = new List<string>();
                        send.Add(data.FromUDID);

                        SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                        cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                        cmd.Name = UserDataManager.Instance.UserInfoData.Name;
                        cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                        cmd.NoticeArg = data.NoticeArg;
                        cmd.NoticeType = NoticeType.RespondUnLockNotice.ToString();
                        cmd.SendFriends = send;
                        NetworkManager.Instance.Send(cmd);
                    }
                }
                else if (data.NoticeType == NoticeType.RespondUnLockNotice)
                {
                    if (isok)
                    {
                        // Stores the responding friend's icon index with the NoticeArg from the
                        // notice, then saves level data.
                        UserDataManager.Instance.UserLevelData.AddUnLockFriend(data.FromIconIndex, data.NoticeArg);
                        UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
                    }
                }
              
                // Shared tail for all action notices: delete, save, then refresh without resetting
                // the scroll position.
                UserDataManager.Instance.UserNoticeBoxData.DelMessage(data.NoticeId);
                UserDataManager.Instance.WriterToFile(UserDataType.NoticeBoxData);
                this.RefreshNoticeBox(m_SelectType, true, false);
            }
        }

        /// <summary>
        /// Resets progress only when the notice's FromProgress is greater than the current level
        /// index, then loads the main level. Otherwise the confirm is accepted but nothing is
        /// reset. In both cases the notice is deleted, saved, and the panel closes.
        /// </summary>
        private void ResetLevelCallBack(object data)
        {
            UserNoticeData noticedata = (UserNoticeData)data;

            if (noticedata.FromProgress > UserDataManager.Instance.UserLevelData.CurrentLevelIndex)
            {
                UserDataManager.Instance.UserLevelData.ResetLevel(noticedata.FromProgress);
                LevelManager.Instance.LoadLevel(Level.Main);
            }

            GameUIManager.Instance.CloseConBox();
            UserDataManager.Instance.UserNoticeBoxData.DelMessage(noticedata.NoticeId);
            UserDataManager.Instance.WriterToFile(UserDataType.NoticeBoxData);
            this.ClosePanelDirect(true);
        }

        #region IToggleManager

        /// <summary>
        /// The toggle index is cast straight to NoticeType, so toggle order must match the enum
        /// values.
        /// </summary>
        public void ToggleClick(int index)
        {
            NoticeType type = (NoticeType)index;
            this.RefreshNoticeBox(type);
        }
        #endregion

        #region Button Event

        /// <summary>
        /// Sends every energy request accepted during this visit in a single SendFriendsMessageCmd
        /// with NoticeArg 3, then starts a new queue. If nothing was accepted, no command is sent.
        /// </summary>
        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            if (m_TrySendFriendEnergy.Count > 0)
            {
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                cmd.Name = UserDataManager.Instance.UserInfoData.Name;
                cmd.IconIndex = UserDataManager.Instance.UserInfoData.IconIndex;
                cmd.NoticeArg = 3;
                cmd.NoticeType = NoticeType.SendEnergyNotice.ToString();
                cmd.SendFriends = m_TrySendFriendEnergy;
                NetworkManager.Instance.Send(cmd);                
                m_TrySendFriendEnergy = new List<string>();
            }

            ClosePanelDirect(true);
        }

        #endregion
    }
}
