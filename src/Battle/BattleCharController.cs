using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// A character in the battle and the side it fights on. Board commands name one as their
    /// target. An enemy has health (its data's Hp) and moves once every AtkRound turns.
    /// </summary>
    public class BattleCharController : MonoBehaviour
    {
        private CharacterGroup m_charGroup;
        private CharacterData m_data;
        private int m_hp;
        private int m_round;

        #region property
        public CharacterGroup CharGroup
        {
            get { return m_charGroup; }
            set { m_charGroup = value; }
        }

        public CharacterData Data
        {
            get { return m_data; }
        }

        public int Hp
        {
            get { return m_hp; }
        }

        public bool IsDead
        {
            get { return m_charGroup == CharacterGroup.Enemy && m_hp <= 0; }
        }
        #endregion

        public void Init(CharacterData data, CharacterGroup group)
        {
            m_data = data;
            m_charGroup = group;
            m_hp = data.Hp;
            m_round = data.AtkRound;
        }

        /// <summary>
        /// Takes damage; the death is reported once, when the health reaches zero.
        /// </summary>
        public void Hurt(int damage)
        {
            if (IsDead || damage <= 0)
            {
                return;
            }
            m_hp = Mathf.Max(0, m_hp - damage);
            GameDebug.Log(m_data.Name + " hp " + m_hp);
            if (m_hp == 0)
            {
                BattlePlayerStateChangeArg arg = new BattlePlayerStateChangeArg();
                arg.controller = this;
                arg.IsDead = true;
                EventSystem.Instance.FireBattlePlayerStateChangeEvent(this, arg);
            }
        }

        /// <summary>
        /// Counts one of the player's turns; true when this one is the enemy's move.
        /// </summary>
        public bool CountTurn()
        {
            if (IsDead || m_data.AtkRound <= 0 || --m_round > 0)
            {
                return false;
            }
            m_round = m_data.AtkRound;
            return true;
        }

        /// <summary>
        /// The skill it moves with: its first active skill, else its normal one.
        /// </summary>
        public SkillData GetAttackSkill()
        {
            int id = m_data.ActiveSkill.Count > 0 ? m_data.ActiveSkill[0] : m_data.NormalSkill;
            return SkillDataManager.Instance.GetData(id);
        }

        /// <summary>
        /// How long its model's attack plays, in seconds.
        /// </summary>
        public float AttackTime
        {
            get
            {
                CharModelData model = CharModelDataManager.Instance.GetData(m_data.ModelId);
                return model != null ? model.AttackTime : 0f;
            }
        }
    }
}
