using System;

namespace Siemens.Welrator.Safety.Interface.Exceptions.OAM
{
    /// <summary>
    /// FOnlineOamException
    /// </summary>
    public class FOnlineOamException : FOnlineConnectionException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="errorCode">Safety error code.</param>
        public FOnlineOamException(int errorCode) : base(errorCode, ConnectionProxyType.OAM)
        {
            // ErrorCode is set again after the base constructor has already received it.
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// S7OamConnectionException
    /// specifically for lang
    /// </summary>
    public class S7OamConnectionException : FOnlineOamException
    {
        /// <summary>
        /// Safety OAM Access Exception
        /// </summary>
        /// <param name="errorCode">Safety error code.</param>
        public S7OamConnectionException(int errorCode) : base(errorCode)
        {
            // ErrorCode is set again after the base constructor has already received it.
            ErrorCode = errorCode;
        }
    }
}
