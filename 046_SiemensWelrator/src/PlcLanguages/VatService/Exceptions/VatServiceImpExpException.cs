/*
 * Declares a serializable exception deriving directly from Exception, so handlers for
 * VatServiceException never catch it.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Exceptions
{
    [Serializable()]
    public class VatServiceImpExpException : Exception
    {
        public VatServiceImpExpException() : base()
        {
        }

        public VatServiceImpExpException(string reason) : base(reason)
        {

        }

        /// <summary>
        /// Appends the parameter to the message, so reason "Bad value" with param "X" gives "Bad
        /// value - Parameter: X"; a null param leaves nothing after the colon.
        /// </summary>
        public VatServiceImpExpException(string reason, string param) : base(reason + " - Parameter: " + param)
        {
        }

        public VatServiceImpExpException(string reason, Exception ex) : base(reason, ex)
        {
       }
    }
}
