using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Diagnostic.Basics
{
    /// <summary>Turns an entry of a controller's diagnostic log (AS log) into text.</summary>
    public interface ISupplyDataFormatterForASLog
    {
        /// <summary>The short text of the AS log entry in the buffer, in the culture, of the controller target.</summary>
        void FormatASLogForShortTextFromASLog(byte[] asLogEntryBuffer, ICoreObject target, CultureInfo culture, bool withPrefix, out string shortDescription);
    }
}
