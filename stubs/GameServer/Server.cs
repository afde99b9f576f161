// Stand-in for the game's HTTP servers (game, pay and BI): answers each command on 127.0.0.1
// from state it keeps per user. Orders are never reported paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SimpleJson;

namespace GameServer
{
    public class Server
    {
        private HttpListener m_Listener = new HttpListener();
        private PomeloProtobuf.Protobuf m_Protobuf;
        private object m_Lock = new object();
        private int m_NextUDID = 10000;
        private Dictionary<string, HashSet<string>> m_Friends = new Dictionary<string, HashSet<string>>();
        private Dictionary<string, string> m_Names = new Dictionary<string, string>();
        private Dictionary<string, int> m_Icons = new Dictionary<string, int>();
        private Dictionary<string, List<object>> m_Notices = new Dictionary<string, List<object>>();
        private Dictionary<string, JsonObject> m_Saves = new Dictionary<string, JsonObject>();
        private Dictionary<string, string> m_SocialUDID = new Dictionary<string, string>();
        private Dictionary<string, Dictionary<string, int>> m_Scores = new Dictionary<string, Dictionary<string, int>>();
        private Dictionary<string, string> m_Orders = new Dictionary<string, string>();

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new Server().Start(port);
            Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public Server()
        {
            string protos = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/json/protos.json"));
            JsonObject schema = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(protos);
            m_Protobuf = new PomeloProtobuf.Protobuf(schema, schema);
        }

        public void Start(int port)
        {
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("GameServer bad request: " + e.Message);
                    context.Response.StatusCode = 400;
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// POST /id: a protobuf body keyed by the Valtefen-Proto header is answered with base64
        /// protobuf of "id.respond"; any other body is JSON and is answered in JSON.
        /// </summary>
        private void Serve(HttpListenerContext context)
        {
            string id = context.Request.Url.AbsolutePath.Substring(1);
            string key = context.Request.Headers["Valtefen-Proto"];
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            JsonObject request = key != null ? m_Protobuf.decode(key, body.ToArray())
                : body.Length == 0 ? new JsonObject() : (JsonObject)SimpleJson.SimpleJson.DeserializeObject(Encoding.UTF8.GetString(body.ToArray()));
            JsonObject respond = new JsonObject();
            respond["CmdId"] = id;
            respond["Code"] = 0;
            respond["HTTPUUID"] = Get(request, "HTTPUUID");
            bool known;
            lock (m_Lock)
            {
                known = Answer(id, request, respond);
            }
            byte[] reply = null;
            if (known)
            {
                reply = key != null ? Encoding.ASCII.GetBytes(Convert.ToBase64String(m_Protobuf.encode(id + ".respond", respond)))
                    : Encoding.UTF8.GetBytes(respond.ToString());
            }
            context.Response.StatusCode = known ? 200 : 404;
            if (reply != null)
            {
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            }
            context.Response.Close();
        }

        private bool Answer(string id, JsonObject req, JsonObject res)
        {
            string udid = Get(req, "UDID");
            JsonObject save;
            switch (id)
            {
                case "fetchuserinfo":
                    if (udid == string.Empty)
                    {
                        udid = (m_NextUDID++).ToString();
                    }
                    res["UDID"] = udid;
                    res["ServerTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    res["Friends"] = Friends(udid).Cast<object>().ToList();
                    // The messages kept for the player are handed over once.
                    res["Notices"] = Notices(udid).ToList();
                    Notices(udid).Clear();
                    break;
                case "addfriend":
                    // A request until the friend adds the player back, which accepts it.
                    string friend = Get(req, "FriendUDID");
                    Friends(udid).Add(friend);
                    if (!Friends(friend).Contains(udid))
                    {
                        Notices(friend).Add(Notice(udid, 0, "AddFriendNotice"));
                    }
                    break;
                case "sendfriendsmessage":
                    m_Names[udid] = Get(req, "Name");
                    m_Icons[udid] = GetInt(req, "IconIndex");
                    object sendFriends;
                    req.TryGetValue("SendFriends", out sendFriends);
                    foreach (object to in (sendFriends as List<object>) ?? new List<object>())
                    {
                        Notices(to.ToString()).Add(Notice(udid, GetInt(req, "NoticeArg"), Get(req, "NoticeType")));
                    }
                    break;
                case "updatesocialdata":
                    m_SocialUDID[Get(req, "SocialUserID")] = udid;
                    break;
                case "uploadalluserdata":
                    m_Saves[Get(req, "SocialUserID")] = req;
                    res["ShowResult"] = GetInt(req, "ShowResult");
                    break;
                case "fetchuserdata":
                    m_Saves.TryGetValue(Get(req, "SocialUserID"), out save);
                    // 2: nothing saved for this account; 1: the save itself; 0: its progress only.
                    res["RespondCode"] = save == null ? 2 : GetInt(req, "Force") == 1 ? 1 : 0;
                    if (save != null)
                    {
                        Progress(save, res);
                        foreach (string content in new[] { "InfoContent", "CharacterContent", "CurrencyContent", "LevelContent", "NoticeContent", "PackageContent" })
                        {
                            res[content] = Get(save, content);
                        }
                    }
                    break;
                case "fetchsocialprogress":
                    m_Saves.TryGetValue(Get(req, "SocialUserID"), out save);
                    Progress(save, res);
                    break;
                case "trysyncuserdata":
                    m_Saves.TryGetValue(Get(req, "SocialUserID"), out save);
                    int local = GetInt(req, "Progress");
                    int server = Progress(save, res);
                    // 2: the device is ahead, 1: both agree, 3: a fresh device takes the save,
                    // 0: the player chooses.
                    res["RespondCode"] = save == null || local > server ? 2 : local == server ? 1 : local == 0 ? 3 : 0;
                    break;
                case "updatewantedscore":
                case "updateweekbattlescore":
                    string board = id == "updatewantedscore" ? id : id + Get(req, "WeekBattleRankId");
                    if (!m_Scores.ContainsKey(board))
                    {
                        m_Scores[board] = new Dictionary<string, int>();
                    }
                    int score = int.Parse(Get(req, "Score"));
                    int best;
                    m_Scores[board].TryGetValue(udid, out best);
                    m_Scores[board][udid] = id == "updatewantedscore" ? Math.Max(best, score) : score;
                    res["Rank"] = m_Scores[board].OrderByDescending(s => s.Value).Take(30).Select(s => (object)UserScore(s.Key, s.Value)).ToList();
                    break;
                case "uploadiap":
                    m_Orders[Get(req, "OrderId")] = Get(req, "ProductId");
                    break;
                case "checkorderid":
                    string product;
                    m_Orders.TryGetValue(Get(req, "OrderId"), out product);
                    res["OrderId"] = Get(req, "OrderId");
                    res["ProductName"] = product ?? string.Empty;
                    res["RespondCode"] = 0;
                    break;
                case "useorder":
                case "registerbi":
                case "loginbi":
                case "purchasebi":
                    break;
                default:
                    return false;
            }
            Console.WriteLine("GameServer " + id + " " + udid);
            return true;
        }

        private HashSet<string> Friends(string udid)
        {
            if (!m_Friends.ContainsKey(udid))
            {
                m_Friends[udid] = new HashSet<string>();
            }
            return m_Friends[udid];
        }

        private List<object> Notices(string udid)
        {
            if (!m_Notices.ContainsKey(udid))
            {
                m_Notices[udid] = new List<object>();
            }
            return m_Notices[udid];
        }

        private JsonObject Notice(string from, int arg, string type)
        {
            JsonObject notice = UserScore(from, 0);
            notice.Remove("Score");
            notice["NoticeArg"] = arg;
            notice["NoticeType"] = type;
            return notice;
        }

        private JsonObject UserScore(string udid, int score)
        {
            JsonObject item = new JsonObject();
            string name;
            int icon;
            item["UDID"] = udid;
            item["Name"] = m_Names.TryGetValue(udid, out name) ? name : string.Empty;
            item["IconIndex"] = m_Icons.TryGetValue(udid, out icon) ? icon : 0;
            item["Score"] = score.ToString();
            return item;
        }

        /// <summary>
        /// The saved progress, and coin and cash read from the saved currency record.
        /// </summary>
        private int Progress(JsonObject save, JsonObject res)
        {
            int progress = save == null ? 0 : GetInt(save, "Progress");
            res["ServerProgress"] = progress;
            string text = save == null ? string.Empty : Get(save, "CurrencyContent");
            JsonObject currency = text.StartsWith("{") ? SimpleJson.SimpleJson.DeserializeObject(text) as JsonObject : null;
            res["ServerCoin"] = currency == null ? 0 : GetInt(currency, "Coin");
            res["ServerCash"] = currency == null ? 0 : GetInt(currency, "Cash");
            return progress;
        }

        private static string Get(JsonObject obj, string key)
        {
            object value;
            return obj.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        private static int GetInt(JsonObject obj, string key)
        {
            object value;
            return obj.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
        }
    }
}
