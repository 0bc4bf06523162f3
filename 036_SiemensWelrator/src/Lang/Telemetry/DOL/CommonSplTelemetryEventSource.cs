/*
 * Publishes telemetry events through one process-wide EventSource that callers reach only through
 * its interface. Each event is written under the name of its enum value, carrying the caller's
 * payload, and events marked Undefined are dropped.
 */
using System.Diagnostics.Tracing;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
    [EventSource(Name = "Siemens-Simatic-Lang-Telemetry-SplCommon")]
    internal sealed class CommonSplTelemetryEventSource : EventSource, ICommonSplTelemetryEventSource
    {
        private static readonly ICommonSplTelemetryEventSource s_Instance = new CommonSplTelemetryEventSource();

        public static ICommonSplTelemetryEventSource Instance => s_Instance;

        private CommonSplTelemetryEventSource()
        {
        }
        
        public void WriteTelemetry<T>(SplTelemetryEvents @event, T data)
        {
            if (@event == SplTelemetryEvents.Undefined)
            {
                return;
            }

            // The "G" format gives the member name, so for example BlockCreated is written as an
            // event named "BlockCreated".
            Write(@event.ToString("G"), data);
        }
        
        bool ICommonSplTelemetryEventSource.IsEnabled()
        {
            return IsEnabled();
        }
    }
}
