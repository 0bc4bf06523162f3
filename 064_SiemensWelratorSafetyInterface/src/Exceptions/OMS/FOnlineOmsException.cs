/*
 * Only the parameterless constructor records error code 0 and the OMS proxy type. The message
 * constructors just forward to the base message constructors.
 */
namespace Siemens.Welrator.Safety.Interface.Exceptions.OMS
{
    using System;

    public class FOnlineOmsException : FOnlineConnectionException
    {
        public FOnlineOmsException() : base(0, ConnectionProxyType.OMS)
        {
        }

        public FOnlineOmsException(string message) : base(message)
        {
        }

        protected FOnlineOmsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
