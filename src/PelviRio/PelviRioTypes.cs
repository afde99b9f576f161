namespace PelviRio
{
    /// <summary>
    /// The login channel; its value is the channel id the SDK reports.
    /// </summary>
    public enum SocialType
    {
        None = 0,
    }

    public enum SkillType
    {
        None = 0,
        Block = 1,
    }

    public enum TutorialStartType
    {
        None = 0,
        StartBattle = 1,
        EnterWorld = 2,
    }

    /// <summary>
    /// A conveyor entrance In_n pairs with the exit Out_n of the same number.
    /// </summary>
    public enum TransporterType
    {
        None = 0,
        In_0 = 1, In_1, In_2, In_3, In_4, In_5, In_6, In_7, In_8,
        Out_0 = 11, Out_1, Out_2, Out_3, Out_4, Out_5, Out_6, Out_7, Out_8,
    }
}
