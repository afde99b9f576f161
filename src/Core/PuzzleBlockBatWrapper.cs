namespace Garvibex.Core
{
    /// <summary>
    /// A bat on the board: it plays its move and fly animations, and turns angry on its last turn
    /// before it flies off.
    /// </summary>
    public class PuzzleBlockBatWrapper : PuzzleBlockWrapper
    {
        public void SetMove()
        {
            PlayEmotion("Move");
        }

        public void SetFly()
        {
            PlayEmotion("Fly");
        }

        public void CheckAngry()
        {
            if (m_block != null && m_block.LifeCD <= 1)
            {
                PlayEmotion("Angry");
            }
        }
    }
}
