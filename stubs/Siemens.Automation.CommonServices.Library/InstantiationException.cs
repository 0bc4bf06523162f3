// Stands in for the host framework's Siemens.Automation.CommonServices.Library exception InstantiationException:
// why a library version cannot be instantiated at a target.
using System;

namespace Siemens.Automation.CommonServices.Library
{
    public class InstantiationException : Exception
    {
        public InstantiationException()
        {
        }

        public InstantiationException(string message) : base(message)
        {
        }

        public InstantiationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
