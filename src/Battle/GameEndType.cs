/*
 * The two ways a battle can end: failed or won.
 */
namespace Garvibex.Battle
{
    public enum GameEndType
    {
        Fail,
        Win,
    }
}
