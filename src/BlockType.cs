/*
 * Maps each block kind to its row id in the block table. The six colours take 140001 to 140006,
 * and the skill, time, move and bomb groups each hold six members in that same colour order, so a
 * member's id is its group's first id plus the colour's index.
 */
namespace Garvibex
{
    /// <summary>
    /// Block ids (the block table's rows). The six colours come first, in the colour order of
    /// MatchType; each skill shape then lists the colours in the same order, so colour and shape
    /// arithmetic in CoreDefine holds.
    /// </summary>
    public enum BlockType
    {
        None = 0,
        one = 1,

        /// <summary>
        /// Colour index counts from 0 here: Warrior is 0 and Assassin is 5.
        /// </summary>
        Warrior = 140001,
        Sniper,
        Wizard,
        Healer,
        Supporter,
        Assassin,

        /// <summary>
        /// Each skill shape starts six ids after the previous one: T at 140007, L at 140013, V at
        /// 140019 and H at 140025. For example, Skill_Healer_MatchL is 140013 + 3 = 140016.
        /// </summary>
        Skill_Warrior_MatchT = 140007,
        Skill_Sniper_MatchT,
        Skill_Wizard_MatchT,
        Skill_Healer_MatchT,
        Skill_Supporter_MatchT,
        Skill_Assassin_MatchT,

        Skill_Warrior_MatchL = 140013,
        Skill_Sniper_MatchL,
        Skill_Wizard_MatchL,
        Skill_Healer_MatchL,
        Skill_Supporter_MatchL,
        Skill_Assassin_MatchL,

        Skill_Warrior_MatchV = 140019,
        Skill_Sniper_MatchV,
        Skill_Wizard_MMatchV,
        Skill_Healer_MatchV,
        Skill_Supporter_MatchV,
        Skill_Assassin_MatchV,

        Skill_Warrior_MatchH = 140025,
        Skill_Sniper_MatchH,
        Skill_Wizard_MatchH,
        Skill_Healer_MatchH,
        Skill_Supporter_MatchH,
        Skill_Assassin_MatchH,

        /// <summary>
        /// The time, move and bomb groups keep the colour order too, though they spell the fifth
        /// colour Support.
        /// </summary>
        Time_Warrior = 140031,
        Time_Sniper,
        Time_Wizard,
        Time_Healer,
        Time_Support,
        Time_Assassin,

        Move_Warrior = 140037,
        Move_Sniper,
        Move_Wizard,
        Move_Healer,
        Move_Support,
        Move_Assassin,

        Bomb_Warrior = 140043,
        Bomb_Sniper,
        Bomb_Wizard,
        Bomb_Healer,
        Bomb_Support,
        Bomb_Assassin,

        MatchFive = 140049,

        Frisbee1 = 140050,
        Frisbee2,
        Frisbee3,
        Frisbee4,

        Cloud_1 = 140055,
        Cloud_2,
        Cloud_3,

        Cookie_1 = 140058,
        Cookie_2,
        Cookie_3,
        Cookie_4,
        Cookie_5,

        Bone = 140063,
        MoleNormal = 140064,
        MoleNinja = 140065,

        Shield_Green = 140066,
        Shield_Yellow,
        Shield_White,
        Shield_Blue,
        Shield_Red,
        Shield_Black,

        Energy = 140072,
        Bat = 140073,
        Lantern = 140074,

        Block_Infect_Source = 140075,
        Block_Infect_Target = 140076,
        Block_Inject_TargetTwo = 140077,
        Block_Inject_SourceTwo = 140078,

        /// <summary>
        /// The gift group holds seven members, the extra one after the six colours, so it ends at
        /// 140085.
        /// </summary>
        Gift_Warrior = 140079,
        Gift_Sniper,
        Gift_Wizard,
        Gift_Healer,
        Gift_Support,
        Gift_Assassion,
        Gift_SniperLuckStar,

        Crystal = 140092,
        /// <summary>
        /// The crystal colours restart the colour order at 140102, so Crystal_Assassin is 140107.
        /// </summary>
        Crystal_Warrior = 140102,
        Crystal_Sniper,
        Crystal_Wizard,
        Crystal_Healer,
        Crystal_Support,
        Crystal_Assassin,

        BlankBlock = 140114,
    }
}
