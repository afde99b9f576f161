namespace Garvibex
{
    /// <summary>
    /// Shared constants reached by a qualified name, as Define.TutorialStartType.StartBattle.
    /// </summary>
    public static class Define
    {
        public static class TutorialStartType
        {
            public const PelviRio.TutorialStartType StartBattle = PelviRio.TutorialStartType.StartBattle;
        }
    }
}
