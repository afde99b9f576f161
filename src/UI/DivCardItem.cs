/*
 * Sets up one card display: a type sprite chosen from the item type, a family sprite named from
 * the block type's number, and a highlight animation switched on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// 占卜转盘卡牌上的每项展示
    /// </summary>
    public class DivCardItem : MonoBehaviour
    {
        public Image m_CardType;
        public Image m_CardFAM;
        public GameObject m_CardAnim;
        public void Init(ItemType cardType, BlockType cardFam)
        {
            // Types other than weapon, equipment and character keep the empty name for the type
            // sprite.
            string type = string.Empty;
            if (cardType == ItemType.Weapon)
            {
                type = "DivCard_Weapon";
            }
            else if (cardType == ItemType.Equipment)
            {
                type = "DivCard_Equip";
            }
            else if (cardType == ItemType.Character)
            {
                type = "DivCard_Char";
            }
            SpriteUtility.GetLocalizeSprite(m_CardType, type,false);
            // The family sprite name is the prefix plus the enum's integer value.
            SpriteUtility.GetLocalizeSprite(m_CardFAM, "DivCard_" + (int)cardFam,true);
        }
        /// <summary>
        /// 显示广达动画表现
        /// </summary>
        public void ShowEffect(bool isshow)
        {
            m_CardAnim.SetActive(isshow);

        }
    }
}
