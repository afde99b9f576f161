/*
 * Holds a URL, the bytes fetched for it and the callback that wants them.
 */
namespace PelviRio
{
    /// <summary>
    /// A downloaded image waiting for Update to hand it to its callback.
    /// </summary>
    public class UrlImageObject
    {
        private string m_Url;
        private byte[] m_Result;
        private Callback<byte[], string> m_Callback;

        #region Property
        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        public byte[] Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public Callback<byte[], string> Callback
        {
            get { return m_Callback; }
            set { m_Callback = value; }
        }
        #endregion

        /// <summary>
        /// Passes the result first and the URL second, whatever Result holds at the time; with no
        /// callback set it does nothing.
        /// </summary>
        public void DoCallback()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Result, m_Url);
            }
        }
    }
}
