/*
 * Defines the fetchuserdata message. The caller sets SocialUserID, DeviceID and Force, and each
 * one is written into the message under its own name. Every other property only has a getter and
 * reads a value back: a response code, three server numbers and six content strings. Because each
 * key string matches its property name, changing a key changes which field is read or written.
 */
using PelviRio;

namespace Garvibex
{
    public class FetchUserDataCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "fetchuserdata";
        }

        #region Fields
        public string SocialUserID
        {
            get { return GetString("SocialUserID"); }
            set { this["SocialUserID"] = value; }
        }

        public string DeviceID
        {
            get { return GetString("DeviceID"); }
            set { this["DeviceID"] = value; }
        }

        public int Force
        {
            get { return GetInt("Force"); }
            set { this["Force"] = value; }
        }

        public int RespondCode
        {
            get { return GetInt("RespondCode"); }
        }

        public int ServerProgress
        {
            get { return GetInt("ServerProgress"); }
        }

        public int ServerCoin
        {
            get { return GetInt("ServerCoin"); }
        }

        public int ServerCash
        {
            get { return GetInt("ServerCash"); }
        }

        /// <summary>
        /// The six Content strings are handed out exactly as stored in the message, and nothing in
        /// this class parses them.
        /// </summary>
        public string InfoContent
        {
            get { return GetString("InfoContent"); }
        }

        public string CharacterContent
        {
            get { return GetString("CharacterContent"); }
        }

        public string CurrencyContent
        {
            get { return GetString("CurrencyContent"); }
        }

        public string LevelContent
        {
            get { return GetString("LevelContent"); }
        }

        public string NoticeContent
        {
            get { return GetString("NoticeContent"); }
        }

        public string PackageContent
        {
            get { return GetString("PackageContent"); }
        }
        #endregion
    }
}
