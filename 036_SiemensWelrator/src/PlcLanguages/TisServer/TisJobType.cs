namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis job type values of the PLC languages, as DebugFeedbackService, ITisClassicDevice, ITisClassicWatchJob name them.
    /// The debug jobs hand their <see cref="PLInterface.PLDebug.JobType"/> to the TiS server and back, so a member that
    /// names a job type there has its code; the others follow the highest of those.
    /// </summary>
    public enum TisJobType
    {
        Undef = 0,
        NONE = Undef,
        MONITOR = 2,
        Modify = 8,
        Force = 9,
        FORCE = Force,
        List = 16,
        Read = 17,
        ModifyPeripheral = 259,
        SwitchEnableOutputs = 284,
        OptimizedStatus = 318,
        BREAKPOINT_CONTINUE = 322,
        BREAKPOINT_INSTALL,
        FORCE_INSTALL,
        GetMeasurements,
        SwitchEnableOutputsWithCallback,
        TRACE_START,
        TriggerCA,
        TriggerCANewQualifier,
        TriggerCAToPLCFunction,
        WATCH_JOB
    }
}
