namespace PelviRio.UI
{
    /// <summary>
    /// The data one DragItem of a UGUI_Gird shows.
    /// </summary>
    public interface IDragItemData
    {
    }
}
