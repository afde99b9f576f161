/*
 * Queues character skills and plays them one at a time against a check node. LoadSkill appends to
 * the queue, and CheckSkill reports whether any are waiting. PerformSkill takes the first skill,
 * keeps the node, applies a TurnBlock skill to the board, and fires a PlayerSkillState event with
 * IsEnd false. FinishPlaySkill then makes the node ready again if skills remain, or ends it.
 */
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// The characters' skills on the board. A skill handed to the board waits until the checks
    /// between turns reach it; then the skills play one by one (PlayerSkillState), and its check
    /// ends when the battle reports the last one over. A block skill acts on the board first:
    /// TurnBlock turns ToTargetArg0 plain blocks into its ToType.
    /// </summary>
    public class PuzzleSkillManager : MonoBehaviour
    {
        /// <summary>
        /// First in, first out: LoadSkill adds at the end and PerformSkill takes from the front.
        /// </summary>
        private List<SkillData> m_skills = new List<SkillData>();
        /// <summary>
        /// Used only to tag the log line. FinishPlaySkill, RoundEnd and Reset clear it.
        /// </summary>
        private SkillData m_spawning;
        /// <summary>
        /// The node held from PerformSkill until FinishPlaySkill.
        /// </summary>
        private CheckNode m_node;
        private PuzzlePanScene m_panScene;

        public void AtStart(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
            Reset();
        }

        public void StartSkillSpawn(SkillData skill)
        {
            m_spawning = skill;
        }

        public void LoadSkill(SkillToPanEventArg arg)
        {
            SkillData skill = SkillDataManager.Instance.GetData(arg.Info.SkillID);
            // A SkillID with no data is dropped, not queued.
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
            // Requires a non-empty queue: on an empty list, m_skills[0] throws, so CheckSkill must
            // be true first.
            SkillData skill = m_skills[0];
            m_skills.RemoveAt(0);
            GameDebug.Log("Perform skill " + skill.Id + (m_spawning == skill ? " (spawned)" : string.Empty));
            if (skill.Type == SkillType.Block)
            {
                PerformBlockSkill(BlockSkillDataManager.Instance.GetData(skill.TypeArg1));
            }
            PlayerSkillStateArg arg = new PlayerSkillStateArg();
            arg.IsEnd = false;
            EventSystem.Instance.FirePlayerSkillStateEvent(this, arg);
        }

        private void PerformBlockSkill(BlockSkillData data)
        {
            if (data == null || data.SkillType != BSType.TurnBlock || data.ToType.Count == 0)
            {
                return;
            }
            // Only matchable blocks that are not already skills can be turned.
            List<CoreBlock> plain = new List<CoreBlock>();
            foreach (Coordinate coord in m_panScene.Pan.ValidCoords)
            {
                CoreBlock block = m_panScene.Pan[coord];
                if (block != null && CoreDefine.IsMatchable(block.ID) && !CoreDefine.IsSkill(block.ID))
                {
                    plain.Add(block);
                }
            }
            // Picks without repeats until ToTargetArg0 blocks are turned or none are left. With
            // ToTargetArg0 3 and only 2 plain blocks, 2 are turned.
            for (int i = 0; i < data.ToTargetArg0 && plain.Count > 0; i++)
            {
                int index = Random.Range(0, plain.Count);
                plain[index].ChangeToType(data.ToType[Random.Range(0, data.ToType.Count)], 0);
                m_panScene.ChangeWrapper(plain[index]);
                plain.RemoveAt(index);
            }
        }

        public void FinishPlaySkill()
        {
            m_spawning = null;
            if (m_node != null)
            {
                if (m_skills.Count > 0)
                {
                    // The node is made ready again with its IsBlockSwitched passed on, instead of
                    // being ended.
                    m_node.SetReady(m_node.IsBlockSwitched);
                }
                else
                {
                    m_node.SetEnd();
                }
                // Cleared so that a second call does nothing beyond clearing m_spawning.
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
