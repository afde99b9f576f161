using System;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// The game clock. It reads a base time once (the local clock in InitLocalTime, the server's
    /// in SetServerTime) and adds the device's run time since, so changing the device clock
    /// during play doesn't move it; DebugTime adds seconds on top. Time stamps are Unix seconds.
    /// </summary>
    public class TimeManager : Singleton<TimeManager>
    {
        #region private
        private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private bool m_HadServerTime = false;
        private int m_DebugTime = 0;
        private DateTime m_BaseTime = DateTime.Now;
        private double m_BaseRunTime = Environment.TickCount64 / 1000.0;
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

        /// <summary>
        /// Bases the clock on the device's clock, until the server's time comes.
        /// </summary>
        public void InitLocalTime()
        {
            if (!m_HadServerTime)
            {
                m_BaseTime = DateTime.Now;
                m_BaseRunTime = GetDeviceRunTime();
            }
        }

        /// <summary>
        /// For the network handlers: the server's time stamp from a reply.
        /// </summary>
        public void SetServerTime(long stamp)
        {
            m_BaseTime = m_Epoch.AddSeconds(stamp).ToLocalTime();
            m_BaseRunTime = GetDeviceRunTime();
            m_HadServerTime = true;
        }

        public DateTime GetTimeNow()
        {
            return m_BaseTime.AddSeconds(GetDeviceRunTime() - m_BaseRunTime + m_DebugTime);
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
