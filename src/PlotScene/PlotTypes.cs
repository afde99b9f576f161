/*
 * Enums for tutorial plot steps: PlotMode picks the unit a step becomes, while a step's Arg is
 * cast to WaitPlotType or DialoguePlotType to set that unit's kind.
 */
namespace Garvibex.PlotScene
{
    public enum PlotMode
    {
        Dialogue = 0,
        Wait = 1,
        UnLockFucType = 2,
    }

    public enum WaitPlotType
    {
        Timer = 0,
        PanelShow = 1,
        RoundEnd = 2,
    }

    public enum DialoguePlotType
    {
        Manual = 0,
        NormalBattle = 1,
        Battle = 2,
    }

    public enum DialogeState
    {
        Typing = 0,
        End = 1,
    }

    public enum InitNormalDialogType
    {
        None = 0,
        MoveIn,
        ChangeChar,
        ChangeDialog,
    }
}
