/*
 * Defines an exception raised for model consistency check failures, reported as a kind of
 * DataCorruptedException; each constructor only hands its arguments to the matching base
 * constructor.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency.Model
{
    using Siemens.Automation.Basics;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class ModelConsistencyCheckException : DataCorruptedException
    {
        public ModelConsistencyCheckException()
        {
        }
        public ModelConsistencyCheckException(string message) : base(message)
        {
        }
        public ModelConsistencyCheckException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Serialization constructor that rebuilds the exception's state from serialized data.
        /// </summary>
        protected ModelConsistencyCheckException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
