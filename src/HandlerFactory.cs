/*
 * Registers a handler for each command listed below with the base factory, all inside the
 * constructor, so the handlers are in place as soon as the factory exists.
 */
using PelviRio;
using Garvibex.Proto.Common;

namespace Garvibex
{
    /// <summary>
    /// The handler of every command the game sends.
    /// </summary>
    public class HandlerFactory : HandlerFactoryBase
    {
        public HandlerFactory(ProtocolFactoryBase factory) : base(factory)
        {
            RegisterHandler(new FetchUserInfoHandler());
            // These four user-data commands share HttpCallBackHandler, which only fires the HttpCB
            // event with the command and leaves the work to whoever listens.
            RegisterHandler(new HttpCallBackHandler<FetchUserDataCmd>());
            RegisterHandler(new HttpCallBackHandler<FetchSocialProgressCmd>());
            RegisterHandler(new HttpCallBackHandler<TrySyncUserDataCmd>());
            RegisterHandler(new HttpCallBackHandler<UploadAllUserDataCmd>());
            RegisterHandler(new CheckOrderIdHandler());
            // RankHandler gets false for wanted scores and true for week battle scores.
            RegisterHandler(new RankHandler<UpdateWantedScoreCmd>(false));
            RegisterHandler(new RankHandler<UpdateWeekBattleScoreCmd>(true));
            // Each remaining command gets its own RespondLogHandler, closed over that command
            // type.
            RegisterHandler(new RespondLogHandler<UpdateSocialDataCmd>());
            RegisterHandler(new RespondLogHandler<AddFriendCmd>());
            RegisterHandler(new RespondLogHandler<SendFriendsMessageCmd>());
            RegisterHandler(new RespondLogHandler<UseOrderCmd>());
            RegisterHandler(new RespondLogHandler<UpLoadIAPCmd>());
            RegisterHandler(new RespondLogHandler<RegisterBICmd>());
            RegisterHandler(new RespondLogHandler<LoginBICmd>());
            RegisterHandler(new RespondLogHandler<PurchaseBICmd>());
        }
    }
}
