using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;
using Garvibex.PlotScene;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Runs a tutorial's plot: its steps one after another (the units under the plot prefab, or,
    /// where the prefab holds none, the tutorial's TutorialPlot rows), then the end callback.
    /// Skipping ends the plot; a forced close stops it without the callback.
    /// </summary>
    public class PlotManager : MonoBehaviour
    {
        private List<PlotUnitBase> m_Units = new List<PlotUnitBase>();
        private Dictionary<string, UIDialogueUnit> m_Dialogues = new Dictionary<string, UIDialogueUnit>();
        private Dictionary<PlotUnitBase, List<Coordinate>> m_Cells = new Dictionary<PlotUnitBase, List<Coordinate>>();
        private int m_Index;
        private Callback m_EndCallback;

        public void StartPlot(int id, Callback endCallback)
        {
            m_EndCallback = endCallback;
            m_Units.Clear();
            m_Units.AddRange(GetComponentsInChildren<PlotUnitBase>(true));
            if (m_Units.Count == 0)
            {
                BuildUnits(id);
            }
            Singleton<EventSystem>.Instance.SkipTutorialHandler += OnSkipTutorial;
            Singleton<EventSystem>.Instance.ForceCloseTutorialHandler += OnForceCloseTutorial;
            m_Index = -1;
            RunNextUnit();
        }

        /// <summary>
        /// The dialogue box of that prefab, made once per plot.
        /// </summary>
        public UIDialogueUnit GetDialogue(string name)
        {
            UIDialogueUnit dialogue;
            if (!m_Dialogues.TryGetValue(name, out dialogue) || dialogue == null)
            {
                GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(name, transform);
                dialogue = obj != null ? obj.GetComponent<UIDialogueUnit>() : null;
                if (dialogue != null)
                {
                    dialogue.ClearData();
                    m_Dialogues[name] = dialogue;
                }
            }
            return dialogue;
        }

        private void BuildUnits(int id)
        {
            foreach (TutorialPlotData step in TutorialPlotDataManager.Instance.GetPlotSteps(id))
            {
                GameObject obj = new GameObject("PlotUnit_" + step.Id);
                obj.transform.SetParent(transform, false);
                if (step.Mode == PlotMode.Wait)
                {
                    WaitPlotUnit wait = obj.AddComponent<WaitPlotUnit>();
                    wait.WaitType = (WaitPlotType)step.Arg;
                    wait.Delay = step.Delay;
                    if (wait.WaitType == WaitPlotType.PanelShow)
                    {
                        wait.WaitPanelType = (UIPanelType)Enum.Parse(typeof(UIPanelType), step.PlotString);
                    }
                    if (step.Coords.Count > 0)
                    {
                        m_Cells[wait] = step.Coords;
                    }
                    m_Units.Add(wait);
                }
                else if (step.Mode == PlotMode.UnLockFucType)
                {
                    UnLockFucPlotUnit unlock = obj.AddComponent<UnLockFucPlotUnit>();
                    unlock.FuncType = (UnLockFuncType)step.Arg;
                    m_Units.Add(unlock);
                }
                else
                {
                    DialoguePlotUnit dialogue = obj.AddComponent<DialoguePlotUnit>();
                    dialogue.DialogType = (DialoguePlotType)step.Arg;
                    dialogue.PlotId = step.Id;
                    // Its skip button shows once the line is read; skipping ends the plot.
                    dialogue.CanSkip = true;
                    m_Units.Add(dialogue);
                }
            }
        }

        private void RunNextUnit()
        {
            m_Index++;
            if (m_Index >= m_Units.Count)
            {
                EndPlot(true);
                return;
            }
            PlotUnitBase unit = m_Units[m_Index];
            if (unit.Type == PlotMode.UnLockFucType)
            {
                // An unlock step waits for nothing: the function opens with the player's level
                // (UnLockFuncDataManager), so the step refreshes the map's badges for it.
                UnLockFucPlotUnit unlock = (UnLockFucPlotUnit)unit;
                GameDebug.Log("Plot unlock " + unlock.FuncType + ": " + UnLockFuncDataManager.Instance.IsFuncUnLock(unlock.FuncType));
                unit.RunPlot(m_Index);
                Singleton<GameUIManager>.Instance.RefreshAllNewMask();
                RunNextUnit();
                return;
            }
            if (m_Cells.Count > 0)
            {
                // A battle tutorial opens the board to the cells of the move its step waits for,
                // and to none while its lines are read.
                List<Coordinate> cells;
                PuzzlePanScene pan = FindObjectOfType<PuzzlePanScene>();
                if (pan != null)
                {
                    pan.BuildTutorial(m_Cells.TryGetValue(unit, out cells) ? cells : new List<Coordinate>());
                }
            }
            unit.EndCallback = RunNextUnit;
            unit.RunPlot(m_Index);
        }

        private void OnSkipTutorial(object sender, EventArgs arg)
        {
            EndPlot(true);
        }

        private void OnForceCloseTutorial(object sender, EventArgs arg)
        {
            EndPlot(false);
        }

        private void EndPlot(bool callBack)
        {
            Singleton<EventSystem>.Instance.SkipTutorialHandler -= OnSkipTutorial;
            Singleton<EventSystem>.Instance.ForceCloseTutorialHandler -= OnForceCloseTutorial;
            foreach (PlotUnitBase unit in m_Units)
            {
                if (unit != null)
                {
                    unit.EndCallback = null;
                }
            }
            m_Units.Clear();
            Callback callback = m_EndCallback;
            m_EndCallback = null;
            Destroy(gameObject);
            if (callBack && callback != null)
            {
                callback();
            }
        }
    }
}
