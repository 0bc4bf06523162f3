/*
 * Represents an address constant whose value comes from another ident, found by a reference id
 * held in the TempAddressData. Resolution goes through BaseIdentManagerPrivate.Get, and an id of 0
 * means there is no reference. Addresses of type ANY point at a DB ident whose number must match
 * the DB number inside the ANY pointer value, and renewal re-links them to the matching DB. Every
 * other address points at a storage whose offsets give the constant value; that storage's kind,
 * access and section decide the address state. CheckInternal only flags Warn or derives states,
 * while AdaptInternal and AdaptTriggeredByEventInternal act on those findings: they renew, merge
 * duplicates, refresh offsets and report changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("[Address] {Display} refId={RefId}  state={IdentState}")]
    internal class Address : LiteralConstant, IAddress
    {
        /// <summary>
        /// The business logic for addresses is assigned after the base constructor has taken over
        /// the temporary data.
        /// </summary>
        internal Address(TempAddressData tmpAddressData)
            : base(tmpAddressData)
        {
            IdentBl = IdentBusinessLogics.Address;
        }

        /// <summary>
        /// The cast throws if ConstantData holds anything other than a TempAddressData.
        /// </summary>
        internal TempAddressData AddressData => (TempAddressData)ConstantData;

        // The interface names the storage as Simatic storage; this class as Welrator storage.
        int IAddress.SimaticStorageRefID => WelratorStorageRefID;

        /// <summary>
        /// The explicit interface members only forward to the storage-named members of this class,
        /// so both names resolve to the same reference id.
        /// </summary>
        ISimaticStorageExtended IAddress.GetSimaticStorage() => GetWelratorStorage();

        public ISimaticStorageExtended GetWelratorStorage()
        {
            // An id of 0 returns null without a lookup. A resolved ident that is not an
            // ISimaticStorageExtended also yields null.
            return WelratorStorageRefID == 0 ? null : BaseIdentManagerPrivate.Get(WelratorStorageRefID) as ISimaticStorageExtended;
        }

        public OperandScope GetScopeOfPointerDestination()
        {
            ISimaticStorage welratorStorage = GetWelratorStorage();
            // With no resolvable storage the scope is OperandScope.None rather than null.
            return welratorStorage?.Scope ?? OperandScope.None;
        }

        /// <summary>
        /// Recomputes the address value from the storage through the extraction interface. The new
        /// value is compared field by field on Value64, ConstantFormat and ConstantFormatFlags, and
        /// it replaces ConstantValue only when one of them differs. Callers turn a true result into
        /// the RefIdFromUpdateOffset change type.
        /// </summary>
        internal bool UpdateOffsets(ISimaticStorageExtended welratorStorage)
        {
            IInitInfo value = IdentManagerInternalHelper.GetAddressConstantValue(welratorStorage, ExtractionInterface);
            if (value.Value64 != ConstantValue.Value64 || value.ConstantFormat != ConstantValue.ConstantFormat || value.ConstantFormatFlags != ConstantValue.ConstantFormatFlags)
            {
                ConstantValue = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same comparison as UpdateOffsets but leaves ConstantValue untouched, so the
        /// consistency check can detect a stale offset without changing anything.
        /// </summary>
        private bool OffsetUpdateNeeded(ISimaticStorageExtended welratorStorage)
        {
            IInitInfo value = IdentManagerInternalHelper.GetAddressConstantValue(welratorStorage, ExtractionInterface);
            if (value.Value64 != ConstantValue.Value64 || value.ConstantFormat != ConstantValue.ConstantFormat || value.ConstantFormatFlags != ConstantValue.ConstantFormatFlags)
            {
                return true;
            }
            return false;
        }

        private void SetModifiedState(Ident ident)
        {
            // A missing storage leaves the current modification state unchanged.
            if (ident == null)
            {
                return;
            }

            // An invalid storage passes its modification state on to this Address, whatever its
            // kind. A valid storage does so only when it is a WelratorStorage.
            if (!ident.IsValid())
            {
                IdentModifiedState = ident.IdentModifiedState;
                return;
            }

            SimaticStorage welratorStorage = ident as SimaticStorage;
            if (welratorStorage != null)
            {
                IdentModifiedState = welratorStorage.IdentModifiedState;
            }
        }

        /// <summary>
        /// Skips storages that are null or Unavailable. A deep check flags Warn only when the
        /// storage carries no modification flags yet its offsets no longer match the stored value,
        /// which leaves the recomputation to adaption.
        /// </summary>
        private void CheckAddress(Ident ident, bool checkDeep)
        {
            if (ident == null || ident.TempIdentState == IdentStates.Unavailable)
            {
                return;
            }

            if (checkDeep)
            {
                ISimaticStorageExtended welratorStorage = ident as ISimaticStorageExtended;
                if (!ident.IdentModifiedState.HasAnyFlag() && OffsetUpdateNeeded(welratorStorage))
                {
                    TempIdentState |= IdentStates.Warn;
                }
            }
        }

        /// <summary>
        /// Used for ANY constants, whose reference points at a DB block. The DB ident for the DB
        /// number in the pointer value is fetched or created at the first location, so an address
        /// without locations throws. If it is already the referenced DB, nothing happens. Otherwise
        /// the back-reference moves from the old DB to the new one, and the old DB's lost
        /// dependency is post-processed. The reference id is then switched, for example from the
        /// ident of DB 5 to that of DB 7 when the pointer value names DB 7.
        /// </summary>
        private void RenewDbOfAnyConstant()
        {
            AufDBBlock dbPointerConstantDBI = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as AufDBBlock;
            if (dbPointerConstantDBI == null)
            {
                return;
            }

            // The old id is captured first because UpdateReference only re-points when the current
            // id equals it.
            int oldRefId = dbPointerConstantDBI.RefId;

            AufDBBlock aufDbBlock = BaseIdentManagerPrivate.IdentFactory.CreateTypeOperand(Locations.First(), BlockClass.DB, ConstantValue.AnyVal.pointer_val.DbNumber) as AufDBBlock;
            if (aufDbBlock == null)
            {
                throw new IdentManagerException("Could not create dbIdent");
            }

            if (aufDbBlock == dbPointerConstantDBI)
            {
                return;
            }

            dbPointerConstantDBI.RemoveInternalReference(RefId);
            PostProcessDependencyDeleted(dbPointerConstantDBI);

            aufDbBlock.AddInternalReference(RefId);

            UpdateReference(oldRefId, aufDbBlock.RefId);
        }

        /// <summary>
        /// Renewal resolves the mismatch that CheckInternal flagged, so Warn is cleared. All change
        /// types, plus the extended offset flag, are marked so the change is reported.
        /// </summary>
        private void RenewDbOfAnyConstantDuringAdaption()
        {
            RenewDbOfAnyConstant();
            TempIdentState &= ~IdentStates.Warn;
            ChangeTypes |= IdentChangeTypes.All;
            ExtendedChangeTypes |= ExtendedIdentChangeTypes.RefIdFromUpdateOffset;
        }

        /// <summary>
        /// Stores the referenced storage id; 0 means no reference.
        /// </summary>
        public int WelratorStorageRefID
        {
            get
            {
                return AddressData.SimaticStorageRefId;
            }
            internal set
            {
                // Persistent addresses check the new id against temporary idents before storing
                // it; temporary addresses skip that check.
                if (!IsTemporaryIdent)
                {
                    CheckForLinkToTemporaryIdent(value);
                }

                AddressData.SimaticStorageRefId = value;
                // Marking the attribute dirty records that the reference id has changed.
                DirtyAttributes.SetDirty(AddressAttributes.WelratorStorageRefId);
            }
        }

        public override string GetDisplay(IdentDisplayStringStrategies strategy)
        {
            // An address without a reference displays as "NULL" instead of the formatted value.
            return WelratorStorageRefID != 0 ? base.GetDisplay(strategy) : "NULL";
        }

        /// <summary>
        /// Adds the referenced storage to the base dependencies unless it is already present, so
        /// the list holds no duplicate. When the id does not resolve, the base list is returned
        /// unchanged.
        /// </summary>
        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            IList<IIdent> idents = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);

            IIdent dependsOnIdent = BaseIdentManagerPrivate.Get(WelratorStorageRefID);
            if (dependsOnIdent != null && !idents.Contains(dependsOnIdent))
            {
                idents.Add(dependsOnIdent);
            }

            return idents;
        }

        public override IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            // Cross-reference dependencies are the full dependency list, including index idents.
            return GetIdents_ThisIdent_DependsOn();
        }

        internal override void RemoveReferenceToOtherIdent()
        {
            // Clearing the id detaches the address; afterwards the display is "NULL" and
            // CheckInternal and event adaption return early.
            WelratorStorageRefID = 0;
        }

        /// <summary>
        /// On the referenced storage, the internal reference entry under oldRefId is replaced by
        /// one under newRefId. Nothing happens when the storage cannot be resolved.
        /// </summary>
        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            Ident welratorStorage = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as Ident;
            if (welratorStorage == null)
            {
                return;
            }

            welratorStorage.RemoveInternalReference(oldRefId);
            welratorStorage.AddInternalReference(newRefId);
        }

        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            // Acts only when this address points at oldRefId, so calls for unrelated idents are
            // ignored.
            if (WelratorStorageRefID != oldRefId)
            {
                return;
            }

            WelratorStorageRefID = newRefId;
            // The dependency change is post-processed after the id has been stored.
            PostProcessDependencyChange(newRefId);
        }

        #region Compile-relevant LC changes

        /// <summary>
        /// Externally called method to delete a location from the Addresses's XRef list
        /// </summary>
        public override void DeleteLocation(int netId, int uId)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                // The net id and uid are first resolved to a single cross-reference location; if
                // none is found, nothing is deleted.
                CrossRefLocation? unique = GetUniqueXRefLocationForNetIdUId(netId, uId);
                if (!unique.HasValue)
                {
                    return;
                }

                // Delegates to the CrossRefLocation overload, which repeats the read-only check
                // and opens its own transaction inside this one.
                DeleteLocation(unique.Value);
            }
        }

        /// <summary>
        /// Externally called method to delete a location from the Addresses's XRef list
        /// </summary>
        public override void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                base.DeleteLocation(xRefLocation);
            }
        }

        /// <summary>
        /// Externally called method to add a location to the Addresses's XRef list
        /// </summary>
        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            base.AddLocation(xrefLocation, exchangeXref);
        }

        /// <summary>
        /// Externally called method to update the Addresses's XRef list
        /// </summary>
        public override bool UpdateLocation(CrossRefLocation currentXRefLocation, CrossRefLocation newXRefLocation)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                return base.UpdateLocation(currentXRefLocation, newXRefLocation);
            }
        }

        public override string GetComment()
        {
            EnsureNotInReadOnlyMode();

            // The comment is the definition comment of the referenced storage. It is an empty
            // string when the reference is 0, unresolved, or not an ISimaticStorage.
            ISimaticStorage welratorStorage = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as ISimaticStorage;

            return welratorStorage != null ? welratorStorage.DefinitionComment : String.Empty;
        }

        /// <summary>
        /// Gets the value of the constant as string.
        /// </summary>
        /// <returns>constant value</returns>
        public override string GetAbsDispString(Mnemonic mnemonic = default(Mnemonic))
        {
            // A declared type of TypeClass None falls back to the data type stored in the constant
            // value. A default mnemonic means the extraction interface's current mnemonic is used,
            // and a null from the formatter becomes an empty string.
            TypeClass typeClass = Type.TypeClass == TypeClass.None ? ConstantValue.DataType : Type.TypeClass;
            return FormatHelper.New(BaseIdentManagerPrivate.Target).FormatConstant(ConstantValue, typeClass, mnemonic == default(Mnemonic) ? ExtractionInterface.CurrentMNemonic : mnemonic, FormatFlags) ?? string.Empty;
        }

        /// <summary>
        /// Returns the IdentType of the associated Value.
        /// </summary>
        protected override TypeClass GetValueOperandType()
        {
            // Only ANY stays ANY; every other declared type is reported as Pointer.
            return Type.TypeClass == TypeClass.Any ? TypeClass.Any : TypeClass.Pointer;
        }

        /// <summary>
        /// Determines the constant value again; for non-ANY addresses it is taken
        /// from the referenced storage.
        /// </summary>
        internal override IInitInfo ReparseValue()
        {
            return Type.TypeClass == TypeClass.Any ? base.ReparseValue() : IdentManagerInternalHelper.GetAddressConstantValue(BaseIdentManagerPrivate.Get(WelratorStorageRefID) as ISimaticStorageExtended, ExtractionInterface);
        }

        /// <summary>
        /// Consistency Checker
        /// 
        /// Overrides CheckInternal from base class Constant, to detect table entries
        /// without corresponding variable.(missing reference).
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // An address without a reference is not checked, and its state is left as it is.
            if (WelratorStorageRefID == 0)
            {
                return;
            }

            // For ANY, after the base check, Warn is set when the referenced DB's number differs
            // from the pointer's DB number, or when the DB itself is Warn or Outdated. A pointer
            // naming DB 7 while the reference holds DB 5 gives Warn. AdaptInternal then renews the
            // DB.
            if (TypeClass.Any == Type.TypeClass)
            {
                base.CheckInternal(checkDeep);
                TypeOperand dbPointerConstantDBI = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as TypeOperand;
                if (dbPointerConstantDBI != null)
                {
                    if (dbPointerConstantDBI.Number != ConstantValue.AnyVal.pointer_val.DbNumber || dbPointerConstantDBI.TempIdentState.HasFlag(IdentStates.Warn) || dbPointerConstantDBI.TempIdentState.HasFlag(IdentStates.Outdated))
                    {
                        TempIdentState |= IdentStates.Warn;
                    }
                }

                return;
            }

            // The order matters. CheckType overwrites TempIdentState entirely, so the Warn flag
            // from CheckAddress must be added afterwards or it would be lost.
            Ident welratorStorage = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as Ident;
            TempIdentState = CheckType(welratorStorage);
            SetModifiedState(welratorStorage);
            CheckAddress(welratorStorage, checkDeep);
        }

        /// <summary>
        /// Performs the adaption of the internal representation and internal links.
        /// </summary>
        /// <param name="adaptedIdentList">List of idents that have been adapted</param>
        /// <param name="mergedIdentList">List of idents that have been removed</param>
        /// <param name="adaptDeep">if true, the children are also adapted</param>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            if (TypeClass.Any == Type.TypeClass)
            {
                // An ANY address is renewed only when the preceding check left Warn set; the base
                // adaption runs in either case.
                if ((TempIdentState & IdentStates.Warn) != 0)
                {
                    RenewDbOfAnyConstantDuringAdaption();
                }
                base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
                return;
            }

            // check if there is already an ident with the same storage
            foreach (Address address in BaseIdentManagerPrivate.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IAddress), true))
            {
                if (address != this && address.WelratorStorageRefID == WelratorStorageRefID)
                {
                    IdentDictionaryFacade.Remove(this);
                    address.MergeIdent(this, mergedIdentList, false, true);
                    return;
                }
            }

            Ident welratorStorage = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as Ident;

            if (welratorStorage == null)
            {
                // A reference that no longer resolves needs a renew.
                TempIdentState = IdentStates.ToBeRenewed;
                return;
            }

            if (welratorStorage.IsValid())
            {
                var iStorage = welratorStorage as SimaticStorage;
                // Only a SimaticStorage that also implements ISimaticStorageExtended can supply
                // offsets; any other valid storage leaves the address Unreachable.
                if (iStorage == null || !(iStorage is ISimaticStorageExtended))
                {
                    TempIdentState = IdentStates.Unreachable;
                    return;
                }

                // The state comes from the storage type check, and the offsets are refreshed right
                // after. A changed value adds RefIdFromUpdateOffset to the change types.
                TempIdentState = CheckWelratorStorageType(iStorage);
                if (UpdateOffsets(iStorage as ISimaticStorageExtended))
                {
                    ChangeTypes |= IdentChangeTypes.RefIdFromUpdateOffset;
                }
            }
            else
            {
                // An invalid storage passes its temporary state on to this address.
                TempIdentState = welratorStorage.TempIdentState;
            }
        }

        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            // Detached addresses ignore events.
            if (WelratorStorageRefID == 0)
            {
                return;
            }

            if (TypeClass.Any == Type.TypeClass)
            {
                ITypeOperand typeOperand = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as ITypeOperand;
                if (typeOperand != null)
                {
                    // Unlike CheckInternal, an event renews directly when the DB number differs or
                    // the DB is Outdated. Both the full change types and the extended offset flag
                    // are reported through this address's dispatcher.
                    if (typeOperand.Number != ConstantValue.AnyVal.pointer_val.DbNumber || typeOperand.IdentState == IdentStates.Outdated)
                    {
                        RenewDbOfAnyConstant();
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, IdentChangeTypes.All);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, ExtendedIdentChangeTypes.RefIdFromUpdateOffset);
                    }
                }

                base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
                return;
            }

            Ident welratorStorage = BaseIdentManagerPrivate.Get(WelratorStorageRefID) as Ident;

            // check for merge event
            if (refEventDispatcher.MergedIdents.ContainsKey(welratorStorage))
            {
                foreach (Address address in BaseIdentManagerPrivate.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IAddress), true))
                {
                    if (address != this && address.WelratorStorageRefID == WelratorStorageRefID)
                    {
                        address.MergeIdent(this, new List<IIdent>(), true, true);
                        myEventDispatcher.AddMergedIdents(this, address, NotificationType.Modified);
                        return;
                    }
                }
            }

            // Change types are accumulated and reported at the end.
            IdentChangeTypes myChangeTypes = IdentChangeTypes.None;
            
            // When the triggering ident reports a numerical value change, it passes through to
            // this address and also flags that the storage's locations were modified.
            if (refEventDispatcher.ChangedIdents.ContainsKey(ident) && (refEventDispatcher.ChangedIdents[ident].ChangesOfInterest & IdentChangeTypes.NumericalValue) == IdentChangeTypes.NumericalValue)
            {
                myChangeTypes |= IdentChangeTypes.NumericalValue;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.LocationsOfWelratorStorageModified;
            }

            IdentStates newState;
            // The new state is derived as in AdaptInternal, but it is compared with the persistent
            // IdentState rather than the temporary state.
            if (welratorStorage.IsValid())
            {
                ISimaticStorageExtended extendedStorage = welratorStorage as ISimaticStorageExtended;
                if (extendedStorage == null)
                {
                    newState = IdentStates.Unreachable;
                }
                else
                {
                    newState = CheckWelratorStorageType(extendedStorage);

                    // update offset
                    if (UpdateOffsets(extendedStorage))
                    {
                        myChangeTypes |= IdentChangeTypes.RefIdFromUpdateOffset;
                    }
                }
            }
            else
            {
                newState = welratorStorage.IdentState;
            }

            // adapt state
            if (IdentState != newState)
            {
                IdentState = newState;
                myChangeTypes |= IdentChangeTypes.IdentStateToUnreachable | IdentChangeTypes.IdentStateToUnreachableViaReachable | IdentChangeTypes.IdentStateToReachable |
                                 IdentChangeTypes.IdentStateToReady | IdentChangeTypes.IdentStateToReadyForDelete | IdentChangeTypes.IdentStateToReadyForDeleteViaReachable;
            }

            // The basic and extended change types are added in separate calls, and both calls are
            // made even when no change was collected.
            myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, myChangeTypes);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, ExtendedChangeTypes);
        }

        /// <summary>
        /// Checks the type of a storage.
        /// </summary>
        /// <param name="ident">ident is a storage(variable or scheduler)</param>
        internal static IdentStates CheckType(Ident ident)
        {
            // A storage that cannot be resolved requires a renew. An invalid storage passes on its
            // state. A valid storage that is not a WelratorStorage is unreachable.
            if (ident == null)
            {
                return IdentStates.ToBeRenewed;
            }

            IdentStates identState;

            if (!ident.IsValid())
            {
                identState = ident.IdentState;
            }
            else
            {
                SimaticStorage welratorStorage = ident as SimaticStorage;
                identState = welratorStorage == null ? IdentStates.Unreachable : CheckWelratorStorageType(welratorStorage);
            }

            return identState;
        }

        /// <summary>
        /// Decides isValidType from the storage's access kind, the context block type, the PLC kind
        /// and the storage section. A storage with IInterfaceAccess starts valid and is
        /// re-evaluated only when the context block is an FB, FX or AUFDB and the storage type is
        /// neither Timer nor Counter. A storage with only ISimpleAccess is never valid. A storage
        /// with neither is always valid.
        /// </summary>
        private static IdentStates CheckWelratorStorageType(ISimaticStorage welratorStorage)
        {
            bool isValidType = false;

            if (welratorStorage is IInterfaceAccess)
            {
                // unless the context block decides otherwise below
                isValidType = true;

                // The access counts as IEC access when the first dimension of BaseAccessObjects
                // has exactly one element.
                bool iecAccess = welratorStorage.BaseAccessObjects.GetLength(0) == 1;

                ICoreObject contextBlockCodeBlock = welratorStorage.IdentManager.ExternalContext.ContextObject;
                ICodeBlock contextBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(contextBlockCodeBlock) as ICodeBlock;

                if (contextBlock != null)
                {
                    if (contextBlock.Blocktype == BlockClass.FB || contextBlock.Blocktype == BlockClass.FX || contextBlock.Blocktype == BlockClass.AUFDB)
                    {
                        if (welratorStorage.Type.TypeClass != TypeClass.Timer && welratorStorage.Type.TypeClass != TypeClass.Counter)
                        {
                            isValidType = false;

                            // On a plus PLC, a symbolic-only storage is always valid; otherwise
                            // the block type decides.
                            if (((IBaseIdentManagerPrivate)welratorStorage.IdentManager).IsPlusPLC)
                            {
                                if (welratorStorage.IsSymbolicOnly)
                                {
                                    isValidType = true;
                                }
                                else
                                {
                                    switch (contextBlock.Blocktype)
                                    {
                                        case BlockClass.AUFDB:
                                        case BlockClass.FB:
                                            // A Stat storage in an FB or AUFDB is valid when its
                                            // type is Async or the access is not IEC access.
                                            // Otherwise it falls through to the section test,
                                            // where Stat is not one of the listed sections and so
                                            // stays invalid.
                                            if (welratorStorage.Section == Section.Stat)
                                            {
                                                if (welratorStorage.Type.TypeClass == TypeClass.Async || !iecAccess)
                                                {
                                                    isValidType = true;
                                                    break;
                                                }
                                            }

                                            // Only In, InOut, Out and Return storages go on to the
                                            // next test; any other section stays invalid.
                                            if (welratorStorage.Section != Section.In && welratorStorage.Section != Section.InOut && welratorStorage.Section != Section.Out && welratorStorage.Section != Section.Return)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                IMember m = welratorStorage.GetMember();
                                                bool bFC = false;
                                                if (m != null)
                                                {
                                                    bFC = (m.Location == Location.FC);
                                                }

                                                // A parameter storage is invalid only when it is
                                                // accessed IEC-style and its member lives in an FC.
                                                // For example, an In storage with IEC access and
                                                // member location FC stays invalid, while the same
                                                // storage with a member elsewhere becomes valid.
                                                if (iecAccess && bFC)
                                                {
                                                    break;
                                                }
                                            }
                                            isValidType = true;
                                            break;
                                        case BlockClass.FX:
                                            // In an FX, a Stat storage of type Async is valid;
                                            // otherwise validity requires non-IEC access.
                                            if (welratorStorage.Section == Section.Stat && welratorStorage.Type.TypeClass == TypeClass.Async)
                                            {
                                                isValidType = true;
                                                break;
                                            }
                                            if (!iecAccess)
                                            {
                                                isValidType = true;
                                                break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // On other PLCs, a non-Stat storage in an AUFDB, a Temp storage in
                                // an FB, and an Out storage in an FX are valid. Any other storage
                                // is valid only without IEC access.
                                if ((contextBlock.Blocktype == BlockClass.AUFDB && welratorStorage.Section != Section.Stat) || (contextBlock.Blocktype == BlockClass.FB && welratorStorage.Section == Section.Temp) || (contextBlock.Blocktype == BlockClass.FX && welratorStorage.Section == Section.Out))
                                {
                                    isValidType = true;
                                }
                                else
                                {
                                    if (!iecAccess)
                                    {
                                        isValidType = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (!(welratorStorage is ISimpleAccess))
            {
                isValidType = true;
            }

            // A valid type yields the storage's state with Reachable cleared and Unreachable set.
            // Otherwise the storage's state is returned unchanged.
            IdentStates newState = welratorStorage.IdentState;
            if (isValidType)
            {
                newState &= ~IdentStates.Reachable;      // 1 = 2^0 
                newState |= IdentStates.Unreachable;     // 8192 = 2^13
                return newState;
            }

            return welratorStorage.IdentState;
        }

        /// <inherit/>
        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor receives this ident through its address-specific
            // method.
            tdv.Visit_Address(this);
        }

        #endregion
    }
}
