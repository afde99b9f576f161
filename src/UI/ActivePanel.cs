/*
 * Hosts the activity screen: a horizontal grid of activity tabs, plus a content area that shows
 * the selected activity. InitPanel fills the grid from ActiveDataManager and auto-selects the
 * first activity. OnActiveClick then either shows a dedicated BaseActiveUI panel, loaded on
 * demand, or falls back to a shared generic panel. The "new" badges on the Sign, SevenDayReward,
 * DailyTask and SpeLoginReward tabs are set when the panel opens. After that they follow
 * RefreshNewMaskHandler events while the panel is shown, and they are cleared on exit along with
 * the cached tab objects.
 */
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ActivePanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public Transform m_ActiveBg;
        public SignPanel m_SignPanel;
        public DailyTaskPanel m_DailyTaskPanel;
        public GameObject m_NormalAcitvePanel;
        public GameObject m_Arrow;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public Text m_AcitveName;
        public Image m_AcitveInfo;
        public SignDesPanel m_SignDesObj;
        public TotalSignInfoPanel m_SignInfoPanel;
        public GameObject m_NormalActiveButton;
        private ActiveData m_CurrentActiveData;
        /// <summary>
        /// Caches each activity type's tab GameObject so the grid is not searched again. Entries
        /// may be null, and the cache is emptied in OnExitButtonClick.
        /// </summary>
        private Dictionary<ActiveType, GameObject> m_ToggleGameObject = new Dictionary<ActiveType, GameObject>();
        /// <summary>
        /// Maps activity types to their dedicated panels. A key whose value is null means the panel
        /// is loaded lazily by CheckActiveUI. A type with no key uses the generic panel.
        /// </summary>
        private Dictionary<ActiveType, BaseActiveUI> m_UIDic = new Dictionary<ActiveType, BaseActiveUI>(new ActiveTypeCompare());

        void Start()
        {
            RegistEvent();
        }

        /// <summary>
        /// The order matters. RefreshAllMask looks up tab objects in the grid, so it must run after
        /// RefershGird has filled it.
        /// </summary>
        public void InitPanel()
        {
            InitUIDic();
            RefershGird();
            RefreshAllMask();
            ShowPanelDirect(UIPanelType.ActivePanel, false);
        }

        void Update()
        {
            // The arrows are updated only in scrolling mode. Each arrow hides once the grid
            // reaches that end.
            if (m_Arrow.activeSelf)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            EventSystem.Instance.RefreshNewMaskHandler += RefreshNewMask;
        }

        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshNewMaskHandler -= RefreshNewMask;
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
        }

        private void RefreshAllMask()
        {
            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.Sign))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.Sign), true);
            }

            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.SevenDayReward), true);
            }

            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.DailyTask))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.DailyTask), true);
            }

            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.SpeLoginReward))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.SpeLoginReward), true);
            }
        }

        private void RefreshNewMask(object obj, RefreshNewMaskArg arg)
        {
            // Events that arrive while the panel is hidden are ignored. Badges are rebuilt by
            // RefreshAllMask on the next InitPanel.
            if (m_IsPanelShow)
            {
                switch (arg.type)
                {
                    case NewMaskType.Sign:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.Sign), arg.HadNew);
                        break;
                    case NewMaskType.SevenDayReward:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.SevenDayReward), arg.HadNew);
                        break;
                    case NewMaskType.DailyTask:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.DailyTask), arg.HadNew);
                        break;
                    case NewMaskType.SpeLoginReward:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.SpeLoginReward), arg.HadNew);
                        break;
                }
            }
        }

        private GameObject GetItemObj(ActiveType type)
        {
            // A cached null is looked up again, so a tab that appears later can still be found.
            if (!m_ToggleGameObject.ContainsKey(type) || m_ToggleGameObject[type] == null)
            {
                m_ToggleGameObject[type] = GetItemObjByType(type);
            }
            return m_ToggleGameObject[type];
        }

        private GameObject GetItemObjByType(ActiveType type)
        {
            GameObject obj = null;
            List<DragItem> items = m_Gird.Items;
            for (int i = 0; i < items.Count; i++)
            {
                ActiveItem tempItem = (ActiveItem)items[i];
                // Returns the first tab whose activity type matches, or null if none does.
                if (tempItem.Data.Data.Type == type)
                {
                    obj = tempItem.gameObject;
                    break;
                }
            }
            return obj;
        }

        private void InitUIDic()
        {
            // The map is filled only once. Later calls keep any panels that were already loaded.
            if (m_UIDic.Count == 0)
            {
                m_UIDic[ActiveType.Sign] = m_SignPanel;
                m_UIDic[ActiveType.DailyTask] = m_DailyTaskPanel;
                m_UIDic[ActiveType.OneRMBBuy] = null;
                m_UIDic[ActiveType.SevenDayReward] = null;
                m_UIDic[ActiveType.SpeLoginReward] = null;
                m_UIDic[ActiveType.SixRMBBuy] = null;
            }
        }

        private void RefershGird()
        {
            List<ActiveData> dataList = ActiveDataManager.Instance.GetAllActiveData();
            m_Gird.ClearData(true);
            for (int i = 0; i < dataList.Count; i++)
            {
                m_Gird.AddData(new ActiveItemData(dataList[i], OnActiveClick));
            }
            m_Gird.Validate();
            if (dataList.Count > 0)
            {
                // Selecting the first activity means the content area is never left empty when the
                // list has entries.
                OnActiveClick(dataList[0]);
            }

            if (m_Gird.Scroll.enabled)
            {
                m_Arrow.SetActive(true);
            }
            else
            {
                // Without scrolling, two or three tabs get a fixed content offset of 120 or 40.
                // Any other count keeps the current position.
                if (m_Gird.DataCount == 2)
                {
                    m_Gird.SetContentAnchoredPos(new Vector3(120, 0, 0));
                }
                else if (m_Gird.DataCount == 3)
                {
                    m_Gird.SetContentAnchoredPos(new Vector3(40, 0, 0));
                }
                m_Arrow.SetActive(false);
            }
        }

        private void OnActiveClick(ActiveData data)
        {
            AudioManager.Instance.PlayButtonClick();
            // The tab highlight is refreshed and every content panel is hidden before the chosen
            // one is shown. This ensures only one panel is visible at a time.
            RefreshSelect(data);
            CloseAllActiveUI();
            m_CurrentActiveData = data;
            if (CheckActiveUI(data.Type))
            {
                m_UIDic[data.Type].gameObject.SetActive(true);
                m_UIDic[data.Type].InitPanel(this, data);
            }
            else
            {
                //没有DesObj的公共活动界面
                m_NormalActiveButton.SetActive(data.Type == ActiveType.DisCount);
                m_NormalAcitvePanel.SetActive(true);
                m_AcitveName.text = data.ActiveName;
                SpriteUtility.GetLocalizeSprite(m_AcitveInfo,data.ActiveImage, true);
            }
        }

        private void CloseAllActiveUI()
        {
            m_NormalAcitvePanel.SetActive(false);
            foreach (KeyValuePair<ActiveType, BaseActiveUI> pair in m_UIDic)
            {
                if (pair.Value != null)
                {
                    pair.Value.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 加载场景活动界面，例如签到
        /// </summary>
        private bool CheckActiveUI(ActiveType type)
        {
            bool load = false;
            if (m_UIDic.ContainsKey(type))
            {
                // A null value triggers a load named after the enum value, using m_ActiveBg. If
                // the load fails the entry stays null, the method returns false, and the next
                // click tries again.
                if (m_UIDic[type] == null)
                {
                    m_UIDic[type] = AssetManager.Instance.LoadUIScript<BaseActiveUI>(type.ToString(),m_ActiveBg);
                }
                if (m_UIDic[type] != null)
                {
                    load = true;
                }
            }

            return load;
        }

        public void NormalAcitveOnClick()
        {
            if(m_CurrentActiveData != null)
            {
                // Only the DisCount activity reacts to the generic button. It leaves this panel
                // and opens the item store.
                if(m_CurrentActiveData.Type == ActiveType.DisCount)
                {
                    OnExitButtonClick();
                    GameUIManager.Instance.OpenStorePanel(StoreType.Item);
                }
            }
        }

        private void RefreshSelect(ActiveData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                ActiveItem tempItem = (ActiveItem)m_Gird.Items[i];
                // This compares by reference, so it relies on the same ActiveData instances that
                // RefershGird put into the grid.
                if (tempItem.Data.Data == data)
                {
                    tempItem.Select(true);
                }
                else
                {
                    tempItem.Select(false);
                }
            }
        }

        public void SelectSign()
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                ActiveItem tempItem = (ActiveItem)m_Gird.Items[i];
                if (tempItem.Data.Data.Type == ActiveType.Sign)
                {
                    // Goes through OnActiveClick so the highlight, panel switch and click sound
                    // match a real tab click.
                    OnActiveClick(tempItem.Data.Data);
                    break;
                }
            }
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            // Badges are stripped from the tab objects and the cache is dropped. The next
            // InitPanel rebuilds both from the new grid.
            foreach (KeyValuePair<ActiveType, GameObject> pair in m_ToggleGameObject)
            {
                if (pair.Value != null)
                {
                    GameUtility.AddNewMask(pair.Value, false);
                }
            }
            m_ToggleGameObject.Clear();
        }

        public void OnSignDesButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            m_SignDesObj.ShowPanel(UIPanelType.SignDesPanel, true, true);
        }

        public void OnSignMoreButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            m_SignInfoPanel.InitPanel();
        }
    }
}
