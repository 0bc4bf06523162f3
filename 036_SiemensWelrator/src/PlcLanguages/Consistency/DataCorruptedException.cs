using System;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// Raised as a data corrupted exception of the PLC languages (named by ModelConsistencyCheckException, XRefCheckAndRepairException).
    /// </summary>
    [Serializable]
    public class DataCorruptedException : Exception
    {
        public DataCorruptedException()
        {
        }

        public DataCorruptedException(string message) : base(message)
        {
        }

        public DataCorruptedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected DataCorruptedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
