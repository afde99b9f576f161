/*
 * Runs one dialogue box for tutorial and battle plots. Init stores the options and picks a
 * transition from the dialogue type and from whether a previous line is still held. It plays the
 * matching Animator state and, after a UnityTimer delay, calls InitPlotString, which fills the
 * text and starts the writer. End marks the line finished, then either waits for OnButtonPress or
 * invokes the callback at once. ClearData forgets the held line, and SkipTutorial asks for
 * confirmation before firing the skip event.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex.PlotScene;
using PelviRio;
using DG.Tweening;
namespace Garvibex.UI
{
    public class UIDialogueUnit : MonoBehaviour
    {
        public Text Content; //描述文本
        public Transform CharImagePos;
        public TypeEffect Writer; //打字机
        public Image Tip; //提示图标
        public Text Name;
        public Image TitleImage;
        public Image ContentImage;
        public RectTransform Bg;
        public GameObject SkipButton;
        /// <summary>
        /// Its raycastTarget gates clicks: it is off during transitions and after a press, and on
        /// once the text is ready.
        /// </summary>
        public Image m_ClickImage;
        public GameObject m_ManualTextObj;

        //==============================
        DialogeState m_state;
        private Callback  m_callback; //回调
        private bool m_ShowTip = false;
        /// <summary>
        /// The Tip's resting local position, read on the first Init. End resets the Tip to it
        /// before starting the bob tween, so restarted tweens do not drift.
        /// </summary>
        private Vector3 m_TipPos = Vector3.zero;
        /// <summary>
        /// Portrait instance spawned by InitChar; it is despawned before the next one replaces it.
        /// </summary>
        private GameObject m_CharImage;
        /// <summary>
        /// Confirmation box created on the first skip request and reused after that.
        /// </summary>
        private ConfBoxPanel m_SkipBox;
        /// <summary>
        /// When true, End invokes the callback at once instead of waiting for a press.
        /// </summary>
        private bool m_notNeedClick = false;
        //==============================
        private TutorialPlotData m_CurrentData;
        private Animator m_Animator;
        private bool m_CanSkip = false;
        private bool m_NotNeedType = false;
        /// <summary>
        /// Order matters: m_CurrentData is compared with data to choose the transition and only
        /// then replaced, and the branches below read the new data.
        /// </summary>
        public void Init(TutorialPlotData data, Callback  endcallback, bool ShowTip, bool notNeedToClick, DialoguePlotType type, string titleStr, string contentStr, bool notNeedType, bool CanSkip)
        {
            // Clicks stay off until the text or end state is ready, so a press during a transition
            // is ignored.
            m_ClickImage.raycastTarget = false;
            m_callback = endcallback;
            m_ShowTip = ShowTip;
            m_notNeedClick = notNeedToClick;
            m_CanSkip = CanSkip;
            m_NotNeedType = notNeedType;
            Tip.gameObject.SetActive(false);
            ShowSkip(false);
            InitNormalDialogType movetype = InitNormalDialogType.None;
            if (m_TipPos == Vector3.zero && Tip != null)
            {
                m_TipPos = Tip.transform.localPosition;
            }
            // Manual: the title and content images change only when both names are given, and the
            // move-in plays only when no line was held before.
            if (type == DialoguePlotType.Manual)
            {
                if (!string.IsNullOrEmpty(titleStr) && !string.IsNullOrEmpty(contentStr))
                {
                    TitleImage.sprite = SpriteUtility.GetSprite(titleStr);
                    ContentImage.sprite = SpriteUtility.GetSprite(contentStr);
                }
                if (m_CurrentData == null)
                {
                    movetype = InitNormalDialogType.MoveIn;
                }
                m_CurrentData = data;
            }
            else if (type == DialoguePlotType.NormalBattle)
            {
                // NormalBattle: the first line moves in, and any later line, whether from the same
                // speaker or not, uses ChangeDialog.
                if (m_CurrentData == null)
                {
                    movetype = InitNormalDialogType.MoveIn;
                }
                else if (m_CurrentData.PlotName != data.PlotName)
                {
                    movetype = InitNormalDialogType.ChangeDialog;
                }
                else
                {
                    movetype = InitNormalDialogType.ChangeDialog;
                }
                m_CurrentData = data;
            }
            else if (type == DialoguePlotType.Battle)
            {
                if (m_CurrentData == null)
                {
                    movetype = InitNormalDialogType.MoveIn;
                }
                m_CurrentData = data;
            }
            else
            {
                // Other types store the data with no transition, so only the empty-text branch
                // below ends them.
                m_CurrentData = data;
            }
            // Empty text skips typing. A first Manual line still plays the move-in, then enables
            // clicks and ends after its delay; every other case ends at once.
            if (string.IsNullOrEmpty(data.PlotString))
            {
                if (type == DialoguePlotType.Manual && movetype == InitNormalDialogType.MoveIn)
                {
                    m_ManualTextObj.SetActive(false);
                    PlayAnimator("BattlePlot_MoveIn");
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(21), () => {
                        m_ClickImage.raycastTarget =true;
                        m_ManualTextObj.SetActive(true);
                        End();
                    });
                }
                else
                {
                    m_ClickImage.raycastTarget = true;
                    End();
                }
            }
            else if (type == DialoguePlotType.NormalBattle)
            {
                if (movetype == InitNormalDialogType.MoveIn)
                {
                    // The portrait is loaded before the move-in starts, and the text is filled
                    // only after the animation delay.
                    InitChar();
                    Content.text = string.Empty;
                    PlayAnimator("NormalPlot_MoveIn");
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(23), InitPlotString);
                }
                else if (movetype == InitNormalDialogType.ChangeChar)
                {
                    // ChangeChar uses two timers: the portrait is swapped and the text cleared
                    // partway through the animation, and typing starts after that.
                    PlayAnimator("NormalPlot_ChangeChar");
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(13), () =>
                    {
                        Content.text = string.Empty;
                        InitChar();
                    });
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(28), InitPlotString);
                }
                else if (movetype == InitNormalDialogType.ChangeDialog)
                {
                    PlayAnimator("NormalPlot_ChangeDialog");
                    // ChangeDialog replaces the portrait right away and fills the text after its
                    // delay.
                    InitChar();
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(11), InitPlotString);
                }
            }
            else if (type == DialoguePlotType.Battle || type == DialoguePlotType.Manual)
            {
                // Battle and Manual lines load no portrait. Only the first one moves in; later
                // ones start typing immediately.
                if (movetype == InitNormalDialogType.MoveIn)
                {
                    if (Content != null)
                        Content.text = string.Empty;
                    PlayAnimator("BattlePlot_MoveIn");
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(this, MathUtility.GetAnimationTime(23), InitPlotString);
                }
                else
                {
                    InitPlotString();
                }
              
            }
            // The dialogue-change sound plays on every Init, including lines that end at once.
            PelviRio.Singleton<AudioManager>.Instance.Play(AudioType.Audio_DialogChange);
        }
        /// <summary>
        /// Forgets the held line so the next Init moves in again, and hides the tip, the skip
        /// button and the manual text.
        /// </summary>
        public void ClearData()
        {
            m_CurrentData = null;
            if (Content != null)
                Content.text = string.Empty;
            Tip.gameObject.SetActive(false);
            ShowSkip(false);
            if(m_ManualTextObj!=null)
                m_ManualTextObj.SetActive(false);
        }
        private void InitChar()
        {
            // Reads m_CurrentData, so Init must assign it first. The old portrait goes back to
            // AssetManager before the new PlotImage instance is placed at CharImagePos with zero
            // offset and unit scale.
            if (m_CharImage != null)
            {
                PelviRio.Singleton<AssetManager>.Instance.DeSpawn(m_CharImage);
                m_CharImage = null;
            }
            Name.text = m_CurrentData.PlotName;
            GameObject obj = PelviRio.Singleton<AssetManager>.Instance.LoadInstance(m_CurrentData.PlotImage);
            if (obj != null)
            {
                m_CharImage = obj;
                obj.transform.SetParent(CharImagePos);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                // A child named face shows the PlotFace sprite; it is hidden when PlotFace is
                // empty or its sprite cannot be loaded.
                GameObject childobj = GameUtility.FindChildByName(obj, "face");
                if (childobj != null)
                {
                    Image img = childobj.GetComponent<Image>();
                    if (img != null)
                    {
                        if (string.IsNullOrEmpty(m_CurrentData.PlotFace))
                        {
                            img.enabled = false;
                        }
                        else
                        {
                            Sprite sprite = SpriteUtility.GetSprite(m_CurrentData.PlotFace);
                            if (sprite != null)
                            {
                                img.enabled = true;
                                img.sprite = sprite;
                            }
                            else
                            {
                                img.enabled = false;
                            }
                        }
                    }
                }
            }
        }
        private void InitPlotString()
        {
            // Without the text, the writer or the data the line cannot be shown, so it ends at
            // once to keep the callback flow going.
            if (Content == null || Writer == null || m_CurrentData == null)
            {
                if (m_CurrentData != null)
                {
                    GameDebug.LogWarning("the current dialogunit init string error!" + m_CurrentData.Id.ToString());
                }
                End();
                return;
            }
            Content.text = m_CurrentData.PlotString;
            m_state = DialogeState.Typing;
            m_ClickImage.raycastTarget = true;
            // notNeedType shows the full text at once: typing is started and finished immediately,
            // then End runs.
            if (m_NotNeedType)
            {
                if (Writer != null)
                {
                    Writer.StartType();
                }
                Writer.Finish();
                End();
            }
            else
            {
                Writer.StartType();
                // In this case End is registered on the writer's myEvent instead of being called
                // here.
                Writer.myEvent.AddListener(End);
            }
        }
        public void PlayAnimator(string name)
        {
            // The Animator is looked up once and cached; without one, animation calls do nothing.
            if (m_Animator == null)
            {
                m_Animator = GetComponent<Animator>();
            }
            if (m_Animator != null)
            {
                m_Animator.Play(name);
            }
        }
        void InitSkip()
        {
            ShowSkip(m_CanSkip);
        }
        //点击事件
        public void OnButtonPress()
        {
            // A press works in two stages. While typing, the first press jumps to the full text
            // through Writer.Finish. Once the line has ended, a press disables clicks, stops the
            // tip bob and invokes the callback.
            if (m_state == DialogeState.End)
            {
                m_ClickImage.raycastTarget = false;
                if (Tip != null)
                    DOTween.Kill(Tip.transform);
                if (m_callback != null)
                    m_callback();
            }
            else if (m_state == DialogeState.Typing)
            {
                // The state is set to End before Finish, so a second press right after this one
                // invokes the callback.
                m_state = DialogeState.End;
                Writer.Finish();
            }
        }
        private void End()
        {
            m_state = DialogeState.End;
            // When a click is needed, the tip bobs 10 units up and back, 0.2 seconds each way,
            // forever, and the callback waits for OnButtonPress.
            if (!m_notNeedClick)
            {
                if (Tip != null)
                {
                    Tip.gameObject.SetActive(true);
                    // Killing the old tween before resetting the position keeps a running loop
                    // from fighting the new one.
                    DOTween.Kill(Tip.transform);
                    Tip.transform.localPosition = m_TipPos;
                    float hight = m_TipPos.y + 10;
                    Tip.transform.DOLocalMoveY(hight, 0.2f).SetLoops(-1, LoopType.Yoyo);
                }
            }
            else
            {
                // When no click is needed, clicks are turned off and the callback runs now; the
                // tip shows only if ShowTip was set.
                m_ClickImage.raycastTarget = false;
                if (m_ShowTip)
                {
                    if (Tip != null)
                    {
                        Tip.gameObject.SetActive(true);
                        DOTween.Kill(Tip.transform);
                        Tip.transform.localPosition = m_TipPos;
                        float hight = m_TipPos.y + 10;
                        Tip.transform.DOLocalMoveY(hight, 0.2f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
                if (m_callback != null)
                    m_callback();
            }
            // The skip button appears only after a line ends, and only if CanSkip was passed to
            // Init.
            InitSkip();
        }
        void ShowSkip(bool isshow)
        {
            if (SkipButton != null)
            {
                SkipButton.SetActive(isshow);
            }
        }
        public void SkipTutorial()
        {
            // The box is loaded once, placed under this unit's parent, and starts with a local
            // scale of zero.
            if (m_SkipBox == null)
            {
                GameObject box = Singleton<AssetManager>.Instance.LoadInstance("ConfBoxPanel");
                if (box != null)
                {
                    box.transform.SetParent(this.transform.parent);
                    box.transform.localPosition = Vector3.zero;
                    box.transform.localScale = Vector3.zero;
                    m_SkipBox = box.GetComponent<ConfBoxPanel>();
                }
            }
            if (m_SkipBox != null)
            {
                // Moved to the last sibling so it draws above the dialogue.
                m_SkipBox.transform.SetAsLastSibling();
                m_SkipBox.Open(GameUtility.GetString(StringType.SkipTutorialTip), SkipOkButtonClick);
            }
        }
        void SkipOkButtonClick()
        {
            // Stops the tip tween and fires the skip event; the dialogue itself is not closed
            // here.
            if (Tip != null)
                DOTween.Kill(Tip.transform);
            Singleton<EventSystem>.Instance.FireSkipTutorialEvent(this,null);
        }
        
    }
}
