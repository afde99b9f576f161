namespace Garvibex.UI
{
    /// <summary>
    /// Seconds a panel's open and close animations take.
    /// </summary>
    [System.Serializable]
    public class UIAnimationData
    {
        public float OpenTime = 0.3f;
        public float CloseTime = 0.2f;
    }
}
