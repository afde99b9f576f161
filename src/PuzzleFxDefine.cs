namespace Garvibex
{
    /// <summary>
    /// Timing of the board's skill effects, in seconds: the wait per cell of a line or square
    /// blast, a five's fly to its colour and the blasts it sets off.
    /// </summary>
    public static class PuzzleFxDefine
    {
        public const float LINETIME = 0.05f;
        public const float SQUARETIME = 0.08f;
        public const float FIVEFLYTIME = 0.5f;
        public const float FIVETIME = 0.3f;
    }
}
