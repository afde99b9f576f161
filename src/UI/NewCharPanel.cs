/*
 * Shows a newly obtained item: a character appears as an animated avatar, any other item as an
 * icon, each with its name and description. Both paths show the panel, play an open animation and
 * start a timer; when the timer fires, an optional tip slides in and m_InAnim turns false. Until
 * then, exit and share clicks are ignored. On exit, the optional close callback runs after the
 * panel is told to close. Sharing posts a screenshot of the item to WeChat Moments when the user
 * has a UDID.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using Garvibex.Battle;
using DG.Tweening;

namespace Garvibex.UI
{
    public class NewCharPanel : UIPanelBase
    {
        public AvatarRenderImage m_CharShow;
        public Image m_WeaponAndEquip;
        public RectTransform m_TextBg;
        public Text m_HadCharText;
        public Text m_ItemName;
        public Text m_ItemDes;
        public GameObject m_ShareButton;
        public Animator m_OpenAnimator;
        public SharedRewardButton m_SharedRewardButton;
        private Callback m_CloseCallBack;
        private ItemData m_NewItem;
        /// <summary>
        /// Blocks exit and share while the open animation runs; each public RefreshPanel call sets
        /// it back to true.
        /// </summary>
        private bool m_InAnim = true;

        /// <summary>
        /// Character path, reached only through the public overload.
        /// </summary>
        private void RefreshPanel(int charid, UserItemData changeTopieceData, Callback closecallback = null)
        {
            GameCharacterData gdata = new GameCharacterData(charid);
            m_CloseCallBack = closecallback;
            ShowPanelDirect(UIPanelType.NewCharPanel, false);

            m_WeaponAndEquip.enabled = false;
            m_CharShow.Init(gdata);
            m_ItemName.text = gdata.Data.Name;
            m_ItemDes.text = gdata.Data.CharAtkDes;
            m_TextBg.gameObject.SetActive(false);
            m_OpenAnimator.Play("NewCharPanel_CharOpen");

            // After the time for 25 animation frames, the avatar attacks, and the tip appears if
            // changeTopieceData was given, showing its count and item name.
            Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), () =>
            {
                m_CharShow.TriggerAction(CharActionType.Attack);

                if (changeTopieceData != null)
                {
                    m_TextBg.gameObject.SetActive(true);
                    m_HadCharText.text = string.Format(GameUtility.GetString(StringType.NewChar_HadTip), changeTopieceData.Count, changeTopieceData.Data.ItemName);
                    // The tip starts off-screen at x -600 and slides to x 0 over 0.3 s after a 0.5
                    // s delay; DOKill first stops any slide already running.
                    m_TextBg.anchoredPosition = new Vector2(-600, -253);
                    m_TextBg.DOKill(false);
                    m_TextBg.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }

                m_InAnim = false;
            });
        }

        public void RefreshPanel(ItemData data, UserItemData changeTopieceData, Callback closecallback = null)
        {
            m_InAnim = true;
            m_NewItem = data;
            // Character items go through the private overload; every other item hides the avatar
            // and shows its icon instead.
            if (data.ItemType == ItemType.Character)
            {
                RefreshPanel(data.GetCharacterId(), changeTopieceData, closecallback);
                m_SharedRewardButton.Init();
            }
            else
            {
                m_CloseCallBack = closecallback;
                ShowPanelDirect(UIPanelType.NewCharPanel, false);

                // Hidden so no avatar shows beside the item icon.
                m_CharShow.HideRender(true);
                m_WeaponAndEquip.enabled = true;
                m_WeaponAndEquip.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                m_ItemName.text = m_NewItem.ItemName;
                m_ItemDes.text = m_NewItem.ItemDes;
                m_TextBg.gameObject.SetActive(false);
                m_OpenAnimator.Play("NewCharPanel_ItemOpen");
                Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), () =>
                {
                    if (changeTopieceData != null)
                    {
                        m_TextBg.gameObject.SetActive(true);
                        m_HadCharText.text = string.Format(GameUtility.GetString(StringType.NewChar_HadTip), changeTopieceData.Count, changeTopieceData.Data.ItemName);
                        m_TextBg.anchoredPosition = new Vector2(-600, -253);
                        m_TextBg.DOKill(false);
                        m_TextBg.DOAnchorPosX(0, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);

                    }
                    m_InAnim = false;
                });
                m_SharedRewardButton.Init();
            }
        }

        public override void OnExitButtonClick()
        {
            if (!m_InAnim)
            {
                m_SharedRewardButton.PanelExit();
                m_NewItem = null;
                m_CharShow.HideRender(true);
                ClosePanelDirect(true);
                // Invoked only after the panel has been told to close.
                if (m_CloseCallBack != null)
                {
                    m_CloseCallBack();
                }
            }
        }

        public void ShareButtonClick()
        {
            if (!m_InAnim)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                // Sharing requires a UDID; without one, only a message is shown.
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    Sprite icon = null;
                    int value = 0;
                    icon = SpriteUtility.GetSprite(m_NewItem.ItemIcon);
                    // The screenshot is built from the item's icon and type under the name
                    // "newItemShot" with value 0, and the returned name is passed to the share
                    // call.
                    string ShotName = Singleton<ScreenShotManager>.Instance.GetNewItemShot(
                        "newItemShot",
                        icon,
                        value,
                        m_NewItem.ItemType);
                    Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(ShotName);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
                }
            }
        }
    }
}
