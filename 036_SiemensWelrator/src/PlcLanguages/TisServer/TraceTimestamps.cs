namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The timestamps a trace job records with its samples (named by DebugLongTermTraceJob).
    /// </summary>
    public enum TraceTimestamps
    {
        None,
        Sampling,
        Qualified,
        Both,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        COUNTER = 4,
        REAL_TIME = 5,
        RELATIVE = 6,
        RELATIVE_TIME = 7,
    }
}
