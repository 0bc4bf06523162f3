// Stand-in for the host framework: Siemens.Automation.Basics class AutomationException, the framework's general
// exception, thrown where a part of the framework (a DLC, a service) cannot be had.
using System;

namespace Siemens.Automation.Basics
{
    public class AutomationException : Exception
    {
        public AutomationException(string message)
            : base(message)
        {
        }
    }
}
