// Stand-in for the host framework: Siemens.Automation.Basics class EnvironmentException, as the parts name it:
// thrown where the environment an object lives in cannot serve it (e.g. a browsable without working context, a
// service that could not be loaded).
using System;

namespace Siemens.Automation.Basics
{
    public class EnvironmentException : Exception
    {
        public EnvironmentException(string message)
            : base(message)
        {
        }
    }
}
