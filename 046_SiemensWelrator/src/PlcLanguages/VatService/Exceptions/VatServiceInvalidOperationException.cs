/*
 * Declares a serializable exception deriving directly from Exception;
 * VatServiceIdManagerDataInconsistencyException derives from it, so catching this type also
 * catches that one.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [Serializable()]
    public class VatServiceInvalidOperationException : Exception
    {
        public VatServiceInvalidOperationException() : base()
        {
        }

        public VatServiceInvalidOperationException(string reason) : base(reason)
        {
        }

        public VatServiceInvalidOperationException(string reason, Exception ex) : base(reason, ex)
        {
        }
    }
}
