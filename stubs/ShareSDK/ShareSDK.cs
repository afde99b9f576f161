// Stands in for the ShareSDK Unity component: each share is reported to shareHandler as completed on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public delegate void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareSDK : MonoBehaviour
    {
        public ShareResultHandler shareHandler;

        private int m_ReqId;
        private readonly List<KeyValuePair<int, PlatformType>> m_Pending = new List<KeyValuePair<int, PlatformType>>();

        public void Init()
        {
            Debug.Log("ShareSDK.Init");
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            m_ReqId++;
            Debug.Log("ShareSDK.ShareContent " + platform + " " + content);
            m_Pending.Add(new KeyValuePair<int, PlatformType>(m_ReqId, platform));
            return m_ReqId;
        }

        private void Update()
        {
            KeyValuePair<int, PlatformType>[] done = m_Pending.ToArray();
            m_Pending.Clear();
            foreach (KeyValuePair<int, PlatformType> share in done)
            {
                if (shareHandler != null)
                {
                    // Every share is reported as Success with empty data, whatever the platform
                    // would return.
                    shareHandler(share.Key, ResponseState.Success, share.Value, new Hashtable());
                }
            }
        }
    }
}
