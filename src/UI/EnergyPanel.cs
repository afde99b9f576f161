/*
 * Fills the energy panel from the player's currency data and handles its four buttons. InitPanel
 * shows energy and level, asks GameUIManager whether a level-up is allowed, prices the refill as
 * missing energy times BuyEnergyCoin and finds the first level above the current one unlocked with
 * real money. The level-up and refill handlers call InitPanel again after changing currency, so
 * the texts follow the new values.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Energy: what the player has, its level, the level-up when the next level's coin or
    /// level requirement is met, the first level above it sold for real money (through the
    /// platform's payment) and the energy missing to the cap bought with coins (BuyEnergyCoin
    /// each).
    /// </summary>
    public class EnergyPanel : UIPanelBase
    {
        [SerializeField] private Text m_Energy;
        [SerializeField] private Text m_EnergyLv;
        [SerializeField] private GameObject m_LvUpButton;
        [SerializeField] private Text m_BuyEnergyCost;
        [SerializeField] private GameObject m_RMBLvUpButton;
        [SerializeField] private Text m_RMBPrice;
        /// <summary>
        /// Set by InitPanel and null when no level above has an RMB unlock; the real-money button
        /// is shown only while it is set.
        /// </summary>
        private EnergyLvData m_RMBLvData;

        public void InitPanel()
        {
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            m_Energy.text = currency.Energy.ToString();
            m_EnergyLv.text = ((int)currency.EnergyLv).ToString();
            m_LvUpButton.SetActive(Singleton<GameUIManager>.Instance.IsEnergyCanLvUp());
            // Example: with the level's MaxEnergy 100, energy 70 and BuyEnergyCoin 2, the text
            // shows 60.
            m_BuyEnergyCost.text = (GetMissingEnergy() * GameConfigDataManager.Instance.BuyEnergyCoin).ToString();
            m_RMBLvData = null;
            // Walks upward from the next level until an RMB level is found or GetData returns
            // null. Example: at level 3 with level 5 the first RMB level, ids 4 and 5 are read and
            // the loop stops once m_RMBLvData is set.
            for (int id = currency.EnergyLv + 1; m_RMBLvData == null && EnergyLvDataManager.Instance.GetData(id) != null; id++)
            {
                if (EnergyLvDataManager.Instance.GetData(id).UnLockType == UnLockEnergyLvType.RMB)
                {
                    m_RMBLvData = EnergyLvDataManager.Instance.GetData(id);
                }
            }
            m_RMBLvUpButton.SetActive(m_RMBLvData != null);
            if (m_RMBLvData != null)
            {
                m_RMBPrice.text = IAPDataManager.Instance.GetIAPDataByProductName(m_RMBLvData.RMBProductId).Price.ToString();
            }
        }

        private int GetMissingEnergy()
        {
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            // Energy at or above the cap gives 0, not a negative count, so the refill costs
            // nothing.
            return Mathf.Max(0, EnergyLvDataManager.Instance.GetSafeData(currency.EnergyLv).MaxEnergy - currency.Energy);
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<GameUIManager>.Instance.IsEnergyCanLvUp())
            {
                UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
                EnergyLvData next = EnergyLvDataManager.Instance.GetData((int)currency.EnergyLv + 1);
                // Only a coin unlock is charged here, with UnLockValue coins; for other unlock
                // types the level is raised without a charge.
                if (next.UnLockType == UnLockEnergyLvType.Coin)
                {
                    Singleton<UserDataManager>.Instance.AddCoin(-next.UnLockValue, false, true);
                }
                // The level is saved to file before InitPanel redraws the panel from it.
                currency.EnergyLv = next.Id;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                InitPanel();
            }
        }

        /// <summary>
        /// The offered level's product goes to the platform's payment; the level comes with its
        /// purchase's success (PlatFormManager.BuySomethingSuccessCallBack).
        /// </summary>
        public void OnRMBLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<PlatFormManager>.Instance.StartBuySomething(m_RMBLvData.RMBProductId);
        }

        public void OnBuyEnergyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            int count = GetMissingEnergy();
            // Count and cost are worked out again at click time, so a change since InitPanel is
            // priced as it stands now.
            int cost = count * GameConfigDataManager.Instance.BuyEnergyCoin;
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
                return;
            }
            Singleton<UserDataManager>.Instance.AddCoin(-cost, true, true);
            Singleton<UserDataManager>.Instance.AddEnergy(count, true, true);
            InitPanel();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
