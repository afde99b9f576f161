using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// The characters' skills on the board. A skill handed to the board waits until the checks
    /// between turns reach it; then the skill plays (PlayerSkillState) and its check ends when
    /// the battle reports the skill over.
    /// </summary>
    public class PuzzleSkillManager : MonoBehaviour
    {
        private List<SkillData> m_skills = new List<SkillData>();
        private SkillData m_spawning;
        private CheckNode m_node;

        public void AtStart(PuzzlePanScene panScene)
        {
            Reset();
        }

        public void StartSkillSpawn(SkillData skill)
        {
            m_spawning = skill;
        }

        public void LoadSkill(SkillToPanEventArg arg)
        {
            SkillData skill = SkillDataManager.Instance.GetData(arg.Info.SkillID);
            if (skill != null)
            {
                m_skills.Add(skill);
            }
        }

        public bool CheckSkill()
        {
            return m_skills.Count > 0;
        }

        public void PerformSkill(CheckNode node)
        {
            m_node = node;
            SkillData skill = m_skills[0];
            m_skills.RemoveAt(0);
            GameDebug.Log("Perform skill " + skill.Id + (m_spawning == skill ? " (spawned)" : string.Empty));
            PlayerSkillStateArg arg = new PlayerSkillStateArg();
            arg.IsEnd = false;
            EventSystem.Instance.FirePlayerSkillStateEvent(this, arg);
        }

        public void FinishPlaySkill()
        {
            m_spawning = null;
            if (m_node != null)
            {
                m_node.SetEnd();
                m_node = null;
            }
        }

        public void RoundEnd()
        {
            m_spawning = null;
        }

        public void Reset()
        {
            m_skills.Clear();
            m_spawning = null;
            m_node = null;
        }
    }
}
