/*
 * Declares an exception type with no members of its own, each constructor passing its arguments
 * unchanged to the matching Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    public class PNFunctionsException : Exception
    {
        public PNFunctionsException() : base()
        {
        }
        public PNFunctionsException(string message) : base(message)
        {
        }

        public PNFunctionsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, used to rebuild an instance from SerializationInfo data.
        /// </summary>
        protected PNFunctionsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
