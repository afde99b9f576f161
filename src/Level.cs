namespace Garvibex
{
    /// <summary>
    /// The game's scenes. The start scene has three names: Main is loaded to return to it, and
    /// code on the start screen tests InitStartGame or Loding. Loading is the scene that preloads
    /// a World or Battle level.
    /// </summary>
    public enum Level
    {
        None = 0,
        Main = 1,
        InitStartGame = Main,
        Loding = Main,
        Loading = 2,
        World = 3,
        Battle = 4,
        Movie = 5,
        FBMain = 6,
    }
}
