namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis trace state of the PLC languages.
    /// </summary>
    public interface ITisTraceState
    {
        bool StartTriggerFired { get; }

        bool EndTriggerFired { get; }

        bool TracingDone { get; }

        ulong QualifiedSamples { get; }

        ulong LostSamples { get; }

        ulong EndSample { get; }

        uint EndReduction { get; }

        ulong TimeAtStart { get; }

        ulong TimeAtStop { get; }

        ulong TimeAtSync { get; }

        uint MeasurementCount { get; }
    }
}
