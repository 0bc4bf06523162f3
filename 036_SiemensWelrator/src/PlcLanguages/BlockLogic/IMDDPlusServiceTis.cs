/*
 * Read-only values extending IMDDServiceTis: nine int limits, four bool flags, two byte values and
 * one long, all exposed as getters only.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceTis : IMDDServiceTis
    {
        bool EnableOutputJob { get; }
        bool RequestSequenceNumber { get; }
        byte TrickTriggerLevel { get; }
        bool TimestampInCodeAddressTrigger { get; }
        byte PerformanceCounterWidth { get; }
        int MaxMonitorAddresses { get; }
        int MaxModifyAddresses { get; }
        int MaxForceAddresses { get; }
        int MaxWatchPointsPerJob { get; }
        int MaxWatchPointAddresses { get; }
        int MaxBreakPointAddresses { get; }
        int MaxStackSize { get; }
        int MaxNonDisturbingJobsPerSession { get; }
        bool SignaturesInRequest { get; }
        int MaxTraceMeasurements { get; }
        /// <summary>
        /// Typed as long, so it can hold a far wider range than the bool flags above.
        /// </summary>
        long TraceFeatures { get; }
    }
}
