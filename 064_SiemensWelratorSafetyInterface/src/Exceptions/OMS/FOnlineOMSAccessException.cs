using System;

namespace Siemens.Welrator.Safety.Interface.Exceptions.OMS
{
    /// <summary>
    /// Safety OMS Access Exception
    /// </summary>
    public class FOnlineOmsAccessException : FOnlineOmsException
    {
        /// <summary>
        /// Raw OMS result value.
        /// </summary>
        public int OmsResult { get; }

        /// <summary>
        /// Full safety error code.
        /// </summary>
        public long CompleteErrorCode { get; }

        /// <summary>
        /// Safety OMS Access Exception
        /// </summary>
        /// <param name="omsResult">OMS result value.</param>
        /// <param name="completeErrorCode">Safety error code.</param>
        public FOnlineOmsAccessException(int omsResult, long completeErrorCode)
        {
            OmsResult = omsResult;
            CompleteErrorCode = completeErrorCode;
        }

        /// <summary>
        /// Safety OMS Access Exception of an OMS error's code number (the online access layer (073) passes the error's
        /// number as it reads it, a long; the OMS results are int numbers).
        /// </summary>
        public FOnlineOmsAccessException(long omsResult, long completeErrorCode)
            : this((int)omsResult, completeErrorCode)
        {
        }

        /// <summary>
        /// Message of the exception and its derived classes.
        /// </summary>
        public override string Message
        {
            get
            {
                // Adds the connection type, the error code and the OMS result to the base message
                // for diagnostics.
                return base.Message + " " + Environment.NewLine +
                    "FOnlineOmsAccessException internal state: " + Environment.NewLine +
                    $"{nameof(ConnectionType)} = {ConnectionType} {Environment.NewLine}" +
                    $"{nameof(ErrorCode)} = {ErrorCode} {Environment.NewLine}" +
                    $"{nameof(CompleteErrorCode)} = {CompleteErrorCode} {Environment.NewLine}" +
                    $"{nameof(OmsResult)} = {OmsResult} {Environment.NewLine}";
            }
        }
    }
}
