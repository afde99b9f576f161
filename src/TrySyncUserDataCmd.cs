/*
 * A protocol message with the id "trysyncuserdata" that sends a social user id, a device id and a
 * progress value, and reads back the reply's response code and the server's progress, coin and
 * cash.
 */
using PelviRio;

namespace Garvibex
{
    public class TrySyncUserDataCmd : ProtocolMessage
    {
        public override string GetId()
        {
            return "trysyncuserdata";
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

        public int Progress
        {
            get { return GetInt("Progress"); }
            set { this["Progress"] = value; }
        }

        /// <summary>
        /// These four reply fields have getters only, so they can be read from the message but not
        /// set through a property.
        /// </summary>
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
        #endregion
    }
}
