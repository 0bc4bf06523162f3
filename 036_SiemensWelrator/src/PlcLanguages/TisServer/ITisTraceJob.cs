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

        uint Rid { get; }

        byte[] ClientData { get; set; }

        uint NumberOfMeasurements { get; set; }

        bool OverwriteMeasurements { get; set; }

        /// <summary>Where the job's samples are broadcast to (null: not broadcast).</summary>
        PLInterface.PLDebug.BroadcastConfiguration BroadcastConfiguration { get; set; }

        ITisTrigger StartTrigger { get; }

        ITisTrigger EndTrigger { get; }

        ITisTraceState TraceState { get; }

        TisResult Append(ITisDataAddress dataAddress, out ITisValue value);

        ITisValueList GetValueList(bool changedOnly, out int changes);

        /// <summary>Attaches the job to the trace job the device runs under that RID.</summary>
        TisResult Recreate(uint jobRid);

        ITisTraceReader CreateTraceReader(bool tracingDone, bool startAtCurrent, int startMeasurement);
    }
}
