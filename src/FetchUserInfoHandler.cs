/*
 * Handles the reply to fetchuserinfo. On success it stores a newly given UDID and the friends,
 * saves the info data, loads any notices into the notice box, sets the server clock and restarts
 * the user-info timer. The platform calls for a new UDID come last, after the data has been
 * written.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using SimpleJson;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// A first reply hands the device its UDID; every reply brings the friend list, the server's
    /// clock and the friends' messages kept for the player, which go into the notice box.
    /// </summary>
    public class FetchUserInfoHandler : NetworkHandler<FetchUserInfoCmd>
    {
        protected override void Handle(FetchUserInfoCmd cmd)
        {
            if (cmd.code != CmdCode.RespondSuccess)
            {
                GameDebug.LogWarning("fetchuserinfo failed, code:" + cmd.code);
                return;
            }
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            // The flag is worked out before the UDID is stored, so the same flag can later decide
            // the platform calls. It is true only when the player had no UDID and the reply
            // carries a non-empty one.
            bool newUDID = !info.HadUDID() && !string.IsNullOrEmpty(cmd.UDID);
            if (newUDID)
            {
                info.UDID = cmd.UDID;
            }
            foreach (string friend in cmd.Friends)
            {
                info.AddFriend(friend);
            }
            // The info data is saved once the UDID and friends are in. Notices are added after
            // this write, so they are not part of it.
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            object notices;
            if (cmd.TryGetValue("Notices", out notices))
            {
                foreach (JsonObject one in (List<object>)notices)
                {
                    // NoticeType arrives as a member name. Enum.Parse throws on a name that is not
                    // a member, and that exception leaves the handler before the server time is
                    // set.
                    NoticeType type = (NoticeType)Enum.Parse(typeof(NoticeType), UserDataJson.GetString(one, "NoticeType"));
                    UserNoticeData notice = new UserNoticeData(UserDataJson.GetInt(one, "NoticeArg"), type);
                    notice.FromUDID = UserDataJson.GetString(one, "UDID");
                    notice.FromIconIndex = UserDataJson.GetInt(one, "IconIndex");
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(notice);
                }
                // The notice box and its new mark are refreshed once, after all notices are added,
                // and only when the reply had a Notices entry.
                Singleton<EventSystem>.Instance.FireRefreshNoticeBoxEvent(this, EventArgs.Empty);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.FriendNotice);
            }
            Singleton<TimeManager>.Instance.SetServerTime(cmd.ServerTime);
            Singleton<GameManager>.Instance.ResetUserInfoTimer();
            if (newUDID)
            {
                Singleton<PlatFormManager>.Instance.ReportCreatUDID();
                Singleton<PlatFormManager>.Instance.AddFriendWhenGetUdid();
            }
        }
    }
}
