using Siemens.Automation.ObjectFrame.Notification;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Reception of change notifications.
    /// </summary>
    public interface ISubscription : IDisposable
    {
        /// <summary>
        /// Gets which notifications are expected from this subscription.
        /// </summary>
        NotificationType Notification { get; }

        /// <summary>
        /// Closes this subscription explicitly. It is also closed when being disposed.
        /// </summary>
        void Close();
    }
}
