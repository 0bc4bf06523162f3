using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// The state of the cancellation.
    /// </summary>
    [PublicUse]
    public enum CancellationState
    {
        /// <summary>
        /// The the state is not cancelled.
        /// </summary>
        NotCanceled,

        /// <summary>
        /// The cancellation is done by the user.
        /// </summary>
        CanceledByUser,

        /// <summary>
        /// The cancellation is done by the business logic itself.
        /// </summary>
        CanceledByBL
    }
}
