using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The battle line-up: the characters on battle, by name.
    /// </summary>
    public class BattleSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_OnBattleNames;

        public void InitPanel()
        {
            List<GameCharacterData> onbattle = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            List<string> names = new List<string>();
            for (int i = 0; i < onbattle.Count; i++)
            {
                names.Add(onbattle[i].Data.Name);
            }
            m_OnBattleNames.text = string.Join(" ", names.ToArray());
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
