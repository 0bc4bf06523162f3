/*
 * Telemetry sink: writes typed data per event and reports whether it is enabled.
 */
namespace Siemens.Welrator.Lang.Cem.Telemetry.DOLInternal
{
    public interface ICemTelemetryEventSource
    {
        void WriteData<T>(CemTelemetryEvent @event, T data);
        bool IsEnabled();
    }
}
