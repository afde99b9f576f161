namespace Garvibex.UI
{
    /// <summary>
    /// Activation-code page of the start scene; Scene0Manager shows it and closes it when the
    /// check reports success.
    /// </summary>
    public class CDKEYPanel : UIPanelBase
    {
    }
}
