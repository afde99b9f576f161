/*
 * Fills a share card with an item sprite and the user's UDID. Character items get a frame and a
 * 125-unit image; other types get no frame and 150 units.
 */
using UnityEngine;
using UnityEngine.UI;

using PelviRio;

namespace Garvibex.UI
{
    public class ItemSharePanel : MonoBehaviour
    {
        public Image m_ShareItemImage;
        public Image m_ShareItemFrame;
        public Text m_UDIDText;

        public void InitPanel(Sprite itemsprite, int charid, ItemType type)
        {
            // With a null sprite the image and frame keep their previous state and only the UDID
            // text is set.
            if (itemsprite != null)
            {
                if (type == ItemType.Character)
                {
                    m_ShareItemFrame.enabled = true;
                    m_ShareItemImage.rectTransform.sizeDelta = new Vector2(125, 125);
                }
                else
                {
                    m_ShareItemFrame.enabled = false;
                    m_ShareItemImage.rectTransform.sizeDelta = new Vector2(150, 150);
                }
                m_ShareItemImage.sprite = itemsprite;
                m_ShareItemImage.enabled = true;
            }
            m_UDIDText.text = UserDataManager.Instance.UserInfoData.UDID;
        }
    }
}
