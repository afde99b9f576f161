namespace Garvibex.Core
{
    /// <summary>
    /// A covered cell of a large tile; the large tile's wrapper draws it, and frees it with itself.
    /// </summary>
    public class PuzzleBlockBlankWrapper : PuzzleBlockWrapper
    {
        public void RemoveSelf(bool shouldImmediately)
        {
            Remove(shouldImmediately);
        }
    }
}
