// Stand-in for the host framework: Siemens.Automation.DomainServices class CantComputeCrcException, raised by the
// structure provider when a CRC over a structure's members cannot be computed (e.g. a member of type code 0, VOID).
using System;

namespace Siemens.Automation.DomainServices
{
    [Serializable]
    public class CantComputeCrcException : Exception
    {
        public CantComputeCrcException(string message) : base(message)
        {
        }

        public CantComputeCrcException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
