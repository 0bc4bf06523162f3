/*
 * Public access point that returns the internal telemetry event source singleton through its
 * interface.
 */
namespace Siemens.Welrator.Lang.Cem.Telemetry.DOLInternal
{
    public static class CemTelemetryAccess
    {
        public static ICemTelemetryEventSource EventSource => DOL.CemTelemetryEventSource.Instance;
    }
}
