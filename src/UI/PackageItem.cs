/*
 * Draws one draggable package slot from a PackageItemData. InitItem always keeps the newest data
 * but calls Refresh only when a visible field differs. Refresh then sets the icon, piece mask,
 * count label, addition button, state tip, today marker, centred stars and a lazily created
 * compound particle, or blanks all of these when there is no item. SelectItem and SetPreView
 * toggle overlays on top of that state. The two click handlers forward to callbacks held by the
 * data object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class PackageItem : DragItem
    {
        /// <summary>
        /// 碎片遮罩
        /// </summary>
        public Image m_PieceMaskImage;
        public Mask m_PieceMask;
        /// <summary>
        /// 物品图标
        /// </summary>
        public Image m_Image;

        public Image m_ItemBg;
        public Image m_IconFrame;
        public Text m_Count;
        public Image m_TodayTip;
        public GameObject m_AdditionBtn;

        public RewardItemSprite m_SelectImage;
        public RewardItemSprite m_TipText;
        public RewardItemText m_Tiptext;

        public List<RewardItemSprite> m_PieceChangeSprite;

        public List<Image> m_Star;

        /// <summary>
        /// Null until InitItem runs, and again after ClearData; Refresh treats null, or an item id
        /// of 0, as an empty slot.
        /// </summary>
        PackageItemData m_Data;


        [HideInInspector]
        public PackageItemData Data
        {
            get
            {
                return m_Data;
            }
        }

        /// <summary>
        /// Created on the first refresh that asks for the effect and reused afterwards by toggling
        /// its active state.
        /// </summary>
        GameObject m_CompoundEffect;

        public override void ClearData()
        {
            // With no previous data, the next InitItem counts as changed and always redraws.
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            // The explicit cast throws InvalidCastException if some other IDragItemData type is
            // passed in.
            PackageItemData itemData = (PackageItemData)data;

            // The slot always keeps the latest data, and redraws only when the item id, the count,
            // the limit, the state, the addition callback or the effect flag changes.
            bool changed = m_Data == null
                || ((m_Data != null)&&(m_Data.Data.EquipItemId != itemData.Data.EquipItemId ||
                m_Data.Data.EquipItemCount != itemData.Data.EquipItemCount ||
                m_Data.Data.EquipItemLimiteCount != itemData.Data.EquipItemLimiteCount ||
                m_Data.Data.ItemState != itemData.Data.ItemState ||
                m_Data.ContainAdditionCb() != itemData.ContainAdditionCb() ||
                m_Data.ShowCompoundEffect!=itemData.ShowCompoundEffect));
            m_Data = itemData;
            if (changed)
            {
                Refresh();
            }
        }


        public override void Refresh()
        {
            if (m_Data != null && m_Data.Data.ItemData.Id != 0)
            {
                m_Image.enabled = true;

                bool isPiece = m_Data.Data.ItemData.ItemType == ItemType.Piece;

                m_PieceMask.enabled = isPiece;
                m_PieceMaskImage.enabled = isPiece;

                int maxCount = m_Data.Data.EquipItemLimiteCount;

                // Non-piece items keep InProgress. A piece with no positive limit uses CanReward,
                // and a piece with a limit uses Complete. The same type later tints the selection
                // frame.
                UIRewardType type = UIRewardType.InProgress;
                if (isPiece)
                {
                    if (maxCount <= 0)
                    {
                        type = UIRewardType.CanReward;
                    }
                    else
                    {
                        type = UIRewardType.Complete;
                    }
                }
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_PieceChangeSprite, type);

                m_Image.sprite = SpriteUtility.GetSprite(m_Data.Data.ItemData.ItemIcon);
                
                int count = m_Data.Data.EquipItemCount;
                // With no positive limit the label shows only a positive count (5 gives "5", 0
                // gives empty); with a limit it shows both, e.g. 3 of 10 gives "3/10".
                if (maxCount <= 0)
                {
                    if (count > 0)
                    {
                        m_Count.text = count.ToString();
                    }
                    else
                    {
                        m_Count.text = string.Empty;
                    }
                }
                else
                {
                    m_Count.text = count + "/" + maxCount;
                }

                if (m_AdditionBtn != null)
                {
                    // The button needs an addition callback and room under the limit; with the
                    // default limit of -1 and a count of 0, 0 < -1 fails and it stays hidden.
                    if (m_Data.ContainAdditionCb() && count<maxCount)
                    {
                        m_AdditionBtn.SetActive(true);
                    }
                    else
                    {
                        m_AdditionBtn.SetActive(false);
                    }
                }

                //设置提示文字
                bool isShowTip = false;
                switch (m_Data.Data.ItemState)
                {
                    case EquipState.Equipped:
                        isShowTip = true;
                        m_TipText.SetRewardType(UIRewardType.Complete, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_HadEquip);
                        m_Tiptext.SetRewardType(UIRewardType.Complete, true);
                        break;
                    case EquipState.CanCompound:
                        isShowTip = true;
                        m_TipText.SetRewardType(UIRewardType.CanReward, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanCompound); 
                        m_Tiptext.SetRewardType(UIRewardType.CanReward, true);
                        break;
                    case EquipState.CanCollect:
                        isShowTip = true;
                        m_TipText.SetRewardType(UIRewardType.InProgress, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanSearch);
                        m_Tiptext.SetRewardType(UIRewardType.InProgress, true);
                        break;
                }

                // States not matched above, such as Today or None, leave the tip hidden.
                m_TipText.gameObject.SetActive(isShowTip);

                bool isToday = m_Data.Data.ItemState == EquipState.Today;
                m_TodayTip.enabled = isToday;

                int starWidth = 20;
                int starCount = m_Data.Data.ItemData.ItemStar;
                
                // Stars are centred on x = 0 with 20 units between centres. For 3 stars, perNum is
                // 1 and offset is -20, giving -20, 0, 20. For 4 stars, offset is -40 + 10 = -30,
                // giving -30, -10, 10, 30.
                bool isDouble = starCount % 2 == 0;
                int perNum = starCount / 2;
                int offset = -(starWidth * perNum);
                if (isDouble)
                {
                    offset += (int)(starWidth * 0.5f);
                }

                // Every star slot is repositioned, hidden ones included; star counts above
                // m_Star.Count are cut off at the list size.
                for (int i = 0; i < m_Star.Count; ++i)
                {
                    bool isShow = i < starCount;
                    m_Star[i].enabled = isShow;
                    m_Star[i].rectTransform.anchoredPosition = new Vector2(offset + starWidth * i, 0);
                }

                if (m_SelectImage != null)
                {
                    m_SelectImage.SetRewardType(type, false);
                    // Each full refresh clears any selection highlight, so callers must reselect
                    // after data changes.
                    SelectItem(false);
                }

                if (m_CompoundEffect != null)
                {
                    m_CompoundEffect.SetActive(m_Data.ShowCompoundEffect);
                }
                else if (m_Data.ShowCompoundEffect)
                {
                    // The particle is parented to this slot and moved to sibling index 1, so it
                    // draws just above the first child and below later siblings.
                    m_CompoundEffect = ParticleFactory.CreatParticle(40050, this.transform);
                    m_CompoundEffect.transform.SetSiblingIndex(1);
                }
            }
            else
            {
                // Empty slot: every indicator is reset, and an existing compound effect is hidden
                // rather than destroyed so it can be reused.
                m_Image.enabled = false;
                m_PieceMask.enabled = false;
                m_PieceMaskImage.enabled = false;
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_PieceChangeSprite, UIRewardType.InProgress);
                if (m_CompoundEffect != null)
                {
                    m_CompoundEffect.SetActive(false);
                }
                m_Count.text = string.Empty;
                if (m_AdditionBtn != null)
                {
                    m_AdditionBtn.SetActive(false);
                }
                m_TipText.gameObject.SetActive(false);
                m_TodayTip.enabled = false;
                HideStar();
            }
        }

        public void HideStar()
        {
            for (int i = 0; i < m_Star.Count; ++i)
            {
                m_Star[i].enabled = false;
            }
        }

        public void SelectItem(bool isSelect)
        {
            if (m_SelectImage != null)
            {
                // Only the frame sprite's enabled flag changes; the reward type applied in Refresh
                // stays as it was.
                m_SelectImage.m_Sprite.enabled = isSelect;
            }
        }

        public void SetPreView(bool isSelect)
        {
            // Turning preview off only hides the tip object; the preview sprite, text and outline
            // colour set here stay until Refresh sets the tip again.
            m_TipText.gameObject.SetActive(isSelect);
            if (isSelect)
            {
                m_TipText.m_Sprite.sprite = SpriteUtility.GetSprite("icon_tiptextHadPreview");
                m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_HadPreView);
                m_Tiptext.SetOutLineColor(new Color(0.52f,0.28f,0.75f));
            }
        }

        public void OnClick()
        {
            // Expects InitItem to have supplied data; m_Data is null after ClearData.
            m_Data.OnClick();
        }

        public void OnAdditionBtnClick()
        {
            m_Data.OnAdditionBtnClick();
        }
    }
}
