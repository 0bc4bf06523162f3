// Stand-in for the host framework: Siemens.Automation.ObjectFrame class ReadOnlyException, thrown when a value is
// written through a read-only property adapter or object.
using System;

namespace Siemens.Automation.ObjectFrame
{
    public class ReadOnlyException : InvalidOperationException
    {
        public ReadOnlyException(string message)
            : base(message)
        {
        }
    }
}
