/*
 * Forwards the enabled check and telemetry writes to the shared event source from
 * SplTelemetryAccess. That source is fetched on first use and cached, and dispose forgets it so
 * that a later call fetches it again.
 */
using System;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
    internal class CommonSplTelemetryEventSourceDlc : ICommonSplTelemetryEventSource, IDisposable
    {
        private ICommonSplTelemetryEventSource m_RealEventSource;
        private ICommonSplTelemetryEventSource RealEventSource => m_RealEventSource ?? (m_RealEventSource = SplTelemetryAccess.EventSource);

        public bool IsEnabled()
        {
            return RealEventSource.IsEnabled();
        }
        
        public void WriteTelemetry<T>(SplTelemetryEvents @event, T data)
        {
            RealEventSource.WriteTelemetry(@event, data);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the cached reference is cleared; the shared event source itself is left
                // alone.
                m_RealEventSource = null;
            }
        }
    }
}
