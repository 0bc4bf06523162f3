using System;
using Siemens.UMC.PSLSSO.Client.Interfaces;

namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Event arguments for the session changed notification event.
    /// </summary>
    public class SessionUserChangedEventArgs : EventArgs
    {
        private readonly IDesktopSsoSessionInfo m_SessionInfo;
        private readonly SessionUserChangeStatus m_SessionUserChangeStatus;

        /// <summary>
        /// sessionInfo is null for Logout and NoConnection statuses and set only for NewSession.
        /// </summary>
        public SessionUserChangedEventArgs(IDesktopSsoSessionInfo sessionInfo, SessionUserChangeStatus changeUserStatus)
        {
            m_SessionInfo = sessionInfo;
            m_SessionUserChangeStatus = changeUserStatus;
        }

        /// <summary>
        /// A <see cref="IDesktopSsoSessionInfo"/> containing the logged in user information.
        /// </summary>
        public IDesktopSsoSessionInfo SessionInfo
        {
            get { return m_SessionInfo; }
        }

        /// <summary>
        /// A <see cref="SessionUserChangeStatus"/> containing the status of the session notification.
        /// </summary>
        public SessionUserChangeStatus SessionUserChangeStatus
        {
            get { return m_SessionUserChangeStatus; }
        }
    }
}
