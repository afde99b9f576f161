using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelviRio.UI
{
    /// <summary>
    /// Shows the sprite set for each UIRewardType, listed in the enum's order.
    /// </summary>
    public class RewardItemSprite : MonoBehaviour
    {
        public Image m_Sprite;
        public List<Sprite> m_TypeSprites = new List<Sprite>();

        public void SetRewardType(UIRewardType type, bool setNativeSize = false)
        {
            int index = (int)type;
            if (index < m_TypeSprites.Count)
            {
                m_Sprite.sprite = m_TypeSprites[index];
                if (setNativeSize)
                {
                    m_Sprite.SetNativeSize();
                }
            }
        }
    }
}
