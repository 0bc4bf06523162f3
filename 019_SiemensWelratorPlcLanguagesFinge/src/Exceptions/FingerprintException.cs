/*
 * Abstract serializable base for the service's exceptions; derived types pass a message and inner
 * exception to Exception through these protected constructors.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions
{
    [global::System.Serializable]
    public abstract class FingerprintException : Exception
    {
        protected FingerprintException() { }
        protected FingerprintException(string message) : base(message) { }
        protected FingerprintException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Runtime serialization calls this to rebuild an instance from stored data.
        /// </summary>
        protected FingerprintException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context) { }
    }
}
