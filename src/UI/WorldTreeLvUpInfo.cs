using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One side of the seed level-up: the seed's name, icon and stars.
    /// </summary>
    public class WorldTreeLvUpInfo : MonoBehaviour
    {
        [SerializeField] private Text m_Name;
        [SerializeField] private Text m_Star;
        [SerializeField] private Image m_Icon;

        public void InitInfo(ItemData data)
        {
            m_Name.text = data.ItemName;
            m_Star.text = data.ItemStar.ToString();
            m_Icon.sprite = SpriteUtility.GetSprite(data.ItemIcon);
        }
    }
}
