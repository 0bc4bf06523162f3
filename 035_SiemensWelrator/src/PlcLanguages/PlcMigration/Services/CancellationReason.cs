using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Contains possible reasons for canceling a PLC migration.
    /// </summary>
    [PublicUse]
    public enum CancellationReason
    {
        /// <summary>
        /// No cancellation reason is available.
        /// </summary>
        None = 0,

        /// <summary>
        /// Cancellation was done due to not meeting migration requirements.
        /// </summary>
        RequirementsNotMeet = 1,
    }
}
