using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Raised as a callee list exception of the PLC languages (named by CalleeListGenerationException).
    /// </summary>
    [Serializable]
    public class CalleeListException : Exception
    {
        public CalleeListException()
        {
        }

        public CalleeListException(string message) : base(message)
        {
        }

        public CalleeListException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CalleeListException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
