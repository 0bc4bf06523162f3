using Siemens.Welrator.Lang.Telemetry.DOL;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// Provides interfaces for accessing special WELRATOR-Language-Telemetry sources
    /// </summary>
    public static class SplTelemetryAccess
    {
        /// <summary>
        /// Gets a common event source allowing writing of custom events without default structure,
        /// and to filter custom events at sink level.
        /// The events are written by component (Source),
        /// the topic like Job-Started/-Ended, or Operation-Failed, and a set of custom fields
        /// </summary>
        /// <value>The common event source.</value>
        public static ICommonSplTelemetryEventSource EventSource
        {
            get
            {
                // Returns the shared singleton, so custom events from every component go through
                // one source and can be filtered at the sink.
                return CommonSplTelemetryEventSource.Instance;
            }
        }
    }
}
