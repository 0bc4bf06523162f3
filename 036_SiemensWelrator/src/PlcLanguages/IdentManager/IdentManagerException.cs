/*
 * Gives the ident manager's exceptions one common base, with the usual exception constructors,
 * each passing its arguments straight on to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    /// <summary>
    /// The base of the exceptions that the ident manager throws.
    /// </summary>
    [Serializable]
    public class IdentManagerException : Exception
    {
        public IdentManagerException()
        {
        }

        public IdentManagerException(string message)
            : base(message)
        {
        }

        public IdentManagerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception when it is deserialized, which its Serializable attribute allows.
        /// </summary>
        protected IdentManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
