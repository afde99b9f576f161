using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// A character in the battle. Board commands name one as their target; its members come with
    /// the battle.
    /// </summary>
    public class BattleCharController : MonoBehaviour
    {
    }
}
