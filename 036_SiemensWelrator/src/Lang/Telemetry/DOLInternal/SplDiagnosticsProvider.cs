using Siemens.Welrator.Lang.Telemetry.DOL;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// Static entry point for the diagnostics event source and for per-class diagnostics instances;
    /// it keeps no state of its own.
    /// </summary>
    public static class SplDiagnosticsProvider
    {
        /// <summary>
        /// Gets internal diagnostic events of the Dol2Int and IDE. These events are used
        /// for generating dashboard reports.
        /// </summary>
        /// <value>The diagnostics events.</value>
        public static ISplDiagnosticsEventSource DiagnosticsEvents
        {
            get
            {
                // Every caller gets the same shared source instance, so events from all components
                // reach one sink.
                return SplDiagnosticsEventSource.Instance;
            }
        }

        /// <summary>
        /// Create internal own instance of tool diagnostics class.
        /// </summary>
        /// <returns><see cref="ISplDiagnostics{TClass}"/></returns>
        public static ISplDiagnostics<TClass> New<TClass>()
        {
            // Each call returns a new instance; callers that want one instance per class must
            // cache it themselves.
            return new SplDiagnostics<TClass>();
        }
    }
}
