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
        Both
    }
}
