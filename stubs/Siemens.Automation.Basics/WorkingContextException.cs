// Stand-in for the host framework: Siemens.Automation.Basics class WorkingContextException, as the parts name it:
// thrown where a working context cannot serve a request, e.g. for an object of another working context.
using System;

namespace Siemens.Automation.Basics
{
    public class WorkingContextException : Exception
    {
        public WorkingContextException(string message)
            : base(message)
        {
        }
    }
}
