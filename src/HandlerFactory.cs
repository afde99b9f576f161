using PelviRio;
using Garvibex.UI;
using Garvibex.Proto.Common;

namespace Garvibex
{
    /// <summary>
    /// The handler of every command the game sends; each takes its reply where the game reads it.
    /// </summary>
    public class HandlerFactory : HandlerFactoryBase
    {
        public HandlerFactory(ProtocolFactoryBase factory) : base(factory)
        {
            RegisterHandler(new NetworkHandler<FetchUserInfoCmd>(OnFetchUserInfo));
            RegisterHandler(new NetworkHandler<FetchUserDataCmd>(FireHttpCallBack));
            RegisterHandler(new NetworkHandler<FetchSocialProgressCmd>(FireHttpCallBack));
            RegisterHandler(new NetworkHandler<TrySyncUserDataCmd>(FireHttpCallBack));
            RegisterHandler(new NetworkHandler<UploadAllUserDataCmd>(FireHttpCallBack));
            RegisterHandler(new NetworkHandler<CheckOrderIdCmd>(OnCheckOrderId));
            RegisterHandler(new NetworkHandler<UpdateSocialDataCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<AddFriendCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<SendFriendsMessageCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<UpdateWantedScoreCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<UpdateWeekBattleScoreCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<UseOrderCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<UpLoadIAPCmd>(LogRespond));
            RegisterHandler(new NetworkHandler<RegisterBICmd>(LogRespond));
            RegisterHandler(new NetworkHandler<LoginBICmd>(LogRespond));
            RegisterHandler(new NetworkHandler<PurchaseBICmd>(LogRespond));
        }

        /// <summary>
        /// A first reply hands the device its UDID; every reply brings the friend list.
        /// </summary>
        private void OnFetchUserInfo(FetchUserInfoCmd cmd)
        {
            if (cmd.code != CmdCode.RespondSuccess)
            {
                LogRespond(cmd);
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
                if (!info.IsFriend(friend))
                {
                    info.AddFriend(friend);
                }
            }
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            Singleton<GameManager>.Instance.ResetUserInfoTimer();
            if (newUDID)
            {
                Singleton<PlatFormManager>.Instance.ReportCreatUDID();
                Singleton<PlatFormManager>.Instance.AddFriendWhenGetUdid();
            }
        }

        private void FireHttpCallBack(ProtocolMessage cmd)
        {
            Singleton<EventSystem>.Instance.FireHttpCBEvent(this, new HttpCallBackArg(cmd));
        }

        private void OnCheckOrderId(CheckOrderIdCmd cmd)
        {
            Singleton<EventSystem>.Instance.FireCheckOrderBackEvent(this, new CheckOrderBackArg(cmd));
        }

        private void LogRespond(ProtocolMessage cmd)
        {
            GameDebug.Log(string.Empty, "Network", "Respond " + cmd.GetId() + " code:" + cmd.code);
        }
    }
}
