/*
 * Process-wide telemetry event source, created lazily under a lock on first access. It writes each
 * event as a self-describing EventSource event named after the event's enum value and drops the
 * None value.
 */
using System.Diagnostics.Tracing;
using Siemens.Welrator.Lang.Cem.Telemetry.DOLInternal;


namespace Siemens.Welrator.Lang.Cem.Telemetry.DOL
{
    [EventSource(Name = "Siemens-Welrator-Lang-CEM-Telemetry")]
    internal sealed class CemTelemetryEventSource : EventSource, ICemTelemetryEventSource
    {
        private static CemTelemetryEventSource s_Instance;

        private static readonly object s_InstanceLock = new object();

        private CemTelemetryEventSource()
        {
        }

        internal static ICemTelemetryEventSource Instance
        {
            get
            {
                lock ( s_InstanceLock )
                {
                    // The lock ensures concurrent first accesses create only one instance.
                    return s_Instance ?? (s_Instance = new CemTelemetryEventSource());
                }
            }
        }

        public void WriteData<T>( CemTelemetryEvent @event, T data )
        {
            if ( @event == CemTelemetryEvent.None )
            {
                return;
            }

            // The "G" format yields the enum member name, so a member Foo is written as an event
            // named "Foo" carrying data as its payload.
            Write($"{@event:G}", data);
        }

        /// <summary>
        /// The interface method forwards to EventSource.IsEnabled, which is true only while some
        /// listener has enabled this source.
        /// </summary>
        bool ICemTelemetryEventSource.IsEnabled() => IsEnabled();
    }
}
