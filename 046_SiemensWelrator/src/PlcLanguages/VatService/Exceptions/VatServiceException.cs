/*
 * Serves as the serializable base exception of the VAT service; each constructor only forwards the
 * message and inner exception to System.Exception.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [Serializable()]
    public class VatServiceException  : Exception
    {
        public VatServiceException() : base()
        {
        }

        public VatServiceException(string reason) : base(reason)
        {

        }

        public VatServiceException(string reason, Exception ex)  : base(reason, ex)
        {
        }
    }
}
