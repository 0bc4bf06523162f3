// Stands in for the host framework's Siemens.Automation.DomainServices class OnlineException, as the PLC languages name it:
// a failed online operation (connection, legitimation, online request), with the error numbers of the online layer.
using System;

namespace Siemens.Automation.DomainServices
{
    public class OnlineException : Exception
    {
        public OnlineException()
        {
        }

        public OnlineException(string message)
            : base(message)
        {
        }

        public OnlineException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public OnlineException(long errorCode, int subErrorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
            SubErrorCode = subErrorCode;
        }

        /// <summary>The exception of a failed online request: its error and the online layer's return value.</summary>
        public OnlineException(ErrorID errorId, OnlineReturnValue returnValue)
            : this((long)errorId, (int)returnValue, errorId.ToString())
        {
        }

        public long ErrorCode { get; }

        public int SubErrorCode { get; }
    }
}
