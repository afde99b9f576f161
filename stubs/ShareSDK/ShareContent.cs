// Stands in for ShareSDK's ShareContent: the share parameters, written out by ToString.
using System.Collections.Generic;
using System.Linq;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        private readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();

        public void SetText(string text)
        {
            m_Params["text"] = text;
        }

        public void SetTitle(string title)
        {
            m_Params["title"] = title;
        }

        public void SetUrl(string url)
        {
            m_Params["url"] = url;
        }

        public void SetImageUrl(string imageUrl)
        {
            m_Params["imageUrl"] = imageUrl;
        }

        public void SetImagePath(string imagePath)
        {
            m_Params["imagePath"] = imagePath;
        }

        public void SetShareType(int shareType)
        {
            m_Params["type"] = shareType;
        }

        public override string ToString()
        {
            return string.Join(" ", m_Params.Select(p => p.Key + "=" + p.Value));
        }
    }
}
