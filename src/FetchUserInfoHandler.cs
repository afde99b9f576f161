using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A first reply hands the device its UDID; every reply brings the friend list and the
    /// server's clock.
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
            bool newUDID = !info.HadUDID() && !string.IsNullOrEmpty(cmd.UDID);
            if (newUDID)
            {
                info.UDID = cmd.UDID;
            }
            foreach (string friend in cmd.Friends)
            {
                info.AddFriend(friend);
            }
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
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
