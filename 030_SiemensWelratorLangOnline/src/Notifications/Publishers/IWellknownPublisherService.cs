using System;
using Siemens.Welrator.Lang.Online.DomainModel;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    /// <summary>
    /// Starts and stops the standard publishers per online target.
    /// </summary>
    internal interface IWellknownPublisherService : IDisposable
    {
        /// <summary>
        /// Initiates publishing for the given target.
        /// </summary>
        void StartPublishingFor(ISwControllerTarget onlineTarget);

        /// <summary>
        /// Stops publishing for the given target.
        /// </summary>
        void StopPublishingFor(ISwControllerTarget onlineTarget);
    }
}
