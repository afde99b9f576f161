/*
 * Plot unit that tags itself with the UnLockFucType mode in Awake and carries a FuncType value;
 * its RunPlot body is empty.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/UnLockFuc PlotUnit")]
    public class UnLockFucPlotUnit : PlotUnitBase
    {
        public UnLockFuncType FuncType;

        private void Awake()
        {
            Type = PlotMode.UnLockFucType;
        }

        public override void RunPlot(int index)
        {
        }
    }
}
