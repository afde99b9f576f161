using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A prop button of the battle bar: its button, the prop's picture and how many are owned.
    /// </summary>
    public class UIBattleItem : MonoBehaviour
    {
        public Button m_Button;
        public Image m_ItemImage;
        public Text m_Count;
    }
}
