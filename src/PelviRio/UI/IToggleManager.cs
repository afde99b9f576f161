namespace PelviRio.UI
{
    /// <summary>
    /// Told by a ToggleManager which of its toggles was switched on.
    /// </summary>
    public interface IToggleManager
    {
        void ToggleClick(int index);
    }
}
