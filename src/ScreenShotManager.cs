using System.Collections.Generic;
using UnityEngine;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Makes the pictures the game shares: it fills a share layout, saves the screen to a file
    /// under the persistent data path and returns the file's path.
    /// </summary>
    public class ScreenShotManager : PelviRio.Singleton<ScreenShotManager>
    {
        public string GetNewItemShot(string name, Sprite icon, int charid, ItemType type)
        {
            GameObject share = LoadShare("ItemSharePanel");
            if (share != null)
            {
                share.GetComponent<ItemSharePanel>().InitPanel(icon, charid, type);
            }
            return Capture(name, share);
        }

        /// <summary>
        /// The passed level's picture, saved under the name given.
        /// </summary>
        public void GetPassLevelCameraShot(GameObject bgroot, string name)
        {
            GameObject share = LoadShare("PassLevelSharePanel");
            if (share != null)
            {
                share.GetComponent<PassLevelSharePanel>().InitPanel();
            }
            Capture(name, share);
        }

        /// <summary>
        /// The rows are moved under the share layout for the shot; the caller puts them back.
        /// </summary>
        public string GetWantedShot(string name, List<GameObject> rows, int score)
        {
            GameObject share = LoadShare("WantedSharePanel");
            if (share != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    rows[i].transform.SetParent(share.transform);
                }
            }
            return Capture(name + score, share);
        }

        public string GetWeekBattleShot(string name, int value, string sharename)
        {
            return Capture(name + value, LoadShare(sharename));
        }

        private GameObject LoadShare(string layout)
        {
            return PelviRio.Singleton<AssetManager>.Instance.LoadInstance(layout, transform);
        }

        /// <summary>
        /// Where the shot saved under that name is.
        /// </summary>
        public string GetShotPath(string name)
        {
            return PelviRio.Singleton<AssetManager>.Instance.PersistentDataPath + "/" + name + ".png";
        }

        private string Capture(string name, GameObject share)
        {
            string path = GetShotPath(name);
            ScreenCapture.CaptureScreenshot(path);
            if (share != null)
            {
                Destroy(share);
            }
            return path;
        }
    }
}
