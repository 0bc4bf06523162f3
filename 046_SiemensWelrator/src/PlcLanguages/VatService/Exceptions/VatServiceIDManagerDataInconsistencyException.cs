/*
 * Declares a serializable exception for ID manager data inconsistency; it derives from
 * VatServiceInvalidOperationException, so catch blocks for that type receive it, but catch blocks
 * for VatServiceException do not.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [Serializable()]
    public class VatServiceIdManagerDataInconsistencyException : VatServiceInvalidOperationException
    {
        public VatServiceIdManagerDataInconsistencyException() : base()
        {
        }

        public VatServiceIdManagerDataInconsistencyException(string reason) : base(reason)
        {

        }

        public VatServiceIdManagerDataInconsistencyException(string reason, Exception ex) : base(reason, ex)
        {
        }
    }
}
