// Stand-in for the host framework: the error the user management and access control raises when a configuration
// change can't be made (e.g. a user is already in the state asked for).
using System;
using System.Runtime.Serialization;

namespace Siemens.Automation.Umac.BL.ConfigurationFacade
{
    [Serializable]
    public class UMACException : Exception
    {
        public UMACException()
        {
        }

        public UMACException(string message)
            : base(message)
        {
        }

        public UMACException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected UMACException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
