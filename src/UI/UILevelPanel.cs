/*
 * InitPanel must run before any start click, since it caches the level row that OnStartButtonClick
 * reads. When GameManager's current level has no row, the panel is never shown. A start click is
 * handled by the first case that matches, checked in order: a high level, the unlimited-energy
 * time, enough energy, or else the energy panel.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Start page of a normal level (UIPanelType.LevelPanel): its number and energy cost. Start
    /// takes the energy, outside the unlimited-energy time, and loads the battle.
    /// </summary>
    public class UILevelPanel : UIPanelBase
    {
        [SerializeField] private Text m_LevelTitle;
        [SerializeField] private Text m_LevelCost;
        private LevelData m_LevelData;

        public void InitPanel()
        {
            m_LevelData = LevelDataManager.Instance.GetData(Singleton<GameManager>.Instance.CurrentLevel);
            // With no row, the texts keep whatever they showed before and the panel stays closed.
            if (m_LevelData != null)
            {
                m_LevelTitle.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(m_LevelData.Id));
                m_LevelCost.text = m_LevelData.LevelCost.ToString();
                ShowPanelDirect(UIPanelType.LevelPanel, false);
            }
        }

        public void OnStartButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            if (m_LevelData.LevelType == LevelType.High)
            {
                // HighLevelPanel took the energy; the play uses one of the day's tries.
                Singleton<UserDataManager>.Instance.UserInfoData.StartHighLevel(m_LevelData.LevelPool);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HighLevel);
                LevelManager.Instance.LoadLevel(Level.Battle, null);
            }
            else if (currency.IsInUnLimitEnergyTime())
            {
                StartBattle();
            }
            else if (currency.Energy >= m_LevelData.LevelCost)
            {
                // The cost is passed negated, so energy falls by LevelCost; with 5 energy and a
                // cost of 5 the check above passes and 0 is left.
                Singleton<UserDataManager>.Instance.AddEnergy(-m_LevelData.LevelCost, true, true);
                StartBattle();
            }
            else
            {
                // Without enough energy nothing is taken and no battle loads; the energy panel
                // opens instead.
                Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(null);
            }
        }

        /// <summary>
        /// Only normal and unlimited-energy starts count toward the daily normal-level task; high
        /// starts count their own task.
        /// </summary>
        private void StartBattle()
        {
            Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.NormalLevel);
            LevelManager.Instance.LoadLevel(Level.Battle, null);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
