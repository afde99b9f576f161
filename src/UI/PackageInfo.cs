/*
 * Shows a details popup for one equipment item. InitInfo stores the item and a click callback,
 * RefreshPanel fills the name, description and an action button chosen from the item's state and
 * type, and then the panel is shown. The button's OnClick hands the stored item back through that
 * callback. GetPanelHalfSize and SetArrow let the caller place the popup and its pointer arrow.
 * ClosePanel only forwards to the base class while the panel is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class PackageInfo : UIPanelBase
    {
        public Text m_ItemName;
        public Text m_ItemInfo;
        public Text m_ButtonText;
        public Button m_Button;
        public RectTransform m_Rect;
        public RectTransform m_Arrow;

        private Vector3 m_HalfSize=Vector3.zero;
        private EquipItemData m_ItemData;
        /// <summary>
        /// Set only together with a non-null item, so it always belongs to the last item actually
        /// shown.
        /// </summary>
        private Callback<EquipItemData> m_CallBack;
        bool m_InitSize;
        public void InitInfo(EquipItemData data,Callback<EquipItemData> callback)
        {
            m_ItemData = data;
            // A null item is still stored, but the callback keeps its old value and the panel is
            // neither refreshed nor shown.
            if (m_ItemData != null)
            {
                m_CallBack = callback;
                RefreshPanel();
                ShowPanel(UIPanelType.PackageInfoPanel, false, false);
            }
        }

        private void RefreshPanel()
        {
            m_ItemName.text = m_ItemData.ItemData.ItemName;
            m_ItemInfo.text = m_ItemData.ItemData.ItemDes;

            string buttonString = string.Empty;
            bool isShowButton = false;
            // Only the cases matched below show the button; any other state, or a None item of
            // another type, leaves the label empty and hides the button.
            switch (m_ItemData.ItemState)
            {
                case EquipState.CanCompound:
                    buttonString = GameUtility.GetString(StringType.ItemInfo_Compound);
                    isShowButton = true;
                    break;
                case EquipState.CanCollect:
                    buttonString = GameUtility.GetString(StringType.ItemInfo_Collect);
                    isShowButton = true;
                    break;
                case EquipState.None:
                    if (m_ItemData.ItemData.ItemType == ItemType.RandomItem)
                    {
                        buttonString = GameUtility.GetString(185046);
                        isShowButton = true;
                    }
                    else if (m_ItemData.ItemData.ItemType == ItemType.EnergyItem)
                    {
                        buttonString = GameUtility.GetString(185046);
                        isShowButton = true;
                    }
                    else if (m_ItemData.ItemData.ItemType == ItemType.Seed)
                    {
                        // A seed shows the button only when its seed data has a non-zero
                        // CompoundItemId; a zero id leaves it hidden.
                        if (m_ItemData.ItemData.GetSeedData().CompoundItemId != 0)
                        {
                            buttonString = GameUtility.GetString(185166);
                            isShowButton = true; 
                        }
                    }
                    break;
            }
            m_ButtonText.text = buttonString;
            m_Button.gameObject.SetActive(isShowButton);
        }

        public void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack(m_ItemData); 
            }
        }

        public Vector3 GetPanelHalfSize()
        {
            if(!m_InitSize)
            {
                // Half the rect's width, and half its height plus 20; for example a sizeDelta of
                // (300, 200) gives (150, 120, 0).
                m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f+20, 0f);
            }
            return m_HalfSize;
        }

        public void SetArrow(float x)
        {
            // Only x changes, so the arrow slides along the popup's edge at its current height.
            m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
        }

        public override void  ClosePanel()
        {
            // Calling close on a hidden panel does nothing, so the base close logic never runs
            // twice in a row.
            if(m_IsPanelShow)
            {
                base.ClosePanel();
            }
        }
    }
}
