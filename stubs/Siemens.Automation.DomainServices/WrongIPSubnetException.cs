// Stand-in for the host framework: Siemens.Automation.DomainServices class WrongIPSubnetException,
// a connection failed because the target is not in the IP subnet of the interface used.
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class WrongIPSubnetException : OnlineException
    {
        public WrongIPSubnetException(string message) : base(message)
        {
        }

        public WrongIPSubnetException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
