/*
 * Signals an OMS data conversion failure. Its only constructor takes a message together with the
 * causing exception.
 */
namespace Siemens.Welrator.Safety.Interface.Exceptions.OMS
{
    using System;

    public class FOnlineOmsDataConversionException : FOnlineOmsException
    {
        public FOnlineOmsDataConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
