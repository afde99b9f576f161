using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The store: a cash, a coin and an item page (StoreType is the toggle index) and the
    /// player's coin and cash. A product button of a page passes its row in the page's table to
    /// OnProductClick: coin packs go to the platform's payment, cash packs and items to the
    /// purchase box.
    /// </summary>
    public class StorePanel : UIPanelBase, IToggleManager
    {
        public ToggleManager m_ToggleManager;
        [SerializeField] private Text m_CoinText;
        [SerializeField] private Text m_CashText;
        [SerializeField] private GameObject m_CashPage;
        [SerializeField] private GameObject m_CoinPage;
        [SerializeField] private GameObject m_ItemPage;
        private StoreType m_CurrentType = StoreType.Cash;

        void Start()
        {
            Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler += OnRefreshCurrency;
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler -= OnRefreshCurrency;
            }
        }

        public void InitPanel(StoreType type)
        {
            m_ToggleManager.Init(this, (int)type);
            ToggleClick((int)type);
            ShowPanelDirect(UIPanelType.StorePanel, false);
        }

        public void ToggleClick(int index)
        {
            m_CurrentType = (StoreType)index;
            m_CashPage.SetActive(m_CurrentType == StoreType.Cash);
            m_CoinPage.SetActive(m_CurrentType == StoreType.Coin);
            m_ItemPage.SetActive(m_CurrentType == StoreType.Item);
            RefreshCurrency();
        }

        public void OnProductClick(int index)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            switch (m_CurrentType)
            {
                case StoreType.Cash:
                    List<StoreCashData> cash = StoreCashDataManager.Instance.GetAllData();
                    if (index < cash.Count)
                    {
                        Singleton<GameUIManager>.Instance.OpenBuyItemPanel(cash[index], RefreshCurrency);
                    }
                    break;
                case StoreType.Coin:
                    List<StoreCoinData> coin = StoreCoinDataManager.Instance.GetAllData();
                    if (index < coin.Count)
                    {
                        Singleton<PlatFormManager>.Instance.StartBuySomething(coin[index].ProductName);
                    }
                    break;
                case StoreType.Item:
                    List<StoreItemData> items = StoreItemDataManager.Instance.GetAllData();
                    if (index < items.Count)
                    {
                        Singleton<GameUIManager>.Instance.OpenBuyItemPanel(items[index], RefreshCurrency);
                    }
                    break;
            }
        }

        /// <summary>
        /// A coin pack bought while the store is open: the coin shown is brought up to date.
        /// </summary>
        public void BuySuccessCallBack(StoreCoinData data)
        {
            RefreshCurrency();
        }

        private void OnRefreshCurrency(object sender, System.EventArgs arg)
        {
            RefreshCurrency();
        }

        private void RefreshCurrency()
        {
            m_CoinText.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Coin.ToString();
            m_CashText.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Cash.ToString();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
