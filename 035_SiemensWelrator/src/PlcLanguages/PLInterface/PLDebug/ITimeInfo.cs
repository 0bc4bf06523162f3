/*
 * Holds timing as unsigned 64-bit values: a start time, a performance counter frequency, and start
 * and end counts.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface ITimeInfo
{
    ulong StartTime { get; }

    ulong PerformanceCounterFrequency { get; }

    ulong StartPerformanceCount { get; }

    ulong EndPerformanceCount { get; }
};
