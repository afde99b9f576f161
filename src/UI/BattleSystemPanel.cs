using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The battle line-up: the characters on battle and the other owned ones, by name. A
    /// character clicked goes into the team or out of it; the battle takes the team.
    /// </summary>
    public class BattleSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_OnBattleNames;
        [SerializeField] private Text m_OffBattleNames;

        public void InitPanel()
        {
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            m_OnBattleNames.text = Names(chars.GetAllOnBattleCharacter(true));
            List<GameCharacterData> off = chars.GetAllCharacterHad().FindAll(c => !chars.IsOnBattle(c.DataId));
            m_OffBattleNames.text = Names(off);
            if (chars.IsOnBattleHadNewMask())
            {
                chars.ClearNewCharacters();
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.OnBattle);
            }
        }

        static string Names(List<GameCharacterData> list)
        {
            return string.Join(" ", list.ConvertAll(c => c.Data.Name).ToArray());
        }

        /// <summary>
        /// The character's button: into the team when out of it, out when in.
        /// </summary>
        public void OnCharacterClick(int charId)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            chars.SetOnBattle(charId, !chars.IsOnBattle(charId));
            InitPanel();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
