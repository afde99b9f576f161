using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// The in-battle items. A click on an item of the bar readies it (the board lights up) and the
    /// next click on a cell applies it there: the fan blows the block away, the luck star turns it
    /// into a line skill, the five block into a five. A readied item holds back swaps (except the
    /// force switch, which makes one); the item is spent when it acts.
    /// </summary>
    public class PuzzleProperManager : MonoBehaviour
    {
        /// <summary>
        /// An item acting on the board: Ready while it waits for its cell, Running while it acts.
        /// </summary>
        public class ProperState
        {
            public ProperStage Stage;
        }

        public List<UIBattleItem> m_Items = new List<UIBattleItem>();
        public List<int> m_ItemIds = new List<int>();

        private PuzzlePanScene m_panScene;
        private ProperState m_currentState;
        private BlockProperType m_properType;
        private int m_itemId;
        private bool m_inProperReady;

        public ProperState CurrentState
        {
            get { return m_currentState; }
            set { m_currentState = value; }
        }

        public bool InProperReady
        {
            get { return m_inProperReady; }
        }

        public BlockProperType ProperType
        {
            get { return m_properType; }
        }

        public void AtStart(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
            Reset();
            InitItems();
            HandleRefreshCount();
        }

        /// <summary>
        /// The bar offers the battle items that act on the board (those whose argument names a
        /// kind), a button each; a click readies that item.
        /// </summary>
        private void InitItems()
        {
            m_ItemIds.Clear();
            foreach (ItemData data in ItemDataManager.Instance.GetAllData())
            {
                if (data.ItemType == ItemType.BattleItem && data.GetArg(0) != 0)
                {
                    m_ItemIds.Add(data.Id);
                }
            }
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.SetActive(i < m_ItemIds.Count);
                if (i < m_ItemIds.Count)
                {
                    int itemId = m_ItemIds[i];
                    m_Items[i].m_ItemImage.sprite = SpriteUtility.GetSprite(ItemDataManager.Instance.GetData(itemId).ItemIcon);
                    m_Items[i].m_Button.onClick.RemoveAllListeners();
                    m_Items[i].m_Button.onClick.AddListener(() => OnItemClick(itemId));
                }
            }
        }

        /// <summary>
        /// An item button's click: the item's argument in the item table names its kind.
        /// </summary>
        public void OnItemClick(int itemId)
        {
            ItemData data = ItemDataManager.Instance.GetData(itemId);
            if (data == null || data.ItemType != ItemType.BattleItem)
            {
                return;
            }
            BlockProperArg arg = new BlockProperArg();
            arg.Proper = (BlockProperType)data.GetArg(0);
            arg.Item = itemId;
            EventSystem.Instance.FireBlockProperEvent(this, arg);
        }

        /// <summary>
        /// Readies an item the player owns; the same item again puts it back.
        /// </summary>
        public void LoadProper(BlockProperType proper, int itemId)
        {
            if (m_inProperReady && m_itemId == itemId)
            {
                Cancel();
                return;
            }
            if (proper == BlockProperType.None || !m_panScene.CanUseProper()
                || Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(itemId) <= 0)
            {
                return;
            }
            m_properType = proper;
            m_itemId = itemId;
            m_inProperReady = true;
            m_currentState = new ProperState();
            m_currentState.Stage = ProperStage.Ready;
            m_panScene.ProperHighLightPan(true);
        }

        public bool CanSwitchBlock()
        {
            return !m_inProperReady || m_properType == BlockProperType.ForceSwitch;
        }

        public bool IsSwitchProper()
        {
            return m_inProperReady && m_properType == BlockProperType.ForceSwitch;
        }

        public void PerformFanProper(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null || !block.Data.CanUseFan || !Spend())
            {
                return;
            }
            m_panScene.Pan.AddMatchedUnit(new CoreMatchListUnit(block, TriggerType.Proper));
            m_panScene.Fsm.PerformTransition(new PSToEliminateTransition(), m_panScene);
        }

        public void PerformLuckStar(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null || !CoreDefine.IsMatchable(block.ID))
            {
                return;
            }
            List<BlockType> fours = CoreDefine.NormalToFour(block.ID);
            if (fours.Count == 0 || !Spend())
            {
                return;
            }
            ChangeBlock(block, (int)fours[Random.Range(0, fours.Count)]);
        }

        public void PerformFiveStar(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null || !CoreDefine.IsMatchable(block.ID) || !Spend())
            {
                return;
            }
            ChangeBlock(block, (int)BlockType.MatchFive);
        }

        public void SwitchEnd()
        {
            Spend();
            m_currentState = null;
        }

        public void RelocateEnd()
        {
            m_currentState = null;
        }

        /// <summary>
        /// Each item button shows how many the player owns and is usable only while there is one.
        /// </summary>
        public void HandleRefreshCount()
        {
            for (int i = 0; i < m_Items.Count && i < m_ItemIds.Count; i++)
            {
                if (m_Items[i] != null && m_Items[i].m_Button != null)
                {
                    int count = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_ItemIds[i]);
                    m_Items[i].m_Button.interactable = count > 0;
                    m_Items[i].m_Count.text = count.ToString();
                }
            }
        }

        public UIBattleItem GetItemById(int itemId)
        {
            int index = m_ItemIds.IndexOf(itemId);
            return index >= 0 && index < m_Items.Count ? m_Items[index] : null;
        }

        /// <summary>
        /// A readied item is put back when the board stops taking items (the end, a reset).
        /// </summary>
        public void Update()
        {
            if (m_panScene != null && m_inProperReady && m_panScene.CurrentStage != PanStage.Running)
            {
                Cancel();
            }
        }

        public void Reset()
        {
            m_inProperReady = false;
            m_properType = BlockProperType.None;
            m_itemId = 0;
            m_currentState = null;
        }

        private void Cancel()
        {
            Reset();
            m_panScene.ProperHighLightPan(false);
        }

        private bool Spend()
        {
            if (!Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_itemId))
            {
                return false;
            }
            m_inProperReady = false;
            if (m_currentState != null)
            {
                m_currentState.Stage = ProperStage.Running;
            }
            m_panScene.ProperHighLightPan(false);
            EventSystem.Instance.FireRefreshBattleItemEvent(this, null);
            return true;
        }

        private void ChangeBlock(CoreBlock block, int id)
        {
            block.ChangeToType(id, 0);
            m_panScene.ChangeWrapper(block);
            m_currentState = null;
        }
    }
}
