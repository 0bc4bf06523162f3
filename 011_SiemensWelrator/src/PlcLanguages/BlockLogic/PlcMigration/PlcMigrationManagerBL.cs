using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PlcMigration.Services;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration {
    /// <summary>
    /// Abstragiert den ActivityService und die CCM.
    /// </summary>
    /// <remarks>
    /// Diese Schnittstelle dient als Vertrag zwischen Frame Migration und
    /// BlockLogic.
    /// </remarks>
    public interface VelvoTroMigrationManagerBL {
        /// <summary>
        /// Führt die Migration einer PLC durch.
        /// </summary>
        /// <param name="classicPlc">die PLC auf der migriert wird.</param>
        /// <param name="plusPlc">
        /// das ToC-Objekt transformiert die PLC der Migration.
        /// </param>
        /// <returns>das Ergebnis als Aufzählung.</returns>
        VelvoTroMigrationResult MigratePlc(
            ICoreObject classicPlc,
            ICoreObject plusPlc,
            IList<PlcMigration.MigrationConfiguration.
                InstructionCategory> excludedCategories);
    }

    /// <summary>
    /// Result of a migration run, with outcome, error state, cancellation state and log file name.
    /// </summary>
    public interface VelvoTroMigrationResult {
        PlcMigrationReturnCode ReturnCode { get; }

        PlcMigrationErrorState ErrorState { get; }

        CancellationState CancellationState { get; }

        string LogFilename { get; }
    }

    /// <summary>
    /// Success only states that the run completed; warnings and errors are reported separately by
    /// ErrorState.
    /// </summary>
    public enum PlcMigrationReturnCode {
        Success,
        Cancelled,
        RequirementsNotMeet,
        OutOfMemory
    }

    /// <summary>
    /// Errors and warnings are combined as a state of their own, not as flags.
    /// </summary>
    public enum PlcMigrationErrorState {
        None,
        Warnings,
        Errors,
        ErrorsAndWarnings,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FatalErrors = 4,
    }

}
