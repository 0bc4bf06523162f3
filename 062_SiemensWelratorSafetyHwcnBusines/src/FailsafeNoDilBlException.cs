using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Exception used when creating a FailsafeDil object using a <see cref="FailsafeBLAccess"/> and the failsafe object does not allow to export its Dil device.
    /// </summary>
    [Serializable]
    public class FailsafeNoDilBlException : Exception
    {
        /// <summary>
        /// Catching this type also catches the FAL and Online variants, which derive from it.
        /// </summary>
        public FailsafeNoDilBlException()
        {
        }

        public FailsafeNoDilBlException(string message) : base(message)
        {
        }

        public FailsafeNoDilBlException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the serialization formatter rebuild the exception from its stored data.
        /// </summary>
        protected FailsafeNoDilBlException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
            base(serializationInfo, streamingContext)
        {
        }
    }
}
