/*
 * Holds a purchase in one of three modes set by the InitPanel overloads: m_ItemData for a store
 * item, m_CashData for a cash pack, or m_ProductName for a platform product. Each overload clears
 * the other two fields, so OnBuyButtonClick can tell the mode from which field is set. Coin
 * purchases finish inside OnBuyButtonClick, and product purchases finish in OnBuySomethingSuccess
 * when the EventSystem event names the same product. Both paths close the panel and then run the
 * stored callback.
 */
using System;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Confirms one store purchase. Items and cash packs are paid in coin here (a cash pack counts
    /// for the BuyCashItem daily task); gift boxes go to the platform's payment, and their success
    /// callback runs when that payment reports success.
    /// </summary>
    public class BuyItemPanel : UIPanelBase
    {
        [SerializeField] private Text m_ItemName;
        [SerializeField] private Text m_Price;
        [SerializeField] private Text m_DisCount;
        [SerializeField] private Image m_ItemIcon;
        private StoreItemData m_ItemData;
        private StoreCashData m_CashData;
        private string m_ProductName;
        private bool m_OpenFromBattle;
        /// <summary>
        /// Runs after a completed purchase, once the panel is closed; each InitPanel replaces it.
        /// </summary>
        private Callback m_BuySuccessCallBack;

        void Start()
        {
            // The success handler is attached once for the panel's lifetime and detached in
            // OnDestroy, so it receives every purchase event and filters them by product name.
            Singleton<EventSystem>.Instance.BuySomethingSuccessHandler += OnBuySomethingSuccess;
        }

        void OnDestroy()
        {
            // The EventSystem instance can be null at teardown, so it is checked before
            // unsubscribing.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BuySomethingSuccessHandler -= OnBuySomethingSuccess;
            }
        }

        public void InitPanel(StoreItemData data, Callback buySuccessCallBack, bool openfrombattle)
        {
            m_ItemData = data;
            m_CashData = null;
            m_ProductName = null;
            m_OpenFromBattle = openfrombattle;
            m_BuySuccessCallBack = buySuccessCallBack;
            ItemData item = ItemDataManager.Instance.GetData(data.ItemId);
            ShowItem(item);
            // The shown price is the discounted one, the same value OnBuyButtonClick charges; the
            // discount label is hidden when the item has no discount.
            m_Price.text = data.DisCountPrice.ToString();
            m_DisCount.gameObject.SetActive(data.IsInDisCount);
            m_DisCount.text = data.RealDisCountStr;
            ShowPanel(UIPanelType.BuyItemPanel, true, true);
        }

        public void InitPanel(StoreCashData data, Callback buySuccessCallBack)
        {
            m_ItemData = null;
            m_CashData = data;
            m_ProductName = null;
            m_OpenFromBattle = false;
            m_BuySuccessCallBack = buySuccessCallBack;
            ShowItem(data.Item.Data);
            m_Price.text = data.Price.ToString();
            m_DisCount.gameObject.SetActive(false);
            ShowPanel(UIPanelType.BuyItemPanel, true, true);
        }

        /// <summary>
        /// A gift box is sold as the in-app product of the same id.
        /// </summary>
        public void InitPanel(StoreGiftBoxData data, Callback buySuccessCallBack)
        {
            InitPay(IAPDataManager.Instance.GetData(data.Id), buySuccessCallBack);
        }

        private void InitPay(IAPData product, Callback buySuccessCallBack)
        {
            m_ItemData = null;
            m_CashData = null;
            m_ProductName = product.ProductName;
            m_OpenFromBattle = false;
            m_BuySuccessCallBack = buySuccessCallBack;
            // Only the name is set here; the icon keeps whatever sprite the panel showed last.
            m_ItemName.text = product.ProductName;
            m_Price.text = product.Price.ToString();
            m_DisCount.gameObject.SetActive(false);
            ShowPanel(UIPanelType.BuyItemPanel, true, true);
        }

        private void ShowItem(ItemData item)
        {
            if (item != null)
            {
                m_ItemName.text = item.ItemName;
                m_ItemIcon.sprite = SpriteUtility.GetSprite(item.ItemIcon);
            }
        }

        public void OnBuyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_ItemData != null || m_CashData != null)
            {
                // Example: an item with DisCountPrice 80 and a balance of 100 coins charges 80 and
                // leaves 20; with 50 coins the purchase fails, and the branch below depends on
                // where the panel was opened.
                int price = m_ItemData != null ? m_ItemData.DisCountPrice : m_CashData.Price;
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= price)
                {
                    Singleton<UserDataManager>.Instance.AddCoin(-price);
                    if (m_ItemData != null)
                    {
                        Singleton<UserDataManager>.Instance.AddItem(m_ItemData.ItemId, 1);
                    }
                    else
                    {
                        // A cash pack adds its whole Item record in one call, unlike the store
                        // item's AddItem(id, 1).
                        Singleton<UserDataManager>.Instance.AddItem(m_CashData.Item);
                        Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.BuyCashItem);
                    }
                    ClosePanel();
                    if (m_BuySuccessCallBack != null)
                    {
                        m_BuySuccessCallBack();
                    }
                }
                else if (m_OpenFromBattle)
                {
                    // No store over a running battle: only the message.
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.CoinNotEnough);
                }
                else
                {
                    ClosePanel();
                    // Outside battle the panel closes first, so the coin-shortage panel takes its
                    // place.
                    Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
                }
            }
            else if (!string.IsNullOrEmpty(m_ProductName))
            {
                // Nothing is charged here; the panel stays open until OnBuySomethingSuccess sees
                // the matching product id.
                Singleton<PlatFormManager>.Instance.StartBuySomething(m_ProductName);
            }
        }

        private void OnBuySomethingSuccess(object sender, BuySomethingSuccessArg arg)
        {
            // Events for other products, or events arriving while no product purchase is pending,
            // are ignored. Clearing m_ProductName first means a repeated success event for the
            // same id neither closes the panel nor runs the callback a second time.
            if (m_ProductName != null && arg.ProductId == m_ProductName)
            {
                m_ProductName = null;
                ClosePanel();
                if (m_BuySuccessCallBack != null)
                {
                    m_BuySuccessCallBack();
                }
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
