/*
 * Converts between durations, time spans and unit-dependent values from a cycle time and a
 * reduction, with every method taking the cycle time explicitly; ConvertFrom also gets bounds and
 * a service provider.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    internal interface ICycleTimeConverter
    {
        TimeSpan CalculateDurationTime(ulong cycleTime, long duration, long reduction);
        long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction);
        object ConvertTo(ulong cycleTime, long duration, TimeUnit timeUnit, long reduction);
        long ConvertFrom(ulong cycleTime, object value, TimeUnit timeUnit, long reduction, uint lowerBound, uint upperBound, IServiceProvider services);
    }
}
