using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Sign-in page of the events panel: the event's name and whether today's sign-in is open.
    /// </summary>
    public class SignPanel : BaseActiveUI
    {
        [SerializeField] private Text m_ActiveName;
        [SerializeField] private GameObject m_CanSign;

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_ActiveName.text = activedata.ActiveName;
            m_CanSign.SetActive(Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.Sign));
        }
    }
}
