using System;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// The game clock: local time moved onto the server's clock once SetServerTime has run, and
    /// shifted by DebugTime seconds. Time stamps are Unix seconds.
    /// </summary>
    public class TimeManager : Singleton<TimeManager>
    {
        #region private
        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private bool m_HadServerTime = false;
        private int m_DebugTime = 0;
        private double m_ServerOffset = 0;
        #endregion

        #region public
        public int DebugTime
        {
            get
            {
                return m_DebugTime;
            }
            set
            {
                m_DebugTime = value;
            }
        }

        /// <summary>
        /// True once the clock has been set from the server; panels that sell or time things need it.
        /// </summary>
        public bool HadServerTime()
        {
            return m_HadServerTime;
        }

        public void InitLocalTime()
        {
            m_DebugTime = 0;
        }

        /// <summary>
        /// For the network handlers: the server's time stamp from a reply.
        /// </summary>
        public void SetServerTime(long stamp)
        {
            m_ServerOffset = (m_Epoch.AddSeconds(stamp) - DateTime.UtcNow).TotalSeconds;
            m_HadServerTime = true;
        }

        public DateTime GetTimeNow()
        {
            return DateTime.Now.AddSeconds(m_ServerOffset + m_DebugTime);
        }

        public long GetTimeNowStamp()
        {
            return (long)(GetTimeNow().ToUniversalTime() - m_Epoch).TotalSeconds;
        }

        public DateTime GetTime(string stamp)
        {
            long seconds;
            long.TryParse(stamp, out seconds);
            return m_Epoch.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// Seconds since the device started.
        /// </summary>
        public double GetDeviceRunTime()
        {
            return Environment.TickCount64 / 1000.0;
        }

        /// <summary>
        /// Time from now until time; negative once it has passed.
        /// </summary>
        public TimeSpan GetLeftTime(DateTime time)
        {
            return time - GetTimeNow();
        }
        #endregion
    }
}
