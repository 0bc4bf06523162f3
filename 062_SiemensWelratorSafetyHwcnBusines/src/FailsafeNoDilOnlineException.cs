using System;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Exception used when creating a FailsafeDil object using a <see cref="AccessLayerProviderAssemblyOmsPluginAccess"/> and the failsafe object does not allow to export its Dil device.
    /// </summary>
    [Serializable]
    internal class FailsafeNoDilOnlineException : FailsafeNoDilBlException
    {
        /// <summary>
        /// Private so code outside this class cannot create the exception without a message.
        /// </summary>
        private FailsafeNoDilOnlineException() { }
        public FailsafeNoDilOnlineException(string message) : base(message)
        {
        }

        public FailsafeNoDilOnlineException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization uses this constructor; without it the [Serializable] exception could not
        /// be restored from a stream.
        /// </summary>
        protected FailsafeNoDilOnlineException(SerializationInfo serializationInfo, StreamingContext streamingContext) : 
            base(serializationInfo, streamingContext)
        {
        }
    }
}
