namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis trace result buffer of the PLC languages.
    /// </summary>
    public interface ITisTraceResultBuffer
    {
        ulong ReadJobId { get; }

        ulong FirstSample { get; }

        ulong LastSample { get; }

        uint MeasurementCount { get; }

        /// <summary>The values the buffer holds samples of.</summary>
        System.Collections.Generic.IEnumerable<ITisValue> Values { get; }

        bool GetTimestampAt(long index, out ulong timestamp);

        bool GetDoubleSampleAt(ITisValue value, long index, out double sample);

        bool GetLongSampleAt(ITisValue value, long index, out long sample);

        bool GetIntSampleAt(ITisValue value, long index, out int sample);

        bool GetULongSampleAt(ITisValue value, long index, out ulong sample);

        bool GetUIntSampleAt(ITisValue value, long index, out uint sample);

        bool GetBoolSampleAt(ITisValue value, long index, out bool sample);
    }
}
