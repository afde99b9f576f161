/*
 * Shows one reward's icon, with a count badge only when more than one is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RewardItem : MonoBehaviour
    {
        public Image m_CountBg;
        public Text m_Count;
        public Image m_ItemImage;

        public void Init(UserItemData data)
        {
            // A count of 1 or less hides the badge and leaves the text untouched. For example, a
            // count of 3 shows "3".
            bool nocount = data.Count > 1;
            m_CountBg.enabled = nocount;
            m_Count.enabled = nocount;
            if (nocount)
            {
                m_Count.text = data.Count.ToString();
            }

            m_ItemImage.sprite = SpriteUtility.GetSprite(data.Data.ItemIcon);
        }
    }
}
