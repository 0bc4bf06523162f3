using System;

namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Event arguments for the logon abort notification event.
    /// </summary>
    public class LogonAbortedNotifyEventArgs : EventArgs
    {
        /// <summary>
        /// Carries NoConnection when the notification pipe ended, or Success when the service
        /// reported an aborted logon.
        /// </summary>
        public LogonAbortedNotifyEventArgs(LogonAbortStatus logonAbortStatus)
        {
            LogonAbortStatus = logonAbortStatus;
        }

        /// <summary>
        /// A <see cref="LogonAbortStatus"/> containing the status of the logon abort notification.
        /// </summary>
        public LogonAbortStatus LogonAbortStatus { get; }
    }
}
