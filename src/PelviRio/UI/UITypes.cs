namespace PelviRio.UI
{
    /// <summary>
    /// Frame colours of reward widgets; a widget shows the look set for the type.
    /// </summary>
    public enum UIRewardType
    {
        InProgress,
        CanReward,
        Complete,
        Brown,
        Purple,
    }

    /// <summary>
    /// Rank tabs; the value is the tab's toggle index.
    /// </summary>
    public enum RankType
    {
        Friend = 0,
        World = 1,
    }

    public enum QuickGainType
    {
        Level,
        CallStore,
        Divination,
    }
}
