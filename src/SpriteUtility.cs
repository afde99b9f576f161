/*
 * Loads sprites through AssetManager and keeps them in a static cache keyed by name. Load fetches
 * a prefab whose name has a Sprite_ prefix and takes the sprite from its SpriteRenderer. GetSprite
 * and CacheSprite put successful loads into the cache, while LoadFromAsset loads a Sprite asset
 * directly and bypasses the cache. The image helpers build on GetSprite, and Clear empties the
 * cache.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// 图片工具
    /// </summary>
    public static class SpriteUtility
    {
        /// <summary>
        /// Shared by all callers until Clear is called; only non-null sprites are ever added.
        /// </summary>
        static Dictionary<string,Sprite> m_sprites = new Dictionary<string,Sprite>();
        public static Sprite Load(string name)
        {
            string tempName = "Sprite_" + name;

            GameObject prefab = PelviRio.Singleton<AssetManager>.Instance.Load<GameObject>(tempName);
            Sprite sprite = null;
            if (prefab == null)
            {
                GameDebug.LogWarning(string.Format("Load prefab {0} faild", tempName));
            }
            else
            {
                sprite = prefab.GetComponent<SpriteRenderer>().sprite;
                if (sprite == null)
                {
                    GameDebug.LogWarning(string.Format("Load sprite from prefab {0} failed !", name));
                }
            }
            return sprite;
        }

        public static Sprite LoadFromAsset(string name)
        {
            Sprite sprite = PelviRio.Singleton<AssetManager>.Instance.Load<Sprite>(name);
            if (sprite == null)
            {
                GameDebug.LogWarning(string.Format("Load sprite from asset {0} failed !",name));
            }
            return sprite;
        }

        public static void CacheSprite(string name)
        {
            // Names are trimmed before caching, but GetSprite uses its key as given, so callers
            // must pass trimmed names to hit these entries.
            name = name.Trim();
            if (!string.IsNullOrEmpty(name) && !m_sprites.ContainsKey(name))
            {
                Sprite sprite = Load(name);
                if (sprite == null)
                {
                    GameDebug.LogError(string.Format("Load sprite {0} from resources folder failed ", name));
                }
                else
                {
                    m_sprites.Add(name,sprite);
                }
            }
        }

        public static void CacheSprite(List<string> name)
        {
            if (name != null)
            {
                for (int i = 0; i < name.Count;++i )
                {
                    CacheSprite(name[i]);
                }
            }
        }
        /// <summary>
        /// 获取本地化的图片
        /// </summary>
        public static void GetLocalizeSprite(UnityEngine.UI.Image img,string name,bool setNativeSize=true )
        {
            string localizeName = GameUtility.GetLocalizeImageName(name);
            // The lookup is skipped when the image already shows a sprite whose name equals the
            // localized name.
            if (img.sprite == null || img.sprite.name != localizeName)
            {
                Sprite sprite = GetSprite(localizeName);
                if (sprite != null)
                {
                    img.sprite = sprite;
                    // Native size is applied only to Simple images; other image types keep their
                    // current size.
                    if (setNativeSize && img.type == UnityEngine.UI.Image.Type.Simple)
                        img.SetNativeSize();
                }
            }
        }


        public static Sprite GetSprite(string name)
        {
            Sprite sprite = null;
            if (m_sprites.ContainsKey(name))
            {
                sprite = m_sprites[name];
            }
            else
            {
                sprite = Load(name);
                // Failed loads are not cached, so a missing sprite is loaded again, and warned
                // about again, on every call.
                if (sprite != null)
                {
                    m_sprites.Add(name,sprite);
                }
            }
            return sprite;
        }

        public static bool SetSprite(UnityEngine.UI.Image img, string name)
        {
            if (img != null)
            {
                Sprite sprite = GetSprite(name);
                // The sprite is assigned even when it is null, which clears the image; the return
                // value reports whether a sprite was found.
                if ((img.sprite = sprite) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static Sprite GetPortrait(int IconIndex)
        {
            // The icon index is mapped to a sprite name by the game config, and that name is then
            // resolved through the cache.
            string sprName = GameConfigDataManager.Instance.GetIconStr(IconIndex);
            return GetSprite(sprName);
        }

        public static void Clear()
        {
            m_sprites.Clear();
        }
    }
}
