using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// The services that provides a progress infrastructure to check if the user has canceled the migration.
    /// </summary>
    [PublicUse]
    public interface VelvoTroMigrationProgressService
    {
        /// <summary>
        /// Provides a cascaded progress that can has several phases and supports cascaded percent progress calculation.
        /// </summary>
        ICascadedProgressConsumer NewCascadeProgress();

        /// <summary>
        /// Provides a progress indicator for document migration where the total number of steps is unknown.
        /// </summary>
        IProgressConsumer NewProgressConsumer();

        /// <summary>
        /// Provides a progress indicator for document migration where the total number of steps is knownin advance.
        /// </summary>
        /// <param name="steps">Number of length of the progress in total.</param>
        IProgressConsumer NewProgressConsumer(int steps);

        /// <summary>
        /// Checks the cancel state. If canceled, an OperationCanceledException is thrown.
        /// </summary>
        void CheckCancel();
    }
}
