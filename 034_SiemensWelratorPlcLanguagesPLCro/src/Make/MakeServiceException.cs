/*
 * Defines an exception type that carries an optional message and inner exception, with the usual
 * constructors plus a protected one for serialization.
 */
using System.Runtime.Serialization;
using System;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
    [Serializable]
    public class MakeServiceException : Exception
    {
        public MakeServiceException()
        {
        }

        public MakeServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The runtime calls this when deserializing, and the base constructor restores the message
        /// and inner exception from info.
        /// </summary>
        protected MakeServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public MakeServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
