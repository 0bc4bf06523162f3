/*
 * Address handler for the update path, which rebuilds the address in the same way for any change,
 * merge or deletion of the referenced ident. Each prepare runs the base preparation with
 * ApplyCheckState false. Each On* method checks the notification and calls UpdateAddress. FollowUp
 * refreshes the line's values before the base rechecks them.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal sealed class UpdateAddressOnUpdateBL : UpdateAddressBase
    {
        protected override bool ApplyCheckState
        {
            get { return false; }
        }

        public UpdateAddressOnUpdateBL(IVarAddressInternal address)
            : base(address)
        { }

        public override void PrepareChanged(IIdent ident)
        {
            ThrowIfCannotHandleChanged(ident);
            PrepareInternal();
        }

        public override void OnIdentChange(IIdent ident)
        {
            ThrowIfCannotHandleChanged(ident);
            UpdateAddress();
        }

        public override void OnIdentMerged(MergedIdents mergedIdents)
        {
            ThrowIfCannotHandleMerged(mergedIdents);
            UpdateAddress();
        }

        public override void OnIdentDeleted(int refId)
        {
            ThrowIfCannotHandleDeleted(refId);
            UpdateAddress();
        }

        /// <summary>
        /// Tears down the old debug data, data block reference and monitor value, then revalidates,
        /// updates tag references and recreates the debug data and data block reference;
        /// FireOperandObjectExchanged comes last, after the address is rebuilt.
        /// </summary>
        private void UpdateAddress()
        {
            if (Address.DebugDataAddress != null)
            {
                // Don't dispose the debug data address of the old var line data if it is assigned to the new var line data,
                // which also means that the address data did not change (this happens in the case of change only for RefId).
                if (Line.OldData == null || Address.DebugDataAddress != Line.OldData.DebugDataAddress) 
                Address.DebugDataAddress.Dispose();
            }
            // Cleared even when the instance was kept for the old line data, so the address no
            // longer holds it; CreateDebugDataAddress below assigns a new one.
            Address.DebugDataAddress = null;

            Address.RemoveDataBlockReference();
            // Status is updated twice: after the old references are dropped and again once the new
            // debug data exists.
            Address.UpdateFitForJobStatus();
            Line.CleanMonitorValue();

            Address.IsValid = Address.OperandValidation();
            Address.UpdateTagReferenceUpdateBL();

            Address.CreateDebugDataAddress();
            Address.UpdateFitForJobStatus();

            Address.AddDataBlockReference();
            Line.FireOperandObjectExchanged();
        }

        public override void FollowUp()
        {
            if (!CanHandle())
                return;

            if (PreparedInternal)
            {
                // Runs only after a prepare; values are updated before base.FollowUp rechecks them
                // and clears the prepared state.
                Line.UpdateVarValuesOnAddressChange();
                base.FollowUp();
            }
        }
    }
}
