/*
 * States of a trace job on a device; ToMultiLanguageString turns a state into text by its member
 * name, so renaming a member changes the text shown.
 */
namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The state of a trace job on a device.</summary>
    public enum TraceJobState
    {
        /// <summary>
        /// Default is the zero value, the state of an unset field.
        /// </summary>
        Default,
        NotStarted,
        Idle,
        Loading,
        Installing,
        SamplingInstallError,
        ConfigureSamplesDone,
        TriggerArmed,
        ArmedForReStart,
        Running,
        TraceInProgress,
        ContinousTrace,
        Recorded,
        TraceDoneAndReadInProgress,
        TraceReadCompleted,
        Completed,
        Stopped,
        Aborted,
        Skipped,
        DeactivatePending,
        Deactivated,
        DeactivateError,
        Error,
        ReadOnly
    }
}
