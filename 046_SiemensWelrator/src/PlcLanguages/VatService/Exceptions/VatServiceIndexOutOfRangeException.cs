/*
 * Declares a serializable exception that derives directly from Exception rather than
 * VatServiceException, so catching the service base type misses it.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [Serializable()]
    public class VatServiceIndexOutOfRangeException  : Exception
    {
        public VatServiceIndexOutOfRangeException() : base()
        {
        }

        public VatServiceIndexOutOfRangeException(string reason) : base(reason)
        {
        }

        public VatServiceIndexOutOfRangeException(string reason, Exception ex)  : base(reason, ex)
        {
        }
    }    
}
