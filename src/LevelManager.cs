using System.Collections.Generic;
using UnityEngine.SceneManagement;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Loads the game's scenes. A World or Battle load first goes to the Loading scene, whose
    /// LoadingMain preloads LoadingLevel and then loads it from there.
    /// </summary>
    public class LevelManager
    {
        #region private
        private static LevelManager m_Instance = new LevelManager();
        private static readonly Dictionary<Level, string> m_SceneNames = new Dictionary<Level, string>()
        {
            { Level.Main, "Main" },
            { Level.Loading, "Loading" },
            { Level.World, "World" },
            { Level.Battle, "Battle" },
            { Level.Movie, "Movie" },
            { Level.FBMain, "FBMain" },
        };

        private Level m_CurrentLevel = Level.Main;
        private Level m_LoadingLevel = Level.None;
        private Callback m_LoadingCallback;

        private LevelManager()
        {
        }
        #endregion

        #region public
        public static LevelManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public Level CurrentLevel
        {
            get
            {
                return m_CurrentLevel;
            }
        }

        /// <summary>
        /// The level the Loading scene is preloading and will load next.
        /// </summary>
        public Level LoadingLevel
        {
            get
            {
                return m_LoadingLevel;
            }
        }

        /// <summary>
        /// Takes the current level from the active scene.
        /// </summary>
        public void Init()
        {
            string sceneName = SceneManager.GetActiveScene().name;
            foreach (KeyValuePair<Level, string> it in m_SceneNames)
            {
                if (it.Value == sceneName)
                {
                    m_CurrentLevel = it.Key;
                }
            }
        }

        /// <summary>
        /// The callback runs one frame after the level has been loaded; for a World or Battle
        /// level, once the Loading scene has loaded it.
        /// </summary>
        public void LoadLevel(Level level, Callback callback = null)
        {
            Level target = level;
            if ((level == Level.World || level == Level.Battle) && m_CurrentLevel != Level.Loading)
            {
                m_LoadingLevel = level;
                m_LoadingCallback = callback;
                callback = null;
                target = Level.Loading;
            }
            else if (m_CurrentLevel == Level.Loading)
            {
                callback += m_LoadingCallback;
                m_LoadingCallback = null;
            }
            ChangeSceneArg arg = new ChangeSceneArg();
            arg.From = m_CurrentLevel;
            arg.To = target;
            EventSystem.Instance.FireChangeSceneEvent(this, arg);

            GameDebug.Log("LoadLevel " + target + (target == Level.Loading ? " for " + m_LoadingLevel : string.Empty));
            m_CurrentLevel = target;
            SceneManager.LoadScene(m_SceneNames[target]);
            if (callback != null)
            {
                UnityTimer.Instance.WaitForFrame(1, callback);
            }
        }
        #endregion
    }
}
