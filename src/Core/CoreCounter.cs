/*
 * Keeps score state for one block pan. It holds a running total and per-coordinate scores that
 * RoundEnd clears. It also holds a per-match-type flag saying whether matches add to or decrease
 * the score; the flag is seeded from the pan's on-battle block types. Two fixed tables turn a
 * trigger block id or a match method into a base score.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CoreCounter
    {
        private int m_currentScore = 0;
        private CoreBlockPan m_pan;

        private Dictionary<MatchType, ScoreChangeType> m_scoreChangeState = new Dictionary<MatchType, ScoreChangeType>();

        private Dictionary<Coordinate, int> m_scores = new Dictionary<Coordinate, int>();

        public CoreCounter(CoreBlockPan pan)
        {
            m_pan = pan;
            // Reset reads m_pan.OnBattleTypes, so the pan must be stored before this call.
            Reset();
        }

        public int CurrentScore
        {
            get
            {
                return m_currentScore;
            }
            set
            {
                m_currentScore = value;
            }
        }

        public Dictionary<Coordinate, int> ScorePairs
        {
            get
            {
                return m_scores;
            }
        }

        public Dictionary<MatchType, ScoreChangeType> ScoreChangeState
        {
            get
            {
                return m_scoreChangeState;
            }
        }

        public void Reset()
        {
            m_scores.Clear();
            m_scoreChangeState.Clear();
            m_currentScore = 0;
            for (int i = 0; i < m_pan.OnBattleTypes.Length; i++)
            {
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData((int)m_pan.OnBattleTypes[i]);
                // Add throws on a repeated key, so each on-battle type must resolve to a distinct
                // match type. Each one starts in the Add state.
                m_scoreChangeState.Add(data.MatchData.MatchType, ScoreChangeType.Add);
            }
        }

        public void RoundEnd()
        {
            // Only per-coordinate scores are dropped. The total and the add/decrease states carry
            // over to the next round.
            m_scores.Clear();
        }

        public void ChangeScoreState(MatchType matchType, ScoreChangeType changeType)
        {
            // Unknown match types are ignored, so only types registered by Reset can be switched.
            if (m_scoreChangeState.ContainsKey(matchType))
            {
                m_scoreChangeState[matchType] = changeType;
            }
        }

        public bool NeedReverseScore(MatchType type)
        {
            // Types that were never registered count as not reversed.
            if (ScoreChangeState.ContainsKey(type) && ScoreChangeState[type] == ScoreChangeType.Decrease)
            {
                return true;
            }

            return false;
        }

        public int FetchTriggerScore(int id)
        {
           int score = 0;
           // Four triggers score 120, T or L triggers 200, and five triggers 0. Any other id is
           // logged and scored 60, the same as a three-match.
           if (CoreDefine.IsFour(id))
            {
                score = 120;
            }
            else if (CoreDefine.IsT(id) || CoreDefine.IsL(id))
            {
                score = 200;
            }
            else if (CoreDefine.IsFive(id))
            {
                score = 0;
            }
            else
            {
                Debug.LogError("Error to get Trigger Score. "+id);
                score = 60;
            }

            return score;
        }

        public int GetMatchScore(MatchMethod method)
        {
            int score = 0;
            // Three scores 60, four in either direction 120, and five, L or T 200. Any other
            // method scores 0.
            if (method == MatchMethod.MatchThree)
            {
                score = 60;
            }
            else if (method == MatchMethod.MatchFive)
            {
                score = 200;
            }
            else if (method == MatchMethod.MatchFourH || method == MatchMethod.MatchFourV)
            {
                score = 120;
            }
            else if (method == MatchMethod.MatchL)
            {
                score = 200;
            }
            else if (method == MatchMethod.MatchT)
            {
                score = 200;
            }
            return score;
        }


    }
}
