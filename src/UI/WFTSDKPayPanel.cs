using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Waiting screen while the pay SDK's own page is up; it closes by its exit button.
    /// </summary>
    public class WFTSDKPayPanel : UIPanelBase
    {
        public void InitPanel()
        {
            ShowPanel(UIPanelType.WFTSDKPayPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
