using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Helpers shared by the panels: texts of the string table, item and level ids the code names,
    /// and small things done to UI objects.
    /// </summary>
    public static class GameUtility
    {
        #region ids
        public const int CoinItemId = 90001;
        public const int SmEnergyItem = 90006;
        public const int SweepItemId = 90013;
        /// <summary>
        /// The level a new player plays after the intro movie, before the world.
        /// </summary>
        public const int DemoLevelID = 150000;

        private const string NEW_MASK_NAME = "NewMask";
        private const string FIRST_OPEN_FX_NAME = "FX_FirstOpen";
        #endregion

        #region levels and sprites
        /// <summary>
        /// The number a level shows to the player: its LevelIndex (0 for an unknown id).
        /// </summary>
        public static int GetLevelByLevelId(int levelid)
        {
            LevelData data = LevelDataManager.Instance.GetData(levelid);
            return data != null ? data.LevelIndex : 0;
        }

        /// <summary>
        /// A picture's name in the player's language: Zh_CN uses the base name, another language
        /// adds "_" and its name once, as LocalizeImage does.
        /// </summary>
        public static string GetLocalizeImageName(string name)
        {
            LanguageType language = Singleton<UserDataManager>.Instance.UserInfoData.Language;
            if (language == LanguageType.Zh_CN || name.EndsWith("_" + language.ToString()))
            {
                return name;
            }
            return name + "_" + language.ToString();
        }

        /// <summary>
        /// The sprite that shows a block's skill, "SkillShow_" and the block's id, as LoadingMain
        /// caches it.
        /// </summary>
        public static Sprite GetSkillShowSpriteName(BlockType type)
        {
            return SpriteUtility.GetSprite("SkillShow_" + (int)type);
        }
        #endregion

        #region strings
        public static string GetString(int id)
        {
            return StringDataManager.Instance.GetString(id);
        }

        public static string GetString(StringType type)
        {
            return GetString((int)type);
        }

        /// <summary>
        /// Two texts in a row, e.g. "Download" and "Success".
        /// </summary>
        public static string GetString(StringType first, StringType second)
        {
            return GetString(first) + " " + GetString(second);
        }

        public static string GetFormatString(StringType type, params object[] args)
        {
            return string.Format(GetString(type), args);
        }
        #endregion

        #region objects
        /// <summary>
        /// Shows or hides the red dot on obj, loading it under obj the first time it is shown.
        /// </summary>
        public static void AddNewMask(GameObject obj, bool show)
        {
            ShowChild(obj, NEW_MASK_NAME, show);
        }

        /// <summary>
        /// Shows or hides the first-open effect on obj, loading it the first time it is shown.
        /// </summary>
        public static void AddFirstOpenFx(GameObject obj, bool show)
        {
            ShowChild(obj, FIRST_OPEN_FX_NAME, show);
        }

        private static void ShowChild(GameObject obj, string name, bool show)
        {
            if (obj == null)
            {
                return;
            }
            Transform child = obj.transform.Find(name);
            if (child == null && show)
            {
                child = AssetManager.Instance.LoadInstance(name, obj.transform).transform;
            }
            if (child != null)
            {
                child.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// The first object named name below parent, searching depth first; null when none.
        /// </summary>
        public static GameObject FindChildByName(GameObject parent, string name)
        {
            foreach (Transform child in parent.transform)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
                GameObject found = FindChildByName(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Plays the animation object by activating it afresh, and hides it after time seconds.
        /// </summary>
        public static void PlayGameObjectAnim(GameObject anim, float time)
        {
            anim.SetActive(false);
            anim.SetActive(true);
            UnityTimer.Instance.StartTimer(time, () =>
            {
                if (anim != null)
                {
                    anim.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Gives every child of root back to the AssetManager's pool.
        /// </summary>
        public static void DeSpawnAllChildren(GameObject root)
        {
            for (int i = root.transform.childCount - 1; i >= 0; i--)
            {
                AssetManager.Instance.DeSpawn(root.transform.GetChild(i).gameObject);
            }
        }

        public static void RemoveAllChildren(Transform root)
        {
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(root.GetChild(i).gameObject);
            }
        }
        #endregion
    }
}
