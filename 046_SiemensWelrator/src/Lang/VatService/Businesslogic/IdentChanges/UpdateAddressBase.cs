/*
 * Base for the address-side handlers that react when the ident a line refers to is deleted, merged
 * or changed. Each notification follows a check, prepare, apply and follow-up order. The
 * CanHandle* methods decide whether this address is affected: the address must not be disposed,
 * and the line's RefId must match, or for a change the data block addressed by a global-access
 * operand may match. Prepare* throws when the address is not affected, otherwise it runs
 * PrepareInternal; a subclass's On* method rewrites the address; FollowUp rechecks the values that
 * were unchecked. PreparedInternal and HandleValueOnAddressChange carry state from prepare to
 * follow-up.
 */
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal abstract class UpdateAddressBase : IUpdateAddressOnIdentChange
    {
        /// <summary>
        /// Set by PrepareInternal and cleared by FollowUp, so repeated prepares in one notification
        /// cycle do the work only once.
        /// </summary>
        protected bool PreparedInternal { get; set; }
        protected IVarAddressInternal Address { get; private set; }
        /// <summary>
        /// Read through the address on every access and cast to the internal interface, so it
        /// always follows the address's current line.
        /// </summary>
        protected IVarLineInternal Line { get { return (IVarLineInternal)Address.Line; } }
        /// <summary>
        /// Created in PrepareInternal and set back to null in FollowUp, so it is null outside a
        /// prepared cycle.
        /// </summary>
        protected IHandleValueOnAddressChange HandleValueOnAddressChange { get; set; }

        /// <summary>
        /// Passed to UnCheckValuesBeforeChange; the update subclass returns false and the write
        /// subclass true.
        /// </summary>
        protected abstract bool ApplyCheckState { get; }

        protected UpdateAddressBase(IVarAddressInternal address)
        {
            Address = address;
        }

        public bool CanHandleDeleted(int refId)
        {
            return CanHandle() && Line.RefId == refId;
        }

        public virtual bool CanHandleMerged(MergedIdents mergedIdents)
        {
            if (!CanHandle())
                return false;

            // A merge with no list of deleted RefIds cannot have removed this line's ident.
            if (mergedIdents.DeletedIdentRefId == null)
                return false;

            return mergedIdents.DeletedIdentRefId.Any(refId => refId == Line.RefId);
        }

        public virtual bool CanHandleChanged(IIdent ident)
        {
            // Negative RefIds are rejected before any other check.
            if (ident == null || ident.RefId < 0)
                return false;

            return CanHandle() && ReferencedIdentIsChanged(ident);
        }

        private bool ReferencedIdentIsChanged(IIdent ident)
        {
            if (ident == null)
                return false;

            if (Line.RefId == ident.RefId)
                return true;

            return ReferencedDataBlockIsChanged(ident);
        }

        /// <summary>
        /// Matches when the line's operand is a global access whose DBRefID equals the ident's
        /// RefId, so a data block change reaches lines whose own RefId differs.
        /// </summary>
        protected internal bool ReferencedDataBlockIsChanged(IIdent ident)
        {
            var operand = Line.Address.Operand;
            if (operand == null)
                return false;

            var globalAccess = operand as IGlobalAccess;
            if (globalAccess == null)
                return false;

            return globalAccess.DBRefID == ident.RefId;
        }

        protected bool CanHandle()
        {
            return !Address.IsDisposed;
        }

        protected void ThrowIfCannotHandleDeleted(int refId)
        {
            if (!CanHandleDeleted(refId))
                throw new VatServiceInvalidOperationException("Cannot handle the given RefId OnIdentDeleted.");
        }

        protected void ThrowIfCannotHandleMerged(MergedIdents mergedIdents)
        {
            if (!CanHandleMerged(mergedIdents))
                throw new VatServiceInvalidOperationException("Cannot handle the given RefId in OnIdentMerged.");
        }

        protected void ThrowIfCannotHandleChanged(IIdent ident)
        {
            if (!CanHandleChanged(ident))
                throw new VatServiceInvalidOperationException("Cannot handle the given RefId in OnIdentUpdated.");
        }

        public void PrepareDeleted(int refId)
        {
            ThrowIfCannotHandleDeleted(refId);
            PrepareInternal();
        }

        public void PrepareMerged(MergedIdents mergedIdents)
        {
            ThrowIfCannotHandleMerged(mergedIdents);
            PrepareInternal();
        }

        public abstract void PrepareChanged(IIdent ident);

        protected void PrepareInternal()
        {
            if (PreparedInternal)
                return;

            // References are removed first; the value handler is then built over the line and
            // unchecks its values before any address change happens.
            Line.RemoveVarLineReferences();
            HandleValueOnAddressChange = new HandleValueOnAddressChange(Line);
            HandleValueOnAddressChange.UnCheckValuesBeforeChange(ApplyCheckState);

            PreparedInternal = true;
        }

        public abstract void OnIdentChange(IIdent ident);
        public abstract void OnIdentMerged(MergedIdents mergedIdents);

        /// <summary>
        /// Does nothing for a disposed address; otherwise, only after a prepare, it rechecks the
        /// values and resets the shared state so the next notification prepares again.
        /// </summary>
        public virtual void FollowUp()
        {
            if (!CanHandle())
                return;

            if (PreparedInternal)
            {
                HandleValueOnAddressChange.CheckValuesAfterChange();
                HandleValueOnAddressChange = null;
                PreparedInternal = false;
            }
        }

        public abstract void OnIdentDeleted(int refId);
    }
}
