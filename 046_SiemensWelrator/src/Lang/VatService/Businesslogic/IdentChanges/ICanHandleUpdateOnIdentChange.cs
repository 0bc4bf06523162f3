/*
 * Declares three checks, for a deleted refId, for merged idents and for a changed ident, which
 * mirror the three cases of IUpdateOnIdentChange.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal interface ICanHandleUpdateOnIdentChange
    {
        bool CanHandleDeleted(int refId);
        bool CanHandleMerged(MergedIdents mergedIdents);
        bool CanHandleChanged(IIdent ident);
    }
}
