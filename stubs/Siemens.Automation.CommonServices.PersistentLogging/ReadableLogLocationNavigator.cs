// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging class
// ReadableLogLocationNavigator: the location a message links to when it names a persistent log file. Its text is the
// file's name; the host's log viewer that going there opens is not here, so it can't go there.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public class ReadableLogLocationNavigator : ILocationNavigator
    {
        public ReadableLogLocationNavigator(IReadableLog readableLog)
        {
            ReadableLog = readableLog ?? throw new ArgumentNullException(nameof(readableLog));
        }

        public IReadableLog ReadableLog { get; }

        /// <summary>Never raised: the link to a log file does not change.</summary>
        public event EventHandler Changed { add { } remove { } }

        public MultiLanguageString LocationText => new MultiLanguageString(ReadableLog.Filename);

        public bool CanGoto(IWorkingContext wc) => false;

        public void Goto(IWorkingContext wc, IMessageCell info)
        {
        }
    }
}
