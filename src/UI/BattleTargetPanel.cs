/*
 * Presents a battle's goals at the start of the battle and keeps the top goal bar and limit
 * counter up to date. Event handlers feed it: BattleInit stores the level data and starts an intro
 * in which a card drops in, each goal icon pulses and then flies to the top bar, and the matching
 * top slot pops in; a click cuts this short by jumping straight to the fly stage. A
 * pass-level-limit event first fills the intro icons and m_TargetCount, then fills the top slots
 * and resizes their background, and slot 0 is reserved for the enemy goal whenever the kill type
 * is not None. ShowEnd hides the intro and fires the show-target-end event at most once per battle
 * reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using PelviRio;
using DG.Tweening;
using Garvibex.Battle;

namespace Garvibex.UI
{
    /// <summary>
    /// One intro goal icon; Serializable lets Unity fill m_Image from the inspector inside the
    /// panel's list.
    /// </summary>
    [Serializable]
    public class BattleTargetItem
    {
        public Image m_Image;
        public BattleTargetItem()
        {
            
        }
        public void Init(BlockLimitData data)
        {
            string spriteName = string.Empty;
            int blockid = (int)data.Type;
            // The head value for the id selects the data table to search: 14, 16, 20 or 70. Any
            // other head, or an id missing from its table, leaves spriteName empty, and the icon
            // is hidden.
            int blockHead = PelviRio.Singleton<GameDataManager>.Instance.GetHead(blockid);
            switch (blockHead)
            {
                case 14:
                    BlockInstanceData BlockData = BlockInstanceDataManager.Instance.GetData(blockid);
                    if (BlockData != null)
                    {
                        spriteName = BlockData.Name;
                    }
                    break;
                case 16:
                    PanBlockData PanData = PanBlockDataManager.Instance.GetData(blockid);
                    if (PanData != null)
                    {
                        spriteName = PanData.Name;
                    }
                    break;
                case 20:
                    CoreBlockSpecialData SpecialData = BlockSpecialDataManager.Instance.GetData(blockid);
                    if (SpecialData != null)
                    {
                        spriteName = SpecialData.Name;
                    }
                    break;
                case 70:
                    BlockBuffData BuffData = BlockBuffDataManager.Instance.GetData(blockid);
                    if (BuffData != null)
                    {
                        spriteName = BuffData.Name;
                        // Id 700004 uses its data name with "_Normal" appended, so a name "X"
                        // loads sprite "X_Normal".
                        if (blockid == 700004)
                        {
                            spriteName = spriteName + "_Normal";
                        }
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(spriteName))
            {
                m_Image.enabled = true;
                m_Image.sprite = SpriteUtility.GetSprite(spriteName);
            }
            else
            {
                Hide();
            }
        }
        public void Hide()
        {
            m_Image.enabled = false;
        }
        /// <summary>
        /// Restores opaque white, scale 1 and anchored position zero, undoing the fade and the fly
        /// toward (-85, 400) left over from an earlier intro.
        /// </summary>
        public void Reset()
        {
            m_Image.color = new Color(1, 1, 1, 1);
            m_Image.rectTransform.localScale=Vector3.one;
            m_Image.rectTransform.anchoredPosition = Vector2.zero;
        }
    }
    public class BattleTargetPanel : UIPanelBase
    {
        public Text m_TargetText;
        public Text m_LimitText;
        public CanvasGroup m_CanvasGroup;
        public CanvasGroup m_TargetCanvasGroup;
        public Image m_TargetTopBg;
        /// <summary>
        /// Intro icons, matched by index with m_TargetTop; ShowTarget and OnClickFlyAnim use the
        /// same index in both lists.
        /// </summary>
        public List<BattleTargetItem> m_TargetObjList = new List<BattleTargetItem>();

        public List<UIPassLevelLimitItem> m_TargetTop = new List<UIPassLevelLimitItem>();
        /// <summary>
        /// Number of goals in the intro, set in SetPassLevelLimit as the head slot plus the data
        /// count; it bounds the animation loops and divides their stagger time.
        /// </summary>
        private int m_TargetCount;

        public float m_TargetPanelFadeDelayTime = 1f;
        public float m_TargetPanelFadeTime = .5f;
        public float m_ShowTargetTime = .75f;
        public float m_ClickShowTargetTime = 0.5f;
        public float m_Targetflytime = 0.5f;
        public float m_Showimagehalftime = 0.25f;

        /// <summary>
        /// Set the first time the show-target-end event fires and cleared on battle reset, so the
        /// event fires once per battle.
        /// </summary>
        private bool m_HadFireEvent = false;

        /// <summary>
        /// Stored by BattleInit; RefreshLimitToUI and EnemyDead read it without a null check, so
        /// they rely on BattleInit having run.
        /// </summary>
        private LevelData m_CurrentLevelData;

        void Awake()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            // SetPassLevelLimit is added before ChangePassLevelLimit, so on each pass-level-limit
            // event the intro icons and m_TargetCount are set before the top slots.
            PelviRio.Singleton<EventSystem>.Instance.BattleInitEnd += BattleInit;
            PelviRio.Singleton<EventSystem>.Instance.ResetGameBattleHandler += BattleReset;
            PelviRio.Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler += SetPassLevelLimit;
            PelviRio.Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler += ChangePassLevelLimit;
            PelviRio.Singleton<EventSystem>.Instance.BattlePlayerStateChangeEventHandler += EnemyDead;
            PelviRio.Singleton<EventSystem>.Instance.WantedChangeIndexHandler += WantedChangeIndex;
            PelviRio.Singleton<EventSystem>.Instance.BattleLimitChangeHandler += BattleLimitChange;
            PelviRio.Singleton<EventSystem>.Instance.RefreshLimitToUIHandler += RefreshLimitToUI;
        }

        /// <summary>
        /// 反注册事件
        /// </summary>
        private void UnRegisterEvent()
        {
            if (PelviRio.Singleton<EventSystem>.Instance != null)
            {
                PelviRio.Singleton<EventSystem>.Instance.BattleInitEnd -= BattleInit;
                PelviRio.Singleton<EventSystem>.Instance.ResetGameBattleHandler -= BattleReset;
                PelviRio.Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler -= SetPassLevelLimit;
                PelviRio.Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler -= ChangePassLevelLimit;
                PelviRio.Singleton<EventSystem>.Instance.BattlePlayerStateChangeEventHandler -= EnemyDead;
                PelviRio.Singleton<EventSystem>.Instance.WantedChangeIndexHandler -= WantedChangeIndex;
                PelviRio.Singleton<EventSystem>.Instance.BattleLimitChangeHandler -= BattleLimitChange;
                PelviRio.Singleton<EventSystem>.Instance.RefreshLimitToUIHandler -= RefreshLimitToUI;
            }
        }

        private void WantedChangeIndex(object obj, WantedChangeIndexArg arg)
        {
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                if (arg.complete)
                {
                    m_TargetTop[0].SetComplete(true);
                }
                else
                {
                    // Enemies still to play = playable count − index + 1; for example 5 playable
                    // at index 2 leaves 4.
                    int canplaycount = m_CurrentLevelData.GetWantedCanPlayEnemyCount() - arg.index + 1;
                    m_TargetTop[0].ChangeWantedBossProgress(canplaycount);
                }
            }
        }

        /// <summary>
        /// The moves (or seconds) left, as the battle counts them and the last bonus spends them.
        /// </summary>
        private void BattleLimitChange(object obj, BattleLimitArg arg)
        {
            m_LimitText.text = arg.LimitValue.ToString();
        }

        /// <summary>
        /// A move spent or moves added: the top bar reads the battle's limit again.
        /// </summary>
        private void RefreshLimitToUI(object obj, EventArgs arg)
        {
            // BattleMain is reached through the PuzzlePanScene above this object. A time limit is
            // shown rounded up, so 12.3 seconds reads "13"; any other limit shows the turn count.
            BattleMain main = GetComponentInParent<Garvibex.Core.PuzzlePanScene>().BattleMain;
            m_LimitText.text = (m_CurrentLevelData.LimitType == LimitType.time ? Mathf.CeilToInt(main.BattleTime) : main.BattleTurn).ToString();
        }

        private void BattleReset(object obj, EventArgs arg)
        {
            // Clearing the flag lets the next intro fire the show-target-end event again.
            m_HadFireEvent = false;
        }

        private void SetPassLevelLimit(object obj, BattlePassLevelLimitArg arg)
        {
            // When the kill type is not None, slot 0 is left for the enemy goal and data fills
            // from slot 1. For example, one enemy goal plus 2 data entries gives m_TargetCount 3,
            // initialises slots 1 and 2, and hides the rest.
            int headIndex = (arg.type == EnemyKillType.None) ? 0 : 1;
            int DataCount = arg.Data.Count;
            int targetindex = 0;
            m_TargetCount = headIndex + DataCount;
            for (int i = headIndex; i < m_TargetObjList.Count; i++)
            {
                if (targetindex < DataCount)
                {
                    m_TargetObjList[i].Init(arg.Data[targetindex]);
                    targetindex++;
                }
                else
                {
                    m_TargetObjList[i].Hide();
                }
            }
        }

        #region AnimationTest

        private void BattleInit(object obj, BattleInitArg arg)
        {
            m_CurrentLevelData = arg.LevelData;
            m_LimitText.text = arg.LevelData.LimitValue.ToString();
            // On the first entry into the pan scene nothing about the goals is set here, although
            // the limit text above is still written.
            if (!PelviRio.Singleton<GameManager>.Instance.FirstInPan)
            {
                m_TargetText.text = arg.LevelData.TargetText;

                // Tutorial 171000 skips the intro animation, but ShowEnd still fires the
                // show-target-end event.
                if (arg.IsTutorial && arg.TutorialId == 171000)
                {
                    ShowEnd();
                }
                else
                {
                    m_CanvasGroup.gameObject.SetActive(true);
                    m_TargetCanvasGroup.gameObject.SetActive(true);
                    StartShowTarget();
                }
                if (m_CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    // A Wanted level starts the top slot at the full count of playable enemies.
                    m_TargetTop[0].ChangeWantedBossProgress(m_CurrentLevelData.GetWantedCanPlayEnemyCount());
                }
            }
        }

        public void StartShowTarget()
        {
            ShowAnim();
        }

        public void ShowAnim()
        {
            // Both groups start transparent and 100 units above their rest position, then drop
            // into place with an elastic ease.
            m_CanvasGroup.alpha = 0;
            m_TargetCanvasGroup.alpha = 0;
            m_CanvasGroup.transform.localPosition = new Vector3(0, 100, 0);
            m_TargetCanvasGroup.transform.localPosition = new Vector3(0, 100, 0);
            // Outside Wanted levels, FadeImageAndCount is called on every top slot before the
            // intro; ShowTarget later fades each slot's image and count to full.
            if (PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.LevelType != LevelType.Wanted)
            {
                for (int i = 0; i < m_TargetTop.Count; i++)
                {
                    m_TargetTop[i].FadeImageAndCount();
                }
            }
            for (int i = 0; i < m_TargetObjList.Count; i++)
            {
                m_TargetObjList[i].Reset();
            }
            // Timings are given in frames through GetTime: the fade takes 12 frames (0.504 s) and
            // the drop 24 frames (1.008 s), and the goal text grows to 1.6 at frame 24 and then
            // shrinks to 1.3 from frame 33. Insert returns the sequence itself, so OnComplete
            // applies to the whole sequence, and ShowTarget runs when the last tween ends at frame
            // 41, about 1.72 s.
            Sequence seq = DOTween.Sequence();
            seq.Insert(0, m_CanvasGroup.DOFade(1, GetTime(12)));
            seq.Insert(0, m_CanvasGroup.transform.DOLocalMoveY(0, GetTime(24)).SetEase(Ease.OutElastic));

            seq.Insert(0, m_TargetCanvasGroup.DOFade(1, GetTime(12)));
            seq.Insert(0, m_TargetCanvasGroup.transform.DOLocalMoveY(0, GetTime(24)).SetEase(Ease.OutElastic));

            seq.Insert(GetTime(24), m_TargetText.rectTransform.DOScale(1.6f, GetTime(8)));
            seq.Insert(GetTime(33), m_TargetText.rectTransform.DOScale(1.3f, GetTime(8)));
            seq.Insert(GetTime(36), m_TargetText.rectTransform.DOScale(1.3f, GetTime(0))).OnComplete(ShowTarget);
        }

        /// <summary>
        /// 显示目标
        /// </summary>
        private void ShowTarget()
        {
            // Each goal gets an equal share of m_ShowTargetTime; for example 0.75 s over 3 goals
            // gives 0.25 s. Goal i waits i × 0.25 s, pulses to 1.5 and back, flies to (-85, 400)
            // while fading, then its top slot image fades in and pulses, and finally its count or
            // boss text appears.
            float targettempTime = m_ShowTargetTime / m_TargetCount;
            float flytempTime = m_Targetflytime;
            float flyImagetempTime = m_Showimagehalftime;
            for (int minTime = 0; minTime < m_TargetCount; minTime++)
            {
                //中间目标物,放大-缩小
                Sequence scaleseq = DOTween.Sequence();
                float tempTime = minTime * targettempTime;
                scaleseq.PrependInterval(tempTime);

                scaleseq.Append(m_TargetObjList[minTime].m_Image.rectTransform.DOScale(1.5f, targettempTime));
                scaleseq.Append(m_TargetObjList[minTime].m_Image.rectTransform.DOScale(1f, targettempTime));

                //中间目标物，飞向左上角 变透明
                Sequence scaleLeftTopseq = DOTween.Sequence();
                scaleLeftTopseq.Insert(0, m_TargetObjList[minTime].m_Image.rectTransform.DOAnchorPos(new Vector2(-85, 400), flytempTime, false));
                scaleLeftTopseq.Insert(0, m_TargetObjList[minTime].m_Image.DOFade(0, flytempTime).SetEase(Ease.InCubic));

                // On the last goal, the intro card starts fading 2 frames (0.084 s) into the fly,
                // and ShowEnd is attached as a completion callback.
                if (minTime == m_TargetCount - 1)
                {
                    scaleLeftTopseq.Insert(GetTime(2), m_CanvasGroup.DOFade(0, m_TargetPanelFadeTime)).OnComplete(ShowEnd);
                }
                scaleseq.Append(scaleLeftTopseq);

                //左上角物显示
                Sequence topShowSeq = DOTween.Sequence();
                topShowSeq.Insert(0, m_TargetTop[minTime].m_Image.DOFade(1, flyImagetempTime));
                topShowSeq.Append(m_TargetTop[minTime].m_Image.rectTransform.DOScale(1.5f, flyImagetempTime));
                topShowSeq.Append(m_TargetTop[minTime].m_Image.rectTransform.DOScale(1f, flyImagetempTime));
                scaleseq.Append(topShowSeq);

                Sequence countSeq = DOTween.Sequence();
                // Boss text is used when the slot has one and the level requires killing an enemy;
                // otherwise the count text is used.
                if (m_TargetTop[minTime].m_BossText != null && PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.NeedKillEnemy)
                {
                    countSeq.Insert(0, m_TargetTop[minTime].m_BossText.DOFade(1, flyImagetempTime));
                    countSeq.Insert(0, m_TargetTop[minTime].m_BossText.rectTransform.DOScale(1f, flyImagetempTime));
                }
                else
                {
                    countSeq.Insert(0, m_TargetTop[minTime].m_Count.DOFade(1, flyImagetempTime));
                    countSeq.Insert(0, m_TargetTop[minTime].m_Count.rectTransform.DOScale(1f, flyImagetempTime));
                }
                scaleseq.Append(countSeq);

            }
        }

        private void OnClickFlyAnim()
        {
            // Running tweens on the icons and top slots are killed, the pulse is skipped and
            // m_ClickShowTargetTime sets the stagger. Tweens on the intro card itself are not
            // killed here, so ShowEnd can be reached from more than one sequence; m_HadFireEvent
            // keeps the end event to a single firing.
            float targettempTime = m_ClickShowTargetTime / m_TargetCount;
            float flytempTime = m_Targetflytime;
            float flyImagetempTime = m_Showimagehalftime;

            m_CanvasGroup.DOFade(0, m_TargetPanelFadeTime).OnComplete(ShowEnd);

            for (int minTime = 0; minTime < m_TargetCount; minTime++)
            {
                m_TargetObjList[minTime].m_Image.rectTransform.DOKill();
                m_TargetObjList[minTime].m_Image.DOKill();
                m_TargetTop[minTime].m_Image.DOKill();
                m_TargetTop[minTime].m_Image.rectTransform.DOKill();
                m_TargetTop[minTime].m_Count.DOKill();
                m_TargetTop[minTime].m_Count.rectTransform.DOKill();
                Sequence scaleseq = DOTween.Sequence();
                float tempTime = minTime * targettempTime;
                scaleseq.PrependInterval(tempTime);

                Sequence scaleLeftTopseq = DOTween.Sequence();
                scaleLeftTopseq.Insert(0, m_TargetObjList[minTime].m_Image.rectTransform.DOAnchorPos(new Vector2(-85, 400), flytempTime, false));
                scaleLeftTopseq.Insert(0, m_TargetObjList[minTime].m_Image.DOFade(0, flytempTime).SetEase(Ease.InOutQuint));
                scaleseq.Append(scaleLeftTopseq);

                Sequence topShowSeq = DOTween.Sequence();
                topShowSeq.Insert(0, m_TargetTop[minTime].m_Image.DOFade(1, flyImagetempTime));
                topShowSeq.Append(m_TargetTop[minTime].m_Image.rectTransform.DOScale(1.5f, flyImagetempTime));
                topShowSeq.Append(m_TargetTop[minTime].m_Image.rectTransform.DOScale(1f, flyImagetempTime));
                scaleseq.Append(topShowSeq);

                Sequence countSeq = DOTween.Sequence();
                if (m_TargetTop[minTime].m_BossText != null && PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.NeedKillEnemy)
                {
                    countSeq.Insert(0, m_TargetTop[minTime].m_BossText.DOFade(1, flyImagetempTime));
                    countSeq.Insert(0, m_TargetTop[minTime].m_BossText.rectTransform.DOScale(1f, flyImagetempTime));
                }
                else
                {
                    countSeq.Insert(0, m_TargetTop[minTime].m_Count.DOFade(1, flyImagetempTime));
                    countSeq.Insert(0, m_TargetTop[minTime].m_Count.rectTransform.DOScale(1f, flyImagetempTime));
                }
                scaleseq.Append(countSeq);

            }

        }
        #endregion

        private void ShowEnd()
        {
            m_TargetCanvasGroup.gameObject.SetActive(false);
            m_CanvasGroup.gameObject.SetActive(false);
            FireShowTargetEvent();
        }

        public void OnClick()
        {
            // A click skips ahead only when no start-battle tutorial can begin for the current
            // level, or when that tutorial is already complete.
            TutorialData tutorialData = TutorialDataManager.Instance.GetCanStartTutorialData(PelviRio.Singleton<GameManager>.Instance.CurrentLevel, Define.TutorialStartType.StartBattle);
            if (tutorialData == null || (tutorialData != null && PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(tutorialData.Id)))
            {
                OnClickFlyAnim();
            }
        }

        private void FireShowTargetEvent()
        {
            if (!m_HadFireEvent)
            {
                m_HadFireEvent = true;
                PelviRio.Singleton<EventSystem>.Instance.FireBattleShowTargetEndEvent(this, null);
            }
        }

        private void ChangePassLevelLimit(object obj,BattlePassLevelLimitArg arg)
        {
            int headIndex = 0;
            if (arg.type != EnemyKillType.None)
            {
                // Slot 0 holds the enemy goal: Wanted levels show the wanted boss, and other
                // levels show the boss only if a kill is required, then mark the goal complete
                // when the kill type is Dead.
                bool isDead = arg.type == EnemyKillType.Dead ? true : false;

                if (PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
                {
                    m_TargetTop[0].ShowWantedBoss();
                }
                else
                {
                    if (PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.NeedKillEnemy)
                    {
                        m_TargetTop[0].ShowBoss();
                    }
                    m_TargetTop[0].SetComplete(isDead);
                }
                headIndex = 1;
            }



            int DataCount = 0;
            for (int i = headIndex; i < m_TargetTop.Count; i++)
            {
                if(DataCount < arg.Data.Count)
                {
                    m_TargetTop[i].Show(arg.Data[DataCount]);
                    DataCount++;
                }
                else
                {
                    m_TargetTop[i].Hide();
                }
            }

            int ScreenCount = headIndex + DataCount;
            // The background is 110 wide for one slot plus 93 for each further slot, so 3 slots
            // give 110 + 2 × 93 = 296, at a fixed height of 124.
            int AutoWidth = 110 + (ScreenCount - 1) * 93;
            m_TargetTopBg.rectTransform.sizeDelta = new Vector2(AutoWidth, 124);
        }
        /// <summary>
        /// 怪死亡控制
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        private void EnemyDead(object obj, BattlePlayerStateChangeArg arg)
        {
            // Outside Wanted levels any enemy death marks slot 0 complete; Wanted progress is
            // tracked by WantedChangeIndex instead.
            if (arg.controller.CharGroup == CharacterGroup.Enemy && arg.IsDead && m_CurrentLevelData.LevelType != LevelType.Wanted)
            {
                m_TargetTop[0].SetComplete(true);
            }
        }

        /// <summary>
        /// 获取收集物体的坐标
        /// </summary>
        public Transform GetSpritePosByType(CollectType type)
        {
            // Returns the transform of the first visible top slot showing the given type, or null
            // when there is none; hidden slots are skipped even if their type matches.
            Transform curCollectPos = null;
            for (int i = 0; i < m_TargetTop.Count; i++)
            {
                if (!m_TargetTop[i].IsHide)
                {
                    if (m_TargetTop[i].ShowType == type)
                    {
                        curCollectPos = m_TargetTop[i].transform;
                        break;
                    }
                }
            }

            return curCollectPos;
        }

        public UIPassLevelLimitItem GetUILimintItemByType(CollectType type)
        {
            // Same search as GetSpritePosByType, but returns the slot itself.
            UIPassLevelLimitItem pass = null;
            for (int i = 0; i < m_TargetTop.Count; i++)
            {
                if (!m_TargetTop[i].IsHide)
                {
                    if (m_TargetTop[i].ShowType == type)
                    {
                        pass = m_TargetTop[i];
                        break;
                    }
                }
            }

            return pass;
        }

        public float GetTime(int frame)
        {
            // Converts a frame count to seconds at 0.042 s per frame, about 24 frames per second;
            // for example 12 frames give 0.504 s.
            return (float)frame * 0.042f;
        }
    }
}
