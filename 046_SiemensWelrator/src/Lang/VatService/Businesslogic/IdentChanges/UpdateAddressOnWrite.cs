/*
 * Address handler for the write path, which tries to keep what the user typed in the line's
 * display strings while the ident behind them changes. It accepts changed idents only when they
 * are simple accesses, global accesses or dependent DB blocks. PrepareChanged also keeps the
 * user's checked intention on the line and its modify and force values, and FollowUp undoes that;
 * m_PreparedChange carries this between the two calls. OnIdentChange chooses between pointing the
 * address at the new ident and cleaning and rebuilding it from the display strings. OnIdentMerged
 * either adopts the merge target or reparses the line's text, and OnIdentDeleted only cleans and
 * revalidates.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using IIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal sealed class UpdateAddressOnWrite : UpdateAddressBase
    {
        /// <summary>
        /// Set once by PrepareChanged and cleared by FollowUp, so repeated prepares set the flags
        /// only once and FollowUp restores them only if they were set.
        /// </summary>
        private bool m_PreparedChange;

        /// <summary>
        /// True here, so the base unchecks values with the check state applied; the update path
        /// passes false.
        /// </summary>
        protected override bool ApplyCheckState
        {
            get { return true; }
        }

        public UpdateAddressOnWrite(IVarAddressInternal address)
            : base(address)
        {
        }

        public override bool CanHandleChanged(IIdent ident)
        {
            if (!base.CanHandleChanged(ident))
                return false;

            // Type filter on top of the base checks: any other kind of ident is ignored on this
            // path, even when the RefIds match.
            var rightIdenTypes = ident is ISimpleAccess || ident is IGlobalAccess || ident is IDepDBBlock;
            if (!rightIdenTypes)
                return false;

            return true;
        }

        public override void PrepareChanged(IIdent ident)
        {
            ThrowIfCannotHandleChanged(ident);

            if (!m_PreparedChange)
            {
                // Keeps the line's checked state while the address changes; FollowUp sets it back
                // to false and re-enables automatic removal on the modify and force values.
                Line.KeepUserCheckedIntention = true;

                if (Line.ModifyValue != null)
                    Line.ModifyValue.UpdateAffectedLinesAutomaticallyRemoveCheckedIntention = false;

                if (Line.ForceValue != null)
                    Line.ForceValue.UpdateAffectedLinesAutomaticallyRemoveCheckedIntention = false;

                m_PreparedChange = true;
            }

            PrepareInternal();
        }

        public override void OnIdentChange(IIdent ident)
        {
            ThrowIfCannotHandleChanged(ident);

            // An address with no ident yet simply adopts the notified ident.
            if (Address.Ident == null)
            {
                UpdateIdentIfDifferentIdentInstances(ident);
            }
            else if (ReferencedDataBlockIsChanged(ident))
            {
                // Reached when the change concerns the data block addressed by a global-access
                // operand rather than the line's own ident; only global-access idents are rebuilt
                // here.
                if (Address.Ident is IGlobalAccess)
                    UpdateGlobalAccess(ident);
            }
            else
            {
                // A different instance or a RefId mismatch means the line must point at the new
                // ident; the same instance means the ident changed in place, and the address is
                // rebuilt from it according to its kind.
                if (Address.Ident != ident || Line.RefId != ident.RefId)
                    UpdateIdentIfDifferentIdentInstances(ident);
                else if (Address.Ident == ident)
                {
                    // For a same-instance change of any kind other than these two, nothing is
                    // done.
                    if (Address.Ident is IGlobalAccess)
                        UpdateGlobalAccess(ident);
                    else if (Address.Ident is ISimpleAccess)
                        UpdateSimpleAccess();
                }
                else
                    UpdateUnknownIdent(ident);
            }
        }

        private void UpdateGlobalAccess(IIdent ident)
        {
            // Symbolic-only addresses are cleaned and rebuilt at once; classic data blocks first
            // go through the display-string checks.
            if (Address.IsSymbolicAccessOnly)
                UpdateGlobalAccessWithSymbolicAccess();            
            else
                UpdateGlobalAccessClassicDb(ident);
        }

        private void UpdateGlobalAccessWithSymbolicAccess()
        {
            CleanAddress();
            UpdateAddress();
        }

        private void UpdateGlobalAccessClassicDb(IIdent ident)
        {            
            bool isTRef = VatValidator.IsTRef(ident);
           
            // Ident states are tested as bit flags, and address strings are lowercased with the
            // invariant culture, so "P#" and "p#" count alike.
            if (!isTRef && 
                ident is IGlobalAccess && 
                ((IGlobalAccess)ident).IsSymbolicOnly && 
                (ident.IdentState & IIdentState.SyntacticallySymbolic) > 0 &&                
                !String.IsNullOrEmpty(Line.DisplayAddressString) &&
                !Line.DisplayAddressString.ToLower(CultureInfo.InvariantCulture).Contains("p#")            
                )
            { 
                // update only the tag when deleting the unknown symbol db
                Line.DisplayTagString = String.Empty;
                return;
            }
            else if (
                (ident.IdentState & IIdentState.Symbolic) > 0 &&
                Line.DisplayTagString != null && Line.DisplayTagString.Length == 0
                )
            {
                // Symbolic ident with an empty, not null, tag string: a non-empty display address
                // without "p#" is reparsed and kept; otherwise execution falls through to the
                // rebuild below.
                if (!String.IsNullOrEmpty(Line.DisplayAddressString) &&
                    !Line.DisplayAddressString.ToLower(CultureInfo.InvariantCulture).Contains("p#"))
                {
                    Address.SetAddressString(Line.DisplayAddressString);
                    return;
                }
            }
            else if (
                (ident.IdentState & IIdentState.Symbolic) > 0 &&
                (ident.IdentState & IIdentState.SyntacticallySymbolic) > 0 &&
                !String.IsNullOrEmpty(Line.DisplayAddressString) &&
                Line.DisplayAddressString != ((IGlobalAccess)Address.Ident).AbsDispString &&
                ((IGlobalAccess)Address.Ident).AbsDispString.ToLower(CultureInfo.InvariantCulture).Contains("p#") &&
                !Line.DisplayAddressString.ToLower(CultureInfo.InvariantCulture).Contains("p#")
                )
            {
                // Symbolic and syntactically symbolic ident whose absolute display string contains
                // "p#" while the line's own different display address does not: the user's text is
                // reparsed instead of replaced.
                Address.SetAddressString(Line.DisplayAddressString);
                return;
            }

            // Fall-through case: the display address is set to the ident's absolute display string
            // before the address is cleaned and rebuilt.
            if (Address.Ident is IGlobalAccess && Line.DisplayAddressString != ((Address.Ident as IGlobalAccess).AbsDispString))
                Line.DisplayAddressString = (Address.Ident as IGlobalAccess).AbsDispString;

            CleanAddress();
            UpdateAddress();
        }

        private void UpdateSimpleAccess()
        {
            // Cleaning comes first so the old debug data and data block reference are released
            // before the ident is recreated and the address rebuilt.
            CleanAddress();
            RecreateUnderlayingSimpleAccessIdent();
            UpdateAddress();
        }

        private void RecreateUnderlayingSimpleAccessIdent()
        {            
            // Captured before revalidation so the force-table case below can detect an address
            // that has just become valid.
            bool isValidBefore = Address.IsValid;

            string addressStringWithQuotes = "\"" + Line.DisplayAddressString + "\"";
            string identBackup = (Address.Operand as IIdent).Display();
            
            // The display address is replaced with the operand's absolute string when the user's
            // text equals the ident's display form, bare or quoted, or is not an absolute operand,
            // or is empty while the tag string equals it; for example display Motor against ident
            // display "Motor" in quotes matches through the quoted copy.
            if ((!string.IsNullOrEmpty(Line.DisplayAddressString) && Line.DisplayAddressString.Equals(identBackup)) || // needs replace
                (!string.IsNullOrEmpty(Line.DisplayAddressString) && addressStringWithQuotes.Equals(identBackup)) ||   // needs replace
                (!Address.Table.IdentAccess.InputStringUtilities.RepresentsAbsoluteOperand(Line.DisplayAddressString) || 
                (string.IsNullOrEmpty(Line.DisplayAddressString) && !string.IsNullOrEmpty(Line.DisplayTagString) && Line.DisplayTagString.Equals(identBackup)))) // needs replace
            {
                // The replacement is made only if the absolute string is valid, non-empty and
                // itself an absolute operand; otherwise the display address stays as typed.
                if (!VatValidator.IsInvalidAbsDisplayString(Address.Table.IdentAccess.InputStringUtilities, Address.Operand.AbsDispString)
                    && !string.IsNullOrEmpty(Address.Operand.AbsDispString) 
                    && Address.Table.IdentAccess.InputStringUtilities.RepresentsAbsoluteOperand(Address.Operand.AbsDispString))
                        Line.DisplayAddressString = Address.Operand.AbsDispString;

            }

            Address.IsValid = Address.OperandValidation();

            // Only in a force table and only for a simple access that went from invalid to valid:
            // the ident may be recreated as a periphery access, and the line's RefId follows the
            // returned ident.
            if (Address.Table is VarTableForceExtension
                && Address.Ident is ISimpleAccess
                && !isValidBefore
                && Address.IsValid)
            {
                string peripheralAccesString = string.Empty;
                IIdent peripheralAccessIdent = Address.RecreateAsPeripheryAccessIfNeeded(Address.Ident, ref peripheralAccesString);

                Line.RefId = peripheralAccessIdent.RefId;
            }
        }

        private void UpdateUnknownIdent(IIdent ident)
        {
            Address.SetIdentWithoutParsing(ident);
        }

        /// <summary>
        /// Points the address at the ident without reparsing the display strings;
        /// UpdateUnknownIdent does the same call.
        /// </summary>
        private void UpdateIdentIfDifferentIdentInstances(IIdent ident)
        {
            Address.SetIdentWithoutParsing(ident);
        }

        public override void OnIdentMerged(MergedIdents mergedIdents)
        {
            ThrowIfCannotHandleMerged(mergedIdents);
            
            // Both strings are lowercased with the invariant culture and null is treated as empty,
            // so all comparisons below are case-insensitive.
            string addressWithoutProperty = (Line.DisplayAddressString ?? string.Empty).ToLower(CultureInfo.InvariantCulture);
            string addressWithProperty = (Line.DisplayTagString ?? string.Empty).ToLower(CultureInfo.InvariantCulture);

            IIdent targetIdent = Address.Table.IdentAccess.Get(mergedIdents.TargetIdentRefId);

            // A merge whose target cannot be looked up by TargetIdentRefId is an error, not a
            // no-op.
            if (targetIdent == null)
                throw new VatServiceInvalidOperationException("UpdateOnIdentMergedWrite cannot be executed when the target ident cannot be obtained.");

            string absoluteAddress = string.Empty;
            string identDisplayString = string.Empty;
            // Only storage idents supply the absolute and display strings; for other targets both
            // stay empty, so the comparisons that need them fail.
            if (targetIdent is ISimaticStorage)
            {
                absoluteAddress = (targetIdent as ISimaticStorage).AbsDispString.ToLower(CultureInfo.InvariantCulture);
                identDisplayString = targetIdent.Display().ToLower(CultureInfo.InvariantCulture);
            }

            // The line's own ident was merged away: adopt the target if it is a structured tag
            // access or the line's text matches the target's display or absolute form; for example
            // tag motor and target display "motor" in quotes match through the quoted tag.
            if (mergedIdents.DeletedIdentRefId.Contains(Line.RefId))
            {
                string absoluteAdressWithQuotes = "\"" + addressWithoutProperty + "\"";
                string tagwithQuotes = "\"" + addressWithProperty + "\"";

                if (targetIdent is IStructuredTagAccess || 
                    (
                       (!string.IsNullOrEmpty(addressWithProperty) && addressWithProperty.Equals(identDisplayString))     // needs replace
                       ||
                        (!string.IsNullOrEmpty(addressWithProperty) && tagwithQuotes.Equals(identDisplayString))        // needs replace
                       
                        || 
                        (!string.IsNullOrEmpty(addressWithoutProperty) && absoluteAdressWithQuotes.Equals(identDisplayString))       // needs replace
                       ||
                       (!string.IsNullOrEmpty(absoluteAddress) && absoluteAddress.Equals(addressWithoutProperty))    // no replace
                       ||
                  (!string.IsNullOrEmpty(identDisplayString) && !string.IsNullOrEmpty(absoluteAddress) && identDisplayString.Equals(absoluteAddress))    // no replace
                  )
                   )
                {
                    Address.SetIdentWithoutParsing(targetIdent);
                }
                else
                {
                    // No match: the ident is dropped and the line's text is reparsed, with the tag
                    // string taking precedence over the address string.
                    Address.DeleteIdent();
                    if (!string.IsNullOrEmpty(addressWithProperty))
                        Address.SetTagString(addressWithProperty);
                    else
                        Address.SetAddressString(addressWithoutProperty);
                }
            }
            else
            {
                //Pingpong Vermeidung
                if (!string.IsNullOrEmpty(addressWithoutProperty) && !string.IsNullOrEmpty(absoluteAddress) && !absoluteAddress.Equals(addressWithoutProperty))
                {
                    // The address is reparsed only when both strings are non-empty and differ; an
                    // equal address is left untouched.
                    Address.SetAddressString(addressWithoutProperty);
                }
            }
        }

        public override void OnIdentDeleted(int refId)
        {
            ThrowIfCannotHandleDeleted(refId);

            // Unlike the rebuild paths, deletion creates no new debug data or data block
            // reference; it only cleans, revalidates and updates tag references.
            CleanAddress();
            Address.IsValid = Address.OperandValidation();
            Address.UpdateTagReferenceWrite();
        }

        private void CleanAddress()
        {
            // Shared teardown; every rebuild path runs it before UpdateAddress.
            if (Address.DebugDataAddress != null)
            {
                // Don't dispose the debug data address of the old var line data if it is assigned to the new var line data,
                // which also means that the address data did not change (this happens in the case of change only for RefId).
                if (Line.OldData == null || Address.DebugDataAddress != Line.OldData.DebugDataAddress) 
                Address.DebugDataAddress.Dispose();
            }
            Address.DebugDataAddress = null;

            Address.RemoveDataBlockReference();
            Address.UpdateFitForJobStatus();
            Line.CleanMonitorValue();
        }

        private void UpdateAddress()
        {
            // Tag and data block references are restored before validation here, whereas the
            // update path validates first; FireOperandObjectExchanged comes last.
            Address.UpdateTagReferenceWrite();
            Address.AddDataBlockReference();

            Address.IsValid = Address.OperandValidation();

            Address.CreateDebugDataAddress();
            Address.UpdateFitForJobStatus();
            Address.UpdateDefaultFormat();

            Line.FireOperandObjectExchanged();
        }

        public override void FollowUp()
        {
            if (!CanHandle())
                return;

            // Values are updated and the base follow-up runs only after a prepare; the
            // checked-intention flags are restored separately because PrepareChanged sets them on
            // its own.
            if (PreparedInternal)
            {
                Line.UpdateVarValuesOnAddressChange();
                base.FollowUp();
            }

            if (m_PreparedChange)
            {
                Line.KeepUserCheckedIntention = false;

                if (Line.ModifyValue != null)
                    Line.ModifyValue.UpdateAffectedLinesAutomaticallyRemoveCheckedIntention = true;

                if (Line.ForceValue != null)
                    Line.ForceValue.UpdateAffectedLinesAutomaticallyRemoveCheckedIntention = true;

                m_PreparedChange = false;
            }
        }
    }
}
