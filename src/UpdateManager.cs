using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Resource update before the data loads: asks the update server for the channel's latest
    /// resource version and, when it is newer than the build's, downloads its package into the
    /// persistent data folder while Scene0Manager shows the progress in KB. The callback gets true
    /// only for a finished download; an unreachable server ends the check with false.
    /// </summary>
    public class UpdateManager : Singleton<UpdateManager>
    {
        #region private
        private static readonly HttpClient m_Client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
        private bool m_IsStartUpdate = false;
        private float m_HadDownLoadSize = 0f;
        private float m_TotleUpdateSize = 0f;

        /// <summary>
        /// GARVIBEX_SERVER_URL, when set, points the update check at the stand-in server too.
        /// </summary>
        private string GetUpdateURL()
        {
            string url = Environment.GetEnvironmentVariable("GARVIBEX_SERVER_URL") ?? GameManager.DownLoadURL;
            return url.TrimEnd('/') + "/" + PlatFormManager.Instance.GetUpdateChannel();
        }

        private IEnumerator CheckUpdateCor(Callback<bool> callback)
        {
            string url = GetUpdateURL();
            Task<string> version = m_Client.GetStringAsync(url + "version.txt");
            while (!version.IsCompleted)
            {
                yield return null;
            }
            int resversion = 0;
            if (version.Status != TaskStatus.RanToCompletion || !int.TryParse(version.Result.Trim(), out resversion))
            {
                GameDebug.LogWarning("update server not reachable: " + url + " " + (version.Exception == null ? string.Empty : version.Exception.GetBaseException().Message));
                callback(false);
                yield break;
            }
            if (resversion <= BuildUtility.GetResVersion())
            {
                callback(false);
                yield break;
            }
            m_IsStartUpdate = true;
            string file = Path.Combine(AssetManager.Instance.PersistentDataPath, "update", resversion + ".zip");
            Task download = DownLoad(url + resversion + ".zip", file);
            while (!download.IsCompleted)
            {
                yield return null;
            }
            m_IsStartUpdate = false;
            if (download.Status != TaskStatus.RanToCompletion)
            {
                GameDebug.LogError("update download failed: " + download.Exception.GetBaseException().Message);
            }
            callback(download.Status == TaskStatus.RanToCompletion);
        }

        private async Task DownLoad(string url, string file)
        {
            using (HttpResponseMessage response = await m_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                m_TotleUpdateSize = (response.Content.Headers.ContentLength ?? 0) / 1024f;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (Stream from = await response.Content.ReadAsStreamAsync())
                using (FileStream to = File.Create(file))
                {
                    byte[] buffer = new byte[16384];
                    long done = 0;
                    int read;
                    while ((read = await from.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await to.WriteAsync(buffer, 0, read);
                        done += read;
                        m_HadDownLoadSize = done / 1024f;
                    }
                }
            }
        }
        #endregion

        #region public
        public bool IsStartUpdate
        {
            get { return m_IsStartUpdate; }
        }

        /// <summary>
        /// KB downloaded so far.
        /// </summary>
        public float HadDownLoadSize
        {
            get { return m_HadDownLoadSize; }
        }

        /// <summary>
        /// KB of the whole package.
        /// </summary>
        public float TotleUpdateSize
        {
            get { return m_TotleUpdateSize; }
        }

        public void CheckUpdate(Callback<bool> callback)
        {
            StartCoroutine(CheckUpdateCor(callback));
        }
        #endregion
    }
}
