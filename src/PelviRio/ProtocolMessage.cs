using System;
using System.Collections;
using System.Collections.Generic;

namespace PelviRio
{
    /// <summary>
    /// A command and, once answered, its reply: the fields live in the message by name, so the
    /// message itself is what gets encoded. Replies carry CmdId, Code and HTTPUUID.
    /// </summary>
    public abstract class ProtocolMessage : SimpleJson.JsonObject, IProtocolMessageBase
    {
        public abstract string GetId();

        #region Property
        public virtual ServerType Server
        {
            get { return ServerType.Game; }
        }

        public virtual CmdSendType SendType
        {
            get { return CmdSendType.Protobuf; }
        }

        public string JSONKEY_REQUEST
        {
            get { return GetId() + ".request"; }
        }

        public string JSONKEY_RESPOND
        {
            get { return GetId() + ".respond"; }
        }

        /// <summary>
        /// False: a second send waits until the reply of the first has come.
        /// </summary>
        public virtual bool CanSendMulti
        {
            get { return false; }
        }

        public CmdCode code
        {
            get { return (CmdCode)GetInt("Code"); }
            set { this["Code"] = (int)value; }
        }

        public string uuid
        {
            get { return GetString("HTTPUUID"); }
            set { this["HTTPUUID"] = value; }
        }
        #endregion

        protected int GetInt(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
        }

        protected string GetString(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        protected List<string> GetList(string key)
        {
            object value;
            List<string> list = new List<string>();
            if (TryGetValue(key, out value) && value is IEnumerable)
            {
                foreach (object item in (IEnumerable)value)
                {
                    list.Add(item.ToString());
                }
            }
            return list;
        }
    }
}
