/*
 * Shows one row in a list of ways to get an item, and passes the row's click to the data object
 * behind it. QuickGainItem is a draggable list cell. InitItem stores a QuickGainItemData, and
 * Refresh rebuilds the cell's text, lock image and button from the data's Type. Each of the three
 * data subclasses sets its Type in its constructor and keeps a callback that its OnClick invokes.
 * A click on the cell therefore runs whatever action the panel that built the data supplied. The
 * level row hands its stored list of level ids to that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class QuickGainItem : DragItem
    {
        public Text m_LevelDefaultText;
        public Button m_Button;
        public Image m_ButtonBg;
        public Text m_ButtonText;
        public Image m_LockImage;
        private QuickGainItemData m_Data;

        /// <summary>
        /// Casts to QuickGainItemData, so passing any other IDragItemData throws
        /// InvalidCastException. The cell then stores the data and refreshes on every call, even
        /// when the same data object is passed again.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            var cardata = (QuickGainItemData)data;
            if (m_Data == null || m_Data != null)
            {
                m_Data = cardata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                bool canPlay = false;
                switch (m_Data.Type)
                {
                    case QuickGainType.Level:
                        // Only the first id in Level is used, both for the displayed level number
                        // and for the lock test, so the list must hold at least one id.
                        // QuickGainPanel adds only rows whose list is non-empty.
                        Level_QuickGainItemData data = m_Data as Level_QuickGainItemData;
                        int currentLevel = GameUtility.GetLevelByLevelId(data.Level[0]);
                        m_LevelDefaultText.text = string.Format(GameUtility.GetString(StringType.QuickGain_Level), currentLevel);
                        // The row unlocks once the player has reached that level. For example, if
                        // the first id maps to level 12 and CurrentLevelIndex is 10, canPlay is
                        // false: the lock shows and the button is hidden.
                        canPlay = currentLevel <= Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
                        m_LockImage.enabled = !canPlay;
                        // The button is hidden while the row is locked, so the label is written
                        // only in the unlocked state.
                        m_Button.gameObject.SetActive(canPlay);
                        if (canPlay)
                        {
                            m_ButtonText.text = canPlay? GameUtility.GetString(StringType.QuickGain_Go) : GameUtility.GetString(StringType.QuickGain_CannotPlay);
                        }
                        break;

                    // The store and divination rows always hide the lock image and show an
                    // enabled button.
                    case QuickGainType.CallStore:
                        m_LevelDefaultText.text = GameUtility.GetString(StringType.Common_CallStore);
                        m_ButtonText.text = GameUtility.GetString(StringType.QuickGain_Go);
                        m_Button.enabled = true;
                        m_LockImage.enabled = false;
                        m_Button.gameObject.SetActive(true);
                        break;
                    case QuickGainType.Divination:
                        m_LevelDefaultText.text = GameUtility.GetString(StringType.Common_Divination);
                        m_ButtonText.text = GameUtility.GetString(StringType.QuickGain_Go);
                        m_Button.enabled = true;
                        m_LockImage.enabled = false;
                        m_Button.gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
                
            }
        }

        /// <summary>
        /// Does nothing until InitItem has supplied data. Otherwise it runs the callback held by
        /// that data.
        /// </summary>
        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }

    /// <summary>
    /// The Type field picks the branch in QuickGainItem.Refresh. The base OnClick does nothing, so
    /// a plain instance gives a row with no action.
    /// </summary>
    public class QuickGainItemData : IDragItemData
    {
        public QuickGainType Type;

        public virtual void OnClick()
        {
        }
    }

    public class Level_QuickGainItemData:QuickGainItemData
    {
        private Callback<List<int>> m_CallBack;
        private List<int> m_Level = new List<int>();
        /// <summary>
        /// A High-type level expands to every high level in its pool, and a Normal level adds only
        /// its own id. An unknown id or any other level type leaves the list empty, and the panel
        /// then drops the row.
        /// </summary>
        public Level_QuickGainItemData(int levelid,Callback<List<int>> callback)
        {
            var levelData = LevelDataManager.Instance.GetData(levelid);

            if (levelData != null)
            {
                if(levelData.LevelType == LevelType.High)
                {
                    m_Level.AddRange(LevelDataManager.Instance.GetAllHighLevelByPool(levelData.LevelPool));
                }else if(levelData.LevelType == LevelType.Normal)
                {
                    m_Level.Add(levelid);
                }
            }
            
            m_CallBack = callback;
            Type = QuickGainType.Level;
        }

        public List<int> Level
        {
            get
            {
                return m_Level;
            }
        }
        
        /// <summary>
        /// Passes the stored list object itself, so a callback that changes the list also changes
        /// what Level returns.
        /// </summary>
        public override void OnClick()
        {
            if(m_CallBack != null)
            {
                m_CallBack(m_Level);
            }
        }
    }

    public class CallStore_QuickGainItemData : QuickGainItemData
    {
        private Callback m_CallBack;
        public CallStore_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.CallStore;
        }

        public override void OnClick()
        {
            if(m_CallBack != null)
            {
                m_CallBack();
            }
        }
    }

    public class Divination_QuickGainItemData : QuickGainItemData
    {
        private Callback m_CallBack;
        public Divination_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.Divination;
        }


        public override void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }
    }
}
