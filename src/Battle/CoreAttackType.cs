namespace Garvibex.Battle
{
    /// <summary>
    /// How cleared blocks attack: as the characters' normal attack or as a skill.
    /// </summary>
    public enum CoreAttackType
    {
        Normal = 0,
        Skill,
    }
}
