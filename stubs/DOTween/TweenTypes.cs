// Stands in for DOTween's enums and callback delegates (DG.Tweening).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only some of DOTween's eases are listed, so the numbers behind these values differ from
    /// DOTween's.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuint,
        InBack,
        OutBack,
        OutElastic,
        InOutElastic,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
    }
}
