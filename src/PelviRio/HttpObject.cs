/*
 * Tracks one sent request: its command id, the request, a uuid set after creation, and a countdown
 * from the timeout that its owner lowers through Update.
 */
using System.Net;

namespace PelviRio
{
    /// <summary>
    /// One request awaiting its reply; Timer counts down from the timeout.
    /// </summary>
    public class HttpObject
    {
        private string m_Id;
        private HttpWebRequest m_Request;
        private string m_UUID;
        /// <summary>
        /// Seconds left before the timeout; for example, a 10 s timeout after twenty Update(0.5)
        /// calls reads 0, and further calls take it below 0.
        /// </summary>
        private float m_Timer;
        private bool m_IsDispose;

        public HttpObject(string id, HttpWebRequest request, float timeout)
        {
            m_Id = id;
            m_Request = request;
            m_Timer = timeout;
        }

        #region Property
        public string Id
        {
            get { return m_Id; }
        }

        public HttpWebRequest Request
        {
            get { return m_Request; }
        }

        public string UUID
        {
            get { return m_UUID; }
            set { m_UUID = value; }
        }

        public float Timer
        {
            get { return m_Timer; }
        }

        public bool IsDispose
        {
            get { return m_IsDispose; }
        }
        #endregion

        public void Update(float deltaTime)
        {
            m_Timer -= deltaTime;
        }

        /// <summary>
        /// Only raises the IsDispose flag; the request itself is left as it is.
        /// </summary>
        public void Dispose()
        {
            m_IsDispose = true;
        }
    }
}
