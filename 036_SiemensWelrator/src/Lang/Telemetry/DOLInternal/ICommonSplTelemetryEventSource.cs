using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// Ignore is the first value and therefore the default.
    /// </summary>
    public enum SplTelemetryEvents
    {
        Ignore,
        Compile,
        ProjectClose,
        BlockCreated,
        BlockDeleted,
        Download,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Undefined = 6,
    }

    /// <summary>
    /// Check IsEnabled before building expensive telemetry data.
    /// </summary>
    [DlcServiceId("ICommonSplTelemetryEventSource")]
    public  interface ICommonSplTelemetryEventSource
    {
        bool IsEnabled();
        void WriteTelemetry<T>(SplTelemetryEvents @event, T data);
    }

}
