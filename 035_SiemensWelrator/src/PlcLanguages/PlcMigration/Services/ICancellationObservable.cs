using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// An observable for plc migration to observe cancellation.
    /// </summary>
    [PublicUse]
    public interface ICancellationObservable
    {
        /// <summary>
        /// Event is raised after cancellation is changed.
        /// An event handler might use the cancellation provider to check
        /// if the migration is really canceled (_cancellationProvider.isCanceled).
        /// </summary>
        event EventHandler<EventArgs> Canceled;
    }
}
