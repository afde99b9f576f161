using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;
using Garvibex.UI;

namespace Garvibex.Battle
{
    /// <summary>
    /// The Battle scene's root. It builds the board for GameManager's current level, counts the
    /// moves (or seconds) left, the score and the targets collected, and fights the level's enemy
    /// (a wanted level's open enemies one after another) with the team: each block cleared deals
    /// the team's attack, and the enemy moves every few turns with its skill on the board. All
    /// targets collected and, where the level needs it, the enemy beaten wins (the last bonus
    /// plays, then the end panel opens and the stars are saved); out of moves offers more, and
    /// giving up fails it.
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
        private List<BattleCharController> m_team = new List<BattleCharController>();
        private List<BattleCharController> m_enemies = new List<BattleCharController>();
        private int m_enemyIndex;
        private List<BattleCharController> m_skillAtkers = new List<BattleCharController>();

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
        /// The enemy fought now; null when none is left.
        /// </summary>
        public BattleCharController CurrentEnemy
        {
            get { return m_enemyIndex < m_enemies.Count ? m_enemies[m_enemyIndex] : null; }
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
            int shown = Mathf.CeilToInt(m_battleTime);
            m_battleTime = Mathf.Max(0f, m_battleTime - Time.deltaTime);
            if (Mathf.CeilToInt(m_battleTime) != shown)
            {
                EventSystem.Instance.FireRefreshLimitToUIEvent(this, null);
            }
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
            InitChars();
            PanScene.IsClickDisabled = false;
            FireLimit();

            // A tutorial that starts with this level's battle runs its plot over the board, which
            // takes no swaps until the plot ends; not in the silent demo swap of a first entry.
            TutorialData tutorial = GameManager.Instance.FirstInPan ? null : TutorialDataManager.Instance.GetCanStartTutorialData(GameManager.Instance.CurrentLevel, Define.TutorialStartType.StartBattle);
            BattleInitArg arg = new BattleInitArg();
            arg.LevelData = m_levelData;
            arg.IsTutorial = tutorial != null;
            arg.TutorialId = tutorial != null ? tutorial.Id : 0;
            EventSystem.Instance.FireBattleInitEndEvent(this, arg);
            if (tutorial != null)
            {
                // GameUIManager announces the end (which frees the board) only to a caller that
                // waits for it.
                Singleton<GameUIManager>.Instance.StartTutorial(tutorial, () => { });
            }
        }

        /// <summary>
        /// The team (the hero, then the characters on battle; the demo level has its own) and the
        /// enemies: a wanted level's that are open to the player, else the level's one.
        /// </summary>
        private void InitChars()
        {
            for (int i = 0; i < m_team.Count; i++)
            {
                Destroy(m_team[i].gameObject);
            }
            for (int i = 0; i < m_enemies.Count; i++)
            {
                Destroy(m_enemies[i].gameObject);
            }
            m_team.Clear();
            m_enemies.Clear();
            m_enemyIndex = 0;
            m_skillAtkers.Clear();
            StopAllCoroutines();

            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            bool isDemo = m_levelData.Id == GameUtility.DemoLevelID;
            List<GameCharacterData> mates = isDemo ? chars.GetDemoLevelOnBattleCharacter() : chars.GetAllOnBattleCharacter();
            mates.Insert(0, isDemo ? chars.GetDemoHero() : chars.HeroData);
            for (int i = 0; i < mates.Count; i++)
            {
                if (mates[i] != null && mates[i].Data != null)
                {
                    m_team.Add(CreateChar(mates[i].Data, CharacterGroup.Player));
                }
            }

            if (m_levelData.LevelType == LevelType.Wanted)
            {
                for (int i = 0; i < m_levelData.WantedEnemyList.Count; i++)
                {
                    if (!m_levelData.WantedEnemyList[i].IsEnemyLock())
                    {
                        AddEnemy(CharacterDataManager.Instance.GetData(m_levelData.WantedEnemyList[i].CharacterId));
                    }
                }
            }
            else
            {
                AddEnemy(CharacterDataManager.Instance.GetData(m_levelData.Enemy));
            }
        }

        private void AddEnemy(CharacterData data)
        {
            if (data != null)
            {
                m_enemies.Add(CreateChar(data, CharacterGroup.Enemy));
            }
        }

        private BattleCharController CreateChar(CharacterData data, CharacterGroup group)
        {
            GameObject go = new GameObject(data.Name);
            go.transform.SetParent(transform, false);
            BattleCharController controller = go.AddComponent<BattleCharController>();
            controller.Init(data, group);
            return controller;
        }

        /// <summary>
        /// The enemy goal: none when the level needs no kill, dead once every enemy is beaten.
        /// </summary>
        private EnemyKillType EnemyKill
        {
            get
            {
                if (!m_levelData.NeedKillEnemy || m_enemies.Count == 0)
                {
                    return EnemyKillType.None;
                }
                return CurrentEnemy == null ? EnemyKillType.Dead : EnemyKillType.Alive;
            }
        }

        /// <summary>
        /// Damage to the enemy fought now; a beaten enemy gives way to the next (a wanted level
        /// reports which one), and the goals are shown again.
        /// </summary>
        private void HurtEnemy(int damage)
        {
            BattleCharController enemy = CurrentEnemy;
            if (enemy == null || m_isEnd)
            {
                return;
            }
            enemy.Hurt(damage);
            if (!enemy.IsDead)
            {
                return;
            }
            m_enemyIndex++;
            if (m_levelData.LevelType == LevelType.Wanted)
            {
                WantedChangeIndexArg arg = new WantedChangeIndexArg();
                arg.index = m_enemyIndex + 1;
                arg.complete = CurrentEnemy == null;
                EventSystem.Instance.FireWantedChangeIndexEvent(this, arg);
            }
            FireLimit();
        }

        /// <summary>
        /// Each block of the turn's clearing deals the attack of every team member.
        /// </summary>
        private int CountTeamDamage(CoreEliminateInfoCommand command)
        {
            int atk = 0;
            for (int i = 0; i < m_team.Count; i++)
            {
                atk += m_team[i].Data.Atk;
            }
            int count = 0;
            for (int i = 0; command != null && i < command.info.Count; i++)
            {
                count += command.info[i].count;
            }
            return atk * count;
        }

        /// <summary>
        /// The enemy's move: the board stops hinting, and its skill is handed to the board.
        /// </summary>
        private void EnemyMove(BattleCharController enemy)
        {
            EventSystem.Instance.FireEnterEnemyMoveEvent(this, new EnterEnemyMoveArg());
            SkillToPan(enemy, enemy.GetAttackSkill());
        }

        /// <summary>
        /// A character's skill goes to the board, which plays the skills in turn.
        /// </summary>
        private void SkillToPan(BattleCharController atker, SkillData skill)
        {
            if (skill == null)
            {
                return;
            }
            m_skillAtkers.Add(atker);
            SkillReadyToPanArg ready = new SkillReadyToPanArg();
            ready.Atker = atker;
            ready.skill = skill;
            EventSystem.Instance.FireSkillReadyToPanEvent(this, ready);
            SkillToPanEventArg toPan = new SkillToPanEventArg();
            toPan.Info = new SkillToPanEventArg.SkillInfo();
            toPan.Info.SkillID = skill.Id;
            EventSystem.Instance.FireSkillToPanEvent(this, toPan);
        }

        /// <summary>
        /// A skill the board plays ends when its attacker's attack has played.
        /// </summary>
        private IEnumerator EndSkill(float time)
        {
            yield return new WaitForSeconds(time);
            m_skillAtkers.RemoveAt(0);
            EventSystem.Instance.FireBattleStopBossFlashEvent(this, null);
            PlayerSkillStateArg arg = new PlayerSkillStateArg();
            arg.IsEnd = true;
            EventSystem.Instance.FirePlayerSkillStateEvent(this, arg);
        }

        /// <summary>
        /// The goals reached start the last bonus.
        /// </summary>
        private bool CheckWin()
        {
            if (m_isEnd || !IsTargetReached())
            {
                return false;
            }
            m_isEnd = true;
            m_star = CountStar();
            PanScene.IsClickDisabled = true;
            EventSystem.Instance.FireLastBonusEvent(this, new EnterLastBonusArg());
            return true;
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
            EnemyKillType kill = EnemyKill;
            if (kill == EnemyKillType.Alive || (m_limits.Count == 0 && kill == EnemyKillType.None))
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
            arg.type = EnemyKill;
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
                // The enemies beaten in the battle each give their first drop, or their normal drop
                // once beaten before.
                int before = info.WantedBeatIndex;
                int beat = m_enemyIndex - 1;
                info.WantedBeatIndex = Mathf.Max(before, beat);
                for (int i = 0; i <= beat; i++)
                {
                    WantedData enemy = m_levelData.WantedEnemyList[i];
                    Singleton<UserDataManager>.Instance.AddItem(i > before ? enemy.FirstDrop : enemy.NormalDrop);
                }
                // The end panel records the best score; the save follows it.
                GameUIManager.Instance.OpenWantedEndPanel(before, beat, m_score, null);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                return;
            }
            if (m_levelData.LevelType == LevelType.WeekBattle)
            {
                // The score counts for today's and the week's rewards; the end panel counts what
                // was collected of each target, and the cash it shows for them is given here.
                List<BlockLimitData> collected = new List<BlockLimitData>();
                int cash = 0;
                for (int i = 0; i < m_limits.Count; i++)
                {
                    collected.Add(new BlockLimitData(m_limits[i].Type, m_levelData.CollectTarget[i].Count - m_limits[i].Count));
                    cash += m_levelData.WeekBattle.PerCashCount * collected[i].Count;
                }
                Singleton<UserDataManager>.Instance.AddCash(cash);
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
            EventSystem.Instance.DamageToEnemyHandler += HandleDamageToEnemy;
            EventSystem.Instance.PlayerSkillStateHandler += HandlePlayerSkillState;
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
                EventSystem.Instance.DamageToEnemyHandler -= HandleDamageToEnemy;
                EventSystem.Instance.PlayerSkillStateHandler -= HandlePlayerSkillState;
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
        /// The board has settled after a move: the team hits the enemy with what was cleared; the
        /// goals reached start the last bonus, else a swap lets the hero (MoLi) use her active skill
        /// and a turn of the player's may be the enemy's move,
        /// and no moves left open the add-move panel; then the turn ends.
        /// </summary>
        private void HandleEliminateEnd(object sender, EliminateEndArg arg)
        {
            HurtEnemy(CountTeamDamage(arg.Command));
            if (!m_isEnd && !CheckWin())
            {
                if (arg.IsMoLiCanUseSkill && m_team.Count > 0 && m_team[0].Data.IsHero && m_team[0].Data.ActiveSkill.Count > 0)
                {
                    SkillToPan(m_team[0], SkillDataManager.Instance.GetData(m_team[0].Data.ActiveSkill[0]));
                }
                BattleCharController enemy = CurrentEnemy;
                if (arg.IsSwtich && enemy != null && enemy.CountTurn())
                {
                    EnemyMove(enemy);
                }
                if (m_levelData.LimitType == LimitType.move && m_battleTurn <= 0 && !m_waitAddMove)
                {
                    OutOfLimit();
                }
            }
            BattleTurnEndArg turnArg = new BattleTurnEndArg();
            turnArg.IsThisTurnSwitch = arg.IsSwtich;
            EventSystem.Instance.FireBattleTurnEndEvent(this, turnArg);
        }

        private void HandleDamageToEnemy(object sender, DamageToEnemyEventArg arg)
        {
            HurtEnemy(arg.Damage);
            CheckWin();
        }

        private void HandlePlayerSkillState(object sender, PlayerSkillStateArg arg)
        {
            if (!arg.IsEnd)
            {
                StartCoroutine(EndSkill(m_skillAtkers[0].AttackTime));
            }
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
