using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.World
{
    /// <summary>
    /// The World scene's root: the map, one part per scene of LevelSceneDataManager in table order,
    /// stacked upwards; the player is in the scene of the next level to play, and the start of the
    /// scene after it is the lock point of the first locked level. It hands itself to the main
    /// panel.
    /// </summary>
    public class WorldMain : MonoBehaviour
    {
        #region UI element
        public WorldMainPanel m_WorldMainPanel;
        public float m_SceneHeight = 2000f;
        #endregion

        private List<LevelScene> m_LevelScenes = new List<LevelScene>();
        private Dictionary<LevelScene, Transform> m_SceneRoots = new Dictionary<LevelScene, Transform>();

        #region public
        /// <summary>
        /// The lock point of the first locked level; null when every scene is open.
        /// </summary>
        public Transform LevelLockT
        {
            get
            {
                int next = m_LevelScenes.IndexOf(GetCurrentLevelScene()) + 1;
                return next > 0 && next < m_LevelScenes.Count ? m_SceneRoots[m_LevelScenes[next]] : null;
            }
        }

        /// <summary>
        /// The scene of the next level to play (the first normal level at the index after the last
        /// one passed), or of the last level passed when no level follows it.
        /// </summary>
        public LevelScene GetCurrentLevelScene()
        {
            UserLevelData userlevel = Singleton<UserDataManager>.Instance.UserLevelData;
            int levelid = userlevel.CurrentLevel;
            foreach (int id in LevelDataManager.Instance.GetLevelIdsByIndex(userlevel.CurrentLevelIndex + 1))
            {
                if (LevelDataManager.Instance.GetData(id).LevelType == LevelType.Normal)
                {
                    levelid = id;
                    break;
                }
            }
            LevelData data = LevelDataManager.Instance.GetData(levelid);
            return data == null ? LevelScene.Null : data.LevelScene;
        }
        #endregion

        #region Unity Api
        void Start()
        {
            foreach (LevelSceneData data in LevelSceneDataManager.Instance.GetAllData())
            {
                LevelScene scene = (LevelScene)data.Id;
                GameObject root = new GameObject(data.SceneName);
                root.transform.SetParent(transform, false);
                root.transform.localPosition = new Vector3(0, m_LevelScenes.Count * m_SceneHeight, 0);
                m_LevelScenes.Add(scene);
                m_SceneRoots[scene] = root.transform;
            }
            m_WorldMainPanel.InitUI(this);
            Singleton<PlatFormManager>.Instance.DoSomethingAftterInWorld();
            Singleton<GameUIManager>.Instance.CheckOpenMainUIWhenEnterWorld();
            Singleton<GameUIManager>.Instance.StartWorldTutorial();
        }
        #endregion
    }
}
