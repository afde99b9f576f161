using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// A character in the battle and the side it fights on. Board commands name one as their
    /// target.
    /// </summary>
    public class BattleCharController : MonoBehaviour
    {
        private CharacterGroup m_charGroup;

        public CharacterGroup CharGroup
        {
            get { return m_charGroup; }
            set { m_charGroup = value; }
        }
    }
}
