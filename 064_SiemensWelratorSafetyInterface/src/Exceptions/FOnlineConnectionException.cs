namespace Siemens.Welrator.Safety.Interface.Exceptions
{
    using System;

    public class FOnlineConnectionException : FOnlineException
    {
        public int ErrorCode { get; protected set; }

        public ConnectionProxyType ConnectionType { get; }

        /// <summary>
        /// Only this constructor sets ErrorCode and ConnectionType. The message constructors leave
        /// ErrorCode at 0 and ConnectionType at OAM.
        /// </summary>
        public FOnlineConnectionException(int errorCode, ConnectionProxyType connectionType)
        {
            ErrorCode = errorCode;
            ConnectionType = connectionType;
        }

        public FOnlineConnectionException(string message) : base(message)
        {
        }

        public FOnlineConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public enum ConnectionProxyType
        {
            OAM,
            OMS,
            // The connection proxy of the TIA online connection, whose failures the safety program's software download
            // (073) retries after reconnecting.
            Tia,
        }
    }
}
