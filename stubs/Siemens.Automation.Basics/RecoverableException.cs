// Stands in for the host framework's Siemens.Automation.Basics.RecoverableException: an error the
// application can go on after.
using System;
using System.Runtime.Serialization;

namespace Siemens.Automation.Basics
{
    [Serializable]
    public class RecoverableException : Exception
    {
        public RecoverableException() { }
        public RecoverableException(string message) : base(message) { }
        public RecoverableException(string message, Exception innerException) : base(message, innerException) { }
        protected RecoverableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
