using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A prop button of the battle bar: its button and the prop's picture.
    /// </summary>
    public class UIBattleItem : MonoBehaviour
    {
        public Button m_Button;
        public Image m_ItemImage;
    }
}
