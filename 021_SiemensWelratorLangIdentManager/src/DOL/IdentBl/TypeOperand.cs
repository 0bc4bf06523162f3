/*
 * Links an operand to a PLC block object and keeps it in step with that block. It stores the
 * block's number, type, name, namespace flag, library type and version GUIDs, creation ID,
 * structure timestamp and tracking GUID in a TempTypeOperandData record, and each setter marks a
 * dirty attribute only when the value actually changes. CheckInternal compares the stored values
 * with the block's business logic and records each difference as a flag in TempIdentState or
 * IdentModifiedState. AdaptInternal then acts on those flags, copies values from the block and
 * raises ChangeTypes. AdaptTriggeredByEvent copies the same values straight from change
 * notifications and reports them to an event dispatcher. AdaptFromOnline relinks the operand to an
 * uploaded block.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Common.Diagnostics;
    using DAC.Storage;
    using DACPrivate;
    using DACPrivate.DataAbstraction;
    using DOL.IdentBl.Interfaces;
    using DOL.Notification.Broker;
    using DOL.SyntaxCheck;
    using DOL.TypeSystem;
    using DOL.Utilities;
    using DOL.Workflow;
    using DOLExternal.Ident;
    using DOLExternal.Notification;
    using DOLExternal.Workflow;
    using DOLInternal.Ident;
    using DOLInternal.Utilities;
    using DOLInternal.Workflow;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.IdentManager;
    using PlcLanguages.PLInterface;
    using PlcLanguages.Public.BlockInterface;
    using PlcLanguages.Utilities;
    using PlcLanguages.Utilities.Toolbox;
    using Platform.DOLExternal.Namespaces;
    using Platform.DOLInternal.Namespaces;
    using PlcLibrary.DOLExternal;
    using Types.DOLExternal.TypeSystem;
    using Types.DOLInternal.TypeSystem;
    using Automation.ObjectFrame;
    using DependencyAbstraction.Member;
    using DOL.IdentBl.Enums;
    using DOL.IdentBl.WorkflowWatch;
    using DOL.Notification.BrokerInternal;
    using DOLInternal.Notification;
    using DOLInternal.Utilities.Workflow;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Notification;
    using Automation.DomainModel;
    using DOL.Notification.Broker.Interfaces;
    using DOL.Administration.Interfaces;

    /// <summary>
    /// Shows the name, reference id and ident state in debugger windows, so a watched operand can
    /// be identified without expanding it.
    /// </summary>
    [DebuggerDisplay("[TypeOperand] {Name}  refId={RefId}  state={IdentState}")]
    internal abstract class TypeOperand : Operand, ITypeOperandPrivate, INamespaceEntityIdent {
        /// <summary>
        /// Lazily built data view of the linked block's interface. SetLinkedBlock, CheckInternal,
        /// AdaptInternal and AdaptTriggeredByEvent set it to null, so the next GetMemberDataView
        /// call builds a view for whatever block is linked at that point.
        /// </summary>
        private IMemberDataView m_MemberView;
        /// <summary>
        /// Cached result of IsStillLinkedToTheSameBlock. SaveSameBlockCheckResultForEventing fills
        /// it during event handling and ResetCachesAfterEventing clears it. While it is null, the
        /// property recomputes its answer on every read.
        /// </summary>
        private bool? m_IsStillLinkedToTheSameBlock;

        /// <summary>
        /// Set by CheckInternal to the block it validated. When no block was linked, this can be a
        /// candidate found by type and number. CheckInternal does not link that candidate; linking
        /// happens later in AdaptInternal.
        /// </summary>
        protected ICoreObject RelatedBlockFoundDuringCheck { get; set; }

        /// <summary>
        /// Filled in AdaptFromOnline by the caller's lookup delegate, and possibly overwritten by
        /// FindLinkedBlockInAdaptFromOnline. A non-null value is what makes AdaptFromOnline copy
        /// GUIDs, creation ID, failsafe state, type and bit size from the uploaded block.
        /// </summary>
        protected IIECPLObject FoundMatchingBlockInAdaptFromOnline { get; private set; }

        /// <summary>
        /// The constructor passes a TempTypeOperandData to the base class as IdentData. All
        /// block-related state in this class is read and written through this cast.
        /// </summary>
        protected TempTypeOperandData TempTypeOperandData {
            get {
                return (TempTypeOperandData) this.IdentData;
            }
        }

        internal TypeOperand(TempTypeOperandData tempTypeOperandData)
            : base(tempTypeOperandData) {}

        /// <summary>
        /// Throws through EnsureNotInReadOnlyMode before any cache work. A cached view that has
        /// been disposed is dropped, and a new one is created from GetBlock, so an override of
        /// GetBlock also changes which block the view describes.
        /// </summary>
        public virtual IMemberDataView GetMemberDataView() {
            EnsureNotInReadOnlyMode();
            if (this.m_MemberView != null && this.m_MemberView.IsDisposed) {
                this.m_MemberView = null;
            }
            return this.m_MemberView ?? ( this.m_MemberView = BlockInterfaceHelper.CreateDataView(this.GetBlock()) );
        }

        public virtual ICoreObject GetBlock() {
            return this.TempTypeOperandData.Block;
        }

        public IIECPLObject GetBlockBL() {
            return IecplUtilities.GetIECPLObject(this.GetBlock());
        }

        /// <summary>
        /// The member view cache is cleared even when the same block is passed again. Passing the
        /// block that is already stored returns without marking anything dirty. With synchronizeBl
        /// set to true, the block is replaced silently. With false, the whole ident is marked dirty
        /// through GeneralIdentAttributes.Overall so the new link gets persisted.
        /// </summary>
        internal void SetLinkedBlock(ICoreObject block, bool synchronizeBl) {
            this.m_MemberView = null;
            if (this.TempTypeOperandData.Block != null && this.TempTypeOperandData.Block.Equals(block)) {
                return;
            }
            this.TempTypeOperandData.Block = block;
            if (!synchronizeBl) {
                this.DirtyAttributes.SetDirty(GeneralIdentAttributes.Overall);
            }
        }

        /// <summary>
        /// A null block is ignored, so a failed lookup keeps the existing link rather than clearing
        /// it. A real block always goes through the non-synchronizing path of SetLinkedBlock.
        /// </summary>
        internal void LinkIdentToBlock(ICoreObject block) {
            if (block == null) {
                return;
            }
            this.SetLinkedBlock(block, false);
        }

        internal ICoreObject BlockObject {
            get {
                return this.TempTypeOperandData.Block;
            }
        }

        /// <summary>
        /// Assigning the value that is already stored does nothing. Only a real change adds the
        /// Block_Number extended change type and marks the Number attribute dirty, so the repeated
        /// assignments in the adapt methods produce no spurious notifications.
        /// </summary>
        public virtual int Number {
            get {
                return this.TempTypeOperandData.Number;
            }
            set {
                if (this.TempTypeOperandData.Number != value) {
                    this.TempTypeOperandData.Number = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Block_Number;
                    this.DirtyAttributes.SetDirty(TypeOperandAttributes.Number);
                }
            }
        }

        /// <summary>
        /// Same change-only pattern as Number. CheckInternal and AdaptTriggeredByEvent compare this
        /// stored timestamp with the block's current StructureModified to detect interface changes.
        /// </summary>
        public virtual DateTime StructureModified {
            get {
                return this.TempTypeOperandData.StructureModified;
            }
            set {
                if (this.TempTypeOperandData.StructureModified != value) {
                    this.TempTypeOperandData.StructureModified = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Block_StructureModified;
                    this.DirtyAttributes.SetDirty(TypeOperandAttributes.StructureModified);
                }
            }
        }

        /// <summary>
        /// A changed block type is reported with the same Block_AccessImTypeName extended change
        /// type that the type and version GUID setters use.
        /// </summary>
        public virtual BlockClass BlockType {
            get {
                return this.TempTypeOperandData.BlockType;
            }
            set {
                if (this.TempTypeOperandData.BlockType != value) {
                    this.TempTypeOperandData.BlockType = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Block_AccessImTypeName;
                    this.DirtyAttributes.SetDirty(TypeOperandAttributes.BlockType);
                }
            }
        }

        /// <summary>
        /// Falls back to the absolute form such as "%DB5" whenever the base class yields null or an
        /// empty string.
        /// </summary>
        public override string GetDisplay(IdentDisplayStringStrategies strategy) {
            string displayString = base.GetDisplay(strategy);
            if (!string.IsNullOrEmpty(displayString)) {
                return displayString;
            }
            return this.AbsDispString;
        }

        /// <summary>
        /// Temporary idents read Guid.Empty and ignore writes, so their stored value is never
        /// touched. Otherwise only a real change adds an extended change type and marks TypeGuid
        /// dirty.
        /// </summary>
        public virtual Guid TypeGUID {
            get {
                if (this.IsTemporaryIdent) {
                    return Guid.Empty;
                }
                return this.TempTypeOperandData.TypeGuid;
            }
            internal set {
                if (this.IsTemporaryIdent) {
                    return;
                }
                if (this.TempTypeOperandData.TypeGuid != value) {
                    this.TempTypeOperandData.TypeGuid = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Block_AccessImTypeName;
                    this.DirtyAttributes.SetDirty(LibraryObjectAttributes.TypeGuid);
                }
            }
        }

        /// <summary>
        /// Follows the same temporary-ident and change-only rules as TypeGUID. AdaptCreationIdOnly
        /// compares this value with the block's library version before it adopts a new creation ID.
        /// </summary>
        public virtual Guid VersionGUID {
            get {
                if (this.IsTemporaryIdent) {
                    return Guid.Empty;
                }
                return this.TempTypeOperandData.VersionGuid;
            }
            internal set {
                if (this.IsTemporaryIdent) {
                    return;
                }
                if (this.TempTypeOperandData.VersionGuid != value) {
                    this.TempTypeOperandData.VersionGuid = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Block_AccessImTypeName;
                    this.DirtyAttributes.SetDirty(LibraryObjectAttributes.VersionGuid);
                }
            }
        }

        /// <summary>
        /// Builds the absolute address from the enum name of BlockType and the number; for example
        /// BlockType DB with Number 5 yields "%DB5". A negative number yields an empty string. The
        /// mnemonic argument is not used.
        /// </summary>
        public override string GetAbsDispString(Mnemonic mnemonic = default(Mnemonic)) {
            if (this.Number < 0) {
                return string.Empty;
            }
            return "%" + this.BlockType + this.Number;
        }

        /// <summary>
        /// An operand without a name is addressed only by block type and number. AdaptInternal
        /// applies the same empty-name test to choose a lookup by number instead of by name.
        /// </summary>
        public bool IsAbsolute() {
            return string.IsNullOrEmpty(this.Name);
        }

        /// <summary>
        /// Temporary idents read 0 and ignore writes. A real change raises the CreationId extended
        /// change type, which AdaptInternal and AdaptTriggeredByEvent also raise when they relink a
        /// block.
        /// </summary>
        public virtual long CreationId {
            get {
                if (this.IsTemporaryIdent) {
                    return 0;
                }
                return this.TempTypeOperandData.CreationId;
            }
            set {
                if (this.IsTemporaryIdent) {
                    return;
                }
                if (this.TempTypeOperandData.CreationId != value) {
                    this.TempTypeOperandData.CreationId = value;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.CreationId;
                    this.DirtyAttributes.SetDirty(TypeOperandAttributes.CreationiId);
                }
            }
        }

        /// <summary>
        /// Tracking GUID change only marks the attribute dirty and adds no extended change type,
        /// unlike the other block values.
        /// </summary>
        public Guid TrackingGuid {
            get {
                return this.TempTypeOperandData.TrackingGuid;
            }
            set {
                if (this.TempTypeOperandData.TrackingGuid == value) {
                    return;
                }
                this.TempTypeOperandData.TrackingGuid = value;
                this.DirtyAttributes.SetDirty(TypeOperandAttributes.TrackingGuid);
            }
        }

        /// <summary>
        /// Returns an undefined type when no block is linked or the block has no business logic;
        /// otherwise the type is built from the block through the type system.
        /// </summary>
        public override IImType CreateImType() {
            var block = this.BlockObject;
            if (block == null) {
                return ImTypeFactory.CreateUndefType();
            }
            var iecplObject = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(block) as IIECPLObject;
            if (iecplObject == null) {
                return ImTypeFactory.CreateUndefType();
            }
            return ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(iecplObject);
        }

        /// <summary>
        /// A cached answer wins if present. Otherwise the answer is false for an unlinked block, a
        /// TRef block, a block without business logic, or an ident container copied across targets.
        /// Only then is the block itself asked, using the stored creation ID, structure timestamp
        /// and tracking GUID.
        /// </summary>
        public bool IsStillLinkedToTheSameBlock {
            get {
                if (this.m_IsStillLinkedToTheSameBlock.HasValue) {
                    return this.m_IsStillLinkedToTheSameBlock.Value;
                }

                // Elements that cannot be tested remain untouched
                if (this.BlockObject == null || this.BlockObject.IsTRef) {
                    return false;
                }

                // Access the block directly via BL
                var bl = IecplUtilities.GetIECPLObject(this.BlockObject);
                if (bl == null) {
                    return false;
                }

                // The cross-target copy flag is read from the ident manager root container, so it
                // applies to every operand held in that container.
                if (IdentManagerCrossTargetCopy.GetCrossTargetCopyFlag_OnIdentContainer(BaseIdentManagerPrivate.Context.IdentManagerRoot)
                    == CrossTargetCopyState.IdentContainerWasCopiedCrossingTargets) {
                    // the block cannot be the same because the container was copied crossing the targets
                    return false;
                }

                // Because the stored TrackingGuid takes part in this comparison, the result
                // depends on whether the tracking GUID has already been updated;
                // AdaptTriggeredByEvent caches the result before it updates the GUID.
                return bl.IsSameBlock(this.CreationId, null, this.StructureModified, this.TrackingGuid);
            }
        }

        /// <summary>
        /// A change is reported as a Name change, because EntityName and Namespace are both derived
        /// from Name according to this flag.
        /// </summary>
        public bool HasNamespace {
            get {
                return this.TempTypeOperandData.HasNamespace;
            }
            set {
                if (value == this.TempTypeOperandData.HasNamespace) {
                    return;
                }
                this.TempTypeOperandData.HasNamespace = value;
                this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.Name;
                this.DirtyAttributes.SetDirty(BaseIdentAttributes.HasNamespace);
            }
        }

        /// <summary>
        /// With a namespace, Name holds the fully qualified name, and NamespaceUtilities splits it
        /// so only the entity part is returned.
        /// </summary>
        public string EntityName {
            get { 
                // For TypeOperands without namespace Name contains the EntityName
                if (!this.HasNamespace) {
                    return this.Name;
                }

                string entityName;
                string ns;
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(this.Name, out entityName, out ns);
                return entityName;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no namespace; otherwise the namespace part of the
        /// fully qualified Name is returned.
        /// </summary>
        public string Namespace {
            get {
                if (!this.HasNamespace) {
                    return string.Empty;
                }

                string entityName;
                string ns;
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(this.Name, out entityName, out ns);
                return ns;
            }
        }

        /// <summary>
        /// Drops the same-block result cached during event handling, so the next read of
        /// IsStillLinkedToTheSameBlock asks the block again.
        /// </summary>
        public override void ResetCachesAfterEventing() {
            base.ResetCachesAfterEventing();
            this.m_IsStillLinkedToTheSameBlock = null;
        }

        /// <summary>
        /// Routes through the virtual GetBlock, so subclasses that override GetBlock also change
        /// the external object.
        /// </summary>
        internal override ICoreObject GetExternalObject() {
            return this.GetBlock();
        }

        /// <summary>
        /// Operands flagged with a target scope mismatch are left alone. Otherwise a block is
        /// looked up in this order: the delegate by type and number, then
        /// FindLinkedBlockInAdaptFromOnline, then a newly created TRef when the operand has a name.
        /// Whatever is found is linked, and details are copied only when a matching business-logic
        /// block is known.
        /// </summary>
        internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock) {
            if (this.IdentState.HasFlag(IdentStates.TargetScopeMismatch)) {
                return;
            }

            var identManager = this.BaseIdentManagerPrivate as IdentManager;

            // get the current uploaded block
            this.FoundMatchingBlockInAdaptFromOnline = findCurrentUploadedBlock(this.BlockType, this.Number);

            // extract block from current uploaded block
            var blockObject = this.FoundMatchingBlockInAdaptFromOnline?.CoreObject;

            // FindLinkedBlockInAdaptFromOnline can set FoundMatchingBlockInAdaptFromOnline itself,
            // so details may still be copied below even when the delegate returned nothing.
            if (blockObject == null) {
                blockObject = this.FindLinkedBlockInAdaptFromOnline(identManager);
            }

            // extend a missing tref
            if (blockObject == null && !string.IsNullOrEmpty(this.Name)) {
                blockObject = this.CreateTref();
            }

            // A null result keeps the previous link, because LinkIdentToBlock ignores null.
            this.LinkIdentToBlock(blockObject);
            if (this.FoundMatchingBlockInAdaptFromOnline == null) {
                return;
            }

            var iecplObject = this.FoundMatchingBlockInAdaptFromOnline;
            // CreateImType reads BlockObject, so it has to run after the LinkIdentToBlock call
            // above for the new type to describe the uploaded block.
            this.SetTypeAndVersionGuid(iecplObject);
            this.CreationId = this.FoundMatchingBlockInAdaptFromOnline.CreationID;
            this.FailSafe = identManager.IsFailsafeBlock(this.FoundMatchingBlockInAdaptFromOnline as IBlock);
            this.ImType = this.CreateImType();
            this.BitSize = this.GetBitSize(this.FoundMatchingBlockInAdaptFromOnline as IBlock, this.Type.TypeClass);

            // On classic PLCs the uploaded block's name replaces the operand name; other targets
            // keep the existing name.
            if (this.BaseIdentManagerPrivate.IsClassicPLC) {
                this.Name = this.FoundMatchingBlockInAdaptFromOnline.Name;
            }
        }

        /// <summary>
        /// Classic PLCs accept any candidate. Other targets accept a block only when its
        /// StructureModified matches the stored timestamp under the online precision comparison.
        /// FindLinkedBlockInAdaptFromOnline uses this test to choose among blocks that share a type
        /// and number.
        /// </summary>
        protected virtual bool CompareTimeStampsOnUpload(IIECPLTimeStamps iecplTimestamps) {
            if (this.BaseIdentManagerPrivate.IsClassicPLC) {
                return true;
            }
            return InternalUtilities.CompareTimeStampsWithOnlinePrecision(iecplTimestamps.StructureModified, this.StructureModified, true);
        }

        /// <summary>
        /// Returns BlockClass.None when no block is linked or the block has no business logic.
        /// AdaptType uses this result to replace BlockType.
        /// </summary>
        protected virtual BlockClass GetBlockType() {
            if (this.BlockObject == null) {
                return BlockClass.None;
            }
            var iecplUtilitiesFacade = (IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance;
            var iecplObject = iecplUtilitiesFacade.GetBusinessLogicBlock(this.BlockObject) as IIECPLObject;
            if (iecplObject == null) {
                return BlockClass.None;
            }
            return iecplObject.Blocktype;
        }

        /// <summary>
        /// Records, in TempIdentState and IdentModifiedState, how the linked block differs from the
        /// stored values, and leaves copying them to AdaptInternal. It returns early when there is
        /// no unique block, when the block is a TRef, or when structure timestamp and creation ID
        /// both match.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false) {
            this.m_MemberView = null;
            var blockObject = this.BlockObject;

            // Unit access is validated first, even for a null block. The failure branches below
            // keep these unit flags through UnitStates() while they replace every other flag.
            this.TempIdentState = this.BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(IecplUtilities.GetIECPLObject(blockObject), this.TempIdentState);

            if (blockObject == null) {
                IdentStates scopeMarker;
                IList<ICoreObject> candidates = IdentManagerInternalHelper.FindBlock(this.BaseIdentManagerPrivate.ExternalContext.ContextObject, this.BaseIdentManagerPrivate.HasOnlineParent, this.BlockType, this.Number, false, false, out scopeMarker);
                // Zero candidates set CheckFailed plus any number range state. One candidate
                // clears the failure flags and is checked below without being linked. More than
                // one candidate adds TargetScopeMismatch, which AdaptInternal treats as a reason
                // to search again.
                switch (candidates.Count) {
                case 0:
                        this.TempIdentState = IdentStates.CheckFailed | IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, this.BlockType, this.BaseIdentManagerPrivate.MddService)
                                              | this.TempIdentState.UnitStates();
                        return;

                case 1:
                        this.TempIdentState &= ~IdentStates.CheckFailed;
                        this.TempIdentState &= ~IdentStates.TargetScopeMismatch;
                        blockObject = candidates[0];
                        break;

                default:
                        // more than one matching block has been found
                        this.TempIdentState = IdentStates.CheckFailed | IdentStates.TargetScopeMismatch | IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, this.BlockType, this.BaseIdentManagerPrivate.MddService) | this.TempIdentState.UnitStates();
                        return;
                }
            } else {
                // An operand that already has a block cannot be in a lookup failure, so any
                // leftover failure flags from an earlier pass are removed.
                this.TempIdentState &= ~IdentStates.CheckFailed;
                this.TempIdentState &= ~IdentStates.TargetScopeMismatch;
            }

            this.RelatedBlockFoundDuringCheck = blockObject;
            var iecplObject = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(blockObject) as IIECPLObject;
            // Every later step needs the business-logic object, so a block without it stops the
            // check with an exception rather than a state flag.
            if (iecplObject == null) {
                throw new IdentManagerException("Block without BusinessLogic");
            }

            if (this.IsSupportedBlock(iecplObject)) {
                this.TempIdentState &= ~IdentStates.FeatureNotAvailable;
            } else {
                this.TempIdentState |= IdentStates.FeatureNotAvailable;
            }

            // check that name is still valid
            bool hasNonMatchingName = false;
            // Namespace-aware blocks are compared by fully qualified name, other blocks by plain
            // name. The comparison is case-sensitive, so "Motor" and "motor" count as a name
            // mismatch.
            var iecplEntity = DlcExtensions.GetService<INamespaceEntity>(iecplObject);
            if (iecplEntity != null) {
                if (!this.Name.Equals(iecplEntity.FullyQualifiedName, StringComparison.InvariantCulture)) {
                    this.TempIdentState |= IdentStates.BlockNameMismatch;
                    hasNonMatchingName = true;
                }

                // A cloned TypeOperand could miss the Namespace info, so check the persisted data for namespace too
                if (this.HasNamespace != !string.IsNullOrEmpty(iecplEntity.Namespace)) {
                    // AdaptInternal resolves this flag by setting HasNamespace from the block's
                    // namespace.
                    this.IdentModifiedState |= IdentModified.NamespaceAttributeChanged;
                }

            } else if (!this.Name.Equals(iecplObject.Name, StringComparison.InvariantCulture)) {
                this.TempIdentState |= IdentStates.BlockNameMismatch;
                hasNonMatchingName = true;
            }

            // Runs before the TRef early return, so display changes are detected for TRef blocks
            // too.
            this.CheckForDisplayChange();

            // For a TRef block, the whole state is replaced with UnresolvedBlockLink, plus
            // BlockNameMismatch when the names differ. AdaptInternal tests for exactly these two
            // values.
            if (blockObject.IsTRef) {
                if (hasNonMatchingName) {
                    this.TempIdentState = IdentStates.UnresolvedBlockLink | IdentStates.BlockNameMismatch;
                } else {
                    this.TempIdentState = IdentStates.UnresolvedBlockLink;
                }
                return;
            } else if (this.LinkedBlockTypeMismatch(iecplObject) || this.CheckForUserLibraryBlockChange(iecplObject)) {
                this.TempIdentState = IdentStates.TargetConversionMismatch;
                if (!this.CheckForUserLibraryBlockChange(iecplObject)) {
                    this.IdentModifiedState |= IdentModified.TargetIsLibraryBlock;
                }
            } else {
                this.TempIdentState &= ~IdentStates.TargetConversionMismatch;
            }

            //Blocknumberrange-Handling 
            if ((IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, iecplObject.Blocktype, this.BaseIdentManagerPrivate.MddService)) != IdentStates.None) {
                this.TempIdentState |= IdentStates.NumberOutOfRange;
            } else {
                this.TempIdentState &= ~IdentStates.NumberOutOfRange;
            }

            // Library identification is compared only when no conversion mismatch was found. A
            // difference is recorded for AdaptInternal, which then copies both GUIDs.
            if ((this.TempIdentState & IdentStates.TargetConversionMismatch) == 0) {
                PlcLibElementTypeId typeGuid;
                PlcLibElementVersionId versionGuid;
                GetTypeAndVersionGuid(iecplObject, out typeGuid, out versionGuid);

                // mark if library identification has changed
                if (versionGuid != this.VersionGUID || typeGuid != this.TypeGUID) {
                    this.IdentModifiedState |= IdentModified.TypeOperand_TypeOperandVersion;
                }
            }

            var iecplTimestamps = IecplUtilities.GetIECPLObject(blockObject)?.TimeStamps;

            // When offsets are valid, this branch clears the stale offset and version flags,
            // compares the bit size and runs the type check. When they are invalid, the type check
            // still runs further down, so both paths run CheckOperandTypeForTypeOperand once.
            bool appTimestampsWereValid = false;
            if (!iecplTimestamps.OffsetsValid) {
                this.TempIdentState |= IdentStates.OffsetsInvalid;
                appTimestampsWereValid = false;
            } else {
                this.TempIdentState &= ~IdentStates.OffsetsInvalid;
                this.TempIdentState &= ~IdentStates.TargetVersionMismatch;
                appTimestampsWereValid = true;

                // A bit size that differs from the block's value is only recorded here;
                // AdaptInternal recomputes it.
                if (this.BitSize != this.GetBitSize(iecplObject as IBlock, this.Type.TypeClass)) {
                    this.IdentModifiedState |= IdentModified.BitSize;
                }

                this.TempIdentState |= this.CheckOperandTypeForTypeOperand(blockObject);

                // primary check
                appTimestampsWereValid = true;
            }

            // A number that differs from the block's number is recorded for AdaptInternal, which
            // copies the number and checks its range again.
            if (this.Number != iecplObject.Number) {
                this.TempIdentState |= IdentStates.BlockNumberMismatch;
            }

            // With invalid offsets, the type check is done here instead of in the branch above.
            if (!appTimestampsWereValid) {
                this.TempIdentState &= ~IdentStates.TargetVersionMismatch;
                this.TempIdentState |= this.CheckOperandTypeForTypeOperand(blockObject);
            }

            // An outdated tracking GUID is recorded in IdentModifiedState for AdaptInternal to
            // refresh.
            if (!BlockInterfaceHelper.IsCurrentTrackingGuid(iecplObject, this.TrackingGuid)) { 
                this.IdentModifiedState |= IdentModified.TrackingGuid;
            }

            // A differing structure timestamp adds StructureDifference and goes on to the creation
            // ID check. If the timestamp and creation ID both match, the method ends here without
            // the failsafe and block type checks. A matching timestamp with a different creation
            // ID falls through to CreationIdMismatch.
            if (this.StructureModified != iecplTimestamps.StructureModified) {
                this.TempIdentState |= IdentStates.StructureDifference;
            } else if (this.CreationId == iecplObject.CreationID) {
                // When this pass found nothing and the persisted IdentState holds none of the
                // listed error flags, the persisted flags are carried over, so states such as
                // OffsetsInvalid are not lost by a check that found no difference.
                if (this.TempIdentState == IdentStates.None && !this.IdentState.HasFlag(IdentStates.CheckFailed) &&
                    !this.IdentState.HasFlag(IdentStates.TargetConversionMismatch) &&
                    !this.IdentState.HasFlag(IdentStates.TargetVersionMismatch) &&
                    !this.IdentState.HasFlag(IdentStates.UnresolvedBlockLink) &&
                    !this.IdentState.HasFlag(IdentStates.NumberOutOfRange) &&
                    !this.IdentState.HasFlag(IdentStates.FeatureNotAvailable) &&
                    !this.IdentState.HasFlag(IdentStates.EsmInterpretationError) &&
                    !this.IdentState.HasFlag(IdentStates.IllegalModuleAccess) &&
                    !this.IdentState.HasFlag(IdentStates.IllegalUnitAccess) &&
                    !this.IdentState.HasFlag(IdentStates.RestrictedCompileGroupConflict)) {
                    this.TempIdentState |= this.IdentState;
                }  

                // A carried-over OffsetsInvalid is removed again when this pass saw valid offsets.
                if (appTimestampsWereValid) {
                    this.TempIdentState &= ~IdentStates.OffsetsInvalid;
                }
                return;
            }

            if (this.CreationId != iecplObject.CreationID) {
                // StructureModified might be the same, due to some changes made in the typical data sections
                this.TempIdentState |= IdentStates.CreationIdMismatch;
            }

            // The exclusive or is true only when the block's failsafe state and the stored
            // FailSafe differ, for example a failsafe block with FailSafe false. AdaptInternal
            // then flips FailSafe.
            if (this.BaseIdentManagerPrivate.IsFailsafeBlock(iecplObject as IBlock) ^ this.FailSafe) {
                this.IdentModifiedState |= IdentModified.BlockName; // used to update Failsave flag without overwrite the name
            }

            // signature block type
            if (this.BlockType != iecplObject.Blocktype) {
                // a changed block type is reported as signature mismatch
                this.TempIdentState |= IdentStates.SignatureMismatch;
            }
        }

        /// <summary>
        /// By default a block is supported when the helper allows it in a program. CheckInternal
        /// sets or clears FeatureNotAvailable from this result.
        /// </summary>
        protected virtual bool IsSupportedBlock(IIECPLObject iecplObject) {
            return IdentManagerInternalHelper.CanBlockBeUsedInProgram(iecplObject);
        }

        /// <summary>
        /// Applies the differences that CheckInternal recorded. It first relinks when no unique
        /// block was linked, then copies creation ID, name, namespace flag, number, GUIDs and
        /// tracking GUID from the block. Type, structure timestamp, bit size and failsafe state
        /// follow.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false) {
            this.m_MemberView = null;
            this.HandleDisplayChange();
            // Only these exact values stop adaptation; combined flags, apart from the
            // TRef-with-name case below, still go on.
            if (this.TempIdentState == IdentStates.UnresolvedBlockLink || this.TempIdentState == IdentStates.FeatureNotAvailable) {
                return;
            }

            // Only the name is adopted from the TRef block, and AdaptName may merge this operand
            // with an existing ident of that name.
            if (this.TempIdentState == ( IdentStates.UnresolvedBlockLink | IdentStates.BlockNameMismatch )) {
                // in this case no adaption of blockname or number is required, because the block and the operand name does not match
                var tempBlock = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(this.BlockObject) as IIECPLObject;
                if (tempBlock == null) {
                    throw new IdentManagerException("Block without Businesslogic");
                }
                this.AdaptName(tempBlock.Name, adaptedIdentList, mergedIdentList);
                return;
            }

            // A new link is searched when the check failed, the scope was ambiguous or no block is
            // linked.
            if (this.TempIdentState.HasFlag(IdentStates.CheckFailed) || this.TempIdentState.HasFlag( IdentStates.TargetScopeMismatch ) || this.BlockObject == null) {
                IList<ICoreObject> candidates;
                if (string.IsNullOrEmpty(this.Name)) {
                    // absolut case
                    IdentStates scopeMarker;
                    candidates = IdentManagerInternalHelper.FindBlock(this.BaseIdentManagerPrivate.ExternalContext.ContextObject, this.BaseIdentManagerPrivate.HasOnlineParent, this.BlockType, this.Number, false, true, out scopeMarker);
                    // candidate could not be uniquely identified
                    if (scopeMarker != IdentStates.Ok) {
                        this.TempIdentState = scopeMarker | IdentStates.CheckFailed | IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, this.BlockType, this.BaseIdentManagerPrivate.MddService);
                        return;
                    }
                } else {
                    // relative case 
                    ICoreObject candidate = IdentManagerInternalHelper.FindBlock(this.BaseIdentManagerPrivate.ExternalContext.ContextObject, this.BaseIdentManagerPrivate.HasOnlineParent, this.Name, BlockClass.None, true, true);
                    // The relative lookup by name leaves the operand untouched when nothing is
                    // found or only a TRef exists.
                    if (candidate == null || candidate.IsTRef) {
                        return;
                    }
                    candidates = new List<ICoreObject>() { candidate };
                }

                // Only a single candidate is linked. An absolute lookup returning several
                // candidates with an Ok marker keeps the old link and continues.
                if (candidates.Count == 1) {
                    this.SetLinkedBlock(candidates[0], false);
                    this.TempIdentState &= ~IdentStates.CheckFailed;
                    this.TempIdentState &= ~IdentStates.TargetScopeMismatch;
                    this.ChangeTypes |= IdentChangeTypes.ReferencedBlockChanged;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.CreationId;

                    // to avoid mis-state the block interface has to be checked
                    this.Check(false, false);
                }
            }

            IIECPLObject iecplObject = null;
            // Block-specific adaptation needs real business logic, so it is skipped for an
            // unlinked or TRef block; the steps after this block still run.
            if (this.BlockObject != null && !this.BlockObject.IsTRef) {
                var iecplUtilitiesFacade = (IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance;
                iecplObject = iecplUtilitiesFacade.GetBusinessLogicBlock(this.BlockObject) as IIECPLObject;
                if (iecplObject == null) {
                    throw new IdentManagerException("Block without BusinessLogic");
                }

                if (iecplObject.TimeStamps.OffsetsValid) {
                    // if its set in the last check , but the problem is fixed the flag must be reset 
                    this.TempIdentState &= ~IdentStates.OffsetsInvalid;
                }

                // adapt creation id
                if (this.TempIdentState.HasFlag(IdentStates.CreationIdMismatch)) {
                    // Adopting the block's creation ID is reported as a change of all block data,
                    // through NotificationAllBlockChanges.
                    this.CreationId = iecplObject.CreationID;
                    this.TempIdentState &= ~IdentStates.CreationIdMismatch;
                    this.ChangeTypes |= IdentChangeTypes.NotificationAllBlockChanges;
                }

                // adapt name
                if (this.TempIdentState.HasFlag(IdentStates.BlockNameMismatch)) {
                    // AdaptName can merge this operand into another ident of the same name instead
                    // of renaming it.
                    this.AdaptName(iecplObject.Name, adaptedIdentList, mergedIdentList);
                }

                // A cloned TypeOperand could miss the Namespace info, so take it from the block
                if (this.IdentModifiedState.HasFlag(IdentModified.NamespaceAttributeChanged)) {
                    // In this class NamespaceAttributeChanged is raised only where the block
                    // offered an INamespaceEntity service.
                    var iecplEntity = DlcExtensions.GetService<INamespaceEntity>(iecplObject);
                    this.HasNamespace = !string.IsNullOrEmpty(iecplEntity.Namespace);
                    this.IdentModifiedState &= ~IdentModified.NamespaceAttributeChanged;
                    this.ChangeTypes |= IdentChangeTypes.Name;
                }

                // adapt number
                if (this.TempIdentState.HasFlag(IdentStates.BlockNumberMismatch)) {
                    // After the number is adopted, an out-of-range flag belonging to the old
                    // number is dropped, and the range of the new number is checked against the
                    // block's actual type.
                    this.Number = iecplObject.Number;
                    this.TempIdentState &= ~IdentStates.BlockNumberMismatch;
                    this.ChangeTypes |= IdentChangeTypes.BlockNumberChanged;

                    //Number mismatch has been removed
                    this.TempIdentState &= ~IdentStates.NumberOutOfRange;
                    //Now check number range
                    this.TempIdentState |= IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, iecplObject.Blocktype, this.BaseIdentManagerPrivate.MddService);
                }

                // adapt typeguid/version guid
                if (this.IdentModifiedState.HasFlag(IdentModified.TypeOperand_TypeOperandVersion)) {
                    // Both GUIDs are copied, and the change is reported as a block type change.
                    this.SetTypeAndVersionGuid(iecplObject);
                    this.IdentModifiedState &= ~IdentModified.TypeOperand_TypeOperandVersion;
                    this.ChangeTypes |= IdentChangeTypes.BlockTypeChanged;
                }

                if (this.IdentModifiedState.HasFlag(IdentModified.TrackingGuid)) {
                    // The tracking GUID is refreshed only when the check marked it outdated.
                    this.TrackingGuid = BlockInterfaceHelper.GetTrackingGuid(iecplObject, IdentPersistence.Persistent);
                }
            }

            // AdaptType does nothing without a linked block, but the signature flag is still
            // cleared and the change reported.
            if (this.TempIdentState.HasFlag(IdentStates.SignatureMismatch)) {
                this.AdaptType();
                this.TempIdentState &= ~IdentStates.SignatureMismatch;
                this.ChangeTypes |= IdentChangeTypes.BlockTypeChanged;
            }

            // Taking over the block's structure timestamp removes the difference that
            // CheckInternal reported.
            if (this.TempIdentState.HasFlag(IdentStates.StructureDifference)) {
                var iecplTimestamps = IecplUtilities.GetIECPLObject(this.BlockObject)?.TimeStamps;
                this.StructureModified = iecplTimestamps.StructureModified;
                this.TempIdentState &= ~IdentStates.StructureDifference;
                this.ChangeTypes |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
            }

            // When no usable block was loaded above, iecplObject is null and GetBitSize falls back
            // to the bit size of the type class.
            if (this.IdentModifiedState.HasFlag(IdentModified.BitSize)) {
                this.BitSize = this.GetBitSize(iecplObject as IBlock, this.Type.TypeClass);
            }

            // CheckInternal sets this flag only when the block's failsafe state differs from
            // FailSafe, so flipping the stored value brings the two back in line.
            if (this.IdentModifiedState.HasFlag(IdentModified.BlockName)) {
                // FailSafe flag is the only change by this ident modified 
                this.FailSafe = !this.FailSafe;
                this.ChangeTypes |= IdentChangeTypes.FailSafeMode;
            }
        }

        /// <summary>
        /// Rebuilds the type information from the linked block: BlockType first, then ImType and
        /// bit size. Without a block nothing changes, and a block without business logic throws.
        /// </summary>
        public void AdaptType() {
            var blockObject = this.BlockObject;
            if (blockObject == null) {
                return;
            }

            var iecplUtilitiesFacade = (IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance;
            var iecplObject = iecplUtilitiesFacade.GetBusinessLogicBlock(this.BlockObject) as IIECPLObject;
            if (iecplObject == null) {
                throw new IdentManagerException("Block without BusinessLogic");
            }

            this.BlockType = this.GetBlockType();
            this.ImType = this.CreateImType();
            this.BitSize = this.GetBitSize(iecplObject as IBlock, this.Type.TypeClass);
        }

        /// <summary>
        /// Runs only when the temporary state is exactly CreationIdMismatch and a non-TRef block
        /// with business logic is linked. The new creation ID is adopted and BlockPartialRename
        /// returned only if the structure timestamps match and the library version GUID is
        /// unchanged; in every other case nothing changes and None is returned.
        /// </summary>
        internal override SyntaxCheckReason AdaptCreationIdOnly() {
            if (this.TempIdentState != IdentStates.CreationIdMismatch) {
                return SyntaxCheckReason.None;
            }

            var blockObject = this.BlockObject;
            if (blockObject == null || blockObject.IsTRef) {
                return SyntaxCheckReason.None;
            }

            var iecplObject = (((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(this.BlockObject) as IIECPLObject);
            if (iecplObject == null) {
                return SyntaxCheckReason.None;
            }

            var iecplTimestamps = IecplUtilities.GetIECPLObject(blockObject)?.TimeStamps;
            if (this.CheckTimeStamps(iecplTimestamps)) {
                PlcLibElementTypeId typeGuid;
                PlcLibElementVersionId versionGuid;
                GetTypeAndVersionGuid(iecplObject, out typeGuid, out versionGuid);
                if (this.VersionGUID == versionGuid) {
                    this.CreationId = iecplObject.CreationID;
                    return SyntaxCheckReason.BlockPartialRename;
                }
            }

            return SyntaxCheckReason.None;
        }

        /// <summary>
        /// Updates the operand directly from change notifications of the linked block, without a
        /// separate check pass. It collects IdentChangeTypes for name, creation ID, state, library,
        /// type and number changes and passes them, together with ExtendedChangeTypes, to the
        /// dispatcher.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher) {
            // Modification flags from an earlier check are discarded; only
            // NamespaceAttributeChanged can be set again during this handler.
            this.IdentModifiedState = IdentModified.None;
            this.m_MemberView = null;
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            IdentChangeTypes myChangedChanges = IdentChangeTypes.None;

            // Without a block, the handler stops after the base handling and this class dispatches
            // nothing.
            var blockObject = this.BlockObject;
            if (blockObject == null) {
                return;
            }
            bool blockChanged = false;

            //Check if only the failsafe mode was changed
            foreach (NotificationChangeTypes ct in changes) {
                switch (ct) {
                    case NotificationChangeTypes.IsFailSafe:
                    case NotificationChangeTypes.HasFailsafeIntent:
                        myChangedChanges |= IdentChangeTypes.FailSafeMode;
                        break;

                    case NotificationChangeTypes.UnitOfCodeElementChanged:
                        blockChanged = true;
                        break;
                }
            }

            // The notified block must have business logic; otherwise an exception ends the event
            // handling.
            var iecplObject = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(blockObject) as IIECPLObject;
            if (iecplObject == null) {
                throw new IdentManagerException("Block without BusinessLogic");
            }

            // IsStillLinkedToTheSameBlock uses TrackingGuid, so its result is cached before the
            // next line can replace the GUID.
            this.SaveSameBlockCheckResultForEventing();

            // if only TrackingGuid changed the operand-warning is invalid
            this.AdaptTrackingGuidWithinEventHandling(iecplObject);

            bool doChecks = false;

            // A state of exactly CheckFailed is reset to Ok because a notification proves the
            // block exists; combined states are not reset here.
            if (this.IdentState == IdentStates.CheckFailed) {
                this.IdentState = IdentStates.Ok;
                this.TempIdentState = IdentStates.Ok;

                myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                doChecks = true;
            }

            // A resolved TRef link is reported through the CreationId extended change type.
            if ((this.IdentState & IdentStates.UnresolvedBlockLink) != 0) {
                this.IdentState &= ~IdentStates.UnresolvedBlockLink;
                this.TempIdentState &= ~IdentStates.UnresolvedBlockLink;
                this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.CreationId;
                doChecks = true;
            }

            // After either reset, a user library change replaces the whole state with
            // TargetConversionMismatch.
            if (doChecks) {
                if (this.CheckForUserLibraryBlockChange(iecplObject)) {
                    this.IdentState = IdentStates.TargetConversionMismatch;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
            }

            // An existing unit access error with a renamed unit only needs a notification.
            // Otherwise unit access is validated again, and a state that is still
            // IllegalUnitAccess also raises UnitError.
            if (this.IdentState.HasFlag(IdentStates.IllegalUnitAccess) && changes.Contains(NotificationChangeTypes.UnitNameChanged)) {
                myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
            }
            else {
                IdentStates unitState = this.BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(iecplObject, this.IdentState);
                if (unitState != this.IdentState) {
                    this.IdentState = unitState;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
                else if (unitState == IdentStates.IllegalUnitAccess) {
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.UnitError;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
            }


            //get name if required
            var iecplEntity = DlcExtensions.GetService<INamespaceEntity>(iecplObject);
            // The name is synchronized from the block, and the namespace flag from whether the
            // block's namespace is empty. Such a change is also marked NamespaceAttributeChanged.
            if (iecplEntity != null) {
                if (iecplEntity.FullyQualifiedName != this.Name) {
                    this.Name = iecplObject.Name;
                    myChangedChanges |= IdentChangeTypes.Name;
                }
                var hasNamespace = !string.IsNullOrEmpty(iecplEntity.Namespace);
                if (this.HasNamespace != hasNamespace) {
                    this.HasNamespace = hasNamespace;
                    myChangedChanges |= IdentChangeTypes.Name;
                    this.IdentModifiedState |= IdentModified.NamespaceAttributeChanged;
                }
            } else if (iecplObject.Name != this.Name) {
                this.Name = iecplObject.Name;
                myChangedChanges |= IdentChangeTypes.Name;
            }

            //get creationId if required
            if (this.CreationId != iecplObject.CreationID) {
                this.CreationId = iecplObject.CreationID;
                myChangedChanges |= IdentChangeTypes.NotificationAllBlockChanges;
                blockChanged = true;
            }

            // FeatureNotAvailable is added or removed according to whether the block can be used
            // in a program, and a notification is raised only if the state actually changed.
            if (blockChanged) {
                //get ident state if required
                IdentStates newState = IdentManagerInternalHelper.CanBlockBeUsedInProgram(iecplObject) ?
                            this.IdentState.RemoveState(IdentStates.FeatureNotAvailable) :
                            this.IdentState.AddState(IdentStates.FeatureNotAvailable);

                if (newState != this.IdentState) {
                    this.IdentState = newState; 
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
            }

            // Besides copying the GUIDs, this appends LibraryVersionChanged to the caller's
            // changes list, so the caller sees the library change after the call.
            if ((this.IdentState & IdentStates.TargetConversionMismatch) == 0) {
                PlcLibElementTypeId typeGuid;
                PlcLibElementVersionId versionGuid;
                GetTypeAndVersionGuid(iecplObject, out typeGuid, out versionGuid);

                // take over the library identification if it has changed
                if (versionGuid != this.VersionGUID || typeGuid != this.TypeGUID) {
                    this.TypeGUID = typeGuid;
                    this.VersionGUID = versionGuid;
                    myChangedChanges |= IdentChangeTypes.BlockTypeChanged;
                    changes.Add(NotificationChangeTypes.LibraryVersionChanged);
                }
            }

            var iIdentManager = this.BaseIdentManagerPrivate; 
            // get block failsafe state if required
            if (iIdentManager.IsFailsafeBlock(iecplObject as IBlock) ^ this.FailSafe) {
                this.FailSafe = !this.FailSafe;
            }

            // The type is rebuilt only when the type check reports SignatureMismatch.
            if ((this.CheckOperandTypeForTypeOperand(this.BlockObject) & IdentStates.SignatureMismatch) != 0) {
                this.ImType = this.CreateImType();
                myChangedChanges |= IdentChangeTypes.BlockTypeChanged;
            }

            // The bit size is recomputed unconditionally on every event.
            this.BitSize = this.GetBitSize(iecplObject as IBlock, this.Type.TypeClass);


            // get TimeStamps for adaption
            var iecplTimestamps = IecplUtilities.GetIECPLObject(this.BlockObject)?.TimeStamps;

            // Because & binds tighter than |, a state of Ok becomes (Ok & ~Ok) | OffsetsInvalid,
            // that is OffsetsInvalid alone; clearing happens only when the flag was set.
            if (!iecplTimestamps.OffsetsValid) {
                if ((this.IdentState & IdentStates.OffsetsInvalid) == 0) {
                    this.IdentState = this.IdentState & ~IdentStates.Ok | IdentStates.OffsetsInvalid;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
            } else {
                if ((this.IdentState & IdentStates.OffsetsInvalid) != 0) {
                    this.IdentState &= ~IdentStates.OffsetsInvalid;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
            }

            // get structure timestamp if required
            if (this.StructureModified != iecplTimestamps.StructureModified) {
                this.StructureModified = iecplTimestamps.StructureModified;
                myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
            }

            // get block number
            if (iecplObject.Number != this.Number) {
                // The number is adopted and also marked in TempIdentState. A non-None range result
                // replaces the whole IdentState; otherwise a stale NumberOutOfRange flag is
                // removed.
                this.Number = iecplObject.Number;
                myChangedChanges |= IdentChangeTypes.BlockNumberChanged;
                this.TempIdentState |= IdentStates.BlockNumberMismatch;
                var newState = IdentManagerInternalHelper.CheckBlockNumberRange(this.Number, iecplObject.Blocktype, this.BaseIdentManagerPrivate.MddService);
                if (newState != IdentStates.None) {
                    this.IdentState = newState;
                    myChangedChanges |= IdentChangeTypes.NotificationAllBlockStateChangesPublic;
                }
                else if ((this.IdentState & IdentStates.NumberOutOfRange) != 0) {
                    //Number mismatch has been removed
                    this.IdentState &= ~IdentStates.NumberOutOfRange;
                }
            }

            // An empty state is reported as Ok.
            if(this.IdentState == IdentStates.None) {
                this.IdentState = IdentStates.Ok;
            }
            // Standard and extended change types are dispatched in two separate calls.
            myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, myChangedChanges);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, this.ExtendedChangeTypes);
        }

        /// <summary>
        /// Exact equality of StructureModified, unlike the online-precision comparison in
        /// CompareTimeStampsOnUpload.
        /// </summary>
        internal virtual bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps) {
            return iecplTimestamps.StructureModified == this.StructureModified;
        }

        /// <summary>
        /// Builds the block's type through the type system and compares its name, rid and type
        /// class with the operand through CheckType. Callers OR the result into a state or test it
        /// for SignatureMismatch.
        /// </summary>
        protected virtual IdentStates CheckOperandTypeForTypeOperand(ICoreObject blockObj) {
            var block = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(blockObj) as IIECPLObject;
            if (block == null) {
                throw new IdentManagerException("Block without BusinessLogic");
            }

            var imType = ImTypeFactory.CreateImTypeForBlockObjectWithTypeSystem(block);
            
            return this.CheckType(imType.Name, imType.Rid, imType.TypeClass);
        }

        /// <summary>
        /// No type mismatch in this class; subclasses can report one to make CheckInternal set
        /// TargetConversionMismatch.
        /// </summary>
        protected virtual bool LinkedBlockTypeMismatch(IIECPLObject iecplObject) {
            return false;
        }

        /// <summary>
        /// Looks for another ident with the given name and returns false if there is none. That
        /// ident is adapted first unless it is in conversion mismatch, and then its merge chain is
        /// followed. If it still carries the name, compared without regard to case, a CheckFailed
        /// operand merges into it; otherwise this operand replaces it in the dictionary and absorbs
        /// it.
        /// </summary>
        private bool MergeIdent(string name, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList) {
            IIdentPrivate mergeIdent = this.GetMergeIdent(name);
            if (mergeIdent == null) {
                return false;
            }
            int mergedIdentListCount = mergedIdentList.Count;

            // mergeIdent must be adapted in order to work properly
            if (!mergeIdent.TempIdentState.HasFlag(IdentStates.TargetConversionMismatch)) {
                mergeIdent.Adapt(adaptedIdentList, mergedIdentList, false);
            }
            // check if adapted mergeIdent has been merged with another ident
            mergeIdent = (IIdentPrivate)mergeIdent.GetMergedIdent(mergedIdentList);
            if (mergeIdent != null && string.Equals(mergeIdent.Name, name, StringComparison.InvariantCultureIgnoreCase)) {
                if (this.IdentState == IdentStates.CheckFailed) {
                    mergeIdent.MergeIdent(this, mergedIdentList, false, true);
                } else {
                    ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Remove(mergeIdent);
                    ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Add(this);
                    this.MergeIdent(mergeIdent, mergedIdentList, false, true);
                }
            }
            // True when the merged list grew during this call; for example a count of 3 before and
            // 4 after.
            return !(mergedIdentListCount == mergedIdentList.Count);
        }

        /// <summary>
        /// Searches the global scope by name. The as cast yields null when the result is not an
        /// Ident.
        /// </summary>
        protected virtual Ident GetMergeIdent(string name) {
            var identRefId = ((DOLInternal.Workflow.IIdentManager)this.IdentManagerPrivate).FindIdentByName(name, OperandScope.Global, true, IdentSearchMode.Default);
            return ((IBaseIdentManager)this.BaseIdentManagerPrivate).Get(identRefId) as Ident;
        }

        /// <summary>
        /// When removal is allowed, the old ident leaves the dictionary before the base merge runs.
        /// </summary>
        public override void MergeIdent(IIdent oldIdent, IList<IIdent> mergedIdentList, bool deleteObsoleteIdent, bool allowIdentRemoval = true) {
            if (allowIdentRemoval) {
                ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Remove(oldIdent);
            }

            base.MergeIdent(oldIdent, mergedIdentList, deleteObsoleteIdent, allowIdentRemoval);
        }

        /// <summary>
        /// In this class the block never counts as changed by a user library; CheckInternal and
        /// AdaptTriggeredByEvent use a true result to set TargetConversionMismatch.
        /// </summary>
        protected virtual bool CheckForUserLibraryBlockChange(IIECPLObject block) {
            return false;
        }

        /// <summary>
        /// Creates a TRef block named after this operand and its block type. The operand name is
        /// replaced by the TRef block's name when that block has business logic, and the TRef is
        /// returned even without it.
        /// </summary>
        protected ICoreObject CreateTref() {
            var blockObject = IdentManagerInternalHelper.CreateTRef(CoreObjectType.Block, this.BlockType.ToString(), this.Name, (IdentManager)this.BaseIdentManagerPrivate);
            var iecplObject = ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(blockObject) as IIECPLObject;
            if (iecplObject != null) {
                this.Name = iecplObject.Name;
            }
            return blockObject;
        }

        /// <summary>
        /// Searches the parent block by type and number. Candidates must pass
        /// CompareTimeStampsOnUpload, and a passing candidate whose name matches, without regard to
        /// case, ends the search. Without such a match the last passing candidate is used, and with
        /// no passing candidate the first one found. With no candidates at all, a DB is searched by
        /// name.
        /// </summary>
        private ICoreObject FindLinkedBlockInAdaptFromOnline(IdentManager identManager) {
            ICoreObject blockObject = null;

            IdentStates scopeMarker;
            IList<ICoreObject> foundBlocks = IdentManagerInternalHelper.FindBlock(identManager.ParentBlock, identManager.HasOnlineParent, this.BlockType, this.Number, false, true, out scopeMarker);

            // Add the one with the correct name
            if (foundBlocks != null && foundBlocks.Count > 0) {
                foreach (var block in foundBlocks) {
                    var iecplTimestamps = IecplUtilities.GetIECPLObject(block)?.TimeStamps;
                    if (this.CompareTimeStampsOnUpload(iecplTimestamps)) {
                        blockObject = block;
                        this.FoundMatchingBlockInAdaptFromOnline = (((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(block) as IIECPLObject);
                        // FoundMatchingBlockInAdaptFromOnline is updated for every candidate that
                        // passes the timestamp test, so it always belongs to the block chosen so
                        // far.
                        if (this.FoundMatchingBlockInAdaptFromOnline != null && this.Name.Equals(this.FoundMatchingBlockInAdaptFromOnline.Name, StringComparison.InvariantCultureIgnoreCase)) {
                            break;
                        }
                    }
                }

                // A fallback to the first candidate links that block, but
                // FoundMatchingBlockInAdaptFromOnline is not set by it.
                if (blockObject == null) {
                    blockObject = foundBlocks[0];
                }
            } else {
                // Maybe still lie a DB in the online container but not with the right block number.
                blockObject = IdentManagerInternalHelper.FindBlock(identManager.ParentBlock, identManager.HasOnlineParent, this.Name, BlockClass.DB, false, true);
            }
            return blockObject;
        }

        /// <summary>
        /// Takes this ident out of the dictionary and tries a merge under the new name. If the
        /// merge absorbed this ident into another one, nothing more happens. Otherwise the ident is
        /// renamed, the name mismatch cleared, and the ident added back when no entry for its RefId
        /// exists.
        /// </summary>
        private void AdaptName(String name, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList) {
            ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Remove(this);
            if (this.MergeIdent(name, adaptedIdentList, mergedIdentList)) {
                // TargetConversion does not have to be adapted any longer 
                this.TempIdentState &= ~IdentStates.TargetConversionMismatch;
                if (GetMergedIdent(mergedIdentList).RefId != RefId) {
                    //No further adaption required
                    return;
                }
            }
            this.Name = name;
            this.TempIdentState &= ~IdentStates.BlockNameMismatch;
            this.ChangeTypes |= IdentChangeTypes.Name; 

            if (this.IdentDictionaryFacade != null && ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Get(RefId) == null) {
                ((IIdentAdministrationFacade)this.IdentDictionaryFacade).Add(this);
            }
        }

        /// <summary>
        /// Prefers the block's single-realm bit size when the block and that value exist; otherwise
        /// the bit size follows from the type class alone.
        /// </summary>
        internal uint GetBitSize(IBlock block, TypeClass type) {
            if (block != null) {
                var bitSizeSingleRealm = IdentManagerUtilities.GetBitsizeSingleRealm(block);
                if (bitSizeSingleRealm != null) {
                    return (uint)bitSizeSingleRealm;
                }
            }

            return type.TypeToBitsize();
        }

        /// <summary>
        ///     AdaptTrackingGuidWithinEventHandling to avoid a useless PULL of the EIP
        /// </summary>
        /// <remarks>
        ///     AdaptTrackingGuidWithinEventHandling: This method is called during event handling and updates the TrackingGuid without preceding model check.
        /// </remarks>
        private void AdaptTrackingGuidWithinEventHandling(IIECPLObject accessedBlock) {
            // A tracking GUID that is already current is kept, so no dirty attribute is set.
            if (BlockInterfaceHelper.IsCurrentTrackingGuid(accessedBlock, this.TrackingGuid)) {
                return;
            } 
            this.TrackingGuid = BlockInterfaceHelper.GetTrackingGuid(accessedBlock, IdentPersistence.Persistent);
        }


        /// <summary>
        /// Freezes the same-block result for the rest of the event handling, until
        /// ResetCachesAfterEventing clears it.
        /// </summary>
        private void SaveSameBlockCheckResultForEventing() {
            this.m_IsStillLinkedToTheSameBlock = this.IsStillLinkedToTheSameBlock;
        }

        /// <summary>
        /// Both setters ignore temporary idents and mark dirty only on a real change.
        /// </summary>
        private void SetTypeAndVersionGuid(IIECPLObject iecplObject) {
            PlcLibElementTypeId typeGuid;
            PlcLibElementVersionId versionGuid;
            // set the Typeguid & Versionguid
            GetTypeAndVersionGuid(iecplObject, out typeGuid, out versionGuid);
            this.VersionGUID = versionGuid;
            this.TypeGUID = typeGuid;
        }

        private static void GetTypeAndVersionGuid(IIECPLObject iecplObject, 
                                                  out PlcLibElementTypeId typeGuid, 
                                                  out PlcLibElementVersionId versionGuid) {
            // data blocks provide the library info of their source
            IDataBlock dataBlock = iecplObject as IDataBlock;
            // Data blocks take the library info of their source, other blocks their own. Missing
            // info yields empty type and version ids, so a block without library info compares
            // with empty stored GUIDs.
            VelvoTroLibraryInfo info = dataBlock != null ? dataBlock.SourceLibraryInfo : iecplObject.PlcLibraryInfo; 
            if (info != null) {
                versionGuid = info.VersionGuid;
                typeGuid = info.TypeGuid;
            } else {
                versionGuid = PlcLibElementVersionId.Empty;
                typeGuid = PlcLibElementTypeId.Empty;
            }
        }

        /// <summary>
        /// Double dispatch: the visitor receives this operand through its TypeOperand-specific
        /// method.
        /// </summary>
        public override void Accept(IIdentVisitor tdv) {
            tdv.Visit_TypeOperand(this);
        }
    }
}
