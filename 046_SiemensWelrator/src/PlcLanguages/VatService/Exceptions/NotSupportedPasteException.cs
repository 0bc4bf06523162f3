/*
 * Declares an internal exception for unsupported paste operations, derived from
 * VatServiceException so handlers catching that base type also catch it.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [System.Serializable()]
    internal class NotSupportedPasteException : VatServiceException
    {
        public NotSupportedPasteException()
        {
        }

        public NotSupportedPasteException(string reason) : base(reason)
        {
        }

        public NotSupportedPasteException(string reason, Exception ex) : base(reason, ex)
        {
        }
    }
}
