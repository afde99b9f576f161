/*
 * Sets the share card's UDID text and shows GameManager's current level index as the level number.
 */
using UnityEngine;
using UnityEngine.UI;

using PelviRio;

namespace Garvibex.UI
{
    public class PassLevelSharePanel : MonoBehaviour
    {
        public Text m_UDIDText;
        public Text m_LevelText;

        public void InitPanel()
        {
            m_UDIDText.text = UserDataManager.Instance.UserInfoData.UDID;
            m_LevelText.text = GameManager.Instance.CurrentIndex.ToString();
        }
    }
}
