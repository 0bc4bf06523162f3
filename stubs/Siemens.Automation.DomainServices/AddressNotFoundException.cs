// Stand-in for the host framework: Siemens.Automation.DomainServices class AddressNotFoundException,
// a connection failed because no device answers at the target's address.
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class AddressNotFoundException : OnlineException
    {
        public AddressNotFoundException(string message) : base(message)
        {
        }

        public AddressNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
