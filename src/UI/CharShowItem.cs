/*
 * Drag-grid item that shows one character. InitItem takes a CharShowItemData and redraws only when
 * a different data object arrives. Refresh sets up the controller and the avatar render, and
 * RefreshSkillShow fills the skill icon images. A click is passed to the data's click callback and
 * makes the avatar play its attack action. A horizontal drag passes its x delta to the data's drag
 * callback. ClearData and OnDestroy both hide the avatar render.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Garvibex.Battle;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharShowItem : DragItem,IUISystemManager
    {
        /// <summary>
        /// Unwraps CharShowItemData, then StoreCharacterData, down to the GameCharacterData, so
        /// InitItem must have set data first.
        /// </summary>
        public GameCharacterData Data
        {
            get
            {
                return m_Data.Data.m_Data;
            }
        }
        public AvatarRenderImage m_AvatarImage;

        public UICharController m_Controller;
        private CharShowItemData    m_Data;
        public  List<Image>         m_SkillShow = new List<Image>();

        public override void ClearData()
        {
            m_Data = null;
            m_AvatarImage.HideRender( true );
            for(int i = 0; i < m_SkillShow.Count; i ++ )
            {
                m_SkillShow[i].enabled = false;
            }
        }

        void OnDestroy()
        {
            m_AvatarImage.HideRender( true );
        }

        public override void InitItem(IDragItemData data)
        {
            CharShowItemData    Data = ( CharShowItemData )data;
            // This is a reference comparison: passing the same data object again skips the redraw.
            if( Data != m_Data )
            {
                m_Data = Data;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if( m_Data != null )
            {
                m_Controller.enabled = true;
                m_Controller.Init( this, 0 );
                // The avatar and skill icons are drawn for owned characters, or for unowned ones
                // with at least one piece. Otherwise only the controller is set up and the avatar
                // and icons are left as they were.
                if( m_Data.Data.m_HadCharacter || ( !m_Data.Data.m_HadCharacter && m_Data.Data.m_PieceData.Count > 0 ) )
                {
                    m_AvatarImage.Init( m_Data.Data.m_Data );
                    RefreshSkillShow();
                }
            }
        }

        private void RefreshSkillShow()
        {
            GameCharacterData   chardata = m_Data.Data.m_Data;
            if( chardata != null && chardata.Data.IsHero)
            {
                HeroData            herodata = ( HeroData )chardata;
                List<BlockType>     blocklist = herodata.AllBlockType;
                // curShowindex advances with i, so it always equals i. For example, 3 block types
                // and 5 images show images 0 to 2 and hide 3 and 4.
                int                 curShowindex = 0;
                int                 showcount = blocklist.Count;
                for( int i = 0; i < m_SkillShow.Count; i ++ )
                {
                    if( i < showcount )
                    {
                        m_SkillShow[i].enabled = true;
                        m_SkillShow[i].sprite = GameUtility.GetSkillShowSpriteName( blocklist[curShowindex] );
                    }
                    else
                    {
                        m_SkillShow[i].enabled = false;
                    }
                    curShowindex ++;
                }
            }
            else if( chardata != null )
            {
                // A non-hero shows at most one icon, its weapon block type, in slot 0. When the
                // weapon type is None, every slot from 0 on is hidden.
                int         startIndex = 0;
                BlockType   weaponType = chardata.GetWeaponBlockType();
                if( weaponType != BlockType.None )
                {
                    m_SkillShow[0].enabled = true;
                    m_SkillShow[0].sprite = GameUtility.GetSkillShowSpriteName( weaponType );
                    startIndex = 1;
                }

                for( int i = startIndex; i < m_SkillShow.Count; i ++ )
                {
                    m_SkillShow[i].enabled = false;
                }
            }
        }

        public void OnChildClick( int Index )
        {
            if( m_Data != null )
            {
                m_Data.OnClick();
            }
            // The attack action plays even when no data is set.
            m_AvatarImage.TriggerAction( CharActionType.Attack );
        }

        public void OnDrag( Vector2 delta )
        {
            // A drag with no horizontal movement is not passed on.
            if( m_Data != null &&
                Mathf.Abs( delta.x ) > 0 )
            {
                m_Data.OnDrag( delta.x );
            }
        }

        public void OnDragEnd( Vector2 delta )
        {
        }
    }
}
