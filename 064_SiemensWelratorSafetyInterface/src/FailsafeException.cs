/*
 * Defines an exception, derived from RecoverableException, that carries a message and can also
 * hold an FOM.IFBlock and an integer NetId as read-only properties.
 */
using Siemens.Automation.Basics;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface
{
    public class FailsafeException : RecoverableException
    {
        protected FailsafeException()
        {
        }

        public FailsafeException(String message)
            : base(message)
        {
        }

        protected FailsafeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FailsafeException(
          SerializationInfo serializationInfo,
          StreamingContext streamingContext)
          : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Only this constructor sets FBlock and NetId. Exceptions built through the other
        /// constructors keep them at null and zero.
        /// </summary>
        public FailsafeException(string message, FOM.IFBlock fBlock, int netId)
          : base(message)
        {
            this.FBlock = fBlock;
            this.NetId = netId;
        }

        public FOM.IFBlock FBlock { get; }

        public Int32 NetId { get; }
    }
}
