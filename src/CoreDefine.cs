/*
 * Holds the board's fixed constants and a large set of static checks and conversions over integer
 * block ids. Most checks cast an int id to BlockType or PanBlockType and compare it against named
 * members. A few ask the data-manager singletons (BlockInstanceDataManager,
 * BlockTargetDataManager, BlockObstacleDataManager), and several classify ids only by their
 * leading decimal digits. The conversion methods map between a colour MatchType, its plain block,
 * its four shaped skill blocks (T, L, vertical and horizontal four) and that colour's shield,
 * gift, bomb, time, move and crystal blocks. Unknown inputs usually fall back to BlockType.None or
 * an empty list, often after logging an error. The class keeps no per-call state beyond its static
 * tables, so callers need no particular call order.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using Garvibex.Core;


namespace Garvibex {
    /// <summary>
    /// Every member is static and reached as CoreDefine.X. The static readonly arrays below are
    /// shared by reference: readonly stops the field being reassigned, but writing into an element
    /// changes it for every caller.
    /// </summary>
    public static class CoreDefine {

        //行动结束技能释放时长
        public const float SWITCHTIME = 0.2f;

        //格子下沉时预设的高度
        public const int PANBUFFERHEIGHT = 1;
        /// <summary>
        /// These are float constants even though the values are whole numbers, so any arithmetic
        /// that uses them is done in float.
        /// </summary>
        public const float SCREENWIDTH = 640;
        public const float SCREENHEIGHT = 1136;
        /// <summary>
        /// Six colours. This matches the six entries of NORMALTYPES and the range 1..6 that
        /// GetIdFromType accepts.
        /// </summary>
        public static readonly int BLOCK_COLOR_COUNT = 6;
        /// <summary>
        /// The id of the Warrior block is the base for colour offsets. GetIdFromType adds (colour
        /// value − 1) to it, and GetBlockSkillID subtracts it to get how far a colour's plain id
        /// lies from Warrior.
        /// </summary>
        public static readonly int NORMALBLOCKPREFIX = (int)BlockType.Warrior;
        
        /// <summary>
        /// Each of these four is the Warrior skill id for one shape. GetBlockSkillID adds a
        /// colour's offset from Warrior to one of them, so each shape's six skill ids must keep the
        /// same spacing as the plain colour ids. For Warrior the offset is 0, so MatchT gives
        /// TPREFIX itself.
        /// </summary>
        public static readonly int TPREFIX = (int)BlockType.Skill_Warrior_MatchT;
        public static readonly int LPREFIX = (int)BlockType.Skill_Warrior_MatchL;
        public static readonly int VPREFIX = (int)BlockType.Skill_Warrior_MatchV;
        public static readonly int HPREFIX = (int)BlockType.Skill_Warrior_MatchH;

        public static readonly int MatchTypeCOUNT = 5;
        /// <summary>
        /// Board size in cells. With BLOCKLENTH 71, nine cells cover 9 × 71 = 639 units.
        /// </summary>
        public static readonly int PANHEIGHT = 9;
        public static readonly int PANWIDTH = 9;
        public static readonly int COMMANDBARHEIGHT = 7;
        /// <summary>
        /// The order is Warrior, Sniper, Wizard, Healer, Supporter, Assassin, and SKILLTYPS repeats
        /// this colour order inside each shape group. GetAllMatchTypes lists the colours in a
        /// different order, so index positions do not line up between the two.
        /// </summary>
        public static readonly BlockType[] NORMALTYPES = { BlockType.Warrior, BlockType.Sniper, BlockType.Wizard, BlockType.Healer, BlockType.Supporter, BlockType.Assassin };
        /// <summary>
        /// Twenty-four skill ids grouped by shape in the order T, L, V, H, with each group holding
        /// the six colours in NORMALTYPES order. The index is shape × 6 + colour index; for
        /// example, index 13 is Skill_Sniper_MatchV (V group starting at 12, then Sniper).
        /// MatchFive is not in this table.
        /// </summary>
        public static readonly BlockType[] SKILLTYPS = { BlockType.Skill_Warrior_MatchT, BlockType.Skill_Sniper_MatchT, BlockType.Skill_Wizard_MatchT, BlockType.Skill_Healer_MatchT, BlockType.Skill_Supporter_MatchT,
                                               BlockType.Skill_Assassin_MatchT,BlockType.Skill_Warrior_MatchL,BlockType.Skill_Sniper_MatchL,BlockType.Skill_Wizard_MatchL,BlockType.Skill_Healer_MatchL,BlockType.Skill_Supporter_MatchL,
                                               BlockType.Skill_Assassin_MatchL,BlockType.Skill_Warrior_MatchV,BlockType.Skill_Sniper_MatchV,BlockType.Skill_Wizard_MMatchV,BlockType.Skill_Healer_MatchV,BlockType.Skill_Supporter_MatchV,
                                               BlockType.Skill_Assassin_MatchV,BlockType.Skill_Warrior_MatchH,BlockType.Skill_Sniper_MatchH,BlockType.Skill_Wizard_MatchH,BlockType.Skill_Healer_MatchH,BlockType.Skill_Supporter_MatchH,
                                               BlockType.Skill_Assassin_MatchH};
        /// <summary>
        /// −319.5 is minus half of PANWIDTH × BLOCKLENTH = 9 × 71 = 639, so the interval from
        /// −319.5 to 319.5 is exactly 639 units wide on each axis.
        /// </summary>
        public static readonly Vector3 ORIGINPOINT = new Vector3(-319.5f, -319.5f, 0);
        public static readonly int BLOCKLENTH = 71;
        public static readonly Vector3 MAXVECTOR3 = new Vector3(10000, 10000, 10000);


        /// <summary>
        /// Holds the footprint of each multi-cell special block, keyed by its special type. A type
        /// not listed has no entry, and reading a missing key through the indexer throws
        /// KeyNotFoundException, so other types need TryGetValue or ContainsKey. The field is
        /// neither const nor readonly, so it can be reassigned or edited at run time.
        /// </summary>
        public static Dictionary<BlockSpecialType, BlockSize> SpecialBlockSizes = new Dictionary<BlockSpecialType, BlockSize>()
        {
              {BlockSpecialType.Bear_TwoFour,new BlockSize(2, 4)},
              {BlockSpecialType.Bear_FourTwo,new BlockSize(4,2)},
              {BlockSpecialType.Bear_OneTwo,new BlockSize(1,2)},
              {BlockSpecialType.Bear_TweOne,new BlockSize(2,1)},
        };

        /// <summary>
        /// The four edge neighbours of a cell as offsets, each one step along one axis. Diagonals
        /// are not included, so any loop over this array moves only orthogonally.
        /// </summary>
        public static readonly Coordinate[] DIRCOORDINATE = 
        {
             new Coordinate(-1, 0),
             new Coordinate(1, 0),
             new Coordinate(0, 1),
             new Coordinate(0, -1),
        };

        /// <summary>
        /// Maps a MatchType to its plain block id through the enum's underlying value. Values 1
        /// through BLOCK_COLOR_COUNT map to NORMALBLOCKPREFIX + value − 1. Any other value,
        /// including 0 or anything above 6, takes the error branch.
        /// </summary>
        public static int GetIdFromType(MatchType type)
        {
            //找出该类型的id
            int typeInt = (int)type;
            int targetId = 0;
            if (typeInt > 0 && typeInt <= BLOCK_COLOR_COUNT)
            {
                // Example: an underlying value of 4 gives NORMALBLOCKPREFIX + 3. This relies on
                // the plain colour ids being consecutive from Warrior in the same order as the
                // MatchType values.
                targetId = typeInt + NORMALBLOCKPREFIX - 1;
            }
            else
            {
                targetId = NORMALBLOCKPREFIX;
                // Bad input is logged but still returns a usable id, the first plain block, so the
                // caller carries on with that block instead of failing.
                GameDebug.LogError("Error to get ID from type");
            };

            return targetId;
        }

        /// <summary>
        /// Looks up the block's instance data and judges it by MatchData.MatchType, not by the id's
        /// own BlockType. An id with no data, or whose data has Id 0, is not matchable.
        /// </summary>
        public static bool IsMatchable(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);

            if (data != null && data.Id != 0)
            {
                MatchType type = data.MatchData.MatchType;
                // Hands off to the MatchType overload, so the data table's match type decides the
                // result.
                return IsMatchable(type);
            }
            return false;
        }

        /// <summary>
        /// True only for the six colour match types. Any other MatchType value, including None,
        /// gives false.
        /// </summary>
        public static bool IsMatchable(MatchType type)
        {
            if (type == MatchType.Assassin ||
                type == MatchType.Healer ||
                type == MatchType.Sniper ||
                type == MatchType.Supporter ||
                type == MatchType.Warrior ||
                type == MatchType.Wizard)
            {
                return true;
            }

            return false;
        }

        public static bool IsPanRoll(int id)
        {
            // Reads the id as a PanBlockType, so the answer only means something for pan-layer
            // ids. Only Roll gives true.
            PanBlockType type = (PanBlockType)id;
            if (type == PanBlockType.Roll)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the target's CoreBlockTargetData lists id in its MatchIDs. A target with no
        /// data gives false instead of throwing.
        /// </summary>
        public static bool IsTargetMatch(int id, int target)
        {
            CoreBlockTargetData data = BlockTargetDataManager.Instance.GetData(target);

            if (data != null && data.MatchIDs.Contains(id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For this check, an id is an obstacle exactly when the obstacle data manager contains it.
        /// No BlockType values are consulted.
        /// </summary>
        public static bool IsObstacle(int id)
        {
            return BlockObstacleDataManager.Instance.Contains(id);
        }

        /// <summary>
        /// Casts to BlockType and hands off to the typed overload.
        /// </summary>
        public static bool IsSkill(int id)
        {
            BlockType type = (BlockType)id;
            return IsSkill(type);
        }

        /// <summary>
        /// Any shaped skill (L, a four in a line, or T) counts, and so does the colourless
        /// MatchFive. IsSkillAndNotFive is the same test without MatchFive.
        /// </summary>
        public static bool IsSkill(BlockType type)
        {
            if (IsL(type) || IsFour(type) || IsT(type) || type == BlockType.MatchFive)
            {
                return true;
            }

            return false;
        }


        public static bool IsSkillAndNotFive(BlockType type)
        {
            if (IsL(type) || IsFour(type) || IsT(type))
            {
                return true;
            }

            return false;
        }

        public static bool IsSkillAndNotFive(int id)
        {
            BlockType type = (BlockType)id;
            return IsSkillAndNotFive(type);
        }

        /// <summary>
        /// Seven gift types: one per colour plus Gift_SniperLuckStar, which MatchTypeToGift also
        /// returns for Sniper.
        /// </summary>
        public static bool IsGift(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Gift_Assassion ||
                type == BlockType.Gift_Healer ||
                type == BlockType.Gift_Sniper ||
                type == BlockType.Gift_Support ||
                type == BlockType.Gift_Warrior ||
                type == BlockType.Gift_Wizard ||
                type == BlockType.Gift_SniperLuckStar)
            {
                return true;
            }

            return false;
        }


        public static bool IsEnergy(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Energy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Six shields, one per colour. MatchTypeToShield and ShieldTypeToMatchType convert between
        /// these and the colours.
        /// </summary>
        public static bool IsShield(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Shield_Black ||
                type == BlockType.Shield_Blue ||
                type == BlockType.Shield_Green ||
                type == BlockType.Shield_Red ||
                type == BlockType.Shield_White ||
                type == BlockType.Shield_Yellow)
            {
                return true;
            }

            return false;
        }


        public static bool IsBone(int id)
        {
            BlockType type = (BlockType)id;
            bool ret = type == BlockType.Bone;
            return ret;
        }

        /// <summary>
        /// Unlike the fixed lists around it, this reads the instance data and tests its AddType.
        /// The answer therefore depends on the data table rather than on particular BlockType
        /// values.
        /// </summary>
        public static bool IsAdd(int id)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            return data.AddType != AddType.None;
        }

        /// <summary>
        /// A fixed list of the six colour-specific Time_ blocks, which are exactly what
        /// MatchTypeToAddTime produces. Compare IsAdd, which asks the data table instead.
        /// </summary>
        public static bool IsAddTime(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Time_Healer ||
                type == BlockType.Time_Assassin ||
                type == BlockType.Time_Sniper ||
                type == BlockType.Time_Support ||
                type == BlockType.Time_Warrior ||
                type == BlockType.Time_Wizard)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The six Move_ blocks, which are exactly what MatchTypeToAddMove produces.
        /// </summary>
        public static bool IsAddMove(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Move_Assassin ||
                type == BlockType.Move_Healer ||
                type == BlockType.Move_Sniper ||
                type == BlockType.Move_Support ||
                type == BlockType.Move_Warrior ||
                type == BlockType.Move_Wizard)
            {
                return true;
            }

            return false;
        }

        public static bool IsJam(int id)
        {
            // Reads the id as a PanBlockType. All three Jam levels and both Space levels count.
            PanBlockType type = (PanBlockType)id;
            if (type == PanBlockType.Jamx1 ||
                type == PanBlockType.Jamx2 ||
                type == PanBlockType.Jamx3 ||
                type == PanBlockType.Spacex1 ||
                type == PanBlockType.Spacex2)
            {
                return true;
            }

            return false;
        }

        public static bool IsJuice(int id)
        {
            PanBlockType type = (PanBlockType)id;
            return type == PanBlockType.Juice;
        }

        /// <summary>
        /// The six colour bombs, which are exactly what MatchTypeToBomb produces.
        /// </summary>
        public static bool IsBomb(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Bomb_Assassin ||
                type == BlockType.Bomb_Healer ||
                type == BlockType.Bomb_Sniper ||
                type == BlockType.Bomb_Support ||
                type == BlockType.Bomb_Warrior ||
                type == BlockType.Bomb_Wizard)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// All five Cookie levels count. Levels 2 to 5 are also multi-life blocks and drop one
        /// level per elimination in GetNextIdAfterEliminate.
        /// </summary>
        public static bool IsCookie(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Cookie_1 ||
                type == BlockType.Cookie_2 ||
                type == BlockType.Cookie_3 ||
                type == BlockType.Cookie_4 ||
                type == BlockType.Cookie_5)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Only the four Frisbee levels count as collect blocks.
        /// </summary>
        public static bool IsCollectBlock(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Frisbee1 ||
                type == BlockType.Frisbee2 ||
                type == BlockType.Frisbee3 ||
                type == BlockType.Frisbee4)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Covers the infect and inject blocks, both sources and targets. Of these, only
        /// Block_Infect_Source has a successor in GetNextIdAfterEliminate, where it becomes
        /// Block_Infect_Target.
        /// </summary>
        public static bool IsInjection(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Block_Infect_Source ||
                type == BlockType.Block_Infect_Target ||
                  type == BlockType.Block_Inject_SourceTwo ||
                   type == BlockType.Block_Inject_TargetTwo)
            {
                return true;
            }

            return false;
        }

        public static bool IsCrystal(int id)
        {
            BlockType type = (BlockType)id;
            // Because && binds tighter than ||, this reads as (id in the inclusive range
            // 140102..140107) or (id is Crystal). The range covers six consecutive ids.
            if ((int)type >= 140102 && (int)type <= 140107 ||
                type == BlockType.Crystal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the single Crystal type, which IsCrystal also accepts on top of its numeric range.
        /// </summary>
        public static bool IsCrystalRandom(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Crystal)
            {
                return true;
            }

            return false;
        }

        public static bool IsMole(int id)
        {
            // Only the two mole types, MoleNinja and MoleNormal, count.
            BlockType type = (BlockType)id;
            if (type == BlockType.MoleNinja ||
                type == BlockType.MoleNormal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three Cloud levels count. Cloud_2 and Cloud_3 are multi-life and drop one level per
        /// elimination.
        /// </summary>
        public static bool IsCloud(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Cloud_1 ||
                type == BlockType.Cloud_2 ||
                type == BlockType.Cloud_3)
            {
                return true;
            }
            return false;
        }

        public static bool IsBat(int id)
        {
            BlockType type = (BlockType)id;
            return type == BlockType.Bat;
        }


        public static bool IsBlankBlock(int id)
        {
            BlockType type = (BlockType)id;
            return type == BlockType.BlankBlock;
        }

        /// <summary>
        /// Only Lantern counts. This check does not consult SpecialBlockSizes, and none of that
        /// table's Bear types pass it.
        /// </summary>
        public static bool IsBigBlock(int id)
        {
            BlockType type = (BlockType)id;
            return type == BlockType.Lantern;
        }


        /// <summary>
        /// True for any of the nine In_ members or the nine Out_ members.
        /// </summary>
        public static bool IsTransporter(TransporterType type)
        {
            return IsTransporterIn(type) || IsTransporterOut(type);
        }

        public static bool IsTransporterIn(TransporterType type)
        {
            if (type == TransporterType.In_0 ||
                type == TransporterType.In_1 ||
                type == TransporterType.In_2 ||
                type == TransporterType.In_3 ||
                type == TransporterType.In_4 ||
                type == TransporterType.In_5 ||
                type == TransporterType.In_6 ||
                type == TransporterType.In_7 ||
                type == TransporterType.In_8)
            {
                return true;
            }

            return false;
        }

        public static bool IsTransporterOut(TransporterType type)
        {
            if (type == TransporterType.Out_0 ||
                type == TransporterType.Out_1 ||
                type == TransporterType.Out_2 ||
                type == TransporterType.Out_3 ||
                type == TransporterType.Out_4 ||
                type == TransporterType.Out_5 ||
                type == TransporterType.Out_6 ||
                type == TransporterType.Out_7 ||
                type == TransporterType.Out_8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs an entrance with an exit by the text after the underscore in their enum names. For
        /// example, In_3 and Out_3 both end in "_3" and match, while In_3 and Out_4 do not. Passing
        /// them in the wrong roles, such as an Out_ as inType, returns false.
        /// </summary>
        public static bool IsTransporterMatch(TransporterType inType, TransporterType outType)
        {

            if (IsTransporterIn(inType) && IsTransporterOut(outType))
            {
                // ToString gives the member name, such as "In_3", because the checks above admit
                // only named members.
                string inTypeStr = inType.ToString();
                string outTypeStr = outType.ToString();

                if (!string.IsNullOrEmpty(inTypeStr) && !string.IsNullOrEmpty(outTypeStr))
                {
                    // Substring starting at the underscore keeps the underscore, so the comparison
                    // is between suffixes like "_3". Every admitted name contains an underscore,
                    // so IndexOf finds one in both strings.
                    return inTypeStr.Substring(inTypeStr.IndexOf('_')) == outTypeStr.Substring(outTypeStr.IndexOf("_"));
                }
            }

            return false;
        }

        /// <summary>
        /// Blocks that survive a hit by turning into another form: Cloud_2, Cloud_3, Cookie_2 to
        /// Cookie_5, and Block_Inject_SourceTwo. The level-1 forms are not listed.
        /// </summary>
        public static bool IsMutilLifeBlock(int id)
        {
            BlockType type = (BlockType)id;
            if (type == BlockType.Cloud_2 ||
                type == BlockType.Cloud_3 ||

                type == BlockType.Cookie_2 ||
                type == BlockType.Cookie_3 ||
                type == BlockType.Cookie_4 ||
                type == BlockType.Cookie_5 ||
                type == BlockType.Block_Inject_SourceTwo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gives the id a block turns into after one elimination, one level down: Cloud_3 becomes
        /// Cloud_2, Cookie_5 becomes Cookie_4, and Block_Infect_Source becomes Block_Infect_Target.
        /// Every other id, including the lowest levels, takes the default branch and yields
        /// (int)BlockType.None.
        /// </summary>
        public static int GetNextIdAfterEliminate(int id)
        {
            BlockType type = (BlockType)id;

            BlockType resultType = BlockType.None;
            switch (type)
            {
                case BlockType.Cloud_2:
                    resultType = BlockType.Cloud_1;
                    break;
                case BlockType.Cloud_3:
                    resultType = BlockType.Cloud_2;
                    break;
                case BlockType.Cookie_2:
                    resultType = BlockType.Cookie_1;
                    break;
                case BlockType.Cookie_3:
                    resultType = BlockType.Cookie_2;
                    break;
                case BlockType.Cookie_4:
                    resultType = BlockType.Cookie_3;
                    break;
                case BlockType.Cookie_5:
                    resultType = BlockType.Cookie_4;
                    break;
                case BlockType.Block_Infect_Source:
                    resultType = BlockType.Block_Infect_Target;
                    break;
                default:
                    break;
            }

            return (int)resultType;
        }


        /// <summary>
        /// Follows GetNextIdAfterEliminate and returns the last id reached before a step gives 0,
        /// which is the form left after repeated hits. Example: Cookie_4 goes to Cookie_3, then
        /// Cookie_2, then Cookie_1, whose lookup takes the default branch and ends the walk.
        /// </summary>
        public static int GetLastIdAfterEliminate(int id)
        {
            int result = 0;
            int curId = id;
            // The do-while records the input before its first lookup, so an id with no successor
            // is returned unchanged.
            do
            {
                result = curId;
                curId = GetNextIdAfterEliminate(result);
            } while (curId != 0);
            return result;
        }


        public static bool IsNormal(int id)
        {
            BlockType type = (BlockType)id;
            return IsNormal(type);
        }

        /// <summary>
        /// The same six colours as NORMALTYPES, tested here against the enum rather than the array.
        /// </summary>
        public static bool IsNormal(BlockType type)
        {
            if (type == BlockType.Warrior ||
                type == BlockType.Sniper ||
                type == BlockType.Healer ||
                type == BlockType.Supporter ||
                type == BlockType.Wizard ||
                type == BlockType.Assassin)
            {
                return true;
            }

            return false;
        }

        public static bool IsPanBlock(int id)
        {
            // Classifies by the leading decimal digits, not by enum value. Any id whose text
            // starts with "16", such as 16 or 1603, qualifies. A negative id's text starts with
            // '-', so it never matches.
            string idStr = id.ToString();
            return idStr.StartsWith("16");
        }

        public static bool IsRandomBlock(int id)
        {
            // Only id 0 qualifies.
            return id == 0;
        }

        public static bool IsBlock(int id)
        {
            // The same digit-prefix test with "14". Ids in IsCrystal's range 140102..140107 also
            // start with 14, so they pass here too.
            string idStr = id.ToString();
            return idStr.StartsWith("14");
        }

        public static bool IsSpecial(int id)
        {
            // Prefix "20". IsWeekBattle uses a numeric bound instead, so 2050 passes here but not
            // there, while 300000 passes there but not here.
            string idStr = id.ToString();
            return idStr.StartsWith("20");
        }

        public static bool IsBuff(int id)
        {
            string idStr = id.ToString();
            // The same prefix test with "70". IsPropers uses "90" and IsBelt uses "23".
            return idStr.StartsWith("70");
        }

        public static bool IsPropers(int id)
        {
            string idStr = id.ToString();
            return idStr.StartsWith("90");
        }

        public static bool IsBelt(int id)
        {
            string idStr = id.ToString();
            return idStr.StartsWith("23");
        }

        public static bool IsWeekBattle(int id)
        {
            // A plain threshold: every id from 200000 upward, whatever its digits.
            return id >= 200000;
        }

        /// <summary>
        /// Chooses the skill block a colour earns from the method that found the match. Column
        /// gives the vertical four (V), Row the horizontal four (H), X the T skill, and either
        /// square method the L skill. Cross, the lean methods and any other method log an error and
        /// return BlockType.None, and so does a non-colour MatchType.
        /// </summary>
        public static BlockType NormalToSkill(MatchType matchType, FindBlockMethods explodeType)
        {
            BlockType type = BlockType.None;
            switch (matchType)
            {
                //这几种类型悉数处理完成
                case MatchType.Assassin:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        type = BlockType.Skill_Assassin_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Assassin_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Assassin_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Assassin_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Healer:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        type = BlockType.Skill_Healer_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Healer_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Healer_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Healer_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Sniper:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        type = BlockType.Skill_Sniper_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Sniper_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Sniper_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Sniper_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Supporter:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        type = BlockType.Skill_Supporter_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Supporter_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Supporter_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Supporter_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Warrior:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        type = BlockType.Skill_Warrior_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Warrior_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Warrior_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Warrior_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Wizard:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        // The vertical Wizard skill is named Skill_Wizard_MMatchV wherever this
                        // class uses it, so a search for Skill_Wizard_MatchV finds nothing.
                        type = BlockType.Skill_Wizard_MMatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        type = BlockType.Skill_Wizard_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        type = BlockType.Skill_Wizard_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        type = BlockType.Skill_Wizard_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                default:
                    Debug.LogError("Error to Find Skill");
                    break;
            }

            return type;
        }

        /// <summary>
        /// Colour to shield: Assassin→Black, Healer→Blue, Sniper→Yellow, Supporter→Red,
        /// Warrior→Green, Wizard→White. ShieldTypeToMatchType is the exact inverse. Other inputs
        /// are logged through Debug.Log rather than LogError and return None.
        /// </summary>
        public static BlockType MatchTypeToShield(MatchType type)
        {
            BlockType bType = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    bType = BlockType.Shield_Black;
                    break;
                case MatchType.Healer:
                    bType = BlockType.Shield_Blue;
                    break;
                case MatchType.Sniper:
                    bType = BlockType.Shield_Yellow;
                    break;
                case MatchType.Supporter:
                    bType = BlockType.Shield_Red;
                    break;
                case MatchType.Warrior:
                    bType = BlockType.Shield_Green;
                    break;
                case MatchType.Wizard:
                    bType = BlockType.Shield_White;
                    break;
                default:
                    Debug.Log("Match To Shield Error !");
                    break;
            }

            return bType;
        }



        /// <summary>
        /// The inverse of MatchTypeToShield. Input that is not a shield returns MatchType.None
        /// without logging.
        /// </summary>
        public static MatchType ShieldTypeToMatchType(BlockType type)
        {
            MatchType matchType = MatchType.None;
            switch (type)
            {
                case BlockType.Shield_Black:
                    matchType = MatchType.Assassin;
                    break;
                case BlockType.Shield_Blue:
                    matchType = MatchType.Healer;
                    break;
                case BlockType.Shield_Yellow:
                    matchType = MatchType.Sniper;
                    break;
                case BlockType.Shield_Red:
                    matchType = MatchType.Supporter;
                    break;
                case BlockType.Shield_Green:
                    matchType = MatchType.Warrior;
                    break;
                case BlockType.Shield_White:
                    matchType = MatchType.Wizard;
                    break;
                default:
                    break;
            }

            return matchType;
        }

        /// <summary>
        /// Builds a new list on every call. Each colour gets one gift id, except Sniper, which gets
        /// both Gift_Sniper and Gift_SniperLuckStar. A non-colour input is logged and returns an
        /// empty list, so a caller that picks an element must check Count first.
        /// </summary>
        public static List<int> MatchTypeToGift(MatchType type)
        {
            List<int> result = new List<int>();
            switch (type)
            {
                case MatchType.Assassin:
                    result.Add((int)BlockType.Gift_Assassion);
                    break;
                case MatchType.Healer:
                    result.Add((int)BlockType.Gift_Healer);
                    break;
                case MatchType.Sniper:
                    result.Add((int)BlockType.Gift_Sniper);
                    result.Add((int)BlockType.Gift_SniperLuckStar);
                    break;
                case MatchType.Supporter:
                    result.Add((int)BlockType.Gift_Support);
                    break;
                case MatchType.Warrior:
                    result.Add((int)BlockType.Gift_Warrior);
                    break;
                case MatchType.Wizard:
                    result.Add((int)BlockType.Gift_Wizard);
                    break;
                default:
                    Debug.Log("Match To Gift Error !");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Colour to bomb, covering the six types IsBomb accepts. Any other input is logged through
        /// Debug.Log and gives None.
        /// </summary>
        public static BlockType MatchTypeToBomb(MatchType type)
        {
            BlockType bType = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    bType = BlockType.Bomb_Assassin;
                    break;
                case MatchType.Healer:
                    bType = BlockType.Bomb_Healer;
                    break;
                case MatchType.Sniper:
                    bType = BlockType.Bomb_Sniper;
                    break;
                case MatchType.Supporter:
                    bType = BlockType.Bomb_Support;
                    break;
                case MatchType.Warrior:
                    bType = BlockType.Bomb_Warrior;
                    break;
                case MatchType.Wizard:
                    bType = BlockType.Bomb_Wizard;
                    break;
                default:
                    Debug.Log("Match To Bomb Error !");
                    break;
            }

            return bType;
        }

        /// <summary>
        /// Colour to time block. A bad input logs an error and returns None.
        /// </summary>
        public static BlockType MatchTypeToAddTime(MatchType type)
        {
            BlockType bType = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    bType = BlockType.Time_Assassin;
                    break;
                case MatchType.Healer:
                    bType = BlockType.Time_Healer;
                    break;
                case MatchType.Sniper:
                    bType = BlockType.Time_Sniper;
                    break;
                case MatchType.Supporter:
                    bType = BlockType.Time_Support;
                    break;
                case MatchType.Warrior:
                    bType = BlockType.Time_Warrior;
                    break;
                case MatchType.Wizard:
                    bType = BlockType.Time_Wizard;
                    break;
                default:
                    Debug.LogError("Match Type to Add Time Error");
                    break;
            }
            return bType;
        }

        /// <summary>
        /// Colour to move block. Like MatchTypeToAddTime, a bad input logs an error and returns
        /// None.
        /// </summary>
        public static BlockType MatchTypeToAddMove(MatchType type)
        {
            BlockType bType = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    bType = BlockType.Move_Assassin;
                    break;
                case MatchType.Healer:
                    bType = BlockType.Move_Healer;
                    break;
                case MatchType.Sniper:
                    bType = BlockType.Move_Sniper;
                    break;
                case MatchType.Supporter:
                    bType = BlockType.Move_Support;
                    break;
                case MatchType.Warrior:
                    bType = BlockType.Move_Warrior;
                    break;
                case MatchType.Wizard:
                    bType = BlockType.Move_Wizard;
                    break;
                default:
                    Debug.LogError("Match Type to Add Move Error");
                    break;
            }
            return bType;
        }

        /// <summary>
        /// Returns the colour's T skill as an int. A non-colour input logs an error and returns
        /// (int)BlockType.None.
        /// </summary>
        public static int MatchTypeToTType(MatchType type)
        {
            BlockType res;
            switch (type)
            {
                case MatchType.Warrior:
                    res = BlockType.Skill_Warrior_MatchT;
                    break;
                case MatchType.Sniper:
                    res = BlockType.Skill_Sniper_MatchT;
                    break;
                case MatchType.Wizard:
                    res = BlockType.Skill_Wizard_MatchT;
                    break;
                case MatchType.Healer:
                    res = BlockType.Skill_Healer_MatchT;
                    break;
                case MatchType.Supporter:
                    res = BlockType.Skill_Supporter_MatchT;
                    break;
                case MatchType.Assassin:
                    res = BlockType.Skill_Assassin_MatchT;
                    break;
                default:
                    Debug.LogError("Wrong match type: " + type.ToString());
                    res = BlockType.None;
                    break;
            }

            return (int)res;
        }

        /// <summary>
        /// Colour to plain block id. GetBlockSkillID uses this to find the colour's distance from
        /// the Warrior block.
        /// </summary>
        public static int MatchTypeToBlockType(MatchType type)
        {
            BlockType res;
            switch (type)
            {
                case MatchType.Warrior:
                    res = BlockType.Warrior;
                    break;
                case MatchType.Sniper:
                    res = BlockType.Sniper;
                    break;
                case MatchType.Wizard:
                    res = BlockType.Wizard;
                    break;
                case MatchType.Healer:
                    res = BlockType.Healer;
                    break;
                case MatchType.Supporter:
                    res = BlockType.Supporter;
                    break;
                case MatchType.Assassin:
                    res = BlockType.Assassin;
                    break;
                default:
                    Debug.LogError("Wrong type to get skill : " + type.ToString());
                    res = BlockType.None;
                    break;
            }
            return (int)res;
        }

        /// <summary>
        /// Builds a skill id arithmetically by adding the colour's distance from the Warrior block
        /// to the Warrior skill id of the chosen shape. Example: Warrior with MatchL gives Warrior
        /// − NORMALBLOCKPREFIX + LPREFIX = 0 + LPREFIX, the Warrior L skill. This depends on every
        /// shape's six skill ids keeping the same spacing and colour order as the plain ids.
        /// </summary>
        public static int GetBlockSkillID(MatchType type, MatchMethod method)
        {
            int blockSkillPrefix = 0;
            int blockID = MatchTypeToBlockType(type);
            switch (method)
            {
                case MatchMethod.MatchT:
                    blockSkillPrefix = CoreDefine.TPREFIX;
                    break;
                case MatchMethod.MatchL:
                    blockSkillPrefix = CoreDefine.LPREFIX;
                    break;
                case MatchMethod.MatchFourV:
                    blockSkillPrefix = CoreDefine.VPREFIX;
                    break;
                case MatchMethod.MatchFourH:
                    blockSkillPrefix = CoreDefine.HPREFIX;
                    break;
                case MatchMethod.MatchFive:
                    blockSkillPrefix = (int)BlockType.MatchFive;
                    break;
                default:
                    Debug.LogError("Please check the method ");
                    break;
            }
            // MatchFive ignores colour and returns the MatchFive id. An unrecognised method leaves
            // the prefix at 0, so this branch then returns only the colour's offset from Warrior.
            if (method != MatchMethod.MatchFive)
            {
                return blockID - NORMALBLOCKPREFIX + blockSkillPrefix;
            }
            else
            {
                return blockSkillPrefix;
            }
        }

        /// <summary>
        /// Returns a new list on each call, in the order Warrior, Sniper, Healer, Supporter,
        /// Wizard, Assassin, which differs from NORMALTYPES. Callers may change the returned list
        /// without affecting anyone else.
        /// </summary>
        public static List<MatchType> GetAllMatchTypes()
        {
            return new List<MatchType>() { MatchType.Warrior, MatchType.Sniper, MatchType.Healer, MatchType.Supporter, MatchType.Wizard, MatchType.Assassin };
        }

        /// <summary>
        /// Only the six plain colours convert. Skill, crystal or any other blocks log an error and
        /// give None.
        /// </summary>
        public static BlockType NormalToCrystal(BlockType type)
        {
            BlockType res = BlockType.None;
            switch (type)
            {
                case BlockType.Warrior:
                    res = BlockType.Crystal_Warrior;
                    break;
                case BlockType.Sniper:
                    res = BlockType.Crystal_Sniper;
                    break;
                case BlockType.Wizard:
                    res = BlockType.Crystal_Wizard;
                    break;
                case BlockType.Healer:
                    res = BlockType.Crystal_Healer;
                    break;
                case BlockType.Supporter:
                    res = BlockType.Crystal_Support;
                    break;
                case BlockType.Assassin:
                    res = BlockType.Crystal_Assassin;
                    break;
                default:
                    Debug.LogError("Wrong type to Crystal : " + type.ToString());
                    res = BlockType.None;
                    break;
            }
            return res;
        }

        public static bool IsT(int id)
        {
            return IsT((BlockType)id);
        }

        /// <summary>
        /// The six T skills, one per colour.
        /// </summary>
        public static bool IsT(BlockType type)
        {
            if (type == BlockType.Skill_Warrior_MatchT ||
                type == BlockType.Skill_Sniper_MatchT ||
                type == BlockType.Skill_Wizard_MatchT ||
                type == BlockType.Skill_Healer_MatchT ||
                type == BlockType.Skill_Supporter_MatchT ||
                type == BlockType.Skill_Assassin_MatchT)
            {
                return true;
            }
            return false;
        }

        public static bool IsFour(int id)
        {
            return IsFour((BlockType)id);
        }

        /// <summary>
        /// Both the horizontal (H) and vertical (V) fours of each colour, twelve in all. The Wizard
        /// vertical is Skill_Wizard_MMatchV.
        /// </summary>
        public static bool IsFour(BlockType type)
        {
            if (type == BlockType.Skill_Warrior_MatchH ||
              type == BlockType.Skill_Warrior_MatchV ||
              type == BlockType.Skill_Sniper_MatchH ||
              type == BlockType.Skill_Sniper_MatchV ||
              type == BlockType.Skill_Wizard_MatchH ||
              type == BlockType.Skill_Wizard_MMatchV ||
              type == BlockType.Skill_Healer_MatchH ||
              type == BlockType.Skill_Healer_MatchV ||
              type == BlockType.Skill_Supporter_MatchH ||
              type == BlockType.Skill_Supporter_MatchV ||
              type == BlockType.Skill_Assassin_MatchH ||
              type == BlockType.Skill_Assassin_MatchV)
            {
                return true;
            }
            return false;
        }

        public static bool IsL(int id)
        {
            return IsL((BlockType)id);
        }

        /// <summary>
        /// The six L skills, one per colour.
        /// </summary>
        public static bool IsL(BlockType type)
        {
            if (type == BlockType.Skill_Wizard_MatchL ||
            type == BlockType.Skill_Sniper_MatchL ||
            type == BlockType.Skill_Warrior_MatchL ||
            type == BlockType.Skill_Healer_MatchL ||
            type == BlockType.Skill_Supporter_MatchL ||
            type == BlockType.Skill_Assassin_MatchL)
            {
                return true;
            }
            return false;
        }

        public static bool IsFive(int id)
        {
            BlockType type = (BlockType)id;
            return IsFive(type);
        }

        /// <summary>
        /// Only the single MatchFive type, which has no colour.
        /// </summary>
        public static bool IsFive(BlockType type)
        {
            if (type == BlockType.MatchFive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both four-in-a-line skills of a plain colour, H first then V. Any other id returns an
        /// empty list without logging.
        /// </summary>
        public static List<BlockType> NormalToFour(int id)
        {
            List<BlockType> result = new List<BlockType>();
            BlockType type = (BlockType)id;
            switch (type)
            {
                case BlockType.Assassin:
                    result.Add(BlockType.Skill_Assassin_MatchH);
                    result.Add(BlockType.Skill_Assassin_MatchV);
                    break;
                case BlockType.Healer:
                    result.Add(BlockType.Skill_Healer_MatchH);
                    result.Add(BlockType.Skill_Healer_MatchV);
                    break;
                case BlockType.Sniper:
                    result.Add(BlockType.Skill_Sniper_MatchH);
                    result.Add(BlockType.Skill_Sniper_MatchV);
                    break;
                case BlockType.Supporter:
                    result.Add(BlockType.Skill_Supporter_MatchH);
                    result.Add(BlockType.Skill_Supporter_MatchV);
                    break;
                case BlockType.Warrior:
                    result.Add(BlockType.Skill_Warrior_MatchH);
                    result.Add(BlockType.Skill_Warrior_MatchV);
                    break;
                case BlockType.Wizard:
                    result.Add(BlockType.Skill_Wizard_MatchH);
                    result.Add(BlockType.Skill_Wizard_MMatchV);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// All four shaped skills of a plain colour, in the order H, L, T, V; MatchFive is not
        /// included. An id that is not a plain colour logs an error and returns an empty list.
        /// </summary>
        public static List<BlockType> NormalToSkill(int id)
        {
            List<BlockType> result = new List<BlockType>();
            BlockType type = (BlockType)id;
            switch (type)
            {
                case BlockType.Assassin:
                    result.Add(BlockType.Skill_Assassin_MatchH);
                    result.Add(BlockType.Skill_Assassin_MatchL);
                    result.Add(BlockType.Skill_Assassin_MatchT);
                    result.Add(BlockType.Skill_Assassin_MatchV);
                    break;
                case BlockType.Healer:
                    result.Add(BlockType.Skill_Healer_MatchH);
                    result.Add(BlockType.Skill_Healer_MatchL);
                    result.Add(BlockType.Skill_Healer_MatchT);
                    result.Add(BlockType.Skill_Healer_MatchV);
                    break;
                case BlockType.Sniper:
                    result.Add(BlockType.Skill_Sniper_MatchH);
                    result.Add(BlockType.Skill_Sniper_MatchL);
                    result.Add(BlockType.Skill_Sniper_MatchT);
                    result.Add(BlockType.Skill_Sniper_MatchV);
                    break;
                case BlockType.Supporter:
                    result.Add(BlockType.Skill_Supporter_MatchH);
                    result.Add(BlockType.Skill_Supporter_MatchL);
                    result.Add(BlockType.Skill_Supporter_MatchT);
                    result.Add(BlockType.Skill_Supporter_MatchV);
                    break;
                case BlockType.Warrior:
                    result.Add(BlockType.Skill_Warrior_MatchH);
                    result.Add(BlockType.Skill_Warrior_MatchL);
                    result.Add(BlockType.Skill_Warrior_MatchT);
                    result.Add(BlockType.Skill_Warrior_MatchV);
                    break;
                case BlockType.Wizard:
                    result.Add(BlockType.Skill_Wizard_MatchH);
                    result.Add(BlockType.Skill_Wizard_MatchL);
                    result.Add(BlockType.Skill_Wizard_MatchT);
                    result.Add(BlockType.Skill_Wizard_MMatchV);
                    break;
                default:
                    Debug.LogError("Normal to Skill Error" + type.ToString());
                    break;
            }
            return result;
        }

        public static BlockType SkillToNormal(int id)
        {
            BlockType type = (BlockType)id;
            return SkillToNormal(type);
        }

        /// <summary>
        /// Strips the shape from a skill to get its plain colour block. Plain blocks, MatchFive and
        /// everything else log an error and return None, so check IsSkillAndNotFive first when the
        /// input might not be a shaped skill.
        /// </summary>
        public static BlockType SkillToNormal(BlockType type)
        {
            BlockType res = BlockType.None;

            switch (type)
            {
                case BlockType.Skill_Assassin_MatchT:
                case BlockType.Skill_Assassin_MatchL:
                case BlockType.Skill_Assassin_MatchV:
                case BlockType.Skill_Assassin_MatchH:
                    res = BlockType.Assassin;
                    break;
                case BlockType.Skill_Healer_MatchT:
                case BlockType.Skill_Healer_MatchL:
                case BlockType.Skill_Healer_MatchV:
                case BlockType.Skill_Healer_MatchH:
                    res = BlockType.Healer;
                    break;
                case BlockType.Skill_Sniper_MatchT:
                case BlockType.Skill_Sniper_MatchL:
                case BlockType.Skill_Sniper_MatchV:
                case BlockType.Skill_Sniper_MatchH:
                    res = BlockType.Sniper;
                    break;

                case BlockType.Skill_Supporter_MatchT:
                case BlockType.Skill_Supporter_MatchL:
                case BlockType.Skill_Supporter_MatchV:
                case BlockType.Skill_Supporter_MatchH:
                    res = BlockType.Supporter;
                    break;

                case BlockType.Skill_Warrior_MatchT:
                case BlockType.Skill_Warrior_MatchL:
                case BlockType.Skill_Warrior_MatchV:
                case BlockType.Skill_Warrior_MatchH:
                    res = BlockType.Warrior;
                    break;

                case BlockType.Skill_Wizard_MatchT:
                case BlockType.Skill_Wizard_MatchL:
                case BlockType.Skill_Wizard_MMatchV:
                case BlockType.Skill_Wizard_MatchH:
                    res = BlockType.Wizard;
                    break;
                default:
                    Debug.LogError("Please Check Input type");
                    break;
            }

            return res;
        }

        /// <summary>
        /// Like SkillToNormal, but it also passes plain colour blocks through unchanged. Anything
        /// else returns None without logging, which makes this the lenient way to get a block's
        /// colour type.
        /// </summary>
        public static BlockType GetSkillType(BlockType blockType)
        {
            BlockType tBlockType = BlockType.None;
            if (blockType == BlockType.Warrior ||
                blockType == BlockType.Sniper ||
                blockType == BlockType.Wizard ||
                blockType == BlockType.Healer ||
                blockType == BlockType.Supporter ||
                blockType == BlockType.Assassin)
            {
                tBlockType = blockType;
            }
            else
            {
                // There is no default case, so a type that is neither plain nor a shaped skill
                // leaves tBlockType at None.
                switch (blockType)
                {
                    case BlockType.Skill_Assassin_MatchT:
                    case BlockType.Skill_Assassin_MatchL:
                    case BlockType.Skill_Assassin_MatchV:
                    case BlockType.Skill_Assassin_MatchH:
                        tBlockType = BlockType.Assassin;
                        break;
                    case BlockType.Skill_Healer_MatchT:
                    case BlockType.Skill_Healer_MatchL:
                    case BlockType.Skill_Healer_MatchV:
                    case BlockType.Skill_Healer_MatchH:
                        tBlockType = BlockType.Healer;
                        break;
                    case BlockType.Skill_Sniper_MatchT:
                    case BlockType.Skill_Sniper_MatchL:
                    case BlockType.Skill_Sniper_MatchV:
                    case BlockType.Skill_Sniper_MatchH:
                        tBlockType = BlockType.Sniper;
                        break;
                    case BlockType.Skill_Supporter_MatchT:
                    case BlockType.Skill_Supporter_MatchL:
                    case BlockType.Skill_Supporter_MatchV:
                    case BlockType.Skill_Supporter_MatchH:
                        tBlockType = BlockType.Supporter;
                        break;
                    case BlockType.Skill_Warrior_MatchT:
                    case BlockType.Skill_Warrior_MatchL:
                    case BlockType.Skill_Warrior_MatchV:
                    case BlockType.Skill_Warrior_MatchH:
                        tBlockType = BlockType.Warrior;
                        break;
                    case BlockType.Skill_Wizard_MatchT:
                    case BlockType.Skill_Wizard_MatchL:
                    case BlockType.Skill_Wizard_MMatchV:
                    case BlockType.Skill_Wizard_MatchH:
                        tBlockType = BlockType.Wizard;
                        break;
                }
            }
            return tBlockType;
        }

        /// <summary>
        /// True for the ten pairings of two special blocks (five, four, T, L) listed below. Any
        /// other SwitchType is false.
        /// </summary>
        public static bool ISGroupSwitch(SwitchType type)
        {
            bool result = false;
            switch (type)
            {
                case SwitchType.FiveFive:
                case SwitchType.FourFour:
                case SwitchType.TT:
                case SwitchType.LL:
                case SwitchType.FiveFour:
                case SwitchType.FiveT:
                case SwitchType.FiveL:
                case SwitchType.FourT:
                case SwitchType.FourL:
                case SwitchType.TL:
                    result = true;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// The four pairings that include a MatchFive block.
        /// </summary>
        public static bool IsGroupFive(SwitchType type)
        {
            bool result = false;
            switch (type)
            {
                case SwitchType.FiveFive:
                case SwitchType.FiveFour:
                case SwitchType.FiveT:
                case SwitchType.FiveL:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Leaves three cases: FiveFour, FiveT and FiveL.
        /// </summary>
        public static bool IsGroupFiveAndNotFiveFive(SwitchType type)
        {
            return type != SwitchType.FiveFive && IsGroupFive(type);
        }

        /// <summary>
        /// Six methods count as lines: Column, Row, X, Cross and both lean directions. Only Column,
        /// Row and X have a skill in NormalToSkill; Cross and the leans fall into its error branch
        /// there.
        /// </summary>
        public static bool IsLineMethod(FindBlockMethods method)
        {
            bool result = false;
            if (method == FindBlockMethods.Column ||
                method == FindBlockMethods.Row ||
                method == FindBlockMethods.X ||
                method == FindBlockMethods.Cross ||
                method == FindBlockMethods.RightLean ||
                method == FindBlockMethods.LeftLean)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// SquareSmall and SquareBig. NormalToSkill turns either one into an L skill.
        /// </summary>
        public static bool IsSquareMethod(FindBlockMethods method)
        {
            bool result = false;
            if (method == FindBlockMethods.SquareSmall ||
                method == FindBlockMethods.SquareBig)
            {
                result = true;
            }
            return result;
        }
    }
}
