/*
 * Exception tagged with a RangeType. Each constructor mirrors one SafetyClientException
 * constructor: none, a message, a message with an inner exception, or serialization data. Every
 * constructor also takes the RangeType first and stores it in the read-only Type property, which
 * catchers can read.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface
{
    [Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitly]
    public class InvalidBlockNumberRangeException : SafetyClientException
    {
        public InvalidBlockNumberRangeException(RangeType type)
        {
            Type = type;
        }

        public InvalidBlockNumberRangeException(RangeType type, string message) :
            base(message)
        {
            Type = type;
        }

        public InvalidBlockNumberRangeException(RangeType type, string message, Exception innerException) :
            base(message, innerException)
        {
            Type = type;
        }

        protected InvalidBlockNumberRangeException(RangeType type, SerializationInfo serializationInfo, StreamingContext streamingContext) :
            base(serializationInfo, streamingContext)
        {
            Type = type;
        }

        public RangeType Type { get; }
    }
}
