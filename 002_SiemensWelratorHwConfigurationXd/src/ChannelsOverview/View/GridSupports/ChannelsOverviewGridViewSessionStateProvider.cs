/*
 * Lets the window manager save and restore the layout of the channels grid across sessions. Only
 * application and project sessions are handled; for any other reason nothing is stored or applied.
 * Capturing and applying the layout are delegated to SessionMemoryHelper.
 */
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.FrameApplication.WindowManager;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    class ChannelsOverviewGridViewSessionStateProvider : IViewSessionState
    {
        #region Private Fields
        /// <summary>
        /// Reference to the shown grid
        /// </summary>
        private Grid m_Grid;
        #endregion

        public ChannelsOverviewGridViewSessionStateProvider(Grid grid)
        {
            this.m_Grid = grid;
        }

        #region IViewSessionState Implementation
        /// <summary>
        /// See <see cref="IViewSessionState.GetSession">IViewSessionState</see>.
        /// </summary>
        object IViewSessionState.GetSession(SessionReason sessionReason)
        {
            // A null grid or any other reason yields null, so no session state is kept for this
            // view.
            if ((sessionReason == SessionReason.Application || sessionReason == SessionReason.Project) && m_Grid != null)
            {
                return SessionMemoryHelper.CreateLayoutSessionState(this.m_Grid);
            }

            return null;
        }

        /// <summary>
        /// See <see cref="IViewSessionState.RestoreSession">IViewSessionState</see>
        /// </summary>
        void IViewSessionState.RestoreSession(object sessionState, SessionReason sessionReason)
        {
            // A null state, such as when nothing was saved before, or a missing grid leaves the
            // current layout as it is.
            if (sessionState == null || m_Grid == null)
            {
                return;
            }
            if (sessionReason == SessionReason.Application || sessionReason == SessionReason.Project)
            {
                SessionMemoryHelper.ApplyLayoutSessionState(sessionState, this.m_Grid);
            }
        }
        #endregion
    }
}
