using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    /// <summary>
    /// Reads the trace records a failsafe change event collected while it passed the event filters (the event
    /// arguments keep them behind their explicit trace info interface).
    /// </summary>
    internal static class FailsafeObjectChangedEventArgsTraceExtensions
    {
        /// <summary>
        /// The trace records of the event, one per event manager client that saw it; none where the arguments
        /// keep no records.
        /// </summary>
        public static IEnumerable<IFailsafeObjectChangedEventTraceInfo> GetTraceInfos(this IFailsafeObjectChangedEventArgs eventArgs)
        {
            return (eventArgs as IFailsafeObjectChangedEventArgsTraceInfo)?.GetTraceInfos()
                   ?? Enumerable.Empty<IFailsafeObjectChangedEventTraceInfo>();
        }
    }
}
