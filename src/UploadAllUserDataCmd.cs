/*
 * Message "uploadalluserdata" that carries a whole user record in one send: the social user id and
 * device id, a progress number, six content strings for the info, character, currency, level,
 * notice and package data, and a ShowResult number. Each property reads and writes the entry named
 * after itself.
 */
using PelviRio;

namespace Garvibex
{
    public class UploadAllUserDataCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "uploadalluserdata";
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

        /// <summary>
        /// Progress and ShowResult are the only int fields here and are read with GetInt; every
        /// other field comes back through GetString.
        /// </summary>
        public int Progress
        {
            get { return GetInt("Progress"); }
            set { this["Progress"] = value; }
        }

        /// <summary>
        /// Each content field holds one block of user data as text, sent next to the ids that name
        /// its owner.
        /// </summary>
        public string InfoContent
        {
            get { return GetString("InfoContent"); }
            set { this["InfoContent"] = value; }
        }

        public string CharacterContent
        {
            get { return GetString("CharacterContent"); }
            set { this["CharacterContent"] = value; }
        }

        public string CurrencyContent
        {
            get { return GetString("CurrencyContent"); }
            set { this["CurrencyContent"] = value; }
        }

        public string LevelContent
        {
            get { return GetString("LevelContent"); }
            set { this["LevelContent"] = value; }
        }

        public string NoticeContent
        {
            get { return GetString("NoticeContent"); }
            set { this["NoticeContent"] = value; }
        }

        public string PackageContent
        {
            get { return GetString("PackageContent"); }
            set { this["PackageContent"] = value; }
        }

        public int ShowResult
        {
            get { return GetInt("ShowResult"); }
            set { this["ShowResult"] = value; }
        }
        #endregion
    }
}
