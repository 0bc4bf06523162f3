namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A trace job of the test and inspection server: it samples data addresses into measurements
    /// (named by DebugLongTermTraceJob).
    /// </summary>
    public interface ITisTraceJob : ITisJob
    {
        uint TraceNumber { get; set; }

        ulong ModificationTimeStamp { get; set; }

        uint Samples { get; set; }

        uint MaxSamples { get; }

        uint PostEndSamples { get; set; }

        uint Reduction { get; set; }

        uint Displacement { get; set; }

        bool IsJobContinuing { get; set; }

        TraceTimestamps RequestedTimestamps { get; set; }
    }
}
