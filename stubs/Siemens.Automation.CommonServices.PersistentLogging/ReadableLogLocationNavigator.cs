// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging class
// ReadableLogLocationNavigator: the location a message links to when it names a persistent log file.
using System;

namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public class ReadableLogLocationNavigator
    {
        public ReadableLogLocationNavigator(IReadableLog readableLog)
        {
            ReadableLog = readableLog ?? throw new ArgumentNullException(nameof(readableLog));
        }

        public IReadableLog ReadableLog { get; }
    }
}
