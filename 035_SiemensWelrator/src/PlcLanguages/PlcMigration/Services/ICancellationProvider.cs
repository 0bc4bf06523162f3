using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Interface to cancel the plc migration.
    /// </summary>
    [PublicUse]
    public interface ICancellationProvider
    {
        /// <summary>
        /// Implemented in client (Engeneering framework part), to realize a cancel infrastructure for the PLC migration framework.
        /// </summary>
        /// <param name="observable">The instance of the cancellation observer.</param>
        void RegisterCancellationObservable(ICancellationObservable observable);

        /// <summary>
        /// Implemented in client (Engeneering framework part), to realize a cancel infrastructure for the PLC migration framework.
        /// </summary>
        /// <param name="observable">The instance of the cancellation observer.</param>
        void UnregisterCancellationObservable(ICancellationObservable observable);

        /// <summary>
        /// Implemented in client (Engeneering framework part), to realize a cancel infrastructure for the PLC migration framework.
        /// </summary>
        bool IsCanceled { get; }

        /// <summary>
        /// Implemented in client (Engeneering framework part), to realize a cancel infrastructure for the PLC migration framework.
        /// </summary>
        CancellationState State { get; }

        /// <summary>
        /// Implemented in client (Engeneering framework part), to realize a cancel infrastructure for the PLC migration framework.
        /// </summary>
        CancellationReason Reason { get; }

        /// <summary>
        /// Cancels the plc migration and informs all observables. 
        /// </summary>
        /// <param name="state">The cancellation state.</param>
        /// <param name="reason">The cancellation reason.</param>
        void Cancel(CancellationState state, CancellationReason reason);
    }
}
