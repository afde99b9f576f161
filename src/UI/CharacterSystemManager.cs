/*
 * InitPanel stores an optional exit callback, fills in the on-battle names and new marks, and
 * shows the panel. The line-up, learning and equipment buttons open their panels through
 * GameUIManager with RefreshPanel as the callback, so the names, the marks and the m_OnBattle list
 * are rebuilt when that panel hands control back. m_OnBattle is also the list the equipment
 * button's index is checked against.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Character hub (UIPanelType.CharacterSystemPanel): the characters on battle, with the way to
    /// their equipment, to the battle line-up and to learning, each marked while it has news.
    /// </summary>
    public class CharacterSystemManager : UIPanelBase
    {
        [SerializeField] private Text m_OnBattleNames;
        [SerializeField] private GameObject m_BattleButton;
        [SerializeField] private GameObject m_LvUpButton;
        [SerializeField] private GameObject m_EquipButton;
        private Callback m_ExitCallBack;
        /// <summary>
        /// Starts empty, so an equipment click before any refresh finds no index in range.
        /// </summary>
        private List<GameCharacterData> m_OnBattle = new List<GameCharacterData>();

        public void InitPanel()
        {
            InitPanel(null);
        }

        public void InitPanel(Callback exitCallback)
        {
            m_ExitCallBack = exitCallback;
            RefreshPanel();
            ShowPanelDirect(UIPanelType.CharacterSystemPanel, false);
        }

        private void RefreshPanel()
        {
            m_OnBattle = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            List<string> names = new List<string>();
            for (int i = 0; i < m_OnBattle.Count; i++)
            {
                names.Add(m_OnBattle[i].Data.Name);
            }
            m_OnBattleNames.text = string.Join(" ", names.ToArray());
            GameUtility.AddNewMask(m_BattleButton, Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.OnBattle));
            GameUtility.AddNewMask(m_LvUpButton, Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.CharLvUp));
            GameUtility.AddNewMask(m_EquipButton, Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip));
        }

        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(RefreshPanel);
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(RefreshPanel);
        }

        /// <summary>
        /// Opens the equipment of the index-th character on battle.
        /// </summary>
        public void OnEquipButtonClick(int index)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Indexes outside the current on-battle list are ignored; with two characters on
            // battle, index 2 opens nothing.
            if (index >= 0 && index < m_OnBattle.Count)
            {
                Singleton<GameUIManager>.Instance.OpenEquipPanel(m_OnBattle[index], RefreshPanel);
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            // The callback is cleared before it runs, so it fires once per InitPanel even if exit
            // is clicked again. A new callback that InitPanel sets while it runs is also not wiped
            // afterwards.
            Callback exit = m_ExitCallBack;
            m_ExitCallBack = null;
            if (exit != null)
            {
                exit();
            }
        }
    }
}
