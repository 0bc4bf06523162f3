using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    /// <summary>
    /// This class stores the grid user preferences like column order, width, visibility and sort state.
    /// </summary>
    internal class GridViewSessionStateProvider:IViewSessionState
    {
        /// <summary>
        /// Grid object
        /// </summary>
        private Grid m_Grid;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="grid">Grid</param>
        public GridViewSessionStateProvider(Grid grid)
        {
            m_Grid = grid;
        }

        #region IViewSessionState Members

        /// <summary>
        /// Method called while saving the user preferences.
        /// </summary>
        /// <param name="sessionReason">Session Reason. Layout switch or project close</param>
        /// <returns>Grid user preferences</returns>
        object IViewSessionState.GetSession(SessionReason sessionReason)
        {
            // Only a layout switch saves the layout; any other reason, such as project close,
            // stores nothing.
            if (sessionReason == SessionReason.LayoutSwitch && m_Grid != null)
            {
                return SessionMemoryHelper.CreateLayoutSessionState(m_Grid);
            }

            return null;
        }

        /// <summary>
        /// Method called when grid loads.
        /// </summary>
        /// <param name="sessionState">Grid preferences</param>
        /// <param name="sessionReason">Session Reason. Layout switch or project close</param>
        void IViewSessionState.RestoreSession(object sessionState, SessionReason sessionReason)
        {
             // A null state means nothing was saved, and the grid keeps its current layout.
             if (sessionState != null)
             {
                 SessionMemoryHelper.ApplyLayoutSessionState(sessionState, m_Grid);
             }
        }

        #endregion
    }
}
