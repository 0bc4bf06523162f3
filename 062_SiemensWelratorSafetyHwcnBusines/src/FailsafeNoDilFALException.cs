using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Exception used when creating a FailsafeDil object using a <see cref="IAccessLayerProvider"/> and the failsafe object does not allow to export its Dil device.
    /// </summary>
    [Serializable]
    internal class FailsafeNoDilFALException : FailsafeNoDilBlException
    {
        /// <summary>
        /// Private so code outside this class must always pass a message.
        /// </summary>
        private FailsafeNoDilFALException() { }

        public FailsafeNoDilFALException(string message) : base(message)
        {
        }

        public FailsafeNoDilFALException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Kept for [Serializable]; deserialization calls this constructor to restore the
        /// exception.
        /// </summary>
        protected FailsafeNoDilFALException(SerializationInfo serializationInfo, StreamingContext streamingContext) : 
            base(serializationInfo, streamingContext)
        {
        }
    }
}
