using UnityEngine;
using Garvibex.PlotScene;

namespace PelviRio
{
    /// <summary>
    /// One step of a plot. The plot's manager runs the steps in order; a step calls PlotEnd when
    /// it is done, and the manager goes on to the next.
    /// </summary>
    public class PlotUnitBase : MonoBehaviour
    {
        public PlotMode Type;

        private Callback m_EndCallback;

        public Callback EndCallback
        {
            get { return m_EndCallback; }
            set { m_EndCallback = value; }
        }

        public virtual void RunPlot(int index)
        {
        }

        /// <summary>
        /// Ends this step once; a later call does nothing.
        /// </summary>
        protected void PlotEnd()
        {
            Callback callback = m_EndCallback;
            m_EndCallback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
