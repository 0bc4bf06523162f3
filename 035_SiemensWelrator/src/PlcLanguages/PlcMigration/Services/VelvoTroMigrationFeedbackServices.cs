using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// The interface for plc migration to provide logging, cancellation and progress informations.
    /// </summary>
    [PublicUse]
    public interface VelvoTroMigrationFeedbackServices
    {
        /// <summary>
        /// The logging service.
        /// </summary>
        VelvoTroMigrationLogging LoggingService { get; }

        /// <summary>
        /// The progress service.
        /// </summary>
        VelvoTroMigrationProgressService ProgressService { get; }

        /// <summary>
        /// The cancellation provider to cancel the plc migration.
        /// </summary>
        ICancellationProvider CancellationProvider { get; }
    }
}
