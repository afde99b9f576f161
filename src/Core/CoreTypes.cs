namespace Garvibex.Core
{
    /// <summary>
    /// The shape a run of same-coloured blocks forms. None: no run of three; MatchNone: a unit
    /// that clears without a shape (a swapped special, a collected block).
    /// </summary>
    public enum MatchMethod
    {
        None = 0,
        MatchNone,
        MatchThree,
        MatchFourH,
        MatchFourV,
        MatchL,
        MatchT,
        MatchFive,
    }

    /// <summary>
    /// What two swapped blocks are, as far as a combo is concerned.
    /// </summary>
    public enum SwitchType
    {
        Normal = 0,
        Five,
        FiveFive,
        FiveFour,
        FiveT,
        FiveL,
        FourFour,
        FourT,
        FourL,
        TT,
        TL,
        LL,
    }

    /// <summary>
    /// Pan (cell) ids, the rows of the pan block table.
    /// </summary>
    public enum PanBlockType
    {
        Normal = 160001,
        Jamx1 = 160002,
        Jamx2 = 160003,
        Empty = 160004,
        Jamx3 = 160005,
        SpaceEmpty = 160006,
        Spacex1 = 160007,
        Spacex2 = 160008,
        Juice = 160009,
        Wall = 160010,
        Roll = 160011,
    }

    public enum PanLayer
    {
        None = 0,
        Block,
        PanBlock,
        Buff,
        Extra,
        Special,
    }

    /// <summary>
    /// The checks the board runs between turns, each with its own node.
    /// </summary>
    public enum CheckTag
    {
        CrystalCheck = 0,
        SkillCheck,
        BombCheck,
        BatCheck,
        InjectCheck,
        MoleCheck,
        AutoRecoverCheck,
        MoleAppearCheck,
        BeltCheck,
        EnergyCheck,
        RollCheck,
        RelocateCheck,
        LastBonus,
        EliminateCheck,
        FallCheck,
        LastBonus_1,
    }

    public enum CheckNodeStatus
    {
        End = 0,
        Ready,
        InProgress,
    }

    /// <summary>
    /// What started a match or clear unit.
    /// </summary>
    public enum TriggerType
    {
        SwitchMatch = 0,
        AutoFall,
        Collect,
        AutoMove,
        Skill,
        Proper,
        Explode,
    }

    public enum BlockState
    {
        Free = 0,
        Falling,
    }

    public enum EliminateState
    {
        Normal = 0,
        PreEliminate,
        PreExplode,
    }

    /// <summary>
    /// Animation state names of the mole, the injection and the block emotions.
    /// </summary>
    public enum MoleState
    {
        MoleNormal_Eat = 0,
    }

    public enum InjectAnimState
    {
        InfectSource_Infect = 0,
    }

    public enum EmotionType
    {
        None = 0,
        Emotion_Hint,
        Emotion_Happy,
        Emotion_Sad,
    }

    /// <summary>
    /// Which side of a rolling cell is up: Block holds a block, Pan shows the pan and holds none.
    /// </summary>
    public enum PanRollState
    {
        None = 0,
        Pan,
        Block,
        RollIng,
    }

    public enum MovePattern
    {
        Nearby = 1,
        Random = 2,
        Upward = 3,
    }

    public enum BlockGenerateFromType
    {
        Init = 0,
        Spawn,
        CharacterThrow,
    }

    /// <summary>
    /// The items the player can use on the board.
    /// </summary>
    public enum BlockProperType
    {
        None = 0,
        Fan,
        FiveBlock,
        ForceSwitch,
        LuckStar,
    }

    /// <summary>
    /// Special (bear) block ids, the rows of the special block table.
    /// </summary>
    public enum BlockSpecialType
    {
        Bear_OneTwo = 200001,
        Bear_TweOne = 200002,
        Bear_TwoFour = 200003,
        Bear_FourTwo = 200004,
    }

    public enum CoreCommandType
    {
        Attack = 0,
        FixTarget,
        ShiedlDestory,
        Rebirth,
        Collect,
        BlockCollect,
        EliminateInfo,
    }

    public enum ScoreChangeType
    {
        Add = 0,
        Decrease,
    }

    public enum SpawnRestrictType
    {
        NotMatch = 0,
    }

    /// <summary>
    /// Normal spawns colours, collect blocks and the level's extras; LastBonus spawns colours only.
    /// </summary>
    public enum SpawnMode
    {
        Normal = 0,
        LastBonus,
    }
}
