/*
 * Plot step that calls PlotEnd once a chosen condition is met. The condition is a fixed Delay on
 * the UnityTimer, a given panel being shown or hidden, or a round-end event optionally followed by
 * Delay. The event-based waits subscribe in RunPlot, and each handler unsubscribes itself before
 * ending.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Wait PlotUnit")]
    public class WaitPlotUnit : PlotUnitBase
    {
        public WaitPlotType WaitType;
        public float Delay;
        public UIPanelType WaitPanelType;
        /// <summary>
        /// Selects which state to wait for: true waits for the panel to show, false for it to hide.
        /// </summary>
        public bool IsShow = true;
        void Awake()
        {
            Type = PlotMode.Wait;
        }

        public override void RunPlot(int index)
        {
            if (WaitType == WaitPlotType.Timer)
            {
                PelviRio.Singleton<UnityTimer>.Instance.StartTimer(Delay, () => { PlotEnd(); });
                return;
            }
            else if (WaitType == WaitPlotType.PanelShow)
            {
                PelviRio.Singleton<EventSystem>.Instance.PanelShowedHandler += HandlerPanelShowd;
            }
            else if (WaitType == WaitPlotType.RoundEnd)
            {
                PelviRio.Singleton<EventSystem>.Instance.PanRoundEndHandler += PanRoundEndEvent;
            }
        }
        void HandlerPanelShowd(object obj, PanelShowedArg arg)
        {
            // Events for other panels, or for the other show state, are ignored and the
            // subscription stays in place.
            if (WaitType == WaitPlotType.PanelShow && WaitPanelType == arg.type && arg.isShow == IsShow)
            {
                PelviRio.Singleton<EventSystem>.Instance.PanelShowedHandler -= HandlerPanelShowd;
                PlotEnd();
            }
        }
        void PanRoundEndEvent(object obj, System.EventArgs arg)
        {
            if (WaitType == WaitPlotType.RoundEnd)
            {
                PelviRio.Singleton<EventSystem>.Instance.PanRoundEndHandler -= PanRoundEndEvent;
                // A Delay of zero or less ends the step as soon as the round ends.
                if (Delay > 0)
                {
                    PelviRio.Singleton<UnityTimer>.Instance.StartTimer(Delay, () => { PlotEnd(); });
                }
                else
                {
                    PlotEnd();
                }
            }
        }
    }
}
