using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Energy: what the player has, its level, and the level-up when the next level's coin or
    /// level requirement is met.
    /// </summary>
    public class EnergyPanel : UIPanelBase
    {
        [SerializeField] private Text m_Energy;
        [SerializeField] private Text m_EnergyLv;
        [SerializeField] private GameObject m_LvUpButton;

        public void InitPanel()
        {
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            m_Energy.text = currency.Energy.ToString();
            m_EnergyLv.text = ((int)currency.EnergyLv).ToString();
            m_LvUpButton.SetActive(Singleton<GameUIManager>.Instance.IsEnergyCanLvUp());
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<GameUIManager>.Instance.IsEnergyCanLvUp())
            {
                UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
                EnergyLvData next = EnergyLvDataManager.Instance.GetData((int)currency.EnergyLv + 1);
                if (next.UnLockType == UnLockEnergyLvType.Coin)
                {
                    Singleton<UserDataManager>.Instance.AddCoin(-next.UnLockValue, false, true);
                }
                currency.EnergyLv = next.Id;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                InitPanel();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
