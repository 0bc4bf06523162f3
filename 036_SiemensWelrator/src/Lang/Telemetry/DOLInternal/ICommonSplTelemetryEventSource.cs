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
        Download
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
