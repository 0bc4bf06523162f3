using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Make.DOL
{


    /// <summary>
    /// An exception typically indicating an error in the build process.
    /// </summary>
    [Serializable]
    public class MakeException : Exception
    {
        public MakeException() { }
        public MakeException(string msg) : base(msg) { }
        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public MakeException(string msg, Exception innerException) : base(msg, innerException) { }
        /// <summary>
        /// Required for [Serializable] so the exception can be rebuilt on deserialization.
        /// </summary>
        protected MakeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
