using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// None is 0, Info is 2, and Warning and Error follow as 3 and 4.
    /// </summary>
    public enum MessageLevel
    {
        None,
        Info = 2,
        Warning,
        Error,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Information = 5,
        Undefined = 6,
    }


    /// <summary>
    /// ETW Event sourcer main class
    /// </summary>
    public interface ISplDiagnosticsEventSource
    {
        /// <summary>
        /// Check IsEnabled before building the payload.
        /// </summary>
        bool IsEnabled();
        void Write<T>(MessageLevel @event, T data);
        void Write<T>(MessageLevel @event, string eventIdentifier, T data);
    }
}
