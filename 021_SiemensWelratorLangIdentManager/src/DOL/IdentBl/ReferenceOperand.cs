/*
 * Implements an operand ident that points to another ident through a stored refId. Its type, bit
 * size and state are taken from the ident it points to. It reports itself as depending on that
 * ident and follows refId renumbering. During Check, the referenced ident's invalid or modified
 * state is carried over into this operand. During Adapt, the values are refreshed from the
 * referenced ident, and the changes are turned into change-type flags. If another ident has the
 * same symbol key and display text, this operand is merged into it. Event-triggered adaption
 * reports these changes and merges to the given event dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.Types;
using Siemens.Welrator.Lang.IdentManager.DOL.DataRetrieval;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.PlcLanguages.NamedValueTypes.Internal.Util;
using Siemens.Welrator.Support;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("[ReferenceOperand] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class ReferenceOperand : Operand, IReferenceOperand
    {
        internal ReferenceOperand(TempReferenceOperandData tempReferenceData)
            : base(tempReferenceData)
        {
            IdentBl = IdentBusinessLogics.ReferenceOperand;
        }

        /// <summary>
        /// IdentData holds the TempReferenceOperandData passed to the constructor. Accessing it
        /// through this cast keeps the referenced refId in that shared data object.
        /// </summary>
        private TempReferenceOperandData Data { get { return (TempReferenceOperandData)IdentData; } }

        private IIdentPrivate GetReferenceOperandIdent()
        {
            return m_IdentManager.Get(ReferenceOperandRefId) as IIdentPrivate;
        }

        public int ReferenceOperandRefId
        {
            get
            {
                return Data.ReferenceRefId;
            }
            // Marks ReferenceRefIdAttribute dirty only on a real change, so writing the same refId
            // causes no persistence work.
            internal set
            {
                if (Data.ReferenceRefId != value)
                {
                    Data.ReferenceRefId = value;
                    DirtyAttributes.SetDirty(ReferenceOperandAttributes.ReferenceRefIdAttribute);
                }
            }
        }

        /// <summary>
        /// Adds the referenced ident to the base dependency list unless it cannot be resolved or is
        /// already listed. This avoids a duplicate entry when the base already includes it.
        /// </summary>
        public override System.Collections.Generic.IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            var result = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);
            var myIndexIdent = GetReferenceOperandIdent();
            if (myIndexIdent != null && !result.Contains(myIndexIdent))
                result.Add(myIndexIdent);
            return result;
        }

        public override IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            return GetIdents_ThisIdent_DependsOn();
        }

        /// <summary>
        /// Reacts only when the stored refId equals oldRefId, so a renumbering of some other ident
        /// leaves this operand alone.
        /// </summary>
        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            if (ReferenceOperandRefId != oldRefId)
                return;
            ReferenceOperandRefId = newRefId;
            PostProcessDependencyChange(newRefId);
        }

        /// <summary>
        /// The referenced ident keeps a record of internal references. When this operand's refId
        /// changes, the old entry is swapped for the new one. Nothing happens if the reference does
        /// not resolve to an Ident.
        /// </summary>
        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            var internalRef = BaseIdentManagerPrivate.Get(ReferenceOperandRefId) as Ident;
            if (internalRef == null)
                return;
            internalRef.RemoveInternalReference(oldRefId);
            internalRef.AddInternalReference(newRefId);
        }

        internal override void RemoveReferenceToOtherIdent()
        {
            ReferenceOperandRefId = 0;
        }

        /// <summary>
        /// The order of checks sets priority. A missing referenced ident gives
        /// InvalidIndRefOpRefArea. Next, a stored BrokenSym63 state is kept. Next, an invalid or
        /// modified referenced ident has its temporary state and modification flags OR-ed into this
        /// operand's, so they add to what is already set. Otherwise, a persisted non-valid state is
        /// copied into the temporary state.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            var referenceIdent = GetReferenceOperandIdent();
            if (referenceIdent == null)
            {
                TempIdentState = IdentStates.InvalidIndRefOpRefArea;
                return;
            }

            if (base.IdentState == IdentStates.BrokenSym63)
            {
                TempIdentState = IdentStates.BrokenSym63;
                return;
            }

            if (referenceIdent.TempIdentState != IdentStates.Valid || referenceIdent.IdentModifiedState != IdentModified.None)
            {
                TempIdentState |= referenceIdent.TempIdentState;
                IdentModifiedState |= referenceIdent.IdentModifiedState;
                return;
            }

            if (IdentState != IdentStates.Valid)
                TempIdentState = IdentState;
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            HandleDisplayChange();
            // A parent change or a non-importable ident counts as a name change, even when the
            // referenced ident's values did not change.
            var nameChanged = TempIdentState.HasFlag(IdentStates.ParentsChanged) || IdentModifiedState.HasFlag(IdentModified.IdentNotImportable);
            var changedProps = UpdateValueOfReferenceOperandFromLinkedIdent();
            changedProps.NameChanged |= nameChanged;

            ChangeTypes |= GetIdentChangeType(changedProps);
            ExtendedChangeTypes |= GetExtendedIdentChangeType(changedProps);
            // The merge runs last, so the duplicate lookup uses the symbol key built from the
            // refreshed values.
            MergeRefIdentIfRequired(adaptedIdentList, mergedIdentList);
        }

        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

            var changedProps = UpdateValueOfReferenceOperandFromLinkedIdent();
            ChangeTypes |= GetIdentChangeType(changedProps);
            ExtendedChangeTypes |= GetExtendedIdentChangeType(changedProps);
            if (HasReferencedIdentChangedItsName(ident, refEventDispatcher))
            {
                ChangeTypes |= IdentChangeTypes.ReferencedIdentChanged | IdentChangeTypes.NameChanged;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.IdentName;
            }

            IList<IIdent> adaptedIdentList = new List<IIdent>();
            IList<IIdent> mergedIdentList = new List<IIdent>();

            // When deleteObsoleteIdent is true, the merge may delete this operand. Afterwards,
            // only the merged and adapted idents are reported, not this one.
            if (MergeRefIdentIfRequired(adaptedIdentList, mergedIdentList, true))
            {
                // mergedIdentList holds pairs. The even position is the removed ident and the
                // following odd position is the ident it was merged into, hence the step of 2.
                for (int index = 0; index < mergedIdentList.Count; index += 2)
                {
                    var removedIdent = mergedIdentList[index];
                    var mergedIdent = mergedIdentList[index + 1] as Ident;
                    myEventDispatcher.AddMergedIdents(mergedIdent, removedIdent, NotificationType.Change);
                }

                // Each adapted ident is reported twice, once with its basic change types and once
                // with its extended change types, because the dispatcher takes them through
                // separate overloads.
                foreach (Ident adaptedIdent in adaptedIdentList)
                {
                    myEventDispatcher.AddChangedIdent(adaptedIdent, NotificationType.Change, adaptedIdent.ChangeTypes);
                    myEventDispatcher.AddChangedIdent(adaptedIdent, NotificationType.Change, adaptedIdent.ExtendedChangeTypes);
                }
            }
            else if (ExtendedChangeTypes != ExtendedIdentChangeTypes.None)
            {
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, ExtendedChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, ChangeTypes);
            }
        }

        /// <summary>
        /// On undo, only a name change of the referenced ident is reported, as IdentName plus
        /// ReferencedIdentNameChanged.
        /// </summary>
        internal override void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.UndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

            if (HasReferencedIdentChangedItsName(ident, refEventDispatcher))
            {
                myEventDispatcher.AddChangedIdent(this, NotificationType.Undo, ExtendedIdentChangeTypes.IdentName);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Undo, IdentChangeTypes.ReferencedIdentNameChanged);
            }
        }

        /// <summary>
        /// Refreshes the type, bit size and state from the referenced ident. It returns which of
        /// these changed, so the callers can build change-type flags from the result. If the
        /// referenced ident is missing, the state becomes InvalidIndRefOpRefArea, and StateChanged
        /// is set only when the state was different before.
        /// </summary>
        private ChangedProperties UpdateValueOfReferenceOperandFromLinkedIdent()
        {
            var result = new ChangedProperties();
            var referencedIdent = GetReferenceOperandIdent();
            if (referencedIdent == null)
            {
                if (IdentState != IdentStates.InvalidIndRefOpRefArea)
                    result.StateChanged = true;
                IdentState = IdentStates.InvalidIndRefOpRefArea;
                return result;
            }
            ImType = ImTypeFactoryExtensionForReferenceOperand.GetImTypeForReferencedOperand(referencedIdent);
            // The bit size comes from the ImType built for the referenced ident. It is written and
            // flagged only when it differs from the current BitSize.
            if (BitSize != ImType.BitSize)
            {
                result.BitSizeChanged = true;
                BitSize = (uint)ImType.BitSize;
            }

            ReferenceOperandValidator refOpValidator = new ReferenceOperandValidator();
            IdentStates identState = refOpValidator.GetIdentStateForReferenceOperand(referencedIdent);
            if (IdentState != identState)
            {
                result.StateChanged = true;
            }
            // The persisted and temporary states are set together, so a later CheckInternal starts
            // from the validator's result.
            TempIdentState = IdentState = identState;
            return result;
        }

        /// <summary>
        /// This operand is removed from the dictionary first, so that looking up its own symbol key
        /// cannot return itself. The duplicate is checked and adapted, then resolved to the ident
        /// it may have been merged into. The merge goes ahead only if the display texts match,
        /// ignoring case with the invariant culture. In that case this operand is not added back.
        /// In every other case, it is added back and false is returned.
        /// </summary>
        private bool MergeRefIdentIfRequired(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool deleteObsoleteIdent = false)
        {
            IdentDictionaryFacade.Remove(this);
            var symKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);
            var duplicateIdent = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(symKey) as IIdentPrivate;
            if (duplicateIdent != null)
            {
                duplicateIdent.Check();
                duplicateIdent.Adapt(adaptedIdentList, mergedIdentList);
                duplicateIdent = duplicateIdent.GetMergedIdent(mergedIdentList) as IIdentPrivate;

                if (string.Compare(duplicateIdent.Display(), Display, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    duplicateIdent.MergeIdent(this, mergedIdentList, deleteObsoleteIdent);
                    return true;
                }
            }
            IdentDictionaryFacade.Add(this);

            return false;
        }


        /// <summary>
        /// The temporary cross-reference location is returned as it is. Any other location is
        /// copied with all its fields, and its access kind is changed to SymbInfoPathLeft for
        /// symbolic path accesses or SymbInfo otherwise.
        /// </summary>
        internal static CrossRefLocation CreateXRefLocationForReferencedIdent(CrossRefLocation xRefLocation)
        {
            if (IdentManagerInternalHelper.GetTemporaryXRef().Equals(xRefLocation))
            {
                return xRefLocation;
            }
            else
            {
                return new CrossRefLocation(
                    IdentExtensions.IsSymbInfoPathAccess(xRefLocation)
                        ? CrossRefAccessKind.SymbInfoPathLeft
                        : CrossRefAccessKind.SymbInfo,
                    xRefLocation.LineNo,
                    xRefLocation.Name,
                    xRefLocation.NetId,
                    xRefLocation.OperationId,
                    xRefLocation.UId,
                    xRefLocation.Hidden);
            }
        }

        /// <summary>
        /// True only if the dispatcher has recorded changes for this exact ident and those changes
        /// are exactly IsInvalid or include IdentName. A null entry counts as no change.
        /// </summary>
        private bool HasReferencedIdentChangedItsName(IIdent referencedIdent, IIdentEventDispatcher refEventDispatcher)
        {
            if (referencedIdent == null || refEventDispatcher.ChangedIdents == null || !refEventDispatcher.ChangedIdents.ContainsKey(referencedIdent))
                return false;
            else
            {
                var extendedIdentChanges = refEventDispatcher.ChangedIdents[referencedIdent]?.ExtendedChangesOfInterest ?? ExtendedIdentChangeTypes.None;
                return extendedIdentChanges == ExtendedIdentChangeTypes.IsInvalid || extendedIdentChanges.HasFlag(ExtendedIdentChangeTypes.IdentName);
            }
        }

        /// <summary>
        /// A bit size change maps to OpRefSizeChanged. A state or name change maps to
        /// ReferencedIdentChanged together with NameChanged. For example, with BitSizeChanged and
        /// StateChanged both set, the result has all three flags.
        /// </summary>
        private IdentChangeTypes GetIdentChangeType(ChangedProperties changedProperties)
        {
            IdentChangeTypes result = IdentChangeTypes.None;

            if (changedProperties.BitSizeChanged)
                result |= IdentChangeTypes.OpRefSizeChanged;

            if (changedProperties.StateChanged || changedProperties.NameChanged)
                result |= IdentChangeTypes.ReferencedIdentChanged | IdentChangeTypes.NameChanged;

            return result;
        }

        /// <summary>
        /// Each changed property maps to exactly one extended flag: name to IdentName, bit size to
        /// IdentSize, state to IdentState.
        /// </summary>
        private ExtendedIdentChangeTypes GetExtendedIdentChangeType(ChangedProperties changedProperties)
        {
            ExtendedIdentChangeTypes result = ExtendedIdentChangeTypes.None;

            if (changedProperties.NameChanged)
                result |= ExtendedIdentChangeTypes.IdentName;

            if (changedProperties.BitSizeChanged)
                result |= ExtendedIdentChangeTypes.IdentSize;

            if (changedProperties.StateChanged)
                result |= ExtendedIdentChangeTypes.IdentState;

            return result;
        }

        /// <summary>
        /// Double dispatch: the visitor is given this operand through its ReferenceOperand-specific
        /// method.
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_ReferenceOperand(this);
        }
    }
}
