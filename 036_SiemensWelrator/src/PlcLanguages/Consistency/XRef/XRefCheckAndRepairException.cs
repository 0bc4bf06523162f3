/*
 * Internal exception type derived from DataCorruptedException, so any catch block for that base
 * type also catches it; each constructor only forwards its arguments to the matching base
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    [Serializable]
    internal class XRefCheckAndRepairException : DataCorruptedException
    {
        public XRefCheckAndRepairException()
        {
        }

        public XRefCheckAndRepairException(string message) : base(message)
        {
        }

        public XRefCheckAndRepairException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Together with the [Serializable] attribute, this lets a formatter rebuild the exception
        /// during deserialization.
        /// </summary>
        protected XRefCheckAndRepairException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
