using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.World
{
    /// <summary>
    /// The World scene's root: the map, one part per scene of LevelSceneDataManager in table order,
    /// stacked upwards, each holding a button per level index of its levels (a boss index has one
    /// for its levels). A level can be pressed when its index is passed or is the next one to
    /// play, unless an unlock gate not yet opened stands at it; the gate's level is the lock
    /// point. It hands itself to the main panel.
    /// </summary>
    public class WorldMain : MonoBehaviour
    {
        #region UI element
        public WorldMainPanel m_WorldMainPanel;
        public float m_SceneHeight = 2000f;
        public float m_LevelHeight = 150f;
        #endregion

        private List<LevelScene> m_LevelScenes = new List<LevelScene>();
        private Dictionary<LevelScene, Transform> m_SceneRoots = new Dictionary<LevelScene, Transform>();
        private Dictionary<int, Button> m_LevelButtons = new Dictionary<int, Button>();

        #region public
        /// <summary>
        /// The lock point of the first locked level: the next level to play while its gate is
        /// shut; null otherwise.
        /// </summary>
        public Transform LevelLockT
        {
            get
            {
                int next = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex + 1;
                return IsGateShut(next) ? m_LevelButtons[next].transform : null;
            }
        }

        /// <summary>
        /// The scene of the next level to play (the first normal level at the index after the last
        /// one passed, when no shut gate stands there), or of the last level passed.
        /// </summary>
        public LevelScene GetCurrentLevelScene()
        {
            UserLevelData userlevel = Singleton<UserDataManager>.Instance.UserLevelData;
            int levelid = userlevel.CurrentLevel;
            if (!IsGateShut(userlevel.CurrentLevelIndex + 1))
            {
                foreach (int id in LevelDataManager.Instance.GetLevelIdsByIndex(userlevel.CurrentLevelIndex + 1))
                {
                    if (LevelDataManager.Instance.GetData(id).LevelType == LevelType.Normal)
                    {
                        levelid = id;
                        break;
                    }
                }
            }
            LevelData data = LevelDataManager.Instance.GetData(levelid);
            return data == null ? LevelScene.Null : data.LevelScene;
        }

        /// <summary>
        /// A level button's click: the level ids at an open index go to StartLevel (one normal
        /// level opens the level panel, a boss index the high-level panel).
        /// </summary>
        public void OnLevelClick(int index)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (IsLevelOpen(index))
            {
                Singleton<GameUIManager>.Instance.StartLevel(LevelDataManager.Instance.GetLevelIdsByIndex(index));
            }
        }
        #endregion

        #region private
        /// <summary>
        /// A level index passed, or the next one (CurrentLevel + 1's) when no shut gate stands
        /// there.
        /// </summary>
        private bool IsLevelOpen(int index)
        {
            int current = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
            return index <= current || (index == current + 1 && !IsGateShut(index));
        }

        /// <summary>
        /// An unlock gate of the table stands at the index and has not been opened.
        /// </summary>
        private bool IsGateShut(int index)
        {
            foreach (int id in LevelDataManager.Instance.GetLevelIdsByIndex(index))
            {
                if (UnLockLevelDataManager.Instance.GetData(id) != null && !Singleton<UserDataManager>.Instance.UserLevelData.IsUnLockLevel(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One button per level index (the demo level, index 0, is not on the map), in its
        /// scene's part.
        /// </summary>
        private void CreateLevelButtons()
        {
            foreach (LevelData data in LevelDataManager.Instance.GetAllData())
            {
                bool onMap = data.LevelType == LevelType.Normal || data.LevelType == LevelType.High;
                if (onMap && data.LevelIndex > 0 && !m_LevelButtons.ContainsKey(data.LevelIndex) && m_SceneRoots.ContainsKey(data.LevelScene))
                {
                    Transform root = m_SceneRoots[data.LevelScene];
                    GameObject level = new GameObject("Level " + data.LevelIndex);
                    level.transform.SetParent(root, false);
                    level.transform.localPosition = new Vector3(0, root.childCount * m_LevelHeight, 0);
                    level.AddComponent<Image>().sprite = SpriteUtility.GetSprite(data.LevelIcon);
                    Button button = level.AddComponent<Button>();
                    int index = data.LevelIndex;
                    button.onClick.AddListener(delegate { OnLevelClick(index); });
                    m_LevelButtons[index] = button;
                }
            }
        }

        private void RefreshLevelButtons()
        {
            foreach (KeyValuePair<int, Button> pair in m_LevelButtons)
            {
                pair.Value.enabled = IsLevelOpen(pair.Key);
            }
        }

        /// <summary>
        /// The map takes the new state after an unlock (the cloud clears when the gate opened) or
        /// when it is sent to a level.
        /// </summary>
        private void RefreshCurrentLevel(object sender, RefreshCurrentLevelArg arg)
        {
            if (Singleton<UserDataManager>.Instance.UserLevelData.IsUnLockLevel(arg.Levelid))
            {
                m_WorldMainPanel.UnLockAnim();
            }
            RefreshLevelButtons();
            m_WorldMainPanel.RefreshUIByWorldMnager();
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
            CreateLevelButtons();
            RefreshLevelButtons();
            Singleton<EventSystem>.Instance.RefreshCurrentLevelHandler += RefreshCurrentLevel;
            m_WorldMainPanel.InitUI(this);
            Singleton<PlatFormManager>.Instance.DoSomethingAftterInWorld();
            Singleton<GameUIManager>.Instance.CheckOpenMainUIWhenEnterWorld();
            Singleton<GameUIManager>.Instance.StartWorldTutorial();
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshCurrentLevelHandler -= RefreshCurrentLevel;
            }
        }
        #endregion
    }
}
