/*
 * Represents one symbolic access into a structured (UDT-typed) tag and keeps it in step with the
 * tag, its data type block and the cross-reference database. The access path lives in an
 * AccessObjects array: the first element carries the tag name and relative bit offset. Check and
 * adapt passes accumulate flags in TempIdentState and only later copy them into IdentState, and
 * event passes report the differences to an event dispatcher. Shared block-access logic is
 * delegated to a BlockAccessImplementation built around this instance. The link to the data type
 * block is held as a RefId and kept consistent in both directions through internal references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.Interfaces.Commands;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.Undo;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Hardware;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.NamedValueTypes.DOL.NamedValue;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.NamedValue;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.NamedValueType;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Variable;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.VariableType;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SwTarget.Interfaces.AddOnProject;
using Siemens.Welrator.Lang.SwTarget.Interfaces.AddOnProject.Mdd;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.PlaceholderSysModule;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.SubSystems.HmiSubsystem;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.SubSystems.S7SubsystemDetection;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.SubSystems.WelratorHardware;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.SubSystems.WelratorHardware.Mapping;
using Siemens.Welrator.Lang.SwTarget.Interfaces.HardwareL2.SubSystems.WelratorHardware.Modules;
using Siemens.Welrator.Lang.Toolbox.SPL.Model;
using Siemens.Welrator.Lang.Types.DAC.TypeSystem;
using Siemens.Welrator.Lang.Types.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLObjects.InstructionChains;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLObjects.InstructionChains.Metadata;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLObjects.ProcessDescription.Enums;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.CrossReference.Types;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Tag;
using Siemens.Welrator.PlcLanguages.CrossReference.Containers;
using Siemens.Welrator.Lang.Types.DOL.RuntimeId;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Access to a tag whose type is a user data type; combines simple-access behaviour with
    /// block-access behaviour, the latter delegated to GeneralBlockAccessImpl.
    /// </summary>
    [DebuggerDisplay("[StructuredTagAccess] {Display} addr={AbsDispString} refId={RefId}  state={IdentState}")]
    internal sealed class StructuredTagAccess : SimpleAccess, IStructuredTagAccess, IBlockAccessImpl
    {
        /// <summary>
        /// Result of the last IsTagValid call, cached so that AdaptInternal can OR it into
        /// TempIdentState after the block-access adapt has run.
        /// </summary>
        private IdentStates m_TagState;

        /// <summary>
        /// Created once in the constructor with this instance as owner, so every delegated check
        /// and adapt works on this access's own state.
        /// </summary>
        private BlockAccessImplementation GeneralBlockAccessImpl { get; }

        /// <summary>
        /// Same object as IdentData, typed so that TagRef can be read directly; the cast holds
        /// because the constructor only accepts TempStructuredTagAccessData.
        /// </summary>
        private TempStructuredTagAccessData StructuredTagAccessData => (TempStructuredTagAccessData)IdentData;

        /// <summary>
        /// The tag offset is the relative bit offset of the first access object; the absolute
        /// offset is the sum over all access objects.
        /// </summary>
        protected override uint TagOffset
        {
            get => AccessObjects[0].RelBitOffset;
            set
            {
                ((AccessObject)AccessObjects[0]).RelBitOffset = value;
                // Example: relative offsets 16, 8 and 3 along the path give AbsOffset 27. An empty
                // path would give 0.
                AbsOffset = AccessObjects.Cast<AccessObject>().Aggregate(0u, (uint current, AccessObject accessObject) => current + accessObject.RelBitOffset);
                // Flags the edited access objects for write-back at the end of the current adapt
                // pass.
                WriteAccessObjectsAfterAdapt = true;
            }
        }

        /// <summary>
        /// A single strategy instance reused for every call; the Strategy getter re-initialises it
        /// with this access each time it is read.
        /// </summary>
        private readonly ISimpleAccessStrategy m_SimpleAccessStrategy = new SymbolicSimpleAccessStrategy();

        internal StructuredTagAccess(TempStructuredTagAccessData tempStructuredTagAccessData) : base(tempStructuredTagAccessData)
        {
            GeneralBlockAccessImpl = new BlockAccessImplementation(this);
            // Marks this ident as handled by the structured-tag business logic.
            IdentBl = IdentBusinessLogics.StructuredTagAccess;
        }

        public ICoreObject GetDataType()
        {
            // Checks read-only mode before resolving; GetDataTypeBL below skips this check.
            EnsureNotInReadOnlyMode();
            return GetDataTypeBlock()?.GetBlock();
        }

        public IIECPLObject GetDataTypeBL()
        {
            return GetDataTypeBlock()?.GetBlockBL();
        }

        public IDataTypeBlock GetDataTypeBlock()
        {
            // Resolves TypeIdentRefID through the ident manager; returns null when nothing is
            // registered under that id or when the ident found is not a data type block.
            return ((IBaseIdentManager)BaseIdentManagerPrivate).Get(TypeIdentRefID) as IDataTypeBlock;
        }

        public int TypeIdentRefID
        {
            get => ((TempStructuredTagAccessData)SimpleAccessData).TypeIdentRefId;
            set
            {
                // The changeability check runs before the store, so a rejected change leaves both
                // the id and the dirty flags untouched.
                CheckCanChangeIdent_OtherwiseThrow();
                ((TempStructuredTagAccessData)SimpleAccessData).TypeIdentRefId = value;
                DirtyAttributes.SetDirty(StructuredTagAttributes.TypeIdentRef);
            }
        }

        public IdentStates ValidateUnitAccessOfTypeOperand(IIECPLObject blockObject, IdentStates initialIdentState)
        {
            // Validates unit access for the business-logic tag behind the raw tag, starting from
            // the state passed in.
            return BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(IdentManagerStaticHelper.GetBLTag(GetTagRaw()), initialIdentState);
        }

        /// <summary>
        /// Does nothing for this access kind; the type operand and both lists are left unchanged.
        /// </summary>
        public void AdaptTypeOperandName(TypeOperand typeOperand, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
        {
        }

        public bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps)
        {
            // Compares the given timestamps with those of the linked data type block, which may be
            // null when no block is linked.
            return GeneralBlockAccessImpl.CheckTimeStampsOfDataTypeBlock(iecplTimestamps, GetBlockIdent() as IDataTypeBlock);
        }

        public IdentStates CheckTypeOperand(Ident typeOperand)
        {
            // If the block-access check reports InsertedTagNeedsCheck, the result collapses to
            // Unknown; otherwise the same states are returned without StatementNeedsCheck.
            // Example: Valid|StatementNeedsCheck gives Valid.
            IdentStates identStates = GeneralBlockAccessImpl.CheckTypeOperand(typeOperand);
            if ((identStates & IdentStates.InsertedTagNeedsCheck) == 0)
            {
                return identStates & ~IdentStates.StatementNeedsCheck;
            }

            return IdentStates.Unknown;
        }

        /// <summary>
        /// Does nothing for this access kind.
        /// </summary>
        public void CheckTypeOperandNameInAccessObject(TypeOperand typeOperand)
        {
        }

        /// <summary>
        /// The block ident of a structured tag access is its data type block, so every block-level
        /// call works on the UDT.
        /// </summary>
        public ITypeOperand GetBlockIdent()
        {
            return GetDataTypeBlock();
        }

        public IdentStates GetTempIdentStateIfNoTypeOperandExists()
        {
            return IdentStates.Unknown;
        }

        /// <summary>
        /// Forces a check against the linked data type block and always reports success.
        /// </summary>
        public bool RecheckIdent(bool eventing)
        {
            DateTime dateTime = default;
            DataTypeBlock dataTypeBlock = GetBlockIdent() as DataTypeBlock;
            if (dataTypeBlock != null)
            {
                dateTime = dataTypeBlock.InterfaceModified;
                // InterfaceModified is shifted forward one day only for the duration of
                // CheckIdent, so the check sees a modification time different from the stored one;
                // the original value is put back right after the check.
                dataTypeBlock.InterfaceModified = dataTypeBlock.InterfaceModified.AddDays(1.0);
            }

            // Starts from the initial check state so flags from earlier passes do not carry over
            // into this check.
            TempIdentState = InitialIdentStateForCheck;
            GeneralBlockAccessImpl.CheckIdent(false);
            if (dataTypeBlock != null)
            {
                dataTypeBlock.InterfaceModified = dateTime;
            }

            return true;
        }

        public void AdaptIdent(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
        {
            // After the shallow block-access adapt, this ident is added to the adapted list, once
            // only, if either change-type set is non-zero.
            GeneralBlockAccessImpl.AdaptIdent(adaptedIdentList, mergedIdentList, false);
            if (ChangeTypes != 0 || ExtendedChangeTypes != 0)
            {
                if (!adaptedIdentList.Contains(this))
                {
                    adaptedIdentList.Add(this);
                }
            }
        }

        public IdentChangeTypes GetIdentChangeTypeForIdentWithoutMemberDuringEventing(IdentChangeTypes identChange)
        {
            // Idents without a member during eventing always report an additional unit-access
            // change on top of the incoming changes.
            identChange |= IdentChangeTypes.AllUnitAccessChange;
            return identChange;
        }

        internal override uint CalculateAbsOffset(uint baseOffset, uint relOffset)
        {
            // The absolute offset is the base result plus the tag's absolute bit address; the
            // range check then sets or clears EAMTZOutOfRange. Example: a base result of 24 and a
            // tag address of 800 give 824.
            IImTag imTag = ((TagRef != null) ? ImTagFactory.GetImTag(TagRef, TagService) : null);
            OperandRange range = imTag.Address.Range;
            uint absoluteOffset = base.CalculateAbsOffset(baseOffset, relOffset) + imTag.Address.AbsoluteBitAddressOrIndex;
            if (IdentManagerInternalHelper.EamtzOutOfRange(range, absoluteOffset, BaseIdentManagerPrivate.MddService, BitSize))
            {
                TempIdentState |= IdentStates.EAMTZOutOfRange;
            }
            else
            {
                TempIdentState &= ~IdentStates.EAMTZOutOfRange;
            }

            return absoluteOffset;
        }

        internal override bool CheckAccessObjects(IMember member, TypeOperand typeOperand)
        {
            // Checks against the temporary-variable parameter area; the final argument is passed
            // as true.
            return CheckAccessObjs(member, typeOperand, ParameterArea.TemporaryVariable, true);
        }

        internal override IMemberDataView GetMemberRoot()
        {
            return GeneralBlockAccessImpl.GetMemberRoot();
        }

        public override ICoreObject GetBlock()
        {
            return GeneralBlockAccessImpl.GetBlock();
        }

        protected override void SetNewTagNameOnAdapt(string name, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
        {
            // Renames through the TagName setter, which only marks the access objects for
            // write-back when the name really differs, then records the rename as a type-name
            // change made by the type manager.
            TagName = name;
            ChangeTypes |= IdentChangeTypes.TypeName;
            ExtendedChangeTypes |= ExtendedIdentChangeTypes.TypeNameByTypeMgr;
        }

        protected override string GetEntityName()
        {
            // With no access objects there is no entity name, so an empty string is returned
            // rather than indexing into the array.
            if (AccessObjects == null || AccessObjects.Length == 0)
            {
                return string.Empty;
            }

            return AccessObjects[0].Name;
        }

        /// <summary>
        /// The tag name is held as the name of the first access object.
        /// </summary>
        internal override string TagName
        {
            get => AccessObjects[0].Name;
            set
            {
                // The ordinal comparison keeps an unchanged name from triggering a write-back.
                if (string.CompareOrdinal(TagName, value) != 0)
                {
                    ((AccessObject)AccessObjects[0]).Name = value;
                    WriteAccessObjectsAfterAdapt = true;
                }
            }
        }

        internal override IdentStates IsTagValid(IImTag tag)
        {
            // Stores the state as well as returning it, because AdaptInternal merges the last
            // result into TempIdentState.
            m_TagState = base.IsTagValid(tag);
            return m_TagState;
        }

        internal override void CheckInternal(bool checkDeep = false)
        {
            base.CheckInternal(checkDeep);
            // When the base check left the ident Unknown or EamtzUnknown, the pass stops here; a
            // move from a known state into an unknown one is recorded as a type modification.
            if ((TempIdentState & IdentStates.Unknown) != 0 || (TempIdentState & IdentStates.EamtzUnknown) != 0)
            {
                if ((IdentState & IdentStates.Unknown) == 0 && (IdentState & IdentStates.EamtzUnknown) == 0)
                {
                    IdentModifiedState |= IdentModified.Type;
                }

                return;
            }

            // The UDT link is checked only for idents the base check could resolve.
            CheckUdtLink();
            // An ident coming back from Unknown needs a deep check even if the caller asked for a
            // shallow one.
            if ((IdentState & IdentStates.Unknown) != 0 && (TempIdentState & IdentStates.Unknown) == 0)
            {
                checkDeep = true;
            }

            IdentStates identStates = IdentStates.None;
            if (checkDeep)
            {
                // A deep check may overwrite TempIdentState, so the flags held before it, except
                // PendingMemberType, are saved here and ORed back after the check.
                identStates = TempIdentState & ~IdentStates.PendingMemberType;
            }

            GeneralBlockAccessImpl.CheckIdent(checkDeep);
            if (checkDeep)
            {
                TempIdentState |= identStates;
            }
        }

        internal override void CopyDataFrom(Ident sourceIdent)
        {
            base.CopyDataFrom(sourceIdent);
            // Copied access objects are tied to the storage ident again.
            SetSimaticStorageIdentAtAccessObjects();
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Cleared at the start so only changes made during this adapt lead to the write-back
            // below.
            WriteAccessObjectsAfterAdapt = false;
            base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
            // A failed UDT link is dropped first, so that TryUdtIdentCreationDuringAdapt can link
            // a data type block from the tag's current type.
            CheckUdtLink();
            if ((TempIdentState & IdentStates.FailedToLinkIdentDuringAdapt) != 0)
            {
                RemoveLinkedUdtIdent();
            }

            if (GetBlockIdent() == null)
            {
                TryUdtIdentCreationDuringAdapt();
            }

            GeneralBlockAccessImpl.AdaptIdent(adaptedIdentList, mergedIdentList, adaptDeep);
            // The cached tag validity state is added only after the block-access adapt, so that
            // adapt cannot drop these flags.
            TempIdentState |= m_TagState;
            if (WriteAccessObjectsAfterAdapt)
            {
                // Assigning the array to itself runs the AccessObjects setter with the elements
                // edited during this pass.
                AccessObjects = AccessObjects;
            }

            CheckPeripheryModifier(true);
            // Only a rename made by the type manager can make this ident equal to another one, so
            // the merge search runs only in that case.
            if ((ExtendedChangeTypes & ExtendedIdentChangeTypes.TypeNameByTypeMgr) != 0)
            {
                CheckForMerge(adaptedIdentList, mergedIdentList, adaptDeep);
            }
        }

        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            // Each event pass starts with no recorded modifications and the initial check state;
            // the previous IdentState is kept so the result can be compared with it.
            IdentModifiedState = IdentModified.None;
            TempIdentState = InitialIdentStateForCheck;
            IdentStates identState = IdentState;
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);
            IdentChangeTypes identChangeTypes = IdentChangeTypes.None;
            // An ident that was Unknown and now sees a name or type change is treated as
            // type-modified, so the type path below runs again.
            if (identState == IdentStates.Unknown && (changes.Contains(NotificationChangeTypes.Name) || changes.Contains(NotificationChangeTypes.Type)))
            {
                IdentModifiedState |= IdentModified.Type;
            }

            // Compile-status changes count as type-relevant because they can change the linked
            // data type.
            bool isTypeRelevantChange = (IdentModifiedState & IdentModified.Type) != 0 || changes.Contains(NotificationChangeTypes.CompileStatus);
            // Unit access is revalidated here only when there is no existing violation and no
            // type-relevant change; otherwise the type path below sets the state. A result of None
            // is stored as Valid.
            if (!BaseIdentManagerPrivate.Context.UnitService.ContainsUnitAccessViolation(IdentState) && !isTypeRelevantChange)
            {
                IdentStates identStates = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(GetMember(), IdentState);
                if (identStates == IdentStates.None)
                {
                    identStates = IdentStates.Valid;
                }

                if (identStates != IdentState)
                {
                    IdentState = identStates;
                    identChangeTypes |= IdentChangeTypes.AllUnitAccessChange;
                }
            }

            if (isTypeRelevantChange)
            {
                CheckUdtLink();
                if ((TempIdentState & IdentStates.FailedToLinkIdentDuringAdapt) != 0)
                {
                    RemoveLinkedUdtIdent();
                }

                if (GetBlockIdent() == null)
                {
                    TryUdtIdentCreationDuringAdapt();
                }

                // Both flags are read before AdaptPerCheckAdapt, because that call may reset
                // TempIdentState.
                bool typeAttributeModified = (IdentModifiedState & IdentModified.TypeAttribute) != 0;
                bool wasPreOrPostCompileBlock = (TempIdentState & IdentStates.PreOrPostCompileBlock) != 0;
                IdentStates identStates2 = IdentStates.UnprocessedUdt;
                TypeOperand refTypeOperand = GetDataTypeBlock() as TypeOperand;
                // Adapts against the linked data type block, passing UnprocessedUdt as the state.
                GeneralBlockAccessImpl.AdaptPerCheckAdapt(refTypeOperand, myEventDispatcher, identStates2);
                if (ExtendedChangeTypes.HasFlag(ExtendedIdentChangeTypes.TypeShape))
                {
                    CheckPeripheryModifier(true);
                }

                if (typeAttributeModified)
                {
                    // A change to a type attribute only is recorded as a sparse adapt.
                    TempIdentState |= IdentStates.AdaptedSparsely;
                }

                // The pre/post-compile flag seen before the adapt is restored when tag-service
                // notifications are enabled.
                if (wasPreOrPostCompileBlock && FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
                {
                    TempIdentState |= IdentStates.PreOrPostCompileBlock;
                }

                // Normalises the result: no flags means Valid, and any Unknown flag wipes all
                // other flags. Example: Unknown|AdaptedSparsely becomes Unknown.
                if (TempIdentState == IdentStates.None)
                {
                    TempIdentState = IdentStates.Valid;
                }

                if ((TempIdentState & IdentStates.Unknown) != 0)
                {
                    TempIdentState = IdentStates.Unknown;
                }

                if (IdentState != TempIdentState)
                {
                    IdentState = TempIdentState;
                    identChangeTypes |= IdentChangeTypes.AllUnitAccessChange;
                }
            }

            if (WriteAccessObjectsAfterAdapt)
            {
                AccessObjects = AccessObjects;
                identChangeTypes |= IdentChangeTypes.AllUnitAccessChange;
                // If this ident now matches another one and was merged into it, it reports no
                // changes of its own.
                if (CheckForMerge(myEventDispatcher))
                {
                    return;
                }
            }

            // Brings TempIdentState in line with the final state before both change sets are
            // reported.
            TempIdentState = IdentState;
            myEventDispatcher.AddChangedIdent(this, NotificationType.Update, identChangeTypes);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Update, ExtendedChangeTypes);
        }

        internal override ISimpleAccessStrategy Strategy
        {
            get
            {
                // Re-initialised on every read so the strategy always acts on this access.
                m_SimpleAccessStrategy.Init(this);
                return m_SimpleAccessStrategy;
            }
        }

        internal override AccessPathLookupInformation AccessObjects2NavigationPathParts(out bool invalidIndex)
        {
            // Converts the access objects to a navigation path; invalidIndex reports an index that
            // cannot be resolved.
            return IdentManagerInternalHelper.AccessObjects2AccessPath(AccessObjects, true, out invalidIndex, BaseIdentManagerPrivate);
        }

        /// <summary>
        /// Does nothing for structured tag accesses; merging is handled by the private
        /// CheckForMerge overloads.
        /// </summary>
        protected override void LookForExistingIdentAndMergeIt(ICoreObject tagCoreObject, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep)
        {
        }

        /// <summary>
        /// No merge search is done here; a name change only optionally clears StatementNeedsCheck
        /// and is always recorded as a type-name change.
        /// </summary>
        internal override void CheckForMergeAfterNameChange(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool allowTempIdentStateModification = true)
        {
            if (allowTempIdentStateModification)
            {
                TempIdentState &= ~IdentStates.StatementNeedsCheck;
            }

            ChangeTypes |= IdentChangeTypes.TypeName;
        }

        internal override bool CheckIfTagAddressHasChanged(uint absOffset, OperandRange tempRange)
        {
            // Compares the given offset with the first access object's relative offset, not with
            // AbsOffset, and compares the range with the current one.
            if (absOffset != AccessObjects[0].RelBitOffset || tempRange != Range)
            {
                return true;
            }

            return false;
        }

        internal override bool CheckIfTagTypeHasChanged(IImType tagSwtBitSize)
        {
            AccessObject accessObject = AccessObjects[0] as AccessObject;
            if (accessObject != null)
            {
                // Any difference in type name, type class, RID or element bit size counts as a
                // type change; a first element that is not an AccessObject counts as unchanged.
                return tagSwtBitSize.Name != accessObject.Type.Name || tagSwtBitSize.TypeClass != accessObject.Type.TypeClass || tagSwtBitSize.Rid != accessObject.Type.Rid || tagSwtBitSize.BitSize != accessObject.ElementBitSize;
            }

            return false;
        }

        internal override OverallChangeType CheckAdaptTagType(IImType tagSwtBitSize, bool adaptType, IImType oldType, IImTag imTag)
        {
            IdentChangeTypes identChangeTypes = IdentChangeTypes.None;
            ExtendedIdentChangeTypes extendedIdentChangeTypes = ExtendedIdentChangeTypes.None;
            // A tag whose data type is not a UDT with a storage object cannot back a structured
            // access: any UDT link is dropped when adapting, the ident becomes Unknown, and a
            // unit-access change is returned with TypeTypeByTypeMgr.
            if (imTag.DataType == null || imTag.DataType.StorageObject == null || imTag.DataType.Type != TypeClass.Udt)
            {
                if (adaptType)
                {
                    RemoveLinkedUdtIdent();
                }

                TempIdentState = IdentStates.Unknown;
                if (FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
                {
                    IdentModifiedState |= IdentModified.Type;
                }

                return new OverallChangeType(NotificationType.Update, IdentChangeTypes.AllUnitAccessChange, ExtendedIdentChangeTypes.TypeTypeByTypeMgr);
            }

            AccessObject accessObject = AccessObjects[0] as AccessObject;
            // A different element bit size is a shape change; the size is copied over only when
            // adaptType is set, but the shape change is recorded either way.
            if (accessObject != null && accessObject.ElementBitSize != tagSwtBitSize.BitSize)
            {
                if (adaptType)
                {
                    accessObject.ElementBitSize = tagSwtBitSize.BitSize;
                    WriteAccessObjectsAfterAdapt = true;
                }

                IdentModifiedState |= IdentModified.Shape;
                identChangeTypes |= IdentChangeTypes.ElementBitSizeOfTag;
                extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeShape;
            }

            TypeOperand typeOperand = GetDataTypeBlock() as TypeOperand;
            IIECPLObject iIECPLObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(imTag.DataType.StorageObject) as IIECPLObject;
            // Same data type block as the one linked, matched by creation id.
            if (iIECPLObject != null && typeOperand != null && iIECPLObject.CreationID == typeOperand.CreationId)
            {
                RId2 rId = new RId2(accessObject.Type.Rid);
                // Name and block number still match and the shape is unchanged, so nothing is
                // reported. Example: a cached RID whose block number is 5 and a block whose Number
                // is 5 match.
                if (iIECPLObject.Name == accessObject.Type.Name && rId.HasBlockNumber && iIECPLObject.Number == rId.BlockNumber && !IdentModifiedState.HasFlag(IdentModified.Shape))
                {
                    return new OverallChangeType(NotificationType.Update, IdentChangeTypes.None, ExtendedIdentChangeTypes.None);
                }

                if (adaptType)
                {
                    // When adapting, the tag's type replaces the cached one; otherwise the
                    // mismatch is kept as a path modification.
                    accessObject.ImType = tagSwtBitSize;
                    WriteAccessObjectsAfterAdapt = true;
                }
                else
                {
                    IdentModifiedState |= IdentModified.Path;
                }

                identChangeTypes |= IdentChangeTypes.ElementBitSizeOfTag;
                extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeShape;
                return new OverallChangeType(NotificationType.Update, identChangeTypes, extendedIdentChangeTypes);
            }

            // For a different or unlinked block, the type is replaced only when it differs from
            // the old type in class, RID or name; a type change is reported in every case.
            if (adaptType && accessObject != null && (oldType.TypeClass != tagSwtBitSize.TypeClass || oldType.Rid != tagSwtBitSize.Rid || oldType.Name != tagSwtBitSize.Name))
            {
                accessObject.ImType = tagSwtBitSize;
                WriteAccessObjectsAfterAdapt = true;
            }

            IdentModifiedState |= IdentModified.Type;
            identChangeTypes |= IdentChangeTypes.ElementBitSizeOfTag;
            extendedIdentChangeTypes |= ExtendedIdentChangeTypes.TypeShape;
            return new OverallChangeType(NotificationType.Update, identChangeTypes, extendedIdentChangeTypes);
        }

        internal override bool AdaptAccessObjects(IMember member, IIdent typeOperand)
        {
            // Without a member there is nothing to adapt against, so false is returned and no
            // write-back is flagged.
            if (member == null)
            {
                return false;
            }

            bool adapted = AdaptAccessObjs(member, typeOperand, ParameterArea.TemporaryVariable, true);
            if (adapted)
            {
                WriteAccessObjectsAfterAdapt = true;
            }

            return adapted;
        }

        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            // Starts from the current state so the base class and the block-access handler build
            // on it.
            TempIdentState = IdentState;
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            IdentChangeTypes identChangeTypes = IdentChangeTypes.None;
            identChangeTypes |= GeneralBlockAccessImpl.ExecuteAdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            // When this ident has merged into another one, the remaining steps and notifications
            // are skipped.
            if (CheckForMerge(myEventDispatcher))
            {
                return;
            }

            IImTag imTag = ImTagFactory.GetImTag(TagRef, TagService);
            if (imTag != null)
            {
                IdentStates identStates = IsTagValid(imTag);
                // Valid is removed from both sides before combining, so the result holds only real
                // problem flags; the None-to-Valid step below restores Valid when no flags are
                // left.
                identStates &= ~IdentStates.Valid;
                TempIdentState &= ~IdentStates.Valid;
                TempIdentState |= identStates;
            }

            CheckPeripheryModifier(true);
            if (TempIdentState == IdentStates.None)
            {
                TempIdentState = IdentStates.Valid;
            }

            if ((TempIdentState & IdentStates.Unknown) != 0)
            {
                TempIdentState = IdentStates.Unknown;
            }

            if (IdentState != TempIdentState)
            {
                IdentState = TempIdentState;
                identChangeTypes |= IdentChangeTypes.AllUnitAccessChange;
            }

            // The exact runtime type is compared, so only changes sent by a DataTypeBlock itself
            // reach the stale-type check.
            if (ident.GetType() == typeof(DataTypeBlock))
            {
                DataTypeBlock dataTypeBlock = GetDataTypeBlock() as DataTypeBlock;
                // Runs only for a known, linked block whose changes were recorded by the
                // referenced dispatcher.
                if (dataTypeBlock != null && AccessObjects != null && !dataTypeBlock.IdentState.HasFlag(IdentStates.Unknown) && !dataTypeBlock.IdentState.HasFlag(IdentStates.EamtzUnknown) && refEventDispatcher.ChangedIdents.ContainsKey(ident))
                {
                    IdentChangeTypes changesOfInterest = refEventDispatcher.ChangedIdents[ident].ChangesOfInterest;
                    bool cachedTypeIsStale = false;
                    AccessObject accessObject = (AccessObject)AccessObjects[0];
                    // The cached type is stale when the block was renamed and the name differs, or
                    // when the block number carried in the cached RID no longer matches.
                    if ((changesOfInterest & IdentChangeTypes.TypeName) != 0 && accessObject.Type.Name != dataTypeBlock.Name)
                    {
                        cachedTypeIsStale = true;
                    }

                    if ((changesOfInterest & IdentChangeTypes.IOOffset) != 0)
                    {
                        RId2 rId = new RId2(accessObject.Type.Rid);
                        if (!rId.HasBlockNumber || rId.BlockNumber != dataTypeBlock.Number)
                        {
                            cachedTypeIsStale = true;
                        }
                    }

                    // Rebuilds the cached type from the tag and writes the access objects back at
                    // once, since this path does not run the adapt write-back.
                    if (cachedTypeIsStale && imTag != null)
                    {
                        IImType imType = ImTypeFactory.CreateImTypeForTag(imTag);
                        accessObject.ImType = imType;
                        AccessObjects = AccessObjects;
                        identChangeTypes |= IdentChangeTypes.ElementBitSizeOfTag;
                        ExtendedChangeTypes |= ExtendedIdentChangeTypes.TypeShape;
                    }
                }
            }

            // References are updated and notifications sent only when something changed.
            if (identChangeTypes != IdentChangeTypes.None)
            {
                UpdateInternalReferences(myEventDispatcher);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Update, identChangeTypes);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Update, ExtendedChangeTypes);
            }
        }

        internal override bool UpdateOffsets(IMember member)
        {
            // Offsets are recomputed by the block-access logic from the member.
            return GeneralBlockAccessImpl.UpdateOffsets(member);
        }

        protected override IWelratorStorageInternal ToTemp()
        {
            // Builds a new instance from a snapshot of the current data and attaches it to the
            // same ident manager.
            StructuredTagAccess structuredTagAccess = new StructuredTagAccess(GetTempData() as TempStructuredTagAccessData);
            structuredTagAccess.SetIdentManager(BaseIdentManagerPrivate);
            return structuredTagAccess;
        }

        protected override object GetTempData()
        {
            // Adds the type ident RefId to the simple-access snapshot.
            return new TempStructuredTagAccessData(TypeIdentRefID, base.GetTempData() as TempSimpleAccessData);
        }

        internal override void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.UndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            // The base undo runs first, then the block-access undo.
            GeneralBlockAccessImpl.ExecuteUndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
        }

        internal override bool NameChangeAtReferenceIdentInfluencesOwnName(IIdent refIdent)
        {
            // Renaming the data type block does not rename this access; any other referenced
            // ident's rename does.
            if (refIdent is DataTypeBlock)
            {
                return false;
            }

            return true;
        }

        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            base.UpdateReference(oldRefId, newRefId);
            // Only a reference to the data type block is redirected here; the ident is marked as
            // holding an unprocessed UDT so later passes handle it.
            if (TypeIdentRefID == oldRefId)
            {
                TypeIdentRefID = newRefId;
                TempIdentState |= IdentStates.UnprocessedUdt;
                PostProcessDependencyChange(newRefId);
            }
        }

        public override void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();
            // The removal runs inside an ident manager transaction.
            using (BaseIdentManagerPrivate.Transaction())
            {
                base.DeleteLocation(xRefLocation);
            }
        }

        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            // The addition runs inside an ident manager transaction.
            using (BaseIdentManagerPrivate.Transaction())
            {
                base.AddLocation(xrefLocation, exchangeXref);
            }
        }

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Without a linked data type block, nothing is written to the cross-reference
            // database.
            if (GetDataTypeBlock() == null)
            {
                return;
            }

            ICoreObject externalCoreObject = m_IdentManager.ExternalContext.ContextObject;
            ICoreObject tRef = StructuredTagAccessData.TagRef;
            ArrayOfUInt arrayOfUInt = new ArrayOfUInt(IdPath);
            int[][] indices = null;
            IList<IecplXRefSupportUtil.RefSign> referenceInfo = null;
            // For indexed accesses the index array is required, and there is no entry at all when
            // IdPath is missing.
            if (HasIndex != 0)
            {
                if (IdPath == null)
                {
                    return;
                }

                indices = GetIndexArrayInternal().Indices;
            }

            // Reference markers are read from the base access objects starting at path position 0,
            // together with the indices found above.
            if (IecplXRefSupportUtil.HasReferenceInfo(BaseAccessObjects))
            {
                referenceInfo = IecplXRefSupportUtil.GetReferenceInfo(BaseAccessObjects, IdPath, 0, indices);
            }

            XRefIndexInformation xRefIndexInformation = new XRefIndexInformation(indices, referenceInfo);
            XrefSourceObjectDescription sourceObjectDescr = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(externalCoreObject as IBrowsable), externalCoreObject, xrefLocation);
            // The target is the tag reference plus its id path, stored as a block tag access with
            // its index information.
            XrefObjectDescription targetObjectDescr = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.BlockTagAccess, tRef, arrayOfUInt, xRefIndexInformation);
            // The usage kind comes from the access kind of the location.
            UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            XRefDataSourceServiceCoordinator.AddLocation(sourceObjectDescr, targetObjectDescr, XRefRelationType.ObjectStructure, usageKind);
        }

        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents)
        {
            IList<IIdent> iDents_ThisIdent_DependsOn = base.GetIdents_ThisIdent_DependsOn(withIndexIdents);
            IDataTypeBlock dataTypeBlock = GetDataTypeBlock();
            // The data type block is added once as a dependency, beside what the base class
            // reports.
            if (dataTypeBlock != null && !iDents_ThisIdent_DependsOn.Contains(dataTypeBlock))
            {
                iDents_ThisIdent_DependsOn.Add(dataTypeBlock);
            }

            return iDents_ThisIdent_DependsOn;
        }

        internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
        {
            IImTag imTag = null;
            // A missing tag reference is looked up by the first access object's name; if no tag is
            // found, a TRef placeholder is created. This requires the concrete workflow
            // IdentManager because of the cast below.
            if (TagRef == null && BaseIdentManagerPrivate is Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager)
            {
                imTag = m_TagSubsystem.Repository.FindTagByName(AccessObjects[0].Name);
                ICoreObject coreObject = imTag?.StorageObject;
                if (coreObject == null)
                {
                    coreObject = IdentManagerInternalHelper.CreateTRef(CoreObjectType.Eamtz, string.Empty, AccessObjects[0].Name, (Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager)BaseIdentManagerPrivate);
                }

                TagRef = coreObject;
            }

            ICoreObject tagRef = TagRef;
            if (imTag == null && tagRef != null && !tagRef.IsTRef)
            {
                imTag = ImTagFactory.GetImTag(tagRef, TagService);
            }

            // Only a real tag (not a TRef) with a business-logic tag can be adapted from online
            // data.
            if (tagRef == null || tagRef.IsTRef || imTag == null || imTag.BlTag == null)
            {
                return;
            }

            OperandRange range = imTag.Address.Range;
            // A tag in a different operand range stops the adapt.
            if (Range != range)
            {
                return;
            }

            IMember memberByName = GetMemberByName();
            if (memberByName == null)
            {
                return;
            }

            IAccessObject accessObject = AccessObjects.Last();
            TypeClass typeClass = accessObject.Type.TypeClass;
            // For indexed array accesses the element type class is compared instead of the array's
            // own class, and the member side is handled the same way.
            if (typeClass == TypeClass.StrArray && accessObject.Indices != null && accessObject.Indices.Length != 0)
            {
                typeClass = AccessObjects.Last().ArrayType.TypeClass;
            }

            TypeClass typeClass2 = ImTypeFactory.CreateImTypeForMember(memberByName).TypeClass;
            if (typeClass2 == TypeClass.StrArray && memberByName.MemberID.IsArrayElement)
            {
                typeClass2 = memberByName.TypeData.ElementType.OperandType;
            }

            // Only matching type classes continue; the offsets are recalculated from the member,
            // and a pending member type stops the adapt.
            if (typeClass2 == typeClass)
            {
                if ((IdentManagerInternalHelper.CalculateOffsets(BaseIdentManagerPrivate, memberByName, IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects), true, IdentStates.None, out var offset, out var bitoffset, out var _) & IdentStates.PendingMemberType) != 0)
                {
                    return;
                }

                uint absoluteOffset = CalculateAbsOffset(offset, bitoffset);
                // If the recalculated absolute offset equals the stored one, a deep check and a
                // full adapt run with new, empty adapted and merged lists.
                if (AbsOffset == absoluteOffset)
                {
                    CheckInternal(true);
                    AdaptInternal(new List<IIdent>(), new List<IIdent>());
                }
            }
        }

        internal override IdentStates GetIdentStateAfterTagDeletion()
        {
            // A structured access whose tag was deleted becomes Unknown.
            return IdentStates.Unknown;
        }

        internal override bool CheckForTagCreation(ref IdentChangeTypes ret)
        {
            // Reports only whether a tag was created; ret is not changed.
            return WasTagCreated();
        }

        /// <summary>
        /// The definition comment comes from the block interface member.
        /// </summary>
        public override string DefinitionComment => GetCommentOfBlockInterfaceMember();

        private bool CheckForMerge(IIdentEventDispatcher myEventDispatcher)
        {
            ((IIdentAdministrationFacade)IdentDictionaryFacade).Remove(this);
            ISymbolicDictionaryKey symbolicDictionaryKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);
            IIdent fromSymbolicDictionary = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolicDictionaryKey);
            if (fromSymbolicDictionary != null && fromSymbolicDictionary.RefId != RefId)
            {
                ((Ident)fromSymbolicDictionary).MergeIdent(this, myEventDispatcher);
                return true;
            }

            ((IIdentAdministrationFacade)IdentDictionaryFacade).Add(this);
            return false;
        }

        private void CheckForMerge(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            ((IIdentAdministrationFacade)IdentDictionaryFacade).Remove(this);
            ISymbolicDictionaryKey symbolicDictionaryKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);
            IIdent fromSymbolicDictionary = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolicDictionaryKey);
            if (fromSymbolicDictionary != null && fromSymbolicDictionary.RefId != RefId)
            {
                ((Ident)fromSymbolicDictionary).Adapt(adaptedIdentList, mergedIdentList, adaptDeep);
                fromSymbolicDictionary = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolicDictionaryKey);
                if (fromSymbolicDictionary != null)
                {
                    ((Ident)fromSymbolicDictionary).MergeIdent(this, mergedIdentList, true, true);
                    return;
                }
            }

            ((IIdentAdministrationFacade)IdentDictionaryFacade).Add(this);
        }

        private void CheckUdtLink()
        {
            // Without a linked block there is no link to check, so no flag is set.
            ITypeOperand blockIdent = GetBlockIdent();
            if (blockIdent == null)
            {
                return;
            }

            ICoreObject dataTypeLinkedToTheTag = GetDataTypeLinkedToTheTag();
            if (dataTypeLinkedToTheTag == null)
            {
                // FailedToLinkIdentDuringAdapt is set when the tag has no UDT storage object or
                // that object is not the linked block's object.
                TempIdentState |= IdentStates.FailedToLinkIdentDuringAdapt;
            }
            else if (!dataTypeLinkedToTheTag.Equals(blockIdent.GetBlock()))
            {
                TempIdentState |= IdentStates.FailedToLinkIdentDuringAdapt;
            }
        }

        private ICoreObject GetDataTypeLinkedToTheTag()
        {
            IImTagDatatype tagDataType = GetTagDataType();
            if (tagDataType == null)
            {
                return null;
            }

            // Only a UDT-typed tag yields a linked data type object; any other type gives null.
            if (tagDataType.Type != TypeClass.Udt)
            {
                return null;
            }

            return tagDataType.StorageObject;
        }

        private IImTagDatatype GetTagDataType()
        {
            // Null whenever there is no tag reference or no tag can be built from it.
            if (TagRef == null)
            {
                return null;
            }

            IImTag imTag = ImTagFactory.GetImTag(TagRef, TagService);
            if (imTag == null)
            {
                return null;
            }

            return imTag.DataType;
        }

        private void RemoveLinkedUdtIdent()
        {
            // The failure flag is cleared even when no type operand is linked.
            TempIdentState &= ~IdentStates.FailedToLinkIdentDuringAdapt;
            if (!(GetBlockIdent() is TypeOperand typeOperand))
            {
                return;
            }

            // Removes the link in both directions: the block forgets this RefId, dependents are
            // told, and the type id is reset to 0 through its checked setter.
            typeOperand.RemoveInternalReference(RefId);
            PostProcessDependencyDeleted(typeOperand);
            TypeIdentRefID = 0;
        }

        private void TryUdtIdentCreationDuringAdapt()
        {
            ICoreObject dataTypeLinkedToTheTag = GetDataTypeLinkedToTheTag();
            // A block ident is created only for a real UDT object, not for a missing one or a TRef
            // placeholder.
            if (dataTypeLinkedToTheTag == null || dataTypeLinkedToTheTag.IsTRef)
            {
                return;
            }

            // The new data type block is registered at this access's first location, hidden.
            CrossRefLocation xrefLocation = Enumerable.First(Locations).Hide();
            if (!(IdentManagerPrivate.MyIdentFactory.BlockSubsystem.CreateDataTypeBlock(xrefLocation, GetTagDataType().DisplayName, dataTypeLinkedToTheTag) is DataTypeBlock dataTypeBlock))
            {
                return;
            }

            // Links both ways and starts the block's temporary state from its current state.
            TypeIdentRefID = dataTypeBlock.RefId;
            dataTypeBlock.AddInternalReference(RefId);
            PostProcessDependencyChange(TypeIdentRefID);
            dataTypeBlock.TempIdentState = dataTypeBlock.IdentState;
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            ICoreObject externalCoreObject = m_IdentManager.ExternalContext.ContextObject;
            // Deletes the source entry for this location under the block tag access object type.
            XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(externalCoreObject as IBrowsable), externalCoreObject, xrefLocation), (XRefObjectType)SPLXRefObjectType.BlockTagAccess);
        }

        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_StructuredTagAccess(this);
        }

        protected override ParentSpecificStatement GetParentSpecificStatement(IImTag tag, IMember member, ITypeOperand udtIdent)
        {
            if (member == null || udtIdent == null)
            {
                // Without a member or a UDT ident, the stored statement is kept; otherwise it is
                // derived from both.
                return ParentSpecificStatement;
            }

            return IdentManagerInternalHelper.GetParentSpecificStatement(member, udtIdent);
        }
    }
}
