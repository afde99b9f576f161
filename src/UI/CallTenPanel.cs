/*
 * Plays the ten-call result: after a three-second delay it fills the reward slots, then reveals
 * them one by one, each tweening from a shared start point to its layout position. The reveal is a
 * callback chain. StartShowNext takes the current reward, DoMove tweens it, and the tween's
 * completion runs EndCallBack, which advances the index and calls StartShowNext again. A new
 * character, weapon or equipment item pauses the chain on a separate display whose callback
 * resumes it. When the chain runs past the rewards, the repeat, exit and currency controls appear.
 */
using UnityEngine;
using PelviRio;
using DG.Tweening;
using PelviRio.UI;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


namespace Garvibex.UI
{
    /// <summary>
    /// 召集十次的专用面板
    /// </summary>
    public class CallTenPanel : MonoBehaviour
    {
        public CallStorePanel m_Manager;

        public PackageItem m_EnergyItem;
        public float m_MoveTime = 0.2f;
        public GameObject m_ItemStartPos;
        public List<PackageItem> m_Item = new List<PackageItem>();
        public Text m_CallTenCost;
        public GameObject m_CallTenButton;
        public GameObject m_ExitButton;
        public GameObject m_CurrencyPanel;

        /// <summary>
        /// Results of the current batch, set when the delayed setup runs.
        /// </summary>
        List<CallStoreItemData> m_Reward = new List<CallStoreItemData>();
        /// <summary>
        /// Layout position of each slot, captured once and used as the tween targets.
        /// </summary>
        List<Vector3> m_DefaultPos = new List<Vector3>();
        int m_CurrentIndex = 0;
        bool m_InitDefault = false;

        /// <summary>
        /// 初始化界面，并且初始化每个带有物品的物体的初始位置
        /// </summary>
        public void InitPanel(List<CallStoreItemData> data, int  calltencost)
        {
            // The controls stay hidden until the whole reveal finishes.
            m_CallTenButton.SetActive(false);
            m_ExitButton.SetActive(false);
            m_CurrencyPanel.SetActive(false);
            for (int i = 0; i < m_Item.Count; i++)
            {
                m_Item[i].gameObject.SetActive(false);
            }
            m_EnergyItem.gameObject.SetActive(false);
            ShowPanelDirect();
            // Setup waits three seconds; until then only the panel itself shows.
            Singleton<UnityTimer>.Instance.StartTimer(3f, () =>
            {
                m_EnergyItem.gameObject.SetActive(true);
                m_EnergyItem.InitItem(new PackageItemData(new UserItemData(GameUtility.SmEnergyItem, 10), OnItemClick, -1));
                m_CallTenCost.text = calltencost.ToString();
                m_Reward = data;
                // Positions are read only on the first run, while the slots still sit at their
                // layout positions.
                bool needInitDefault = !m_InitDefault;
                if (needInitDefault)
                {
                    m_InitDefault = true;
                }
                for (int i = 0; i < m_Item.Count; i++)
                {
                    if (needInitDefault)
                    {
                        m_DefaultPos.Add(m_Item[i].transform.localPosition);
                    }
                    // Stops a tween still running from an earlier batch before the slot is reused.
                    m_Item[i].transform.DOKill();

                    m_Item[i].gameObject.SetActive(false);
                    if (i < m_Reward.Count)
                    {
                        // Piece data, when present, is shown in place of the drawn item.
                        if (m_Reward[i].m_PieceData != null)
                        {
                            m_Item[i].InitItem(new PackageItemData(m_Reward[i].m_PieceData, OnItemClick, -1));
                        }
                        else
                        {
                            m_Item[i].InitItem(new PackageItemData(m_Reward[i].m_ItemData, OnItemClick, -1));
                        }
                    }
                }
                m_CurrentIndex = 0;

                StartShowNext();
            });
        }

        void OnItemClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }
        /// <summary>
        /// 开始连续的出现动画
        /// </summary>
        void StartShowNext()
        {
            // This bound counts both slots and rewards, so the chain ends at the shorter list.
            if (m_CurrentIndex < m_Item.Count && m_CurrentIndex < m_Reward.Count)
            {
                CallStoreItemData data = m_Reward[m_CurrentIndex];
                if (data != null)
                {
                    // The type check and the new-notice check use the drawn item even when its
                    // piece is shown.
                    ItemType type = data.m_ItemData.Data.ItemType;
                    if (type == ItemType.Character || type == ItemType.Weapon || type == ItemType.Equipment)
                    {
                        if (data.m_ItemData.Data.IsNewNotice)
                        {
                            Singleton<GameUIManager>.Instance.OpenNewChar(data.m_ItemData.Data, data.m_PieceData, ShowCharacterCallBack);
                            // Returning here pauses the chain until ShowCharacterCallBack
                            // continues it.
                            return;
                        }
                    }
                    DoMove();
                }
                else
                {
                    // A null entry is skipped without animation.
                    EndCallBack();
                }
            }
            else
            {
                m_CallTenButton.SetActive(true);
                m_ExitButton.SetActive(true);
                m_CurrencyPanel.SetActive(true);
            }
        }
        /// <summary>
        /// 展示如果是角色就播放播放动画,其他物品则表现普通
        /// </summary>
        void ShowCharacterCallBack()
        {
            DoMove();
        }

        void DoMove()
        {
            if (m_CurrentIndex < m_Item.Count)
            {
                GameObject obj = m_Item[m_CurrentIndex].gameObject;
                Vector3 target = m_DefaultPos[m_CurrentIndex];
                obj.transform.localPosition = m_ItemStartPos.transform.localPosition;
                obj.SetActive(true);
                // Each completed tween advances the chain.
                obj.transform.DOLocalMove(target, m_MoveTime).OnComplete(EndCallBack);
            }
            else
            {
                Debug.Log("error! index" + m_CurrentIndex);
                EndCallBack();
            }
        }
        private void EndCallBack()
        {
            // The chain advances only while the current level is World; otherwise it stops at this
            // slot.
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                m_CurrentIndex++;
                StartShowNext();
            }
        }

        /// <summary>
        /// 点击继续召集按钮的时候
        /// </summary>
       public void OnCallButtonClick()
       {
           // When coins suffice, the store closes this panel through OnReturnButton and reopens it
           // with the new batch.
           m_Manager.OnCallTenButtonClick();
       }


       public void ClosePanelDirect()
       {
           gameObject.SetActive(false);
       }
       public void ShowPanelDirect()
       {
           gameObject.SetActive(true);
       }
    }
}
