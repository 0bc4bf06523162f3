/*
 * Defines a serializable exception type with the usual constructors, carrying a message and
 * optionally an inner exception.
 */
using Siemens.Welrator.Lang.Internal;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
    [Serializable()]
    class NetException : Exception
    {
        public NetException(string Message) : base(Message)
        {
        }
        public NetException()
        {
        }

        public NetException(string message, Exception innerException)
    : base(message, innerException)
        {
        }

        /// <summary>
        /// Runtime serialization uses this constructor to rebuild the exception from stored data.
        /// </summary>
        protected NetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

}
