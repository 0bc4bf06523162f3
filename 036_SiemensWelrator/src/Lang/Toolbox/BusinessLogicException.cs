using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// A base class for application exception that wraps other resource
    /// </summary>
    [Serializable]
    public class BusinesslogicException : Exception
    {
        public BusinesslogicException(string msg) : base(msg) {}
        public BusinesslogicException(string msg, Exception innerException) : base(msg, innerException) { }
        /// <summary>
        /// Serialization constructor; it lets this exception be deserialized, which the
        /// Serializable attribute relies on.
        /// </summary>
        protected BusinesslogicException(SerializationInfo info, StreamingContext context) : base(info, context) {}
        public BusinesslogicException() {}
    }
}
