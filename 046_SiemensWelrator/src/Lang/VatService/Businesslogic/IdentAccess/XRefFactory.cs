/*
 * Builds the cross-reference location for an ident: none for a non-persistent ident, otherwise one
 * carrying the given uid, line and access kind, with the remaining fields fixed.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    /// <summary>
    /// Used by <see cref="IdentAccessFactory"/> to create xRef information needed by IdentAccess.
    /// </summary>
    internal class XRefFactory : IXRefFactory
    {
        public CrossRefLocation? CreateIdentXRefLocation(bool isPersistent, int uid, int lineNo, CrossRefAccessKind accessKind)
        {
            // Null comes back as an empty nullable value rather than a default location, so
            // callers can tell "no location" apart from a real one.
            if (!isPersistent)
            {
                return null;
            }

            // NetId is always VatIdManager.OutOfRangeVal and OperationId is always zero, whatever
            // the input; Name stays null.
            CrossRefLocation xRefLocation = new CrossRefLocation
            {
                UId = uid,
                LineNo = lineNo,
                NetId = VatIdManager.OutOfRangeVal,
                OperationId = 0,
                AccessKind = accessKind,
                Name = null
            };

            return xRefLocation;
        }
    }
}
