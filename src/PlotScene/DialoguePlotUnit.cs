using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.PlotScene
{
    /// <summary>
    /// Shows one line of the tutorial's dialogue (a TutorialPlot row) in the plot's dialogue box
    /// and ends when the player has read it.
    /// </summary>
    [AddComponentMenu("Utility/PlotUnit/Dialogue PlotUnit")]
    public class DialoguePlotUnit : PlotUnitBase
    {
        public const string BattleDialogueName = "_BattlePlotDialogue";

        public DialoguePlotType DialogType;
        public int PlotId;
        // The manual's own dialogue prefab; the other kinds use the battle dialogue.
        public string ManualName;
        public bool CanSkip;

        void Awake()
        {
            Type = PlotMode.Dialogue;
        }

        public override void RunPlot(int index)
        {
            string prefab = DialogType == DialoguePlotType.Manual ? ManualName : BattleDialogueName;
            UIDialogueUnit dialogue = GetComponentInParent<PlotManager>().GetDialogue(prefab);
            TutorialPlotData data = TutorialPlotDataManager.Instance.GetData(PlotId);
            if (dialogue == null || data == null)
            {
                GameDebug.LogError("Plot dialogue can't show, prefab:" + prefab + " plot:" + PlotId);
                PlotEnd();
                return;
            }
            dialogue.Init(data, PlotEnd, false, false, DialogType, null, null, false, CanSkip);
        }
    }
}
