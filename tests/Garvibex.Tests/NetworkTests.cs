/*
 * Tests the network layer on its own, with no scene loaded, against the local TestServer.
 * StartNetwork resets the engine and starts the server once per process through the static s_Url.
 * It then sets up NetworkManager with GameManager as host, points the game, pay and BI URLs at the
 * server, and runs frames until requests left by other tests have timed out. Each test sends
 * command objects, runs frames through its own RunUntil that also sleeps real time, and reads
 * results from EventSystem handlers, the engine log or UserInfoData. The last test only
 * round-trips a message through the protobuf schema from the resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Garvibex.Proto.Common;
using PelviRio;
using PelviRio.UI;
using SimpleJson;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

namespace Garvibex.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Null until the first StartNetwork, which starts the server; all later tests in the
        /// process reuse the same URL.
        /// </summary>
        private static string s_Url;

        /// <summary>
        /// A fresh engine, the stand-in server on a free loopback port, and the network layer
        /// pointed at it.
        /// </summary>
        private static void StartNetwork()
        {
            Engine.Reset();
            if (s_Url == null)
            {
                s_Url = TestServer.Start();
            }
            // GameManager hosts the network and pumps it each frame, as in the game.
            NetworkManager.Instance.Init(s_Url, new HandlerFactory(new ProtocolFactoryBase()), GameManager.Instance);
            NetworkManager.Instance.SetServerURL(ServerType.Game, s_Url);
            NetworkManager.Instance.SetServerURL(ServerType.Pay, s_Url);
            NetworkManager.Instance.SetServerURL(ServerType.BI, s_Url);
            // Requests other tests left unanswered run out their 30 s and stop blocking new sends.
            Engine.RunFrames(31 * 30);
        }

        private static int FreePort(out TcpListener listener)
        {
            // Port 0 lets the system pick a free port. The started listener accepts connections
            // into its backlog but never reads them, so an HTTP request to it gets no answer.
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Frames until done, or 3000 frames (100 s of game time); a frame takes at least 4 ms of
        /// real time, so the 30 s request timeout leaves the server some seconds to answer.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            // Returns without asserting when the frames run out, so a reply that never comes shows
            // up as a failing assert after the wait.
            for (int i = 0; i < 3000 && !done(); i++)
            {
                Engine.RunFrames(1);
                Thread.Sleep(4);
            }
        }

        [Fact]
        public void FetchUserInfoReplyHandsOutUDIDAndFriendsIntoUserInfoData()
        {
            StartNetwork();
            // A new empty temp directory means the user data starts with no UDID, as the first
            // assert checks.
            Engine.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameDataManager.Instance.Init();
            UserDataManager.Instance.Init();
            UserInfoData info = UserDataManager.Instance.UserInfoData;
            Assert.False(info.HadUDID());

            GameManager.Instance.FetchUserInfo();
            RunUntil(() => info.HadUDID());
            // The friends the player added on the server (the answer to a request) come back.
            AddFriendCmd add = new AddFriendCmd();
            add.UDID = info.UDID;
            add.FriendUDID = "friend-of-" + info.UDID;
            NetworkManager.Instance.Send(add);
            RunUntil(() => Engine.Log.Exists(line => line.Contains("Respond addfriend")));
            // The second fetch is sent only after the add-friend reply is logged, so its answer
            // already includes the new friend. The friend list must then hold exactly that one
            // UDID.
            GameManager.Instance.FetchUserInfo();
            RunUntil(() => info.IsFriend(add.FriendUDID));

            Assert.True(info.HadUDID());
            Assert.Equal(new List<string> { add.FriendUDID }, info.GetFriendsUDID());
            Assert.True(TimeManager.Instance.HadServerTime());
        }

        [Fact]
        public void WantedScoreReplyFillsTheWorldRankAndRefreshesIt()
        {
            StartNetwork();
            Engine.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameDataManager.Instance.Init();
            UserDataManager.Instance.Init();
            RefreshRankArg refreshed = null;
            // The handler keeps the last refresh argument; a non-null value means the wanted-score
            // reply has been handled.
            EventSystem.Instance.RefreshRankHandler += (sender, arg) => refreshed = arg;

            UpdateWantedScoreCmd score = new UpdateWantedScoreCmd();
            score.UDID = "wanted-1";
            score.Score = "420";
            NetworkManager.Instance.Send(score);
            RunUntil(() => refreshed != null);

            // The refresh comes for the world rank at the game's current level, and the stored
            // rank holds the sent score row.
            Assert.Equal(RankType.World, refreshed.type);
            Assert.Equal(GameManager.Instance.CurrentLevel, refreshed.Levelid);
            Assert.Contains(UserDataManager.Instance.UserInfoData.GetWantedRank(), s => s.UDID == "wanted-1" && s.Score == "420");
        }

        [Fact]
        public void UploadedSaveComesBackOnFetch()
        {
            StartNetwork();
            List<ProtocolMessage> replies = new List<ProtocolMessage>();
            // Collects every HTTP callback in arrival order, so replies[0] is the upload's reply
            // and replies[1] is the fetch's.
            EventHandler<HttpCallBackArg> collect = (sender, arg) => replies.Add(arg.message);
            EventSystem.Instance.HttpCBHandler += collect;

            UploadAllUserDataCmd upload = new UploadAllUserDataCmd();
            upload.SocialUserID = "wx-upload";
            upload.DeviceID = "device-1";
            upload.Progress = 12;
            upload.LevelContent = "{\"CurrentLevel\":150012}";
            upload.CurrencyContent = "{\"Coin\":340,\"Cash\":25}";
            // The chained assignment sets all four remaining content fields to an empty JSON
            // object.
            upload.InfoContent = upload.CharacterContent = upload.NoticeContent = upload.PackageContent = "{}";
            upload.ShowResult = 1;
            Assert.True(NetworkManager.Instance.Send(upload));
            RunUntil(() => replies.Count == 1);

            FetchUserDataCmd fetch = new FetchUserDataCmd();
            fetch.SocialUserID = "wx-upload";
            // A different device id with Force set asks for the saved data from another device.
            // The server's progress, coin and cash must be 12, 340 and 25, the values in the
            // uploaded fields.
            fetch.DeviceID = "device-2";
            fetch.Force = 1;
            Assert.True(NetworkManager.Instance.Send(fetch));
            RunUntil(() => replies.Count == 2);
            EventSystem.Instance.HttpCBHandler -= collect;

            UploadAllUserDataCmd uploaded = Assert.IsType<UploadAllUserDataCmd>(replies[0]);
            Assert.Equal(CmdCode.RespondSuccess, uploaded.code);
            Assert.Equal(1, uploaded.ShowResult);
            FetchUserDataCmd fetched = Assert.IsType<FetchUserDataCmd>(replies[1]);
            Assert.Equal(CmdCode.RespondSuccess, fetched.code);
            Assert.Equal(1, fetched.RespondCode);
            Assert.Equal(upload.LevelContent, fetched.LevelContent);
            Assert.Equal(12, fetched.ServerProgress);
            Assert.Equal(340, fetched.ServerCoin);
            Assert.Equal(25, fetched.ServerCash);
        }

        [Fact]
        public void OrderCheckComesBackUnpaid()
        {
            StartNetwork();
            CheckOrderIdCmd reply = null;
            // Callbacks for other order ids leave reply as it was, so only the check of this order
            // is kept.
            EventHandler<CheckOrderBackArg> collect = (sender, arg) => reply = arg.cmd.OrderId == "1797200000-10001-6-0" ? arg.cmd : reply;
            EventSystem.Instance.CheckOrderBackHandler += collect;

            UpLoadIAPCmd iap = new UpLoadIAPCmd();
            iap.OrderId = "1797200000-10001-6-0";
            iap.UDID = "10001";
            iap.ProductId = "coin_6";
            iap.Price = 6;
            NetworkManager.Instance.Send(iap);
            // The check is sent only after the purchase upload has been answered, so the server
            // already knows the order. A RespondCode other than 1 marks it as not paid.
            RunUntil(() => Engine.Log.Exists(line => line.Contains("Respond uploadiap")));
            CheckOrderIdCmd check = new CheckOrderIdCmd();
            check.OrderId = iap.OrderId;
            NetworkManager.Instance.Send(check);
            RunUntil(() => reply != null);
            EventSystem.Instance.CheckOrderBackHandler -= collect;

            Assert.Equal(CmdCode.RespondSuccess, reply.code);
            Assert.Equal("coin_6", reply.ProductName);
            Assert.NotEqual(1, reply.RespondCode);
        }

        [Fact]
        public void CommandWhoseServerDoesNotAnswerReachesItsHandlerAsTimeOut()
        {
            StartNetwork();
            int port = FreePort(out TcpListener silent);
            NetworkManager.Instance.SetServerURL(ServerType.Pay, "http://127.0.0.1:" + port + "/");
            CheckOrderIdCmd reply = null;
            EventHandler<CheckOrderBackArg> collect = (sender, arg) => reply = arg.cmd;
            EventSystem.Instance.CheckOrderBackHandler += collect;

            CheckOrderIdCmd check = new CheckOrderIdCmd();
            check.OrderId = "never-answered";
            Assert.True(NetworkManager.Instance.Send(check));
            // A second check of an order waits for the first to end.
            Assert.False(NetworkManager.Instance.Send(new CheckOrderIdCmd()));
            RunUntil(() => reply != null);
            Assert.Equal(CmdCode.TimeOut, reply.code);

            // The connection dropped later reaches the handler once more, as a failed link.
            silent.Stop();
            RunUntil(() => reply.code != CmdCode.TimeOut);
            Assert.Equal(CmdCode.LinkFail, reply.code);

            // A refused link ends its request with the failure, so the next check may go at once.
            reply = null;
            // Nothing listens on the port any more, so the connection is refused and the check
            // ends with LinkFail. The next send is accepted at once.
            Assert.True(NetworkManager.Instance.Send(check));
            RunUntil(() => reply != null);
            Assert.True(NetworkManager.Instance.Send(check));
            EventSystem.Instance.CheckOrderBackHandler -= collect;
            // The pay URL goes back to the shared server so later tests in the process use it
            // again.
            NetworkManager.Instance.SetServerURL(ServerType.Pay, s_Url);
            Assert.Equal(CmdCode.LinkFail, reply.code);
        }

        [Fact]
        public void ProtobufMessageEncodesAndDecodesBackToTheSameFields()
        {
            TextAsset protos = Resources.Load("json/protos") as TextAsset;
            JsonObject schema = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(protos.text);
            // The same schema is passed for both constructor arguments, so encoding and decoding
            // use one set of message definitions.
            PomeloProtobuf.Protobuf protobuf = new PomeloProtobuf.Protobuf(schema, schema);
            JsonObject score = new JsonObject { { "UDID", "10001" }, { "Name", "名字" }, { "IconIndex", 300 }, { "Score", "95" } };
            // The rank list holds the same score row twice, so the round trip covers a repeated
            // field with more than one element.
            JsonObject message = new JsonObject { { "CmdId", "updatewantedscore" }, { "Code", 4 }, { "HTTPUUID", "77" }, { "Rank", new List<object> { score, score } } };

            JsonObject back = protobuf.decode("updatewantedscore.respond", protobuf.encode("updatewantedscore.respond", message));

            // Comparing the two JSON texts checks every field and the order of the rank rows.
            // Encoding with an unknown message name gives null.
            Assert.Equal(message.ToString(), back.ToString());
            Assert.Null(protobuf.encode("nosuchmessage", message));
        }
    }
}
