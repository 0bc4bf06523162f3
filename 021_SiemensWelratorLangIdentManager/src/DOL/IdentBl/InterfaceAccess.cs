/*
 * Represents an ident that reaches a block-interface member, either symbolically through access
 * objects or absolutely by offset when it has no access objects. CheckInternal compares the stored
 * attributes with the current member or absolute lookup and records what differs as flags in
 * IdentModifiedState and TempIdentState. AdaptInternal runs afterwards and consumes those flags:
 * it rewrites offsets, area, accessibility and failsafe, or merges this ident into an existing or
 * newly created one. AdaptTriggeredByEvent handles member notifications by change kind and reports
 * the resulting change types to a dispatcher. The class also keeps the interface-access tree and
 * cross-reference entries in step with the ident.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using NotificationType = Siemens.Automation.ObjectFrame.Notification.NotificationType;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Storage ident for a block-interface access. The check phase fills IdentModifiedState and
    /// TempIdentState, and the adapt phase reads them, so CheckInternal must run before
    /// AdaptInternal for the same pass.
    /// </summary>
    [DebuggerDisplay("[InterfaceAccess] {Name}  refId={RefId}  state={IdentState}")]
    internal class InterfaceAccess : SimaticStorage, IInterfaceAccessPrivate, IInterfaceAccess
    {
        /// <summary>
        /// Result of the last absolute lookup done by CheckInternal for an ident without access
        /// objects. AdaptInternal reuses it when converting the access to symbolic form and only
        /// runs a new lookup when it is still null.
        /// </summary>
        private AccessResult? m_CachedAccessResult;

        /// <summary>
        /// The base constructor stores the data object first. Only then are the business-logic kind
        /// set and the access objects linked back to this ident, because both steps read the stored
        /// data.
        /// </summary>
        internal InterfaceAccess(Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData tempInterfaceAccessData)
            : base(tempInterfaceAccessData)
        {
            IdentBl = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.IdentBusinessLogics.InterfaceAccess;
            SetSimaticStorageIdentAtAccessObjects();
        }

        /// <summary>
        /// Typed view of the base IdentData. The explicit cast throws InvalidCastException if the
        /// base holds a data object of another type.
        /// </summary>
        protected Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData InterfaceAccessData => (Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData)IdentData;

        /// <summary>
        /// Offset relative to the member, written by UpdateOffsets from the calculated offsets.
        /// </summary>
        public uint RelOffset
        {
            get
            {
                return InterfaceAccessData.RelOffset;
            }
            internal set
            {
                // Writing the value it already holds does nothing. A real change marks the
                // AccessFrom change type and flags the attribute dirty so that it is persisted.
                if (InterfaceAccessData.RelOffset != value)
                {
                    InterfaceAccessData.RelOffset = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessFrom;
                    DirtyAttributes.SetDirty(Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.InterfaceAttributes.RelOffset);
                }
            }
        }

        /// <summary>
        /// Parameter slot number of the accessed member. UpdateOffsets copies it from the member's
        /// SlotNumberV13, and CheckInternal compares it with that number.
        /// </summary>
        public uint ParaNum
        {
            get
            {
                return InterfaceAccessData.ParaNum;
            }
            internal set
            {
                // Same pattern as RelOffset: nothing happens unless the value differs, and a real
                // change marks AccessFrom and the dirty attribute.
                if (InterfaceAccessData.ParaNum != value)
                {
                    InterfaceAccessData.ParaNum = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessFrom;
                    DirtyAttributes.SetDirty(Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.InterfaceAttributes.ParaNum);
                }
            }
        }

        /// <summary>
        /// Temporary idents use their stored section and fall back to the storage-based section
        /// only when it is NOT_RELEVANT. Persistent idents take the section from the resolved
        /// member and use the same fallback when no member is found.
        /// </summary>
        public override Section Section
        {
            get
            {
                EnsureNotInReadOnlyMode();

                if (IsTemporaryIdent)
                {
                    var temporarySection = InterfaceAccessData.Section;

                    if (temporarySection == Section.NOT_RELEVANT)
                    {
                        temporarySection = GetSection_ForSimaticStorage_WithoutMember();
                    }

                    return temporarySection;
                }
                else
                {
                    var member = GetMember();
                    if (member == null)
                    {
                        return GetSection_ForSimaticStorage_WithoutMember();
                    }

                    return member.Section;
                }
            }
        }

        /// <summary>
        /// The base registration runs first. The ident goes into the interface-access tree only
        /// with a positive RefId, so idents with RefId 0 are kept out of the tree.
        /// </summary>
        public override void AddToRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.AddToRefIdDictionary(identDictionaryFacade);

            if (RefId > 0)
            {
                identDictionaryFacade.InterfaceAccessTree.AddInterfaceItem(this);
            }
        }

        /// <summary>
        /// Mirrors AddToRefIdDictionary with the same RefId test, so only idents that were added to
        /// the tree are removed from it.
        /// </summary>
        public override void RemoveFromRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.RemoveFromRefIdDictionary(identDictionaryFacade);

            if (RefId > 0)
            {
                identDictionaryFacade.InterfaceAccessTree.RemoveInterfaceItem(this);
            }
        }

        /// <summary>
        /// Merges with the old ident, invalidates internal references and queues the merge on the
        /// dispatcher, all through the base helper.
        /// </summary>
        internal override void MergeIdent(IIdent oldIdent, IIdentEventDispatcher myEventDispatcher)
        {
            MergeIdentAndInvalidateInternalReferencesAndAddToDispatcher(oldIdent, myEventDispatcher);
        }

        /// <summary>
        /// Besides the base rule, an ident counts as valid while InProcess, which CheckInternal
        /// sets when an absolute lookup fails with an offset error. It also counts as valid in
        /// SyntaxError state if it is absolute (no access objects). A symbolic ident in SyntaxError
        /// is valid only if the base says so.
        /// </summary>
        public override bool IsValid()
        {
            return base.IsValid() || IdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InProcess || (IdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError && AccessObjects == null);
        }

        /// <summary>
        /// An absolute display string is produced only for absolute accesses whose width is known.
        /// A symbolic access, or one with OperandWidth.Unknown, returns an empty string.
        /// </summary>
        public override string GetAbsDispString(Mnemonic mnemonic = Mnemonic.Absolute)
        {
            if (AccessObjects != null || Width == OperandWidth.Unknown)
            {
                return string.Empty;
            }
            return BaseIdentManagerPrivate.IdentDisplayStringProvider.GetDisplayString(this, new IdentStringConfiguration());
        }

        /// <summary>
        /// A null or empty access-object array means the ident addresses by offset, which this
        /// class treats as an access into the local stack.
        /// </summary>
        protected override bool IsAccessIntoLStack()
        {
            return AccessObjects == null || AccessObjects.Length == 0;
        }

        internal override IMemberDataView GetMemberRoot()
        {
            return BaseIdentManagerPrivate.GetMemberRoot();
        }

        /// <summary>
        /// Rejects only Timer and Counter members whose first-level member lies in the Static
        /// section. Every other type, and a null member, passes. A false result leads to
        /// IdentTypeChanged in CheckInternal and to replacement in DoIdentTypeChange.
        /// </summary>
        protected virtual bool CheckIdentType(IMember member)
        {
            if (member == null)
            {
                return true;
            }
            else
            {
                var identType = member.TypeData.OperandType;
                return !((identType == TypeClass.Timer || identType == TypeClass.Counter) && BlockInterfaceHelper.GetSectionOfFirstLevelMember(member) == Section.Static);
            }
        }

        /// <summary>
        /// Keeps the manager's symbol-information-path counter balanced: the old location
        /// decrements it and the new one increments it. Replacing one such location with another
        /// therefore leaves the count unchanged.
        /// </summary>
        public override void CheckForSymbolInfoPathCrossRefAndUpdateCounter(CrossRefLocation? oldCrossRef, CrossRefLocation? newCrossRef)
        {
            if (oldCrossRef.HasValue && oldCrossRef.Value.IsSymbInfoPathAccess())
            {
                ((Workflow.IdentManager)BaseIdentManagerPrivate).SetSymbolInformationPathCounter(BinaryCounter.Decrement);
            }

            if (newCrossRef.HasValue && newCrossRef.Value.IsSymbInfoPathAccess())
            {
                ((Workflow.IdentManager)BaseIdentManagerPrivate).SetSymbolInformationPathCounter(BinaryCounter.Increment);
            }
        }

        /// <summary>
        /// Check phase. It records what differs between the ident and its member, or its absolute
        /// lookup, as flags without applying them; AdaptInternal applies them later. Early returns
        /// leave the remaining checks undone for this pass.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // Index names and values are checked on every call, before the make and deep decisions
            // below.
            IdentModifiedState |= CheckIndexNameAndValue();
            if (AccessObjects != null)
            {
                CheckIndex();
            }

            // Without a deep check, a block that is not to be made skips all member and offset
            // checks. AdaptInternal passes true to force them after an index error clears.
            if (!checkDeep)
            {
                if (!MakeUtilities.ShouldMakeBlock(BaseIdentManagerPrivate.ExternalContext.ContextObject))
                {
                    return;
                }
            }

            // check optimized access
            if (BaseIdentManagerPrivate.IsOptimizedBlock != IsSymbolicOnly)
            {
                // The mismatch flag is toggled by AdaptInternal, so IsSymbolicOnly ends up equal
                // to the block's optimized setting.
                IdentModifiedState |= IdentModified.MembersOnlyAccess;
            }

            // Check if member exists
            if (AccessObjects != null)
            {
                // The member is looked up by id first. A member found only by name sets
                // HasUnknowParts, which AdaptInternal resolves through a path lookup. Finding no
                // member at all sets SyntaxError and stops the check.
                var member = GetMember();
                if (member == null)
                {
                    member = GetMemberByName();
                    if (member == null)
                    {
                        TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                        return;
                    }
                    else
                    {
                        IdentModifiedState |= IdentModified.HasUnknowParts;
                    }
                }

                // A forbidden Timer/Counter placement or a local constant member cannot stay an
                // interface access. IdentTypeChanged makes AdaptInternal recreate the ident, so
                // the remaining checks are skipped.
                if (!CheckIdentType(member) || member.IsLocalConstantMember())
                {
                    IdentModifiedState |= IdentModified.IdentTypeChanged;
                    return;
                }

                // check index
                CheckAccessObjects(member);

                // check swType
                SwTypeCheckAdapt(member, false);

                // Interface errors reported by the member are OR-ed into the temporary state. The
                // unit service then returns a state that replaces it, based on the member and the
                // state so far.
                TempIdentState |= member.GetBasicInterfaceErrors();

                TempIdentState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(member, TempIdentState);

                if (ParentSpecificStatement != member.GetParentSpecificStatement())
                {
                    IdentModifiedState |= IdentModified.ParentSpecificStatementChanged;
                }

                // XOR is true only when the block's failsafe setting and the stored FailSafe flag
                // differ. AdaptInternal then toggles FailSafe to match.
                var logicBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(BaseIdentManagerPrivate.ExternalContext.ContextObject) as IBlock;
                if (BaseIdentManagerPrivate.IsFailsafeBlock(logicBlock) ^ FailSafe)
                {
                    IdentModifiedState |= IdentModified.FailsafeChanged;
                }

                // Also sets AbsOffsetChanged or BitSizeChanged when the calculated offsets or bit
                // size differ from the stored ones.
                CheckOffsetsAndBitSize(member);

                IMemoryLayout memLayout = member.MemoryLayout;
                // A changed slot number is treated like a changed offset, so UpdateOffsets
                // rewrites ParaNum in AdaptInternal. Members without a memory-layout member are
                // not compared.
                if (memLayout.Member != null && (int)ParaNum != memLayout.Member.SlotNumberV13)
                {
                    IdentModifiedState |= IdentModified.AbsOffsetChanged;
                }

                CheckAccessModifierOnCpu();

                // Storage area and accessibility are only compared here. AdaptInternal copies the
                // member's values when these flags are set.
                if (member.GetRemanenceForCompiler() != AccessedArea)
                {
                    IdentModifiedState |= IdentModified.StorageAreaChanged;
                }

                if (member.Accessibility != Accessibility)
                {
                    IdentModifiedState |= IdentModified.AccessibilityChanged;
                }

                CheckReadOnlyStateAndSetIdentModified(member);
            }
            else
            {
                // Absolute access in an optimized block is not allowed. SyntaxError is cleared
                // first so that only OptimizedAccessNotAllowed describes the ident, and the lookup
                // is skipped.
                if (BaseIdentManagerPrivate.IsOptimizedBlock)
                {
                    TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;  // Remove from state that was possibly not removed if block was optimized before
                    TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed;
                    return;
                }

                // A standard block allows absolute access, so a flag left from an earlier
                // optimized state is cleared before the lookup.
                TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed; // Remove from state that was possibly not removed if block was absolute before

                m_CachedAccessResult = AbsoluteLookUp();

                // The lookup result chooses the new state. Ok with a member that is not a simple
                // member navigator becomes SyntaxError. Ok with a simple member becomes
                // InvalidIdentType and asks AdaptInternal, through HasDiffSymbolicAccess, to turn
                // the offset into symbolic access objects. An offset error becomes InProcess, a
                // software error becomes SystemError, and any other result becomes SyntaxError.
                switch (m_CachedAccessResult.Value.State)
                {
                    case AccessLookupResult.Ok:
                        {
                            if (!m_CachedAccessResult.Value.Member.IsSimpleMemberNavigator())
                            {
                                TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                            }
                            else
                            {
                                TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType;
                                IdentModifiedState |= IdentModified.SwTypeChanged | IdentModified.HasDiffSymbolicAccess;
                            }
                            break;
                        }
                    case AccessLookupResult.ErrorWithOffset:
                        TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InProcess;
                        break;
                    case AccessLookupResult.SoftwareError:
                        TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SystemError;
                        break;
                    default:
                        TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                        break;
                }

                // An address out of range for the area and bit size overrides whatever state the
                // switch chose; the state is replaced, not OR-ed.
                if (IdentManagerInternalHelper.LocalAddressOutOfRange(AbsOffset, BaseIdentManagerPrivate.MddService, BitSize, AccessedArea, BaseIdentManagerPrivate.Is1500PLC))
                {
                    TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.NotAdressable;
                }
            }
        }

        /// <summary>
        /// Adapt phase. It consumes the flags left by CheckInternal in a fixed order, and can end
        /// early by merging this ident into another one. The later steps read the member resolved
        /// by the earlier ones.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // A CheckIdent request triggers a full recheck. The Name flag is read before the
            // recheck and set again afterwards, so a pending name change is not lost.
            if ((IdentModifiedState & IdentModified.CheckIdent) > 0)
            {
                var nameChanged = IdentModifiedState.HasFlag(IdentModified.Name);

                Check(true, true);

                ChangeTypes |= IdentChangeTypes.AbsoluteAccessible;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessFrom;

                if (nameChanged)
                {
                    IdentModifiedState |= IdentModified.Name;
                }
            }

            // revert and match name
            if ((IdentModifiedState & IdentModified.Name) > 0 && ((long)TempIdentState & (long)IdentStates.IdentNameNotMatching) == 0)
            {
                CheckForMergeAfterNameChange(adaptedIdentList, mergedIdentList, true);

                ChangeTypes |= IdentChangeTypes.PlausibilityError;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.DuplicateName;
            }

            // Adapt indices
            if ((TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndexError) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndexError)
            {
                CheckIndex();
                if ((TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndexError) == 0)
                {
                    CheckInternal(true);

                    ChangeTypes |= IdentChangeTypes.AbsoluteAccessible;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.AccessFrom;
                }
            }

            // The flag records a mismatch, so toggling sets IsSymbolicOnly to the block's
            // optimized setting. For example, an optimized block with IsSymbolicOnly false becomes
            // true.
            if ((IdentModifiedState & IdentModified.MembersOnlyAccess) != 0)
            {
                IsSymbolicOnly = !IsSymbolicOnly;
            }

            // Toggled the same way, from the read-only state mismatch recorded during the check.
            if (IdentModifiedState.HasFlag(IdentModified.ReadOnlyState))
            {
                IsReadOnly = !IsReadOnly;
            }

            var member = GetMember();

            // Converts an absolute access into a symbolic one. If another ident already has the
            // same structure path, scope and modifier, this one leaves the RefId dictionary and is
            // merged into it. Otherwise this ident gets new access objects, index references, id
            // path, parent statement and read-only flag.
            if ((IdentModifiedState & IdentModified.HasDiffSymbolicAccess) == IdentModified.HasDiffSymbolicAccess)
            {
                if (m_CachedAccessResult == null)
                {
                    m_CachedAccessResult = AbsoluteLookUp();
                }

                member = m_CachedAccessResult.Value.Member;
                if (member != null)
                {
                    var structurePath = ((Workflow.IdentManager)BaseIdentManagerPrivate).CreateStructurePathFromNavigatorItem(member, Locations.ToList());
                    var existingIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).FindIdentByStructurePath(structurePath, Scope, AccessModifier, false, SimpleAccessModifier.NONE) as Ident;
                    if (existingIdent != null)
                    {
                        RemoveFromRefIdDictionary(IdentDictionaryFacade);
                        existingIdent.MergeIdent(this, mergedIdentList, false, true);
                        return;
                    }

                    Accessibility = member.Accessibility;
                    AccessedArea = member.GetRemanenceForCompiler();

                    // The new access objects are linked back to this ident before they replace the
                    // old ones, and each index ident then registers this RefId as an internal
                    // reference.
                    var newAccessObjects = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateAccessObjects(member, structurePath, null, AccessedArea);
                    IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(newAccessObjects, this);
                    AccessObjects = newAccessObjects;

                    foreach (var index in GetIndexIdents())
                    {
                        ((Ident)index).AddInternalReference(RefId);
                    }

                    IdPath = member.MemberID.IdPath.ToArray();
                    ParentSpecificStatement = member.GetParentSpecificStatement();

                    // The read-only flag comes from the member's parameter attributes. A member
                    // without that service is treated as an inconsistent model and throws.
                    var parameterAttributes = member.GetService(typeof(IParameterAttributesInternal)) as IParameterAttributesInternal;
                    if (parameterAttributes == null)
                    {
                        throw new PlcLanguages.IdentManager.IdentManagerException("MemberNavigatorItem without ParameterAttributesInternal");
                    }

                    IsReadOnly = parameterAttributes.IsCodeReadOnly;
                }
                else
                {
                    // HasDiffSymbolicAccess is set only after an Ok lookup, so a missing member
                    // here is inconsistent and throws.
                    throw new PlcLanguages.IdentManager.IdentManagerException("AccessResult with AccessStateEnum.Ok but without NavigatorItem");
                }
            }

            // Repairs idents that could not be resolved by id. The path built from the access
            // objects is looked up from the global member root and accepted only if the lookup is
            // Ok and the indices are valid. Otherwise the rest of the adaptation is skipped for
            // this pass.
            if ((TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError ||
                (IdentModifiedState & IdentModified.HasUnknowParts) == IdentModified.HasUnknowParts)
            {
                if (AccessObjects == null)
                {
                    return;
                }

                var globalMemberRoot = GetMemberRoot();
                if (globalMemberRoot == null)
                {
                    return;
                }

                var accessPathInformation = IdentManagerInternalHelper.AccessObjects2AccessPath(AccessObjects, false, out _, BaseIdentManagerPrivate);
                var member2 = globalMemberRoot.Lookup(accessPathInformation.AccessPath);

                if (member2.State == AccessLookupResult.Ok && member2.Member.HasValidMemberIndices(accessPathInformation.IndicesToCheck))
                {
                    member = member2.Member;
                }
                else
                {
                    return;
                }

                // special case: Accessibility is not changed OR identtype is changed
                // absolute values can be updated
                if ((IdentModifiedState & IdentModified.IdentTypeChanged) == 0)
                {
                    // With the type unchanged the ident stays, so the id path and offsets are
                    // refreshed and SyntaxError is cleared. Presentation and status-bar changes
                    // are reported only if the persistent state is not exactly SyntaxError.
                    CheckAccessModifierOnCpu();

                    if (member != null)
                    {
                        IdPath = member.MemberID.IdPath.ToArray();
                        if (IdentState != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError)
                        {
                            ChangeTypes |= IdentChangeTypes.MaskPresentation | IdentChangeTypes.MaskStatusBar;
                        }
                        TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                        UpdateOffsets(member);
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // special case: identtype changed
            if ((IdentModifiedState & IdentModified.IdentTypeChanged) > 0)
            {
                BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
                var elements = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
                if (AccessModifier != AccessModifierConstants.None)
                {
                    Array.Resize(ref elements, elements.Length + 1);
                    elements[elements.Length - 1] = new PathElement(AccessModifier.ToString(),
                        null,
                        DerefFlags.None);
                }

                using (((IBaseIdentManagerPrivate)IdentManagerPrivate).Transaction())
                {
                    var location = Locations.First();
                    Ident newIdent;
                    // A structured path is needed for more than one element, for indices or for a
                    // modifier. For example, "a.b" with a modifier gives three elements, while a
                    // lone element without indices and without a modifier becomes a plain ident.
                    if (elements.Length > 1 || (elements[0].Indices != null && elements[0].Indices.Length > 0) || AccessModifier != AccessModifierConstants.None)
                    {
                        newIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateStorageFromStructurePath(location,
                                                                                                              elements,
                                                                                                              OperandScope.AUTOMATION,
                                                                                                              AccessModifier,
                                                                                                              SimpleAccessModifier.NONE,
                                                                                                              true) as Ident;
                    }
                    else
                    {
                        newIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateIdent(location,
                                                                                           elements[0].Element,
                                                                                           OperandScope.AUTOMATION,
                                                                                           AccessModifier) as Ident;
                    }

                    if (newIdent != null)
                    {
                        ExternalXRefLocationManager.AddLocation(newIdent, location);

                        newIdent.MergeIdent(this, mergedIdentList, false, true);
                        return;
                    }
                }
                BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
            }

            bool identOffsetUpdated = false;

            // Offsets are recalculated when they changed or when they are still under development.
            // UpdateOffsets adapts the access objects itself when it returns true, so the call
            // further down runs only when it did not.
            if ((IdentModifiedState & IdentModified.AbsOffsetChanged) == IdentModified.AbsOffsetChanged
                || (TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment)
            {
                identOffsetUpdated = UpdateOffsets(member);
            }

            // Check enabled StgArea
            if ((IdentModifiedState & IdentModified.StorageAreaChanged) != 0)
            {
                // The area is taken from the member's remanence and reported as a memory-area
                // change.
                AccessedArea = member.GetRemanenceForCompiler();
                ChangeTypes |= IdentChangeTypes.MemoryAreaOutOfRange;
            }

            if (!identOffsetUpdated)
            {
                AdaptAccessObjects(member, null);
            }

            // member may still be null here when the ident could not be resolved; a null member
            // has no interface errors.
            var memberErrors = member.GetBasicInterfaceErrors();
            // block interface errors
            if ((TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching)
            {
                // The merge check may clear the name-mismatch state. The flag is set again only
                // when the member itself still reports that its name does not match.
                CheckForMergeAfterNameChange(adaptedIdentList, mergedIdentList, true);
                if (memberErrors.HasFlag(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching))
                {
                    TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching;
                }
            }

            // swtype checks
            if ((IdentModifiedState & IdentModified.SwTypeChanged) == IdentModified.SwTypeChanged || (TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType || (IdentModifiedState & IdentModified.BitSizeChanged) == IdentModified.BitSizeChanged)
            {
                // The software type is adapted after a type change, an invalid type or a bit-size
                // change. InvalidIdentType is kept when the member itself reports it.
                SwTypeCheckAdapt(member, true);
                if (memberErrors.HasFlag(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType))
                {
                    TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType;
                }
            }

            // parent specific statement
            if ((IdentModifiedState & IdentModified.ParentSpecificStatementChanged) > 0)
            {
                // The member's values are copied because the check only recorded the differences.
                ParentSpecificStatement = member.GetParentSpecificStatement();
            }

            // zugriffsrecht
            if ((IdentModifiedState & IdentModified.AccessibilityChanged) > 0)
            {
                Accessibility = member.Accessibility;
                ChangeTypes |= IdentChangeTypes.MemoryAreaOutOfRange;
            }

            // Failsafe flag
            if ((IdentModifiedState & IdentModified.FailsafeChanged) > 0)
            {
                // Toggling applies the XOR mismatch recorded in CheckInternal, so FailSafe ends up
                // equal to the block's failsafe setting.
                FailSafe = !FailSafe;
                ChangeTypes |= IdentChangeTypes.FailsafeError;
            }

            // check whether addressable
            if (AccessObjects == null || AccessObjects.Length == 0)
            {
                // Absolute accesses are checked again because UpdateOffsets may have changed
                // AbsOffset or BitSize. An out-of-range address replaces the state with
                // NotAdressable.
                if (IdentManagerInternalHelper.LocalAddressOutOfRange(AbsOffset, BaseIdentManagerPrivate.MddService, BitSize, AccessedArea, BaseIdentManagerPrivate.Is1500PLC))
                {
                    TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.NotAdressable;
                }
            }

            // remove derefflag errors if present, because they will be checked again
            TempIdentState &= ~IdentStates.InvalidDerefFlag;
            // Both deref-flag error flags are cleared and then recomputed from the current access
            // objects and member, so errors from an earlier path do not linger.
            TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidDestinationForDerefFlag;
            var identOwningBlockValidator = new DereferenceValidator();
            TempIdentState |= identOwningBlockValidator.ValidateDerefFlagsForAccessObjects(BaseAccessObjects, member);
        }

        /// <summary>
        /// Matches the whole ChangeTypes value, not single flags. NoChanges gives None. Exactly
        /// PlausibilityError gives CopyPaste for a Temp-section access and OtherEdit for any other
        /// section. Any other value or combination, such as PlausibilityError together with
        /// MaskPresentation, gives OtherEdit.
        /// </summary>
        internal override PlcLanguages.PLInterface.SyntaxCheckReason GetSyntaxCheckReason()
        {
            switch (ChangeTypes)
            {
                case IdentChangeTypes.NoChanges:
                    return PlcLanguages.PLInterface.SyntaxCheckReason.None;
                case IdentChangeTypes.PlausibilityError:
                    if (Section != Lang.BlockInterface.DOLExternal.Section.Temp)
                        return PlcLanguages.PLInterface.SyntaxCheckReason.OtherEdit;
                    else
                        return PlcLanguages.PLInterface.SyntaxCheckReason.CopyPaste;
                default:
                    return PlcLanguages.PLInterface.SyntaxCheckReason.OtherEdit;
            }
        }

        /// <summary>
        /// After the base handling, the id path is refreshed from the member found by id or else by
        /// name. The name lookup adapts the access objects, and its merged idents go into a list
        /// that is not used further.
        /// </summary>
        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

            var member = GetMember() ?? GetMemberByNameAndAdaptAccessObjects(new List<IIdent>());

            if (member != null)
            {
                IdPath = member.MemberID.IdPathArray;
            }
        }

        /// <summary>
        /// Event path. It decides from the notification kinds which attributes to recompare,
        /// updates them directly on the persistent IdentState, and reports the collected change
        /// types. The dispatcher calls at the end run on every path that reaches them, even when
        /// nothing changed.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            // should never occure at all
            if (IsDeleted)
            {
                return;
            }

            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            // process
            var triggeredChanges = IdentChangeTypes.NoChanges;
            var checkIdentType = false;
            var checkFailsafe = false;
            var checkAccessibility = false;
            var checkArea = false;
            var checkOffsets = false;
            var updateTriggered = false;
            var checkSymbolicOnly = false;
            var updateInternalReferences = false;
            var parentSpecificStatementChanged = false;

            IMember member;

            // An ident in SyntaxError is resolved by id or name. On success every check is turned
            // on, as if the member had just been created. If no member is found, nothing is
            // reported.
            if ((IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError)
            {
                member = GetMember() ?? GetMemberByNameAdaptAccessObjectsAndCreateEventsForMergedIdents(myEventDispatcher);
                if (member != null)
                {
                    // A local constant cannot stay an interface access. With exactly one access
                    // object the ident is replaced by a plain ident from that element and merged,
                    // and with any other count the event is ignored. If creation fails, the ident
                    // is re-added and handled as a normal member.
                    if (member.IsLocalConstantMember())
                    {
                        if (AccessObjects.Length != 1)
                        {
                            return;
                        }

                        BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
                        using (((IBaseIdentManagerPrivate)IdentManagerPrivate).Transaction())
                        {
                            var location = Locations.First();
                            var elements = new[] {new PathElement(AccessObjects[0].Name,
                                                                  AccessObjects[0].RefIdIndices,
                                                                  AccessObjects[0].DerefFlagsValue) };
                            var newIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateIdent(location, elements, OperandScope.AUTOMATION, AccessModifier, true) as Ident;
                            if (newIdent != null)
                            {
                                ExternalXRefLocationManager.AddLocation(newIdent, location);

                                newIdent.MergeIdent(this, myEventDispatcher);
                                return;
                            }
                        }
                        BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
                    }
                    IdPath = member.MemberID.IdPathArray;
                    triggeredChanges |= IdentChangeTypes.AbsoluteAccessible;
                    IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                    checkIdentType = true;
                    checkFailsafe = true;
                    checkAccessibility = true;
                    checkArea = true;
                    checkSymbolicOnly = true;
                    parentSpecificStatementChanged = true;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A member that cannot be found turns the ident into SyntaxError and clears its id
                // path. Presentation and extended changes are then reported and the update ends.
                member = GetMember();

                if (member == null)
                {
                    member = GetMemberByNameAdaptAccessObjectsAndCreateEventsForMergedIdents(myEventDispatcher);
                    if (member == null)
                    {
                        IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.SyntaxError;
                        IdPath = null;
                        myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, IdentChangeTypes.MaskPresentation);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, ExtendedChangeTypes);
                        UpdateInternalReferences(myEventDispatcher);
                        return;
                    }

                    // A member found only by name counts as newly created. ObjectCreated is added
                    // to the caller's own list, which turns on every check in the loop below and
                    // is passed on to any ident adapted later.
                    IdPath = member.MemberID.IdPathArray;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation | IdentChangeTypes.MaskStatusBar;
                    changes.Add(NotificationChangeTypes.ObjectCreated);
                }
            }

            // With an unknown unit, a unit rename or a new object is reported only as a
            // presentation change, without revalidating the unit here. Every other case asks the
            // unit service and reports a change only if the state differs.
            if (IdentState.HasFlag(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UnknownUnit))
            {
                if (changes.Contains(NotificationChangeTypes.UnitNameChanged) || changes.Contains(NotificationChangeTypes.ObjectCreated))
                {
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }
                else
                {
                    var newState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(member, IdentState);
                    if (newState != IdentState)
                    {
                        IdentState = newState;
                        triggeredChanges |= IdentChangeTypes.MaskPresentation;
                    }
                }
            }
            else
            {
                var newState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(member, IdentState);
                if (newState != IdentState)
                {
                    IdentState = newState;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }
            }

            // Remark: no "else" here, more than one flag together is possible
            // calculate changes to process
            foreach (NotificationChangeTypes value in changes)
            {
                // Each kind turns on the comparisons it can affect. An offset change also rechecks
                // the area, and ObjectCreated turns on all checks except the offset check. Kinds
                // not listed add nothing.
                switch (value)
                {
                    case NotificationChangeTypes.Name:
                        {
                            updateInternalReferences = true;
                            break;
                        }
                    case NotificationChangeTypes.Type:
                        {
                            updateInternalReferences = true;
                            checkIdentType = true;
                            parentSpecificStatementChanged = true;
                            break;
                        }
                    case NotificationChangeTypes.IsFailSafe:
                        {
                            checkFailsafe = true;
                            break;
                        }
                    case NotificationChangeTypes.Accessibility:
                        {
                            checkAccessibility = true;
                            break;
                        }
                    case NotificationChangeTypes.AccessedArea:
                        {
                            checkArea = true;
                            break;
                        }
                    case NotificationChangeTypes.Offset:
                        {
                            checkOffsets = true;
                            checkArea = true;
                            break;
                        }
                    case NotificationChangeTypes.OnlySymbolicAccess:
                        {
                            updateInternalReferences = true;
                            checkSymbolicOnly = true;
                            break;
                        }
                    case NotificationChangeTypes.ObjectCreated:
                        {
                            checkIdentType = true;
                            checkFailsafe = true;
                            checkAccessibility = true;
                            checkArea = true;
                            checkSymbolicOnly = true;
                            parentSpecificStatementChanged = true;
                            break;
                        }
                }
            }

            // check identtype
            if (checkIdentType)
            {
                // The read-only flag follows the member. A forbidden type may replace the whole
                // ident, in which case DoIdentTypeChange has already notified the dispatcher and
                // this method ends.
                updateTriggered = true;
                if (member.IsCodeReadOnly() != IsReadOnly)
                {
                    IsReadOnly = member.IsCodeReadOnly();
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }
                if (DoIdentTypeChange(changes, member, myEventDispatcher))
                {
                    return;
                }

                if ((AccessModifier != AccessModifierConstants.None) && BaseIdentManagerPrivate.IsClassicPLC)
                {
                    // Access to Bool,Byte is not allowed on S7-300/400/M7
                    IdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AccessModifierIsNotSupported;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }

                // The software-type check runs on a clean temporary state so that its result alone
                // decides. Ok clears InvalidIdentType and IndicesValuesDeviate; any other result
                // is OR-ed into IdentState without Updated.
                TempIdentState = IdentStates.Ok;
                SwTypeCheckAdapt(member, true);
                triggeredChanges |= IdentChangeTypes.IdentTypeOutOfRange;
                TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;

                if (TempIdentState == IdentStates.Ok)
                {
                    if ((IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType)
                    {
                        // Clear Flag InvalidIdentType
                        IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType;
                        triggeredChanges |= IdentChangeTypes.MaskPresentation;
                    }
                    if ((IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndicesValuesDeviate) == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndicesValuesDeviate)
                    {
                        // Clear Flag IndicesValuesDeviate
                        IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IndicesValuesDeviate;
                        triggeredChanges |= IdentChangeTypes.MaskPresentation;
                    }
                }
                else
                {
                    // Concatenate Flag IdentState with TempIdentState
                    if (IdentState != TempIdentState)
                    {
                        IdentState |= TempIdentState;
                        IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                        triggeredChanges |= IdentChangeTypes.MaskPresentation;
                    }
                }

                // After a type change, AbsoluteDevelopment is set whenever it is missing, with
                // Updated removed, so offsets count as undetermined until they are recalculated.
                if ((IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment) != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment)
                {
                    IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                    IdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }

                // check if all indices are valid
                TempIdentState = IdentState;
                TempIdentState |= IdentManagerInternalHelper.CheckIndexState(AccessObjects, BaseIdentManagerPrivate, false);

                if (IdentState != TempIdentState)
                {
                    IdentState = TempIdentState;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }
            }

            if (checkFailsafe)
            {
                // Same XOR rule as in CheckInternal, but applied at once: FailSafe is toggled to
                // the block's setting.
                var logicBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(BaseIdentManagerPrivate.ExternalContext.ContextObject) as IBlock;
                if (BaseIdentManagerPrivate.IsFailsafeBlock(logicBlock) ^ FailSafe)
                {
                    FailSafe = !FailSafe;
                    triggeredChanges |= IdentChangeTypes.FailsafeError;
                }
            }

            if (parentSpecificStatementChanged)
            {
                var parentSpecificStatement = member.GetParentSpecificStatement();
                if (parentSpecificStatement != ParentSpecificStatement)
                {
                    ParentSpecificStatement = parentSpecificStatement;
                    triggeredChanges |= IdentChangeTypes.IdentTypeOutOfRange;
                }
            }

            // check accessibility
            if (checkAccessibility)
            {
                if (Accessibility != member.Accessibility)
                {
                    Accessibility = member.Accessibility;
                    triggeredChanges |= IdentChangeTypes.MemoryAreaOutOfRange;
                }
            }

            // check enabled stg area
            if (checkArea)
            {
                // When the area changes and the member's byte-bool property changes too, the bit
                // size is recalculated for the new area. This happens only without an access
                // modifier.
                if (AccessedArea != member.GetRemanenceForCompiler())
                {
                    AccessedArea = member.GetRemanenceForCompiler();
                    triggeredChanges |= IdentChangeTypes.MemoryAreaOutOfRange;
                    var byteBool = member.TypeData.IsByteBool();
                    if (IsByteBool != byteBool)
                    {
                        IsByteBool = byteBool;

                        if (AccessModifier == AccessModifierConstants.None)
                        {
                            // Bitsize changed because of AccessedArea changed -> Update BitSize
                            BitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, AccessedArea);
                        }
                    }
                }
            }

            // check offsets
            if (checkOffsets)
            {
                updateTriggered = true;
                // TempIdentState is seeded with the persistent state so that the flag changes made
                // by UpdateOffsets apply to it. A clean result becomes Updated before it is
                // compared with IdentState.
                TempIdentState = IdentState;

                UpdateOffsets(member);

                triggeredChanges |= IdentChangeTypes.AbsoluteAccessible;
                if (TempIdentState == IdentStates.Ok)
                {
                    TempIdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                }

                if (IdentState != TempIdentState)
                {
                    IdentState = TempIdentState;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }
            }

            // Runs only when requested. Toggling aligns IsSymbolicOnly with the block's optimized
            // setting.
            if (checkSymbolicOnly && BaseIdentManagerPrivate.IsOptimizedBlock != IsSymbolicOnly)
            {
                IsSymbolicOnly = !IsSymbolicOnly;
                triggeredChanges |= IdentChangeTypes.MemoryAreaOutOfRange;
            }

            // Adapt underlying access object
            if (updateTriggered)
            {
                // The temporary state is saved here and restored after the access objects are
                // checked and adapted, so their flags do not carry into later passes. Only the
                // deref-flag result is written to IdentState.
                var curState = TempIdentState;
                CheckAccessObjects(member);
                var nameNotMatching = (TempIdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching) != 0;

                // While the name does not match, the ident leaves the dictionary during
                // adaptation. It is added back after the duplicate search below.
                if (nameNotMatching)
                {
                    BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
                    updateInternalReferences = true;
                }

                AdaptAccessObjects(member, null);

                TempIdentState = curState;
                var newState = IdentState;
                newState &= ~IdentStates.InvalidDerefFlag;
                newState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidDestinationForDerefFlag;
                var identOwningBlockValidator = new DereferenceValidator();
                newState |= identOwningBlockValidator.ValidateDerefFlagsForAccessObjects(BaseAccessObjects, member);
                if (IdentState != newState)
                {
                    IdentState = newState;
                    triggeredChanges |= IdentChangeTypes.MaskPresentation;
                }

                if (nameNotMatching)
                {
                    // Another ident with the same path but a different RefId is adapted with the
                    // same changes first. If both display strings are equal ignoring case, that
                    // ident is merged into this one and the merge is reported.
                    var structurePath = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
                    var existingIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).FindIdentByStructurePath(structurePath, Scope, AccessModifier, false, SimpleAccessModifier.NONE) as Ident;
                    if (existingIdent != null && existingIdent.RefId != RefId)
                    {
                        existingIdent.AdaptTriggeredByEvent(changes, myEventDispatcher);
                        if (string.Compare(existingIdent.Display, Display, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            MergeIdent(existingIdent, new List<IIdent>(), true, true);
                            myEventDispatcher.AddMergedIdents(existingIdent, this, NotificationType.CHANGED);
                        }
                    }
                    BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);

                    triggeredChanges |= IdentChangeTypes.PlausibilityError;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.DuplicateName;
                }
            }

            // block interface errors
            if (updateInternalReferences)
            {
                // Interface errors are synchronised only after name, type or symbolic-only
                // notifications.
                CheckBlockInterfaceErrorsAndSetIdentState(member);
            }
            // Both change sets are always reported, even when empty, and internal references are
            // updated last, after all state changes.
            myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, triggeredChanges);

            myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, ExtendedChangeTypes);

            UpdateInternalReferences(myEventDispatcher);
        }

        /// <summary>
        /// Brings the persistent name-mismatch and invalid-type flags in line with the member's own
        /// errors. For example, a member reporting only InvalidIdentType clears
        /// IdentNameNotMatching and sets InvalidIdentType. An Ok member clears both, and a null
        /// member changes nothing.
        /// </summary>
        protected void CheckBlockInterfaceErrorsAndSetIdentState(IMember member)
        {
            if (member == null)
            {
                return;
            }

            var memberErrors = member.GetBasicInterfaceErrors();

            if (memberErrors == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Ok)
            {
                ResetPersistentState(IdentStates.IdentNameNotMatching | IdentStates.InvalidIdentType);
                return;
            }

            if (!memberErrors.HasFlag(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching))
            {
                ResetPersistentState(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.IdentNameNotMatching);
            }
            if (!memberErrors.HasFlag(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType))
            {
                ResetPersistentState(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.InvalidIdentType);
            }
            SetPersistentState(memberErrors);
        }

        /// <summary>
        /// Handles only the symbolic-only notification. When the flag flips to optimized,
        /// OptimizedAccessNotAllowed is set and Updated removed; when it flips back, the flag is
        /// cleared. A state that stays Ok becomes Updated, and the changes are reported even when
        /// empty.
        /// </summary>
        internal void AdaptAbsoluteTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            // nur bei absoluten zugriffen anwendebar
            if (AccessObjects != null && AccessObjects.Length != 0)
            {
                return;
            }

            var identChanges = IdentChangeTypes.NoChanges;

            if (changes.Contains(NotificationChangeTypes.OnlySymbolicAccess))
            {
                if (BaseIdentManagerPrivate.IsOptimizedBlock != IsSymbolicOnly)
                {
                    IsSymbolicOnly = !IsSymbolicOnly;
                    identChanges |= IdentChangeTypes.MemoryAreaOutOfRange;

                    if (IsSymbolicOnly && (IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed) == 0)
                    {
                        IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                        IdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed;
                        identChanges |= IdentChangeTypes.MaskPresentation;
                    }
                    // check reset of flag when block is now standard
                    if (!IsSymbolicOnly && (IdentState & Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed) != 0)
                    {
                        // remove flag
                        IdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.OptimizedAccessNotAllowed;
                        identChanges |= IdentChangeTypes.MaskPresentation;
                    }
                }
            }

            if (IdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Ok)
            {
                IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
            }

            myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, identChanges);
            myEventDispatcher.AddChangedIdent(this, NotificationType.CHANGED, ExtendedChangeTypes);

            UpdateInternalReferences(myEventDispatcher);
        }

        /// <summary>
        /// Runs only for Type or ObjectCreated notifications when the member's type is not allowed.
        /// The ident leaves the dictionary and a storage ident built from its path, plus any access
        /// modifier, absorbs it through a merge that is reported. Returns true then; otherwise the
        /// ident is re-added and false is returned.
        /// </summary>
        internal virtual bool DoIdentTypeChange(IList<NotificationChangeTypes> changes, IMember member, IIdentEventDispatcher myEventDispatcher)
        {
            // check whether status can be changed
            if (changes.Contains(NotificationChangeTypes.Type) || changes.Contains(NotificationChangeTypes.ObjectCreated))
            {
                if (!CheckIdentType(member))
                {
                    BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);

                    var elements = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
                    if (AccessModifier != AccessModifierConstants.None)
                    {
                        Array.Resize(ref elements, elements.Length + 1);
                        elements[elements.Length - 1] = new PathElement(AccessModifier.ToString(),
                            null,
                            DerefFlags.None);
                    }

                    using (((IBaseIdentManagerPrivate)IdentManagerPrivate).Transaction())
                    {

                        var location = Locations.First();
                        var newIdent = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateStorageFromStructurePath(location,
                                                                                                                  elements,
                                                                                                                  OperandScope.AUTOMATION,
                                                                                                                  AccessModifier,
                                                                                                                  SimpleAccessModifier.NONE,
                                                                                                                  true) as SimaticStorage;
                        if (newIdent != null)
                        {
                            ExternalXRefLocationManager.AddLocation(newIdent, location);

                            newIdent.MergeIdent(this, new List<IIdent>(), true, true);
                            myEventDispatcher.AddMergedIdents(this, newIdent, NotificationType.CHANGED);
                            UpdateInternalReferences(myEventDispatcher);
                            return true; // no status calculation needed
                        }
                    }
                    BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a temporary copy from a fresh data snapshot and attaches it to the same ident
        /// manager.
        /// </summary>
        protected override IWelratorStorageInternal ToTemp()
        {
            var interfaceAccess = new InterfaceAccess(GetTempData() as Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData);
            interfaceAccess.SetIdentManager(BaseIdentManagerPrivate);
            return interfaceAccess;
        }

        /// <summary>
        /// Extends the base storage snapshot with RelOffset and ParaNum.
        /// </summary>
        protected override object GetTempData()
        {
            return new Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData(RelOffset, ParaNum, base.GetTempData() as Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempSimaticStorageData);
        }

        /// <summary>
        /// Asks the block interface which member lies at this ident's absolute offset. The
        /// description is built from the type class, offset, width and bit size and may match any
        /// target. A context object without a business-logic block throws.
        /// </summary>
        private AccessResult AbsoluteLookUp()
        {
            var block = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(BaseIdentManagerPrivate.ExternalContext.ContextObject) as IBlock;
            if (block == null)
            {
                throw new PlcLanguages.IdentManager.IdentManagerException("Block CoreObject without BusinessLogic");
            }

            var accessDescription = AbsoluteAccess.GeneralAccess(Type.TypeClass, (int)AbsOffset)
                                                           .HavingSize(Width, BitSize)
                                                           .Into(AbsoluteAccessTarget.Any);

            return ((IBLBlockInterfaceInternal)block.BlockInterface).PerformAbsoluteLookup(accessDescription);
        }

        /// <summary>
        /// Absolute accesses always report a valid offset. Symbolic ones are invalid while in
        /// SyntaxError, NotAbsoluteAccessible or AbsoluteDevelopment.
        /// </summary>
        internal bool HasValidOffset()
        {
            if (AccessObjects == null ||
                AccessObjects.Length == 0)
            {
                return true;
            }
            
            if (((long) IdentState & (long) IdentStates.SyntaxError) != 0 || ((long) IdentState & (long) IdentStates.NotAbsoluteAccessible) != 0 ||
                ((long) IdentState & (long) IdentStates.AbsoluteDevelopment) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Idents with index or syntax errors are not entered. The entry links the block at the
        /// given location to the block element identified by IdPath, with index information and a
        /// usage kind taken from the access kind.
        /// </summary>
        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            if (((long)IdentState & (long)IdentStates.IndexError) > 0 ||
                ((long)IdentState & (long)IdentStates.SyntaxError) > 0)
            {
                return;
            }

            var blockDescription = m_IdentManager.ExternalContext.ContextObject;

            XrefSourceObjectDescription sourceObjectDescription = new XrefSourceObjectDescription(
                objType: IecplXRefSupportUtil.GetSupportedXRefObjectType(blockDescription as IBrowsable, null), coreObject: blockDescription, location: xrefLocation);

            var elementId = new ArrayOfUInt(IdPath);

            var index = XRefIndexInformationHelper.GetXRefIndexInformation(this, 0);
            var targetDescription = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(blockDescription as IBrowsable, elementId),
                blockDescription, elementId, index);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.AddLocation(sourceObjectDescription, targetDescription, Siemens.Automation.XRef.Data.XRefRelationType.Use,
                    usageKind, XRefUpdateContext.Online);
        }

        /// <summary>
        /// Runs in a transaction and does nothing when no unique location matches the network id
        /// and uId.
        /// </summary>
        public override void DeleteLocation(int netId, int uId)
        {
            EnsureNotInReadOnlyMode();

            using (BaseIdentManagerPrivate.Transaction())
            {
                var xrefLocation = GetUniqueXRefLocationForNetIdUId(netId, uId);
                if (!xrefLocation.HasValue)
                {
                    return;
                }

                DeleteLocation(xrefLocation.Value);

            }
        }

        /// <summary>
        /// Removes this location's source entries in the cross-reference store, limited to the
        /// Access, Offset and StatusAccess object kinds combined into one filter.
        /// </summary>
        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            XrefSourceObjectDescription sourceObjectDescription = new XrefSourceObjectDescription(
                objType: IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                coreObject: m_IdentManager.ExternalContext.ContextObject,
                location: xrefLocation);

            XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(sourceObjectDescription,
                (Siemens.Automation.XRef.Data.XRefObjectType)(Enum)(SPLXRefObjectType.Access | SPLXRefObjectType.Offset | SPLXRefObjectType.StatusAccess),
                XRefUpdateContext.Online);
        }

        /// <summary>
        /// Offsets are compared only when the member's layout has offsets. Bit size is compared
        /// only without an access modifier, the same case in which UpdateOffsets writes it.
        /// </summary>
        internal virtual void CheckOffsetsAndBitSize(IMember member)
        {
            TempIdentState |= IdentManagerInternalHelper.CalculateOffsets(BaseIdentManagerPrivate, member, IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects),
                false, TempIdentState, out var newAbsOffset, out var newRelOffset, out var newIndexState);

            if (member.MemoryLayout.HasOffsets)
            {
                if (AbsOffset != newAbsOffset ||
                    RelOffset != newRelOffset)
                {
                    IdentModifiedState |= IdentModified.AbsOffsetChanged;
                }
            }
            var remanence = member.GetRemanenceForCompiler();
            if ((AccessModifier == AccessModifierConstants.None) && (BitSize != IdentManagerInternalHelper.GetBitSizeFromMember(member, remanence)))
            {
                IdentModifiedState |= IdentModified.BitSizeChanged;
            }
        }

        /// <summary>
        /// Update the absolute offsets
        /// </summary>
        /// <param name="member">The member to lookup the offsets.</param>
        /// <returns>Function returns true if symbol is adapted within this function</returns>
        internal override bool UpdateOffsets(IMember member)
        {
            // AbsoluteDevelopment is cleared first and set again only if no offsets can be
            // determined. That happens when no member can be found or its layout has no offsets,
            // and then Updated is also removed and false is returned.
            TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment;

            if (member == null)
            {
                member = GetMember();

                if (member == null)
                {
                    TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment;
                    TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                    return false;
                }
            }

            var memLayout = member.MemoryLayout;

            if (!memLayout.HasOffsets)
            {
                TempIdentState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.AbsoluteDevelopment;
                TempIdentState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.Updated;
                return false;
            }

            // The calculation result replaces TempIdentState rather than being OR-ed into it.
            TempIdentState = IdentManagerInternalHelper.CalculateOffsets(BaseIdentManagerPrivate, member, IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects),
                false, TempIdentState, out var absOffset, out var relOffset, out var newIndexState);

            AbsOffset = absOffset;
            RelOffset = relOffset;

            if (memLayout.Member != null)
            {
                // Slot number and bit size come only from a memory-layout member, and bit size
                // only without an access modifier.
                ParaNum = (uint)memLayout.Member.SlotNumberV13;

                if (AccessModifier == AccessModifierConstants.None)
                {
                    BitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, member.GetRemanenceForCompiler());
                }
            }

            // adapt immediately access objects
            var modifiedState = IdentModifiedState;
            // AbsOffsetChanged is forced only for this adaptation of the access objects. The
            // earlier flags are then restored so that the caller's flag handling is not changed.
            IdentModifiedState |= IdentModified.AbsOffsetChanged;
            AdaptAccessObjects(member, null);
            IdentModifiedState = modifiedState;

            return true;
        }

        /// <summary>
        /// Double dispatch: the visitor receives this ident through its interface-access overload.
        /// </summary>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_InterfaceAccess(this);
        }
    }
}
