/*
 * Saves and restores the grid's column layout across view sessions. Layout is captured and applied
 * only for the end-session and save-session reasons. Any other reason, a null grid or a null
 * stored state yields null or leaves the grid as it is.
 */
using System;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateGrid
{
    internal class CertificateGridViewSessionStateProvider : IViewSessionState
    {
        Grid m_Grid = null;

        public CertificateGridViewSessionStateProvider(Grid grid)
        {
            this.m_Grid = grid;
        }
        #region IViewSessionState Members
        Object IViewSessionState.GetSession(SessionReason sessionReason)
        {
            if ((sessionReason == SessionReason.EndSession || sessionReason == SessionReason.SaveSession) && (m_Grid != null))
            {
                return SessionMemoryHelper.CreateLayoutSessionState(m_Grid);
            }

            return null;
        }

        void IViewSessionState.RestoreSession(Object sessionState, SessionReason sessionReason)
        {
            if (sessionState == null || m_Grid == null)
            {
                return;
            }

            // A state is applied only under the same two reasons that allow capture; it is
            // silently ignored otherwise.
            if (sessionReason == SessionReason.EndSession || sessionReason == SessionReason.SaveSession)
            {
                SessionMemoryHelper.ApplyLayoutSessionState(sessionState, m_Grid);
            }
        }

        #endregion
    }
}
