/*
 * Base for online-connection failsafe exceptions. Its constructors are protected, so only derived
 * types such as FOnlineConnectionException can create one.
 */
namespace Siemens.Welrator.Safety.Interface.Exceptions
{
    using System;

    public class FOnlineException : FailsafeException
    {
        protected FOnlineException()
        {
        }

        protected FOnlineException(string message) : base(message)
        {
        }

        protected FOnlineException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
