/*
 * Null-object base for ident-change handlers: every CanHandle check returns false and every
 * prepare, apply and follow-up step does nothing. A coordinator such as UpdateLine can therefore
 * hold a handler for a side that must not react, instead of a null reference.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal abstract class UpdateNullObject : ICanHandleUpdateOnIdentChange, IUpdateOnIdentChange
    {
        public bool CanHandleDeleted(int refId)
        {
            return false;
        }

        public bool CanHandleMerged(MergedIdents mergedIdents)
        {
            return false;
        }

        public bool CanHandleChanged(IIdent ident)
        {
            return false;
        }

        public void PrepareDeleted(int refId)
        { }

        public void PrepareMerged(MergedIdents mergedIdents)
        { }

        public void PrepareChanged(IIdent ident)
        { }

        public void OnIdentDeleted(int refId)
        { }

        public void OnIdentMerged(MergedIdents mergedIdents)
        { }

        public void OnIdentChange(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        { }

        public void FollowUp()
        { }
    }
}
