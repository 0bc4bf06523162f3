// Stand-in for the host framework: the exception a conversion hook throws when it cannot convert the project's objects;
// the conversion stops with its message.
using System;

namespace Siemens.Automation.ObjectFrame.Conversion
{
    public class ConversionHookFailedException : Exception
    {
        public ConversionHookFailedException(string message)
            : base(message)
        {
        }
    }
}
