using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Workaround to prevent notification of write operations
    /// </summary>
    [PublicUse]
    public interface ISuspendedNotification : IDisposable
    {
        /// <summary>
        ///     Allow the participant to send notifications again.
        /// </summary>
        void AllowNotification();
    }
}
