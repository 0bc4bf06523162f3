/*
 * Declares a trace result buffer tied to a read job id and bounded by its first and last sample.
 * Typed getters read one sample for a trace value at a long index, each returning a bool and the
 * sample as an out value.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface ITraceResultBuffer
{
    ulong ReadJobId { get; }
    ulong FirstSample { get; } //first sample in buffer
    ulong LastSample { get; }
    uint MeasurementCount { get; }
    bool GetTimestampAt(long index, out ulong timestamp);

    bool GetDoubleSampleAt(IDebugTraceValue value, long index, out double sample);

    bool GetLongSampleAt(IDebugTraceValue value, long index, out long sample);

    bool GetIntSampleAt(IDebugTraceValue value, long index, out int sample);

    bool GetULongSampleAt(IDebugTraceValue value, long index, out ulong sample);

    bool GetUIntSampleAt(IDebugTraceValue value, long index, out uint sample);

    bool GetBoolSampleAt(IDebugTraceValue value, long index, out bool sample);
};
