/*
 * Severity levels and a log that takes either finished multilingual text or a resource id with
 * message parameters.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal enum MessageSeverity
    {
        Information,
        Warning,
        Error,
        Internal
    }

    internal interface IConvertLog
    {
        void LogMessage(MessageSeverity messageSeverity, MultilingualText message);

        void LogMessage(MessageSeverity messageSeverity, string resourceId, params string[] messageParams);
    }
}
