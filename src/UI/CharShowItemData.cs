/*
 * Item data for character show items. It wraps a StoreCharacterData plus optional drag and click
 * callbacks, which OnDrag and OnClick call only when set. Each constructor sets at most one of the
 * two callbacks. The id and GameCharacterData constructors build a store entry marked as owned,
 * with no piece data.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;
using Garvibex.Battle;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class CharShowItemData : IDragItemData
    {
        private StoreCharacterData m_Data;
        private Callback<float>    m_DragCallback;

        public CharShowItemData(StoreCharacterData data, Callback<float> Dragcallback )
        {
            m_Data = data;
            m_DragCallback = Dragcallback;
            m_Clickcallback = null;
        }

        private Callback m_Clickcallback;

        public CharShowItemData( int charid, Callback Clickcallback )
        {
            // Creates a new GameCharacterData from the id instead of taking the player's own
            // record.
            GameCharacterData gamechar = new GameCharacterData( charid );
            StoreCharacterData Data = new StoreCharacterData();
            Data.m_Data = gamechar;
            Data.m_HadCharacter = true;
            m_Data = Data;
            m_Clickcallback = Clickcallback;
            m_DragCallback = null;
        }

        /// <summary>
        /// Leaves both callbacks null, so clicks and drags on this item do nothing beyond the
        /// item's own reaction.
        /// </summary>
        public CharShowItemData( GameCharacterData data )
        {
            StoreCharacterData Data = new StoreCharacterData();
            Data.m_Data = data;
            Data.m_HadCharacter = true;
            m_Data = Data;
            m_DragCallback = null;
            m_Clickcallback = null;
        }

        public StoreCharacterData Data
        {
            get
            {
                return m_Data;
            }
        }

        public void OnDrag( float deltaX )
        {
            if( m_DragCallback != null )
            {
                m_DragCallback( deltaX );
            }
        }

        public void OnClick()
        {
            if( m_Clickcallback != null )
            {
                m_Clickcallback();
            }
        }
    }
}
