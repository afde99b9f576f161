/*
 * Character store: a horizontally scrolling row of character items, one per usable character, plus
 * a details area for the selected one. InitPanel clears state, builds the StoreCharacterData list,
 * creates an item at i * m_ItemWidth for each entry, and scrolls to the first character whose
 * pieces can be combined. Drags from DragPanel set m_CurrentSpeed. Each Update either scrolls with
 * decay and edge spring-back, or, once speed drops below m_DragEndSpeed, tweens to the nearest
 * item and refreshes the details when the tween ends. The action button either asks to combine
 * pieces into the character for cash or opens a panel for gaining more pieces.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JsonFx.Json;
using DG.Tweening;
using Garvibex.Battle;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Store entry for one character: its data, whether the player owns it, and the player's piece
    /// stack for it (an empty UserItemData when owned).
    /// </summary>
    public class StoreCharacterData : System.IComparable
    {
        public GameCharacterData    m_Data = null;
        public bool                 m_HadCharacter = false;
        public UserItemData         m_PieceData = null;

        public StoreCharacterData()
        { }

        /// <summary>
        /// Sort key: minus the id, plus 10000 when owned, or plus the piece count when not. For
        /// example, owned id 3 gives 9997, and unowned id 5 with 4 pieces gives -1.
        /// </summary>
        public int GetCompareValue()
        {
            int compareValue = -(int)m_Data.DataId;
            if( m_HadCharacter == true )
            {
                compareValue += 10000;
            }
            else
            {
                compareValue += (int)m_PieceData.Count;
            }

            return compareValue;
        }

        public int CompareTo(System.Object obj)
        {
            int ret = 0;
            StoreCharacterData charstoreData  = obj as StoreCharacterData;
            // Returns other minus this, so List.Sort puts higher keys first: the 9997 entry sorts
            // ahead of the -1 entry.
            ret = charstoreData.GetCompareValue() - this.GetCompareValue();

            return ret;
        }
    }

    public class CharStorePanel : UIPanelBase, IDragPanel, IUISystemManager
    {
        /// <summary>
        /// Returns null when the selected character is not owned.
        /// </summary>
        public GameCharacterData m_CurrentCharacterData
        {
            get
            {
                GameCharacterData       gamedata = null;
                StoreCharacterData      charstoreData = m_CharacterData[m_CurrentIndex];
                if( charstoreData != null )
                {
                    if( charstoreData.m_HadCharacter == true )
                    {
                        gamedata = charstoreData.m_Data;
                    }
                }

                return gamedata;
            }
        }
        public Image                m_PieceIcon;
        public Slider               m_PieceSlider;
        public Text                 m_PieceSliderText;
        public Text                 m_CharName;
        public Text                 m_ButtonText;
        public Text                 m_CharDes;
        public Text                 m_CharAtkDes;
        public GameObject           m_ButtonObj;
        public GameObject           m_HadGetObj;
        public GameObject           m_CharRewardButton;
        public GameObject           m_PieceObj;
        public GameObject           m_CanCompoundFX;
        public DragPanel            m_DragPanel;

        /// <summary>
        /// Scroll offset that centres the last item; for example, 5 items of width 200 give 800.
        /// </summary>
        private float               LimitMaxAngle
        {
            get
            {
                return ( m_CharacterData.Count - 1 ) * m_ItemWidth;
            }
        }
        /// <summary>
        /// Updated when the scroll snaps and by RefreshGrid. It indexes both m_CharacterData and
        /// m_CharItem.
        /// </summary>
        private int                         m_CurrentIndex = 0;         //当前的Index值

        private List<StoreCharacterData>    m_CharacterData     = new List<StoreCharacterData>();
        private bool                        m_InitOk            = false;

        public RectTransform                m_CharRollRoot;
        public GameObject                   m_CharRoot;         //角色展示父节点
        public GameObject                   m_CharPrefab;       //角色展示预设
        public float                        m_ItemWidth = 200;  //角色展示Item宽度
        public int                          m_RollSpeed = 1;    //滚动速度
        /// <summary>
        /// Per-second rates passed to Mathf.Lerp to slow m_CurrentSpeed. The normal rate applies
        /// inside the range. The limit rate applies while still moving outward past an edge.
        /// m_AutoRollRATIO applies during spring-back.
        /// </summary>
        public float                        m_NormalRollRATIO = 5;
        public float                        m_LimitRollRATIO = 15;
        /// <summary>
        /// How far past either end scrolling may go, in the same units as m_ItemWidth.
        /// </summary>
        public float                        m_LimitAngle = 20;
        public float                        m_AutoRollSpeed = 100;
        public float                        m_RollOffset = 20;
        public float                        m_AutoRollRATIO;
        /// <summary>
        /// Below this absolute speed, Update snaps to the nearest item.
        /// </summary>
        public float                        m_DragEndSpeed = 2;

        private List<CharSystemShowItem>    m_CharItem = new List<CharSystemShowItem>();
        private float                       m_CurrentSpeed = 0;
        /// <summary>
        /// Current scroll offset; the roll root's x position is its negative, so 0 centres item 0.
        /// </summary>
        private float                       m_RollAngle = 0;
        private float                       m_RollRATIO;
        /// <summary>
        /// True while springing back from an edge; drag input is ignored meanwhile.
        /// </summary>
        private bool                        m_InAutoRoll = false;
        /// <summary>
        /// True once snapped to an item. Drags and edges clear it so that the next slow frame snaps
        /// again.
        /// </summary>
        private bool                        m_AutoInCenter = true;
        /// <summary>
        /// Index, after sorting, of the first character found with enough pieces to combine; 0 when
        /// none was found.
        /// </summary>
        private int                         m_FirstCanCompoundIndex = 0;

        public void OnDrag( Vector2 delta )
        {
            if( !m_InAutoRoll )
            {
                // Converts the per-frame drag delta to speed per second. It is negated so content
                // follows the finger: a leftward drag raises m_RollAngle and moves the root left.
                m_CurrentSpeed = -delta.x / Time.deltaTime;
                m_AutoInCenter = false;
            }
        }

        public void OnDragEnd( Vector2 delta )
        {
            if( !m_InAutoRoll )
            {
                // Same conversion on release, so the last drag velocity carries on as momentum.
                m_CurrentSpeed = -delta.x / Time.deltaTime;
                m_AutoInCenter = false;
            }
        }

        void Update()
        {
            if( m_InitOk )
            {
                float       absSpeed = Mathf.Abs( m_CurrentSpeed );
                // The snap runs once per stop, because m_AutoInCenter blocks repeats until a drag
                // or an edge clears it.
                if( absSpeed < m_DragEndSpeed &&
                    !m_AutoInCenter )
                {
                    // Nearest item: integer division, then one more when the remainder is past
                    // half. With width 200 and angle 530: 530/200 is 2, the remainder 130 is over
                    // 100, so the index is 3 and the root tweens to x = -600.
                    int     AimIndex = (int)m_RollAngle / (int)m_ItemWidth;
                    float   rollOffsetValue = m_RollAngle%m_ItemWidth;
                    if( rollOffsetValue > m_ItemWidth / 2 )
                    {
                        AimIndex ++;
                    }

                    m_CurrentSpeed = 0;
                    m_CurrentIndex = AimIndex;
                    // The tween runs 0.3 s and RefreshCharInfo runs only on completion.
                    // m_RollAngle is set to the target at once, so later frames already use the
                    // final offset.
                    m_CharRollRoot.DOLocalMove( new Vector3( -AimIndex * m_ItemWidth, 0, 0 ), 0.3f ).SetEase( DG.Tweening.Ease.OutCubic ).OnComplete( RefreshCharInfo );
                    m_RollAngle = AimIndex * m_ItemWidth;
                    m_AutoInCenter = true;
                }
                else
                {
                    UpdateCharRoll();
                }
                // Runs every frame, including while the snap tween plays.
                RefreshCharShow();
            }
        }

        #region 滚轮动画
        private void UpdateCharRoll()
        {
            // While a touch is down or moving and no spring-back is running, the speed stays as
            // the drag set it. Otherwise it decays toward 0 at the rate chosen on the previous
            // frame. For example, a rate of 5 at 60 fps gives t ≈ 0.083, about 8% lost per frame.
            if( Input.touchCount > 0 &&
                !m_InAutoRoll &&
                (Input.GetTouch( 0 ).phase == TouchPhase.Began ||
                Input.GetTouch( 0 ).phase == TouchPhase.Moved ))
            {
            }
            else
            {
                m_CurrentSpeed = Mathf.Lerp( m_CurrentSpeed, 0, m_RollRATIO * Time.deltaTime );
            }

            if( m_RollAngle < 0 )//滚轮在最左端
            {
                m_InAutoRoll = true;
                m_AutoInCenter = false;
                // Past the left end: when nearly stopped (between -2 and 0), push back at
                // m_AutoRollSpeed. When still moving outward faster, brake at the limit rate.
                // Moving inward keeps the current rate.
                if( m_CurrentSpeed <= 0 && m_CurrentSpeed > -2 )
                {
                    m_CurrentSpeed = m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if( m_CurrentSpeed < 0 )
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else if( m_RollAngle > LimitMaxAngle )
            {
                m_InAutoRoll = true;
                m_AutoInCenter = false;
                // Mirror of the left-edge case, pushing back with a negative speed.
                if( m_CurrentSpeed >= 0 && m_CurrentSpeed < 2 )
                {
                    m_CurrentSpeed = -m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if( m_CurrentSpeed > 0 )
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else
            {
                // Inside the range, the normal decay rate is restored.
                m_RollRATIO = m_NormalRollRATIO;
            }

            float   curRollValue = ( m_CurrentSpeed ) * m_RollSpeed * Time.deltaTime;
            if( curRollValue != 0 )
            {
                // Clamps each step so the offset never goes more than m_LimitAngle past either
                // end. For example, with LimitMaxAngle 800 and m_LimitAngle 20, an angle of 810
                // and a step of 30 is cut to 10, ending at 820.
                if( curRollValue + m_RollAngle > LimitMaxAngle + m_LimitAngle )
                {
                    curRollValue = LimitMaxAngle + m_LimitAngle - m_RollAngle;
                }
                else if( curRollValue + m_RollAngle < -m_LimitAngle )
                {
                    curRollValue = -m_LimitAngle - m_RollAngle;
                }
                m_RollAngle += curRollValue;
                m_CharRollRoot.anchoredPosition = new Vector3( -m_RollAngle, 0, 0 );
            }

            // Spring-back ends once the offset is back inside the range. Zeroing the speed lets
            // the next Update snap to the nearest item, because m_AutoInCenter is still false.
            if( m_InAutoRoll &&
                m_RollAngle >= 0 &&
                m_RollAngle <= LimitMaxAngle )
            {
                m_InAutoRoll = false;
                m_CurrentSpeed = 0;
            }
        }
        #endregion

        private void RefreshCharShow()
        {
            float   RollAngle = m_RollAngle;
            // Only the item at the rounded-up index and its two neighbours render. For example,
            // angle 530 at width 200 gives ceil(2.65) = 3, showing items 2 to 4; angle 0 shows
            // items 0 and 1.
            int     RealCurrentIndex = Mathf.CeilToInt( RollAngle / m_ItemWidth );
            int     firstIndex = RealCurrentIndex - 1 < 0 ? 0 : RealCurrentIndex - 1;
            int     lastIndex = RealCurrentIndex + 1;

            for( int i = 0; i < m_CharItem.Count; i ++ )
            {
                if(i >= firstIndex && i<= lastIndex)
                {
                    m_CharItem[i].m_Render.RenderItem.Show();
                }
                else
                {
                    m_CharItem[i].m_Render.RenderItem.HideGameObject();
                }
                
            }
        }

        public void InitPanel()
        {
            // The order matters. The grid reads m_CharacterData and m_FirstCanCompoundIndex and
            // may move m_CurrentIndex, and RefreshCharInfo then reads the final index. m_InitOk is
            // set last so Update never runs on a half-built list.
            ClearData();
            InitCharacterData();
            RefreshGrid();
            RefreshCharInfo();
            RefreshHonorInfo();
            m_DragPanel.Init( this );
            m_InitOk = true;

            // Starts the store tutorial while it is not marked complete.
            if( !Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete( 179004 ) )
            {
                TutorialData    tutorialdata = new TutorialData();
                tutorialdata.SetTutorialData( 179004, "CharStorePlot" );
                Singleton<GameUIManager>.Instance.StartTutorial( tutorialdata, null );
            }
            ShowPanelDirect( UIPanelType.CharStorePanel );
        }

        public void ClearData()
        {
            // Stops Update first. The item objects are kept here and only cleared; RefreshGrid
            // destroys them.
            m_InitOk = false;
            for( int i = 0; i < m_CharItem.Count; i ++ )
            {
                m_CharItem[i].ClearData();
                m_CharItem[i].ClearEffect();
            }
            m_CharacterData.Clear();
            m_CurrentIndex = 0;
            m_RollAngle = 0;
            m_FirstCanCompoundIndex = 0;
            m_CharRollRoot.anchoredPosition = Vector2.zero;
            m_PieceObj.SetActive( false );
            GameUtility.AddNewMask( m_ButtonObj, false );
        }

        private void InitCharacterData()
        {
            m_CharacterData.Clear();
            // Unowned characters get new data from the id and their piece stack from the package.
            // Owned ones use the player's record and an empty piece stack.
            List<int>   canCharids = CharacterDataManager.Instance.GetAllCanUseCharacter();
            int         firstCanCompoundid = 0;
            for( int i = 0; i < canCharids.Count; i ++ )
            {
                int         Charid = canCharids[i];
                StoreCharacterData  tempData = new StoreCharacterData();
                GameCharacterData   chardata = Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad( Charid );
                if( chardata == null )
                {
                    tempData.m_Data = new GameCharacterData( Charid );
                    tempData.m_HadCharacter = false;
                    tempData.m_PieceData = Singleton<UserDataManager>.Instance.UserPackageData.GetPieceCountByCharId( Charid );
                    // Remembers only the first unowned character, in GetAllCanUseCharacter order,
                    // whose pieces meet the needed count; 0 marks that none has been found yet.
                    if( tempData.m_PieceData.Count >= tempData.m_PieceData.Data.GetPieceData().NeedCount 
                        && firstCanCompoundid == 0 )
                    {
                        firstCanCompoundid = Charid;
                    }
                }
                else
                {
                    tempData.m_Data = chardata;
                    tempData.m_HadCharacter = true;
                    tempData.m_PieceData = new UserItemData();
                }
                m_CharacterData.Add( tempData );
            }

            // Sorting reorders the list, so the remembered id is looked up again to get its index.
            m_CharacterData.Sort();
            if( firstCanCompoundid != 0 )
            {
                m_FirstCanCompoundIndex = m_CharacterData.FindIndex( (StoreCharacterData s) =>{
                    return s.m_Data.DataId == firstCanCompoundid;
                } );
            }
        }

        private void RefreshGrid()
        {
            for( int i = 0; i < m_CharItem.Count; i ++ )
            {
                m_CharItem[i].ClearData();
                // Old item objects are destroyed before new ones are made, so the item count
                // matches m_CharacterData.
                GameObject.Destroy( m_CharItem[i].gameObject );
            }
            m_CharItem.Clear();

            for( int i = 0; i < m_CharacterData.Count; i ++ )
            {
                GameObject      charObj = GameObject.Instantiate( m_CharPrefab );
                if( charObj != null )
                {
                    charObj.transform.SetParent( m_CharRoot.transform );
                    charObj.transform.localScale = Vector3.one;
                    RectTransform   rectTrans = charObj.transform.GetComponent<RectTransform>();
                    // Item i sits at x = i * m_ItemWidth, which is why a scroll offset of i *
                    // m_ItemWidth centres it.
                    rectTrans.anchoredPosition = new Vector2( i * m_ItemWidth, 0 );
                    rectTrans.sizeDelta = Vector2.zero;
                    CharSystemShowItem  item = charObj.GetComponent<CharSystemShowItem>();
                    charObj.name = "item" + i.ToString();
                    item.Init( m_CharacterData[i].m_Data, true, this, i );
                    m_CharItem.Add( item );
                }
            }

            // Starts scrolled to the combinable character; index 0 needs no move.
            if( m_FirstCanCompoundIndex != 0 )
            {
                float   curRoll = (float)m_FirstCanCompoundIndex * m_ItemWidth;
                m_RollAngle = curRoll;
                m_CharRollRoot.anchoredPosition = new Vector3( - curRoll, 0, 0 );
                m_CurrentIndex = m_FirstCanCompoundIndex;
            }
        }

        private void RefreshCharInfo()
        {
            RefreshSelect();
            // Requires m_CurrentIndex to be within m_CharacterData, so the list must have at least
            // one entry.
            StoreCharacterData  curInfo = m_CharacterData[ m_CurrentIndex ];
            if( curInfo != null )
            {
                Singleton<AudioManager>.Instance.PlayCharSound( curInfo.m_Data.Data.GetIdleSound() );
                if( curInfo.m_HadCharacter == false )
                {
                    m_PieceObj.SetActive( true );
                    int keepCount = (int)curInfo.m_PieceData.Count;
                    int NeedCount = curInfo.m_PieceData.Data.GetPieceData().NeedCount;
                    // The slider is capped at 1, and a needed count of 0 or less shows full. For
                    // example, 7 of 10 gives 0.7, while 12 of 10 gives 1 but the text still reads
                    // 12/10.
                    if( NeedCount > 0 )
                    {
                        float   factNum = (float)keepCount/(float)NeedCount;
                        factNum = factNum > 1 ? 1: factNum;
                        m_PieceSlider.value = factNum;
                    }
                    else
                    {
                        m_PieceSlider.value = 1;
                    }

                    m_PieceSliderText.text = string.Format( @"{0}/{1}", keepCount, NeedCount );
                }
                else
                {
                    m_PieceObj.SetActive( false );
                }

                m_CharName.text = curInfo.m_Data.Data.Name;
                m_CharDes.text = curInfo.m_Data.Data.CharDes;
                m_CharAtkDes.text = curInfo.m_Data.Data.CharAtkDes;
                if( curInfo.m_HadCharacter == true )
                {
                    m_HadGetObj.SetActive( true );
                    m_ButtonObj.SetActive( false );
                    m_ButtonText.text = GameUtility.GetString( 185132 );
                }
                else
                {
                    // With enough pieces, the button gets the combine label and a new-mark.
                    // Otherwise it gets the collect label and no mark. For owned characters the
                    // button is hidden.
                    if( curInfo.m_PieceData.Count >= curInfo.m_PieceData.Data.GetPieceData().NeedCount )
                    {
                        m_HadGetObj.SetActive( false );
                        m_ButtonObj.SetActive( true );
                        m_ButtonText.text = GameUtility.GetString( 185131 );
                        GameUtility.AddNewMask( m_ButtonObj, true );
                    }
                    else
                    {
                        m_HadGetObj.SetActive( false );
                        m_ButtonObj.SetActive( true );
                        m_ButtonText.text = GameUtility.GetString( StringType.ItemInfo_Collect );
                        GameUtility.AddNewMask( m_ButtonObj, false );
                    }
                }
            }
        }

        public void RefreshSelect()
        {
            for( int i = 0; i < m_CharItem.Count; i ++ )
            {
                // Items beyond the data count are skipped.
                if( i < m_CharacterData.Count )
                {
                    if( i == m_CurrentIndex )
                    {
                        m_CharItem[i].SelectChar( true );
                    }
                    else
                    {
                        m_CharItem[i].SelectChar( false );
                    }
                }
            }
        }

        public void RefreshHonorInfo()
        {
            if( CharRewardDataManager.Instance.IsAnyRewardCanGet() )
            {
                GameUtility.AddNewMask( m_CharRewardButton, true );
            }
            else
            {
                GameUtility.AddNewMask( m_CharRewardButton, false );
            }
        }

        public void OnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            StoreCharacterData  curInfo = m_CharacterData[ m_CurrentIndex ];
            if( curInfo != null )
            {
                PieceData   pieceData = curInfo.m_PieceData.Data.GetPieceData();
                // Owned characters do nothing here. With enough pieces, a confirm box shows the
                // cash cost and name and calls TryCompoundCharacter on confirm. Otherwise the
                // quick-gain panel opens for the piece item.
                if( !curInfo.m_HadCharacter )
                {
                    if( curInfo.m_PieceData.Count >= pieceData.NeedCount )
                    {
                        string  str = string.Format( GameUtility.GetString( StringType.CompoundPiece_CharAskString), pieceData.NeedCash, curInfo.m_Data.Data.Name );
                        Singleton<GameUIManager>.Instance.OpenConBox( str, TryCompoundCharacter );
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenQuickGainPanel( curInfo.m_PieceData.ItemId, UIPanelType.CharStorePanel );
                    }
                }
            }
        }

        private void TryCompoundCharacter()
        {
            StoreCharacterData  curInfo = m_CharacterData[ m_CurrentIndex ];
            if( curInfo != null )
            {
                PieceData           pieceData = curInfo.m_PieceData.Data.GetPieceData();
                int                 needCount = pieceData.NeedCount ;
                // Ownership and piece count are checked again when the confirm box's callback
                // runs.
                if( !curInfo.m_HadCharacter && curInfo.m_PieceData.Count >= needCount )
                {
                    // The cash check comes before UseItem, so pieces are consumed only when the
                    // cash suffices. Cash is deducted only after UseItem succeeds. Any failed
                    // condition opens the cash-not-enough panel.
                    if( pieceData.NeedCash > 0 &&
                        Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= pieceData.NeedCash &&
                        Singleton<UserDataManager>.Instance.UserPackageData.UseItem( curInfo.m_PieceData.ItemId, needCount ) )
                    {
                        Singleton<UserDataManager>.Instance.AddCash( -pieceData.NeedCash );

                        ItemData    itemdata = ItemDataManager.Instance.GetData( pieceData.CompoundItemId );

                        // The new-item screen opens only for items flagged IsNewNotice whose type
                        // is character, weapon or equipment.
                        if( itemdata.IsNewNotice )
                        {
                            if( itemdata.ItemType == ItemType.Character ||
                                      itemdata.ItemType == ItemType.Weapon ||
                                      itemdata.ItemType == ItemType.Equipment )
                            {
                                Singleton<GameUIManager>.Instance.OpenNewChar( itemdata, null );
                            }
                        }

                        Singleton<UserDataManager>.Instance.AddItem( pieceData.CompoundItemId, 1 );
                        Singleton<GameUIManager>.Instance.CloseConBox();
                        // Marks the local entry as owned without rebuilding the list. The list
                        // keeps its order and its piece-built data until the next InitPanel.
                        curInfo.m_HadCharacter = true;
                        RefreshCharInfo();
                        Singleton<GameAnalysisManager>.Instance.SendCompoundItemEvent( itemdata.Id, pieceData.NeedCash );
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel( OpenConxBoxType.CompoundItem );
                    }
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage( StringType.CompoundPiece_PieceNotEnough );
                }
            }
        }

        public void OnChildClick( int Index )
        {
            // Index comes from the child item and must be within m_CharItem.
            m_CharItem[Index].TriggerAction( Battle.CharActionType.Attack );
        }

        public override void OnExitButtonClick()
        {
            // Clears before closing so Update stops running.
            ClearData();
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect();
        }

        protected override void DoSomethingAfterCloseAnim()
        {
        }

        public void OnHonoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // ClearData and opening the reward panel are both deferred to the callback given to
            // ChangePanelDirect.
            ChangePanelDirect( UIPanelType.CharRewardPanel, delegate(){
                ClearData();
                Singleton<GameUIManager>.Instance.OpenCharRewardPanel();
            } );
        }
    }
}
