namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The state flags of a job of the test and inspection server, as DebugValue and DebugLongTermTraceJob read them
    /// (test a flag with &amp;).
    /// </summary>
    [System.Flags]
    public enum JobState
    {
        InError = 1 << 0,
        TisJob_DoneFlag = 1 << 1
    }
}
