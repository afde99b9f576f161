/*
 * Displays one activity as a selectable tab in a scrolling grid, and holds the data and click
 * callback behind it. ActiveItemData wraps an ActiveData record and a callback, and ActiveItem
 * reads that record to fill its texts and images. A click on the item goes to
 * ActiveItemData.OnClick, which hands the wrapped ActiveData back to whoever built the data.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ActiveItem : DragItem
    {
        public Text m_UnOpenText;
        public Text m_ActiveName;
        public Image m_ActiveImage;
        public Image m_ActiveIcon;
        private ActiveItemData m_Data;

        public ActiveItemData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Refresh runs only when a different data object arrives. Passing the same instance again
        /// leaves the view as it is.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            ActiveItemData itemData = (ActiveItemData)data;
            if (m_Data != itemData)
            {
                m_Data = itemData;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // The closed or coming-soon label shows only while the activity is not open. Which
                // of the two strings it shows depends on IsClose.
                m_UnOpenText.enabled = !m_Data.Data.IsOpen;
                StringType type = m_Data.Data.IsClose ? StringType.ActiveClose : StringType.ActiveComingSoon;
                m_UnOpenText.text = GameUtility.GetString(type);
                m_ActiveName.text = m_Data.Data.ActiveName;
                // An empty icon name hides the icon image, so no blank sprite is drawn.
                if (string.IsNullOrEmpty(m_Data.Data.ActiveIcon))
                {
                    m_ActiveIcon.enabled = false;
                }
                else
                {
                    m_ActiveIcon.enabled = true;
                    m_ActiveIcon.sprite = SpriteUtility.GetSprite(m_Data.Data.ActiveIcon);
                    m_ActiveIcon.SetNativeSize();
                }
            }
        }

        public void Select(bool isselect)
        {
            // The selected and unselected states differ only in the background sprite.
            string spritename = isselect ? "Active_SelectActive" : "Active_ActiveBg";
            m_ActiveImage.sprite = SpriteUtility.GetSprite(spritename);
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }

    public class ActiveItemData : IDragItemData
    {
        private ActiveData m_Data;
        private Callback<ActiveData> m_Callback;

        public ActiveItemData(ActiveData data, Callback<ActiveData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public ActiveData Data
        {
            get { return m_Data; }
        }

        public void OnClick()
        {
            // A null callback makes the click do nothing.
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }
    }
}
