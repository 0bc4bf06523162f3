/*
 * Builds a CrossRefLocation from a persistence flag, a uid, a line number and an access kind; the
 * result is nullable and may be absent.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    internal interface IXRefFactory
    {
        CrossRefLocation? CreateIdentXRefLocation(
           bool isPersistent,
           int uid,
           int lineNo,
           CrossRefAccessKind accessKind);
    }
}
