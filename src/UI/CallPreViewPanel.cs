/*
 * Fills a scrollable list with the items that a call store or divination pool can yield. A
 * coroutine builds one entry per frame once the open animation ends. InitPanel marks the content
 * dirty only when the pool type changes; the open hook then starts the rebuild, and the rebuild
 * clears the flag when it finishes. Entry scripts are pooled and reused across rebuilds, and a
 * parallel list holds their rect transforms, where index i refers to entry i. On close, a finished
 * list is only hidden and reset in place, while a list that is still dirty is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using PelviRio;
using System;
namespace Garvibex.UI
{


    public class CallPreViewPanel : UIPanelBase
    {
        public Text m_Title;
        public RectTransform m_GirdContent;
        public string m_PreViewItemName = "CallPreViewItem";
        public GameObject m_loadingImage;

        /// <summary>
        /// Pool of entry scripts kept across rebuilds; entries past the current data count are
        /// deactivated, not removed.
        /// </summary>
        List<CallPreViewItem> m_PreViewItem = new List<CallPreViewItem>();
        /// <summary>
        /// Rects of the entries placed in the current fill, in pool order, so its count is the
        /// number of entries shown.
        /// </summary>
        List<RectTransform> m_PreViewRect = new List<RectTransform>();
        /// <summary>
        /// True from a type change until ShowPreview finishes; it decides whether opening rebuilds
        /// the list and whether closing destroys the pool.
        /// </summary>
        bool isDirty = false;

        private CallStoreType m_CurrentType = 0;

        public void InitPanel(CallStoreType type)
        {
            // Reopening with the same type skips all of this and shows the list already built.
            if (m_CurrentType != type)
            {
                // ClearData only resets the scroll and the rect list; pooled entries stay for
                // reuse.
                if (m_CurrentType != CallStoreType.NONE)
                {
                    ClearData();
                }
                m_CurrentType = type;
                isDirty = true;
                // The loading image stays up until the last step of ShowPreview hides it.
                m_loadingImage.SetActive(true);
            }
            ShowPanel();
        }

        void ClearData()
        {
            // Scrolls back to the top for the new list.
            m_GirdContent.anchoredPosition = Vector2.zero;
            m_PreViewRect.Clear();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Moves every placed entry to x 2000 before the close animation, keeping its y;
            // DoSomethingAfterCloseAnim sets x back to 0.
            Vector2 tempPos = Vector2.zero;
            for (int i = 0; i < m_PreViewRect.Count; i++)
            {
                tempPos = m_PreViewRect[i].anchoredPosition;
                tempPos.x = 2000;
                m_PreViewRect[i].anchoredPosition = tempPos;
            }
            ClosePanel();
        }

        IEnumerator ShowPreview()
        {
            // Yielding a plain value waits one frame before building.
            yield return 1;
            Dictionary<int, List<int>> previewdata = new Dictionary<int, List<int>>();
            if (m_CurrentType == CallStoreType.CallStore)
            {
                m_Title.text = GameUtility.GetString(StringType.CallPreView_PanelTitle_CallStore);
                // The keys and values of this map go to InitItem as its second and first argument.
                previewdata =  LotteryDrawDataManager.Instance.GetCanDrowItemList();
              
            }
            else if (m_CurrentType == CallStoreType.Divnation)
            {
                m_Title.text = GameUtility.GetString(StringType.CallPreView_PanelTitle_Divination);
                previewdata = DivinationDataManager.Instance.GetCanDrowItemList();
            }

            // Running total of entry heights: each entry is placed at minus this total, then its
            // height from InitItem is added. For example, heights 120 and 200 put the entries at y
            // 0 and -120 and size the content to 320.
            float contentheight = 0;
            int index = 0;
            foreach (var item in previewdata)
            {
                // Reuses a pooled entry when one exists at this index; otherwise a new one is
                // loaded under the content.
                if (index < m_PreViewItem.Count)
                {
                    CallPreViewItem script = m_PreViewItem[index];
                    script.gameObject.SetActive(true);
                    RectTransform rect = script.transform.GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, -contentheight);
                    m_PreViewRect.Add(rect);
                    contentheight += script.InitItem(item.Value, item.Key, m_CurrentType);
                }
                else
                {
                    GameObject instance = Singleton<AssetManager>.Instance.LoadInstance(m_PreViewItemName, m_GirdContent);
                    RectTransform rect = instance.GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, -contentheight);
                    m_PreViewRect.Add(rect);

                    CallPreViewItem script = instance.GetComponent<CallPreViewItem>();
                    contentheight += script.InitItem(item.Value, item.Key, m_CurrentType);
                    m_PreViewItem.Add(script);
                }
                // Builds one entry per frame.
                yield return 1;
                ++index;
            }
            // Hides pooled entries left over from a longer earlier list.
            for (int i = index; i < m_PreViewItem.Count; i++)
            {
                m_PreViewItem[i].gameObject.SetActive(false);
            }
            m_GirdContent.sizeDelta = new Vector2(0, contentheight);
            m_loadingImage.SetActive(false);
            isDirty = false;
        
        }


        protected override void DoSomethingAfterOpenAnim()
        {
            base.DoSomethingAfterOpenAnim();
            for (int i = 0; i < m_PreViewRect.Count; i++)
            {
                // Reactivates the entries of a finished list after the close hook hid them; the
                // rect count bounds the loop, so only entries from the last fill show.
                m_PreViewItem[i].gameObject.SetActive(true);
            }
            if (isDirty)
            {
                StartCoroutine(ShowPreview());
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
            // A finished list is kept: entries are hidden and x is restored after the exit button
            // moved them aside.
            if (!isDirty)
            {
                Vector2 tempPos = Vector2.zero;
                for (int i = 0; i < m_PreViewRect.Count; i++)
                {
                    m_PreViewItem[i].gameObject.SetActive(false);
                    tempPos = m_PreViewRect[i].anchoredPosition;
                    tempPos.x = 0;
                    m_PreViewRect[i].anchoredPosition = tempPos;
                }
            }
            else
            {

                // Dirty at close means ShowPreview did not finish, so the pool is discarded and
                // the next open rebuilds from scratch.
                for (int i = 0; i < m_PreViewItem.Count; i++)
                {
                    GameObject.Destroy(m_PreViewItem[i].gameObject);
                }
                m_PreViewItem.Clear();
                ClearData();
            }
        }

    }
}
