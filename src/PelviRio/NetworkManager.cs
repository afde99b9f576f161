/*
 * Sends protocol messages to game servers over HTTP and hands the replies back to registered
 * handlers on Unity's main thread. Send builds a request whose URL is the server address plus the
 * message id, tracks it as an HttpObject, and runs the upload and the response wait in a
 * background coroutine. The response callback decodes the body as JSON or as base64 protobuf and
 * queues it under the shared lock. Update, which must be called every frame after Init, drains one
 * reply and one downloaded image per call, times out stale requests and prunes answered ones.
 * Image downloads follow the same queue-then-callback path.
 */
using System.IO;
using System.Text;
using System.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MiniJSON;
using CielaSpike;

namespace PelviRio
{
    /// <summary>
    /// Compares and hashes ServerType by its integer value, giving the server URL table its own
    /// comparer instead of the default one for enum keys.
    /// </summary>
    public class ServerTypeCompare : IEqualityComparer<ServerType>
    {
        public ServerTypeCompare()
        {

        }

        #region IEqualityComparer Members

        public bool Equals(ServerType x, ServerType y)
        {
            return x == y;
        }

        public int GetHashCode(ServerType obj)
        {
            return (int)obj;
        }

        #endregion
    }


    public class NetworkManager
    {
        //==========变量===========
        private PomeloProtobuf.Protobuf m_Protobuf;
        private bool m_InitOk;
        /// <summary>
        /// Base URL per server type; Send refuses any message whose server has no entry here, and
        /// Init fills the Game entry.
        /// </summary>
        private Dictionary<ServerType, string> m_ServerUrlDic = new Dictionary<ServerType, string>(new ServerTypeCompare());
        /// <summary>
        /// Runs the background coroutines for sends and image downloads; GetUrlImage does nothing
        /// until Init has set it.
        /// </summary>
        private MonoBehaviour m_HostMono;
        private bool m_InitNetworkOk;
        private HandlerFactoryBase m_HandlerFactory;
        /// <summary>
        /// Seconds given to each new HttpObject as its starting timer; Update counts it down by
        /// frame time.
        /// </summary>
        private float m_TimeOutTime = 30;//秒为单位
        /// <summary>
        /// Requests sent but not yet removed, shared between the main thread and response
        /// callbacks; additions and removals are made under m_lock.
        /// </summary>
        private List<HttpObject> m_InProgramHttp = new List<HttpObject>();
        /// <summary>
        /// UUIDs of requests whose replies have arrived; response threads add to it, and Update
        /// turns matching entries into removals.
        /// </summary>
        private List<string> m_DisposeHttpObj = new List<string>();
        /// <summary>
        /// Replies decoded on response threads, waiting for Update to pass them to handlers on the
        /// main thread.
        /// </summary>
        private Queue<SimpleJson.JsonObject> m_ReceiveCmd = new Queue<SimpleJson.JsonObject>();
        //==========属性===========
        public bool InitOk { get { return m_InitOk; } }


        //单例
        private NetworkManager() { }
        private static NetworkManager m_Instance = new NetworkManager();
        /// <summary>
        /// Guards the queues, the in-progress list and protobuf encoding and decoding, all of which
        /// are touched from both the main thread and network callback threads.
        /// </summary>
        private static System.Object m_lock = new System.Object();
        public static NetworkManager Instance { get { return m_Instance; } }



        /// <summary>
        /// Pending image callbacks keyed by URL; an entry lives from the request until its response
        /// is queued or fails, and blocks a second request for the same URL meanwhile.
        /// </summary>
        private Dictionary<string, Callback<byte[], string>> m_NormalHttpObj = new Dictionary<string, Callback<byte[], string>>();
        /// <summary>
        /// Downloaded images waiting for Update to run their callbacks on the main thread.
        /// </summary>
        private Queue<UrlImageObject> m_UrlImageObjReceive = new Queue<UrlImageObject>();

        public void Init(string GameServerUrl, HandlerFactoryBase Handler, MonoBehaviour HostMono)
        {

            // Only the first call takes effect; later calls, even with another URL or factory, are
            // ignored, though SetServerURL can still change addresses afterwards.
            if (m_InitNetworkOk == false)
            {
                m_HostMono = HostMono;

                m_HandlerFactory = Handler;

                //初始化proto协议
                InitProtobuf();

                //设置url
                SetServerURL(ServerType.Game, GameServerUrl);

                m_InitNetworkOk = true;

                m_InitOk = true;
            }
        }

        //设置服务器地址
        public void SetServerURL(ServerType type, string url)
        {
            m_ServerUrlDic[type] = url;
        }

        //初始化proto
        private void InitProtobuf()
        {
            // The protocol description must exist as a TextAsset at json/protos under a Resources
            // folder; the same parsed object is passed for both constructor arguments.
            TextAsset textasset = Resources.Load("json/protos") as TextAsset;
            SimpleJson.JsonObject o = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(textasset.text);

            m_Protobuf = new PomeloProtobuf.Protobuf(o, o);
        }



        //放在Mono类的UPDATE方法里执行
        public void Update()
        {
            // Nothing runs before Init; after that each call handles at most one reply and one
            // image, so a burst of replies is spread over several frames.
            if (m_InitOk)
            {
                //updata接受消息
                SimpleJson.JsonObject jsonObj = null;
                UrlImageObject imageObj = null;
                // Both queues are filled from network callback threads, so dequeuing must take the
                // same lock.
                lock (m_lock)
                {
                    if (m_ReceiveCmd.Count > 0)
                    {
                        jsonObj = m_ReceiveCmd.Dequeue();
                    }
                    if (m_UrlImageObjReceive.Count > 0)
                    {
                        imageObj = m_UrlImageObjReceive.Dequeue();

                    }
                }
                if (jsonObj != null)
                {
                    CallExecuteByJson(jsonObj);
                }

                //寻找协议超时
                List<HttpObject> KillList = null;
                // Collects in-progress entries whose replies have already arrived; DisposeHttpObj
                // only records their UUIDs, so the actual removal happens here on the main thread.
                for (int i = 0; i < m_DisposeHttpObj.Count; i++)
                {
                    lock (m_lock)
                    {
                        for (int j = 0; j < m_InProgramHttp.Count; j++)
                        {
                            if (m_InProgramHttp[j].UUID == m_DisposeHttpObj[i])
                            {
                                if (KillList == null)
                                {
                                    KillList = new List<HttpObject>();
                                }
                                KillList.Add(m_InProgramHttp[j]);
                            }
                        }
                    }
                }

                // Ticks each live request by the frame time; once its timer drops below zero the
                // request is disposed and its handler is run with a freshly created message whose
                // code is TimeOut, so a timeout reaches the handler like an ordinary reply.
                for (int i = 0; i < m_InProgramHttp.Count; i++)
                {
                    HttpObject http = m_InProgramHttp[i];
                    if (http.IsDispose == false)
                    {
                        http.Update(Time.deltaTime);
                        if (http.Timer < 0)
                        {
                            GameDebug.LogWarning("Cmd Time Out, id:" + http.Id);
                            http.Dispose();
                            if (KillList == null)
                            {
                                KillList = new List<HttpObject>();
                            }
                            KillList.Add(m_InProgramHttp[i]);


                            // The message is re-created from its id because the sent one is not
                            // kept; an id the factory cannot turn into a message skips the
                            // handler.
                            ProtocolMessage cmd = GetCmdById(http.Id);
                            if (cmd != null)
                            {
                                cmd.code = CmdCode.TimeOut;
                                INetworkHandlerBase netHandle = m_HandlerFactory.GetHandler(cmd);
                                if (netHandle != null)
                                {
                                    netHandle.Execute(cmd);
                                }
                            }
                        }
                    }
                }




                // Removal waits until both passes finish so the timer loop above never changes the
                // list it is walking.
                if (KillList != null)
                {
                    for (int i = 0; i < KillList.Count; i++)
                    {
                        lock (m_lock)
                        {
                            m_InProgramHttp.Remove(KillList[i]);
                        }
                    }
                }


                // The image callback runs here, on the main thread, after this frame's reply
                // handler.
                if (imageObj != null)
                {
                    imageObj.DoCallback();
                }




            }

        }


        /// <summary>
        /// 发送方法
        /// </summary>
        /// <param name="cmd">cmd</param>
        /// <returns>是否发送协议成功</returns>
        public bool Send(ProtocolMessage cmd)
        {
            // Returns true only once a request is started; a missing server URL, no network, or a
            // repeat of a single-send message still in flight returns false without sending.
            bool rtn = false;
            if (m_ServerUrlDic.ContainsKey(cmd.Server))
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (cmd != null)
                    {
                        if (IsCanSendMulti(cmd))//判断该协议是否重复发送
                        {

                            // The message id is appended directly to the base URL, so a base
                            // ending in a slash plus id "login" gives the path /login; Receive
                            // reads the id back from that path.
                            string url = m_ServerUrlDic[cmd.Server] + cmd.GetId();

                            HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                            HttpObject http = new HttpObject(cmd.GetId(), req, m_TimeOutTime);
                            // The hash code string becomes the request's key; it is copied into
                            // the message so the server can return it as HTTPUUID and Receive can
                            // match the reply to this entry.
                            string uuid = http.GetHashCode().ToString();
                            http.UUID = uuid;//回传HTTP唯一标识值，返回时会带回
                            cmd.uuid = uuid;
                            ArchiveO archiveo = new ArchiveO(cmd);
                            archiveo.DoSomething(cmd);
                            // The entry is listed before the coroutine starts, so even a fast
                            // reply finds it, and a later single-send message with the same id is
                            // refused.
                            lock (m_lock)
                            {
                                m_InProgramHttp.Add(http);
                            }

                            // StartCoroutineAsync runs the upload and the wait for the response
                            // off the main thread.
                            m_HostMono.StartCoroutineAsync(SendAsync(cmd, req, url));

                            rtn = true;
                        }
                        else
                        {
                            GameDebug.Log("The Same Cmd HadSend Id :" + cmd.GetId());
                        }
                    }
                }
                else
                {
                    GameDebug.LogWarning("Internet Is NotReachable!!!");
                }

            }
            else
            {
                GameDebug.LogError("GameServer is NULL, pls SetServerURL First, ServerType:" + cmd.Server);
            }

            return rtn;

        }

        /// <summary>
        /// Messages flagged CanSendMulti always pass; others are refused while any in-progress
        /// entry has the same id, including entries already answered but not yet pruned by the next
        /// Update.
        /// </summary>
        private bool IsCanSendMulti(ProtocolMessage cmd)
        {
            bool result = true;
            if (cmd.CanSendMulti == false)
            {
                lock (m_lock)
                {
                    for (int i = 0; i < m_InProgramHttp.Count; i++)
                    {
                        if (m_InProgramHttp[i] != null && m_InProgramHttp[i].Id == cmd.GetId())
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        private IEnumerator SendAsync(ProtocolMessage cmd, HttpWebRequest req, string url)
        {
            // The certificate callback is set process-wide on ServicePointManager, so it governs
            // every later HTTPS request, not only this one.
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))//https
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }


            //协议设定指定发送类型 或者 发送类型是Json，且有JSONKEY_REQUEST
            if ((cmd.SendType == CmdSendType.Protobuf && !String.IsNullOrEmpty(cmd.JSONKEY_REQUEST)) || cmd.SendType == CmdSendType.Json)
            {


                // Reached only for JSON messages or protobuf messages that name a request key;
                // other messages skip the body and go out with the request's default method.
                byte[] bs = new byte[2];
                //加锁在Encode的时候，防止和获取图片冲撞
                lock (m_lock)
                {
                    if (cmd.SendType == CmdSendType.Json)
                    {
                        // A JsonData entry is sent on its own as the whole body; without one, the
                        // entire message is serialized via ToString.
                        if (cmd.ContainsKey("JsonData"))
                        {
                            bs = Encoding.UTF8.GetBytes(Json.Serialize(cmd["JsonData"]));
                        }
                        else
                        {
                            bs = Encoding.UTF8.GetBytes(cmd.ToString());
                        }


                    }
                    else
                    {
                        // Protobuf bodies are encoded against the schema named by JSONKEY_REQUEST;
                        // a null result counts as an encoding failure below.
                        bs = encode(cmd.JSONKEY_REQUEST, cmd);
                    }
                }




                if (bs != null)//编码成功
                {

                    req.Method = "POST";
                    if (cmd.SendType == CmdSendType.Protobuf)
                    {
                        // A protobuf body carries its schema key in this header, while a JSON body
                        // is marked by content type instead, which Receive later uses to choose
                        // how to decode the reply.
                        req.Headers.Add("Valtefen-Proto", cmd.JSONKEY_REQUEST);
                    }
                    else if (cmd.SendType == CmdSendType.Json)
                    {
                        req.ContentType = "application/json";
                    }
                    // The content length has to be set before the request stream is opened.
                    req.ContentLength = bs.Length;

                    GameDebug.Log(string.Empty, "Network", "Send Cmd Id :" + cmd.GetId() + " lenght: " + req.ContentLength + " b.");
                    using (Stream reqStream = req.GetRequestStream())
                    {
                        reqStream.Write(bs, 0, bs.Length);
                    }



                }
                else//编码失败
                {
                    //接受下面进程
                    yield return Ninja.JumpToUnity;
                    // On failure the coroutine returns to the main thread, logs and stops without
                    // asking for a response; the in-progress entry then stays until its timer runs
                    // out and the handler gets TimeOut.
                    GameDebug.LogWarning("Send Cmd Error bs is null :" + cmd.GetId());
                    yield break;
                }

            }






            // ReadGetCallback handles the response on a background thread, so results reach
            // handlers only through the receive queue drained by Update.
            yield return req.BeginGetResponse(new AsyncCallback(ReadGetCallback), req);

            //接受下面进程
            yield return Ninja.JumpToUnity;

        }
        private void ReadGetCallback(IAsyncResult asynchronousResult)
        {
            Receive(asynchronousResult);
        }

        private void Receive(IAsyncResult asynchronousResult)
        {
            // CmdId is the URL path without its leading slash, which matches the message id only
            // when the base URL adds no path of its own.
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            string CmdId = request.Address.AbsolutePath.Substring(1);
            try
            {
                // The branch follows how the request was sent: only JSON sends set this content
                // type, so every other reply is read as base64 protobuf.
                if (request.ContentType == "application/json")
                {
                    HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        Stream requestStream = response.GetResponseStream();
                        // Gzip-encoded replies are unwrapped before reading, and the text is then
                        // read with Encoding.Default.
                        if (response.ContentEncoding.ToLower().Contains("gzip"))
                        {
                            requestStream = new System.IO.Compression.GZipStream(requestStream, System.IO.Compression.CompressionMode.Decompress);
                        }
                        StreamReader readStream = new StreamReader(requestStream, Encoding.Default);

                        string str = readStream.ReadToEnd();
                        SimpleJson.JsonObject message = new SimpleJson.JsonObject();
                        lock (m_lock)
                        {
                            message = (SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(str);
                        }
                        object jsonValue;
                        // A reply carrying HTTPUUID marks its request for removal; a reply without
                        // it leaves the entry to run until its timer expires.
                        if (message.TryGetValue("HTTPUUID", out jsonValue))
                        {
                            DisposeHttpObj(jsonValue.ToString());
                        }
                        lock (m_lock)
                        {
                            m_ReceiveCmd.Enqueue(message);
                        }



                    }
                    // A status other than OK that does not throw enqueues nothing, so the request
                    // only reaches its handler through the timeout.
                    response.Close();
                }
                else
                {
                    // The message is created from the id only to learn its response schema key.
                    ProtocolMessage cmd = GetCmdById(CmdId);
                    HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream requestStream = response.GetResponseStream())
                        {

                            using (StreamReader readStream = new StreamReader(requestStream, Encoding.UTF8))
                            {
                                string qqq = readStream.ReadToEnd();

                                // Protobuf replies arrive as base64 text, turned into bytes and
                                // then into JSON with the JSONKEY_RESPOND schema.
                                byte[] byteArray = Convert.FromBase64String(qqq);
                                SimpleJson.JsonObject message = new SimpleJson.JsonObject();
                                lock (m_lock)
                                {
                                    message = decode(cmd.JSONKEY_RESPOND, byteArray);
                                }
                                object jsonValue;
                                if (message.TryGetValue("HTTPUUID", out jsonValue))
                                {
                                    DisposeHttpObj(jsonValue.ToString());
                                }
                                lock (m_lock)
                                {
                                    m_ReceiveCmd.Enqueue(message);
                                }
                            }
                        }


                    }
                    response.Close();

                }



            }
            catch (Exception e)
            {

                Debug.LogError("respond:" + e.Message);
                // The reply is lost with its HTTPUUID, so the request's entry is found by itself.
                lock (m_lock)
                {
                    for (int i = 0; i < m_InProgramHttp.Count; i++)
                    {
                        if (m_InProgramHttp[i].Request == request)
                        {
                            DisposeHttpObj(m_InProgramHttp[i].UUID);
                            break;
                        }
                    }
                }
                // A reply with Code 4 is queued under the same CmdId, so the message's handler
                // still runs through Update as for any answer.
                SimpleJson.JsonObject message = new SimpleJson.JsonObject();
                message.Add("CmdId", CmdId);
                message.Add("Code", 4);
                lock (m_lock)
                {
                    m_ReceiveCmd.Enqueue(message);
                }


            }
        }

        //获得图片
        public void GetUrlImage(string url, Callback<byte[], string> callback)
        {
            // Before Init there is no host to run the coroutine, so the call does nothing.
            if (m_HostMono != null)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Empty URLs are ignored, and a second request for a URL still pending is
                    // dropped without ever calling its callback.
                    if (!string.IsNullOrEmpty(url) && m_NormalHttpObj.ContainsKey(url) == false)
                    {
                        HttpWebRequest req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                        m_NormalHttpObj[url] = callback;
                        m_HostMono.StartCoroutineAsync(GetUrlImageAsync(req));
                    }
                }
                else
                {
                    GameDebug.LogWarning("Internet Is NotReachable!!!");
                }
            }
        }
        private IEnumerator GetUrlImageAsync(HttpWebRequest req)
        {
            // Sets the same process-wide certificate callback as SendAsync.
            if (req.Address.AbsoluteUri.StartsWith("https", StringComparison.OrdinalIgnoreCase))//https
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            }
            yield return req.BeginGetResponse(new AsyncCallback(GetUrlImageCallback), req);
        }
        private void GetUrlImageCallback(IAsyncResult asynchronousResult)
        {
            GetUrlImageReceive(asynchronousResult);
        }
        private void GetUrlImageReceive(IAsyncResult asynchronousResult)
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            string Url = request.RequestUri.OriginalString;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (BinaryReader reader = new BinaryReader(response.GetResponseStream()))
                    {
                        //unity最大的Texture要求是 width=height=2048
                        Byte[] lnByte = reader.ReadBytes(1 * 1024 * 1024 * 10);
                        // The read above takes at most 10,485,760 bytes (1 * 1024 * 1024 * 10), so
                        // a longer body is cut off; the callback is then queued for Update and the
                        // URL freed for new requests.
                        if (m_NormalHttpObj.ContainsKey(Url))
                        {
                            lock (m_lock)
                            {
                                UrlImageObject imagebj = new UrlImageObject();
                                imagebj.Url = Url;
                                imagebj.Result = lnByte;
                                imagebj.Callback = m_NormalHttpObj[Url];
                                m_UrlImageObjReceive.Enqueue(imagebj);
                                m_NormalHttpObj.Remove(Url);
                            }

                        }

                    }
                }
                response.Close();
            }
            catch (Exception e)
            {

                Debug.LogError("GetImageError:" + e.Message);
                // On failure the pending entry is removed so the URL can be requested again, but
                // its callback is never run.
                lock (m_lock)
                {
                    m_NormalHttpObj.Remove(Url);
                }
            }
        }//获得图片
        //释放OBJ
        private void DisposeHttpObj(string uuid)
        {
            // Only the first entry with this UUID is disposed and recorded, and it stays in the
            // list until Update removes it; an unknown UUID does nothing.
            lock (m_lock)
            {
                for (int i = 0; i < m_InProgramHttp.Count; i++)
                {
                    if (uuid == m_InProgramHttp[i].UUID)
                    {
                        m_InProgramHttp[i].Dispose();
                        m_DisposeHttpObj.Add(uuid);
                        return;
                    }
                }
            }
        }//释放OBJ

        //调用solve方法
        public void CallExecuteByJson(SimpleJson.JsonObject obj)
        {
            // The handler receives the raw reply JSON, not the created message; a reply without
            // CmdId is looked up under an empty id.
            ProtocolMessage cmd = GetCmdByReceiveJson(obj);
            if (cmd != null)
            {
                GameDebug.Log("Receive cmd id:" + cmd.GetId());
                m_HandlerFactory.GetHandler(cmd).Execute(obj);
            }
        }

        //根据协议回复JSON获得信息
        public ProtocolMessage GetCmdByReceiveJson(SimpleJson.JsonObject obj)
        {
            object tempobj = null;
            string Id = string.Empty;
            if (obj.TryGetValue("CmdId", out tempobj))
            {
                Id = tempobj.ToString();
            }
            return GetCmdById(Id);
        }



        public ProtocolMessage GetCmdById(string Id)
        {
            // The as-cast yields null when the factory's object is not a ProtocolMessage.
            ProtocolMessage cmd = m_HandlerFactory.ProtocolFactory.CreateProtocolMessage(Id) as ProtocolMessage;
            return cmd;

        }

        public byte[] encode(string key, SimpleJson.JsonObject json)
        {
            // encode and decode share the Protobuf instance built in InitProtobuf; the calls
            // within this class hold m_lock around them.
            byte[] o = m_Protobuf.encode(key, json);
            return o;
        }

        public SimpleJson.JsonObject decode(string key, byte[] msg)
        {
            return m_Protobuf.decode(key, msg);
        }
        //========================
        //http https
        //检验证书合法性
        private bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when no SSL policy errors are reported.
            return errors == SslPolicyErrors.None;
        }//检验证书合法性
        //========================
        public void DebugCode(uint code)
        {
            // Logs the name of the matching ErrorCode member, or the number itself if no member
            // matches.
            GameDebug.LogError(((ErrorCode)code).ToString());
        }
    }
}
