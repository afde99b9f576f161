/*
 * Computes score values for blocks, pan blocks, buffs, specials and matches in the current level,
 * and reports added score to the FX layer and the global event system. Target status comes from
 * the level's collect targets, which are read once at construction. The CoreCounter built over the
 * scene's pan supplies match scores and trigger scores, and it decides whether a match type's
 * score is negated.
 */
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    public class PuzzleCounter
    {
        private PuzzlePanScene m_panScene;
        private CoreCounter m_counter;
        private List<CollectData> m_collectData;

        public PuzzleCounter(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
            // Collect targets are taken from the level data that is current at construction, so a
            // counter built before the level changes keeps the old list.
            m_collectData = Singleton<GameManager>.Instance.CurrentLevelData.CollectTarget;
            m_counter = new CoreCounter(m_panScene.Pan);
        }

        public CoreCounter CoreCounter
        {
            get
            {
                return m_counter;
            }
        }

        public void Reset()
        {
            m_counter.Reset();
        }

        public void RoundEnd()
        {
            m_counter.RoundEnd();
        }

        /// <summary>
        /// Returns true at the first collect target that CoreDefine.IsTargetMatch accepts for the
        /// id; an empty target list yields false.
        /// </summary>
        public bool IsTarget(int id)
        {
            for (int i = 0; i < m_collectData.Count; ++i)
            {
                if (CoreDefine.IsTargetMatch(id, (int)m_collectData[i].Type))
                {
                    return true;
                }
            }

            return false;
        }

        public void AddScore(int score, Coordinate coord)
        {
            // A zero score is dropped, so no FX or score event fires for it.
            if (score == 0)
            {
                return;
            }

            var transform = m_panScene.BlockRoot.transform;
            // The coordinate becomes a position local to BlockRoot and then a world point, so the
            // score FX appears over the cell.
            var point = transform.TransformPoint(CoreUtility.CoordinateToPosition(coord));

            m_panScene.FXManager.PlayAddScoreFX(point, score, coord);
            var arg = new BattleAddScoreArg();
            arg.Score = score;

            Singleton<EventSystem>.Instance.FireBattleAddScoreEvent(this, arg);
        }

        /// <summary>
        /// A block that is not destroyed scores 0. A destroyed block gets its base score, plus the
        /// target bonus when it is a collect target or, in random-target battles, when it passes
        /// IsLimite. The sum is negated when the counter reverses that match type. Example: Score
        /// 10 and TargetScore 5 give a target 15, or -15 under reversal.
        /// </summary>
        public int GetBlockScore(int id, bool isDestory)
        {
            int score = 0;

            if (isDestory)
            {
                var dataCommon = BlockInstanceDataManager.Instance.GetData(id);
                score = dataCommon.Score;

                if (IsTarget(id))
                {
                    score += dataCommon.TargetScore;
                }
                else if(m_panScene.BattleMain.IsRandomTarget && m_panScene.BattleMain.IsLimite(id))
                {
                    score += dataCommon.TargetScore;
                }

                if (m_counter.NeedReverseScore(dataCommon.MatchData.MatchType))
                {
                    score = -score;
                }
            }
            return score;
        }

		/// <summary>
		/// Works like GetBlockScore but returns only the target bonus, and only for ids CoreDefine
		/// accepts as blocks; a destroyed non-target block yields 0.
		/// </summary>
		public int GetBlockTargetScore(int id, bool isDestory)
		{
			int score = 0;

			if (isDestory && CoreDefine.IsBlock(id))
			{
				var dataCommon = BlockInstanceDataManager.Instance.GetData(id);

				if (IsTarget(id))
				{
					score += dataCommon.TargetScore;
				}
				else if(m_panScene.BattleMain.IsRandomTarget && m_panScene.BattleMain.IsLimite(id))
				{
					score += dataCommon.TargetScore;
				}

				if (m_counter.NeedReverseScore(dataCommon.MatchData.MatchType))
				{
					score = -score;
				}
			}
			return score;
		}

        public int GetMatchScore(MatchMethod type, MatchType matchType, int combo)
        {
            // The method's base score grows with combo. Example: a base of 20 gives 20 at combo 0
            // and 60 at combo 2.
            int score = m_counter.GetMatchScore(type) * (combo + 1);

            if (m_counter.NeedReverseScore(matchType))
            {
                score = -score;
            }

			return score;
        }
			
		public int GetExpScore(int id)
		{
			var exp = m_counter.FetchTriggerScore(id);
			return exp;
        }

        /// <summary>
        /// Pan block and buff scores count their base score even when nothing is destroyed; only
        /// the target bonus needs destruction. Ids of another kind score 0.
        /// </summary>
        public int GetPanBlockScore(int id, bool isDestory)
        {
            int score = 0;

            if (CoreDefine.IsPanBlock(id))
            {
                var dataPan = PanBlockDataManager.Instance.GetData(id);
                score = dataPan.Score;

                if (isDestory && IsTarget(id))
                {
                    score += dataPan.TargetScore;
                }
            }
            return score;
        }

        public int GetBuffScore(int id, bool isDestory)
        {
            int score = 0;

            if (CoreDefine.IsBuff(id))
            {
                var dataBuff = BlockBuffDataManager.Instance.GetData(id);
                score = dataBuff.Score;

                if (isDestory && IsTarget(id))
                {
                    score += dataBuff.TargetScore;
                }
            }
            return score;
        }

        public int GetSpecialScore(int id)
        {
            int score = 0;

            if (CoreDefine.IsSpecial(id))
            {
                var dataSpec = BlockSpecialDataManager.Instance.GetData(id);
                score = dataSpec.Score;
            }
            return score;
        }
    }
}
