/*
 * Share object for a passed level, holding UDID, level and image fields; its InitObject override
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using Garvibex;
using PelviRio;

namespace Garvibex.UI
{
    public class PassLevelShareObject : ShareObject
    {
        public Text m_UDID;
        public Text m_Level;
        public RawImage m_Image;

        protected override void InitObject()
        {
        }
    }
}
