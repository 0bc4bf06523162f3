namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis job type values of the PLC languages, as DebugFeedbackService, ITisClassicDevice, ITisClassicWatchJob name them.
    /// </summary>
    public enum TisJobType
    {
        BREAKPOINT_CONTINUE,
        BREAKPOINT_INSTALL,
        FORCE,
        FORCE_INSTALL,
        Force,
        GetMeasurements,
        List,
        MONITOR,
        Modify,
        ModifyPeripheral,
        NONE,
        OptimizedStatus,
        Read,
        SwitchEnableOutputs,
        SwitchEnableOutputsWithCallback,
        TRACE_START,
        TriggerCA,
        TriggerCANewQualifier,
        TriggerCAToPLCFunction,
        Undef,
        WATCH_JOB
    }
}
