using UnityEngine.UI;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A row of the notice box: the message and its accept and decline buttons.
    /// </summary>
    public class NoticeItem : DragItem
    {
        public Text m_Text;

        private NoticeItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            m_Data = (NoticeItemData)data;
            m_Text.text = string.Format("{0} {1} {2}", m_Data.Data.NoticeType, m_Data.Data.NoticeArg, m_Data.Data.FromUDID);
        }

        public void OnOkButtonClick()
        {
            m_Data.OnClick(true);
        }

        public void OnCancelButtonClick()
        {
            m_Data.OnClick(false);
        }
    }
}
