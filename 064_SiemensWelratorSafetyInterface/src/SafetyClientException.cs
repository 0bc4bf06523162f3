/*
 * Failsafe exception for safety client errors. It offers the usual constructor set: none, message,
 * message with an inner exception, and a protected serialization constructor that passes its data
 * to the base.
 */
namespace Siemens.Welrator.Safety.Interface
{
    using InternalQuality.Annotations;
    using System;
    using System.Runtime.Serialization;

    [UsedImplicitly]
    public class SafetyClientException : FailsafeException
    {
        public SafetyClientException() { }
        public SafetyClientException(string message) : base(message) { }
        public SafetyClientException(string message, Exception innerException) : base(message, innerException) { }
        protected SafetyClientException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }
    }
}
