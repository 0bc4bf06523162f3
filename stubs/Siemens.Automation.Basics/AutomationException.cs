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

        public AutomationException()
        {
        }

        public AutomationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>An exception about the argument (the object the message is about).</summary>
        public AutomationException(string message, object argument)
            : base(message)
        {
        }

        protected AutomationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
