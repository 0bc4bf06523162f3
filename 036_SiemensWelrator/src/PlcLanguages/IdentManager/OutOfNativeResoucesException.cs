using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.IdentManager
{
    /// <summary>
    /// Thrown when the ident manager has no native resource (such as a static native pointer) left in a scope;
    /// the compilers catch it and retry in the local scope.
    /// </summary>
    [Serializable]
    public class OutOfNativeResoucesException : IdentManagerException
    {
        public OutOfNativeResoucesException(string message)
            : base(message)
        {
        }

        protected OutOfNativeResoucesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
