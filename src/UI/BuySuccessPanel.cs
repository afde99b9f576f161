/*
 * Shows a purchased item's icon and count, and optionally the coin animation, and closes on exit.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class BuySuccessPanel : UIPanelBase
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Text m_Count;
        [SerializeField] private GameObject m_CoinAnim;

        /// <summary>
        /// The coin animation plays only when the store is open behind this panel.
        /// </summary>
        public void InitPanel(string icon, int count, bool showcoinanim)
        {
            m_Icon.sprite = SpriteUtility.GetSprite(icon);
            m_Count.text = count.ToString();
            // The flag only toggles the animation object; the icon and count show either way.
            m_CoinAnim.SetActive(showcoinanim);
            ShowPanel(UIPanelType.BuySuccessPanel, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
