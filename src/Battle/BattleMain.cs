using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;
using Garvibex.UI;

namespace Garvibex.Battle
{
    /// <summary>
    /// The Battle scene's root. It builds the board for GameManager's current level, counts the
    /// moves (or seconds) left, the score and the targets collected, and decides the level: all
    /// targets collected wins (the last bonus plays, then the end panel opens and the stars are
    /// saved); out of moves offers more, and giving up fails it.
    /// </summary>
    public class BattleMain : MonoBehaviour, IFSMHost
    {
        public PuzzlePanScene PanScene;
        public AddMovePanel AddMovePanel;

        private LevelData m_levelData;
        private int m_battleTurn;
        private float m_battleTime;
        private int m_score;
        private int m_star;
        private List<BlockLimitData> m_limits = new List<BlockLimitData>();
        private bool m_isEnd;
        private bool m_waitAddMove;

        #region property
        public int BattleTurn
        {
            get { return m_battleTurn; }
        }

        public float BattleTime
        {
            get { return m_battleTime; }
        }

        public int Score
        {
            get { return m_score; }
        }

        /// <summary>
        /// A week battle's targets are drawn for the run; their blocks score as targets.
        /// </summary>
        public bool IsRandomTarget
        {
            get { return m_levelData != null && m_levelData.LevelType == LevelType.WeekBattle; }
        }
        #endregion

        #region unity
        void Awake()
        {
            RegistEvent();
            PanScene.InitPanScene();
        }

        void Start()
        {
            InitBattle();
        }

        /// <summary>
        /// A time limit runs down while the board waits for the player.
        /// </summary>
        void Update()
        {
            if (m_levelData == null || m_levelData.LimitType != LimitType.time || m_isEnd || m_waitAddMove
                || PanScene.CurrentStage != PanStage.Running || PanScene.Fsm.CurrentStateID != 1)
            {
                return;
            }
            m_battleTime = Mathf.Max(0f, m_battleTime - Time.deltaTime);
            if (m_battleTime <= 0f)
            {
                OutOfLimit();
            }
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }
        #endregion

        #region battle
        private void InitBattle()
        {
            m_levelData = GameManager.Instance.CurrentLevelData;
            m_battleTurn = m_levelData.LimitType == LimitType.move ? m_levelData.LimitValue : 0;
            m_battleTime = m_levelData.LimitType == LimitType.time ? m_levelData.LimitValue : 0;
            m_score = 0;
            m_star = 0;
            m_isEnd = false;
            m_waitAddMove = false;
            m_limits.Clear();
            for (int i = 0; i < m_levelData.CollectTarget.Count; i++)
            {
                m_limits.Add(new BlockLimitData(m_levelData.CollectTarget[i].Type, m_levelData.CollectTarget[i].Count));
            }
            PanScene.IsClickDisabled = false;
            FireLimit();

            BattleInitArg arg = new BattleInitArg();
            arg.LevelData = m_levelData;
            EventSystem.Instance.FireBattleInitEndEvent(this, arg);
        }

        /// <summary>
        /// Whether id is one of the targets still counted.
        /// </summary>
        public bool IsLimite(int id)
        {
            for (int i = 0; i < m_limits.Count; i++)
            {
                if (CoreDefine.IsTargetMatch(id, (int)m_limits[i].Type))
                {
                    return true;
                }
            }
            return false;
        }

        public void PerformTransition(BattleToLevelFailedTransition transition, BattleMain host)
        {
            LevelFailed();
        }

        private bool IsTargetReached()
        {
            if (m_limits.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < m_limits.Count; i++)
            {
                if (m_limits[i].Count > 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void FireLimit()
        {
            BattlePassLevelLimitArg arg = new BattlePassLevelLimitArg();
            arg.type = EnemyKillType.None;
            arg.Data = m_limits;
            EventSystem.Instance.FireBattlePassLevelLimitEvent(this, arg);
        }

        /// <summary>
        /// Stars for a win: one, two with a third of the moves left, three with two thirds.
        /// </summary>
        private int CountStar()
        {
            int limit = m_levelData.LimitValue;
            float left = m_levelData.LimitType == LimitType.move ? m_battleTurn : m_battleTime;
            if (limit <= 0)
            {
                return 3;
            }
            return 1 + (left * 3 >= limit ? 1 : 0) + (left * 3 >= limit * 2 ? 1 : 0);
        }

        private void OutOfLimit()
        {
            m_waitAddMove = true;
            PanScene.IsClickDisabled = true;
            ShowAddMoveArg arg = new ShowAddMoveArg();
            arg.type = m_levelData.LimitType;
            arg.lvType = m_levelData.LevelType;
            EventSystem.Instance.FireShowAddMoveEvent(this, arg);
        }

        private void LevelFailed()
        {
            if (m_isEnd)
            {
                return;
            }
            m_isEnd = true;
            PanScene.IsClickDisabled = true;
            EventSystem.Instance.FireBattleFailEvent(this, null);
            OpenEndPanel(GameEndType.Fail);
        }

        private void LevelWin()
        {
            Singleton<UserDataManager>.Instance.UserLevelData.PassLevel(m_levelData.Id, m_star, m_score);
            OpenEndPanel(GameEndType.Win);
        }

        private void OpenEndPanel(GameEndType type)
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            if (m_levelData.LevelType == LevelType.Wanted)
            {
                // Reaching the targets beats every wanted enemy open to the player; each gives its
                // first drop, or its normal drop once beaten before.
                int before = info.WantedBeatIndex;
                int beat = type == GameEndType.Win ? m_levelData.GetWantedCanPlayEnemyCount() - 1 : -1;
                info.WantedBeatIndex = Mathf.Max(before, beat);
                for (int i = 0; i <= beat; i++)
                {
                    WantedData enemy = m_levelData.WantedEnemyList[i];
                    Singleton<UserDataManager>.Instance.AddItem(i > before ? enemy.FirstDrop : enemy.NormalDrop);
                }
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                GameUIManager.Instance.OpenWantedEndPanel(before, beat, m_score, null);
                return;
            }
            if (m_levelData.LevelType == LevelType.WeekBattle)
            {
                // The score counts for today's and the week's rewards; the end panel counts what
                // was collected of each target.
                List<BlockLimitData> collected = new List<BlockLimitData>();
                for (int i = 0; i < m_limits.Count; i++)
                {
                    collected.Add(new BlockLimitData(m_limits[i].Type, m_levelData.CollectTarget[i].Count - m_limits[i].Count));
                }
                info.AddWeekBattleScore(m_score);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                GameUIManager.Instance.OpenWeekBattleEndPanel(collected, m_score, null);
                return;
            }
            ShowGameEndArg arg = new ShowGameEndArg();
            arg.data = m_levelData;
            arg.type = type;
            GameUIManager.Instance.OpenGameEndPanel(arg, null);
        }
        #endregion

        #region event
        private void RegistEvent()
        {
            EventSystem.Instance.RefreshLimitHandler += HandleRefreshLimit;
            EventSystem.Instance.BattleAddScoreHandler += HandleAddScore;
            EventSystem.Instance.EliminateCollectHandler += HandleEliminateCollect;
            EventSystem.Instance.EliminateEndHandler += HandleEliminateEnd;
            EventSystem.Instance.EndLastBonusHandler += HandleEndLastBonus;
            EventSystem.Instance.GiveUpBattleHandler += HandleGiveUp;
            EventSystem.Instance.LevelFailHandler += HandleLevelFail;
            EventSystem.Instance.ResetGameBattleHandler += HandleResetBattle;
        }

        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshLimitHandler -= HandleRefreshLimit;
                EventSystem.Instance.BattleAddScoreHandler -= HandleAddScore;
                EventSystem.Instance.EliminateCollectHandler -= HandleEliminateCollect;
                EventSystem.Instance.EliminateEndHandler -= HandleEliminateEnd;
                EventSystem.Instance.EndLastBonusHandler -= HandleEndLastBonus;
                EventSystem.Instance.GiveUpBattleHandler -= HandleGiveUp;
                EventSystem.Instance.LevelFailHandler -= HandleLevelFail;
                EventSystem.Instance.ResetGameBattleHandler -= HandleResetBattle;
            }
        }

        /// <summary>
        /// A swap spends a move; moves bought or used from the add-move panel give the board back.
        /// </summary>
        private void HandleRefreshLimit(object sender, RefreshLimitArg arg)
        {
            if (arg.type == AddType.Move)
            {
                m_battleTurn = Mathf.Max(0, m_battleTurn + arg.count);
            }
            else if (arg.type == AddType.Time)
            {
                m_battleTime = Mathf.Max(0f, m_battleTime + arg.count);
            }
            if (arg.BuyAddMove)
            {
                m_waitAddMove = false;
                PanScene.IsClickDisabled = false;
            }
            BattleLimitArg limitArg = new BattleLimitArg();
            limitArg.LimitValue = m_levelData.LimitType == LimitType.time ? (int)m_battleTime : m_battleTurn;
            EventSystem.Instance.FireBattleLimitChangeEvent(this, limitArg);
        }

        private void HandleAddScore(object sender, BattleAddScoreArg arg)
        {
            m_score += arg.Score;
        }

        /// <summary>
        /// Cleared blocks count down the targets they match.
        /// </summary>
        private void HandleEliminateCollect(object sender, EliminateCollectArg arg)
        {
            bool changed = false;
            for (int i = 0; i < arg.Commands.Count; i++)
            {
                CoreBlockCollectCommand command = arg.Commands[i] as CoreBlockCollectCommand;
                if (command == null)
                {
                    continue;
                }
                foreach (KeyValuePair<int, int> pair in command.counter.Counter)
                {
                    for (int j = 0; j < m_limits.Count; j++)
                    {
                        if (m_limits[j].Count > 0 && CoreDefine.IsTargetMatch(pair.Key, (int)m_limits[j].Type))
                        {
                            m_limits[j].Count = Mathf.Max(0, m_limits[j].Count - pair.Value);
                            changed = true;
                        }
                    }
                }
            }
            if (changed)
            {
                FireLimit();
            }
        }

        /// <summary>
        /// The board has settled after a move: the targets reached start the last bonus, no moves
        /// left open the add-move panel; then the turn ends.
        /// </summary>
        private void HandleEliminateEnd(object sender, EliminateEndArg arg)
        {
            if (!m_isEnd)
            {
                if (IsTargetReached())
                {
                    m_isEnd = true;
                    m_star = CountStar();
                    PanScene.IsClickDisabled = true;
                    EventSystem.Instance.FireLastBonusEvent(this, new EnterLastBonusArg());
                }
                else if (m_levelData.LimitType == LimitType.move && m_battleTurn <= 0 && !m_waitAddMove)
                {
                    OutOfLimit();
                }
            }
            BattleTurnEndArg turnArg = new BattleTurnEndArg();
            turnArg.IsThisTurnSwitch = arg.IsSwtich;
            EventSystem.Instance.FireBattleTurnEndEvent(this, turnArg);
        }

        private void HandleEndLastBonus(object sender, EndLastBonusArg arg)
        {
            LevelWin();
        }

        private void HandleGiveUp(object sender, EventArgs arg)
        {
            LevelFailed();
        }

        private void HandleLevelFail(object sender, LevelFailArg arg)
        {
            LevelFailed();
        }

        private void HandleResetBattle(object sender, EventArgs arg)
        {
            InitBattle();
        }
        #endregion
    }
}
