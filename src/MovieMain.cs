using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Root of the intro movie scene, which a first-time player enters with the demo level set as
    /// the current level. No movie plays here: the scene goes straight on to that level's battle.
    /// </summary>
    public class MovieMain : MonoBehaviour
    {
        void Start()
        {
            LevelManager.Instance.LoadLevel(Level.Battle);
        }
    }
}
