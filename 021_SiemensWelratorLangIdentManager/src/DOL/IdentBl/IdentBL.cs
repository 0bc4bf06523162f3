/*
 * Defines three sealed identifier classes for blocks: a dependent data block, a function block
 * operand and the type of an instance data block. Each plugs into its base class's check, adapt,
 * notification and upload overrides, and records what changed in TempIdentState, ChangeTypes and
 * ExtendedChangeTypes. The check pass sets state flags that the later adapt pass reads and clears.
 * DepDBBlock merging moves an old ident's global accesses onto this one. FBBlock keeps its
 * interface timestamp in line with the linked block and writes cross-reference locations. FBTBlock
 * copies its library element into the PLC and reloads its type data when the element differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Identifier that represents a dependent data block. Uses the <see cref="IIdentManager"/> to
    /// gain access to other identifier objects.
    /// </summary>
    [DebuggerDisplay("[DepDBBlock] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class DepDBBlock : DBBlock, IDepDBBlockPrivate
    {
        /// <summary>
        /// The data object is handed to the base class; only the business logic selector is set
        /// here.
        /// </summary>
        internal DepDBBlock(TempDBBlockData tempDBBlockData)
            : base(tempDBBlockData)
        {
            this.IdentBl = IdentBusinessLogics.DepDBBlock;
        }

        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            // The base adaptation runs first, so the symbolic-access notifications below are added
            // after whatever the base dispatched.
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            if (changes.Contains(NotificationChangeTypes.OnlySymbolicAccess))
            {
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, IdentChangeTypes.TagManagerAttachedExternalObject);
                myEventDispatcher.AddChangedIdent(this, NotificationType.Change, ExtendedIdentChangeTypes.AttachedObjectHasOnlySymbolicAccess);
            }

            // Every bit of the current IdentState except Consistent is ORed into TempIdentState,
            // so existing states carry over into the temporary state; bits already in
            // TempIdentState are never cleared here.
            IdentStates actionNotAllowedStateTransitionStates = IdentState & (~IdentStates.Consistent);
            TempIdentState |= actionNotAllowedStateTransitionStates;
        }

        protected override Ident GetMergeIdent(string name)
        {
            // Looks up another ident registered as IDepDBBlock with the same name; the cast to
            // Workflow.IdentManager throws if the manager is of another type, and the as-cast
            // yields null for a non-Ident result.
            return ((Workflow.IdentManager)BaseIdentManagerPrivate).GetIdentOfTypeByName(typeof(IDepDBBlock), name) as Ident;
        }

        internal override void MergeIdent(IIdent oldIdent, IIdentEventDispatcher myEventDispatcher)
        {
            // we need to detect all global access with an empty DBReference
            IList<IIdent> identList = MergeIdentAndInvalidateInternalReferences(oldIdent);

            // The returned list holds pairs: each even index is an old ident and the following odd
            // index is the ident it was merged into, so the loop assumes an even count.
            for (int i = 0; i < identList.Count; i += 2)
            {
                IIdent oldIdentInList = identList[i];
                IIdent mergedIdentInList = identList[i + 1];
                myEventDispatcher.AddMergedIdents(mergedIdentInList, oldIdentInList, NotificationType.Change);
            }
        }

        /// <summary>
        /// Ein MergeIdent für DepDBBlocks, das die Referenzen der Instanzen auf diesen Ident umhängt.
        /// </summary>
        /// <param name="oldIdent">Der alte und durch diese Methode zu löschende Ident.</param>
        /// <param name="mergedIdentList">Eine Liste aller Idents, die bereits durch vorhergehende Merges dieses Idents gemerged wurden.</param>
        /// <param name="deleteObsoleteIdent">Löscht den alten oldIdent aus dem IdentManager, wenn der Parameter True ist</param>
        /// <param name="allowIdentRemoval">Gibt an ob der Ident im Verlauf der Methode komplet entfernet werden darf, auch innerhalb von Listen (bsp ein PB) oder global access.</param>
        public override void MergeIdent(IIdent oldIdent, IList<IIdent> mergedIdentList, bool deleteObsoleteIdent, bool allowIdentRemoval = true)
        {
            // If the old ident is not a DepDBBlock, nothing happens at all, not even the base
            // merge at the end.
            DepDBBlock oldObjAsDepDBBlock = oldIdent as DepDBBlock;

            if (oldObjAsDepDBBlock == null)
            {
                return;
            }

            // Collects this block's own dependent global accesses that have no AccessObjects,
            // meaning accesses to a whole element rather than into a struct or array; they are the
            // candidates an incoming access may be merged into.
            IList<GlobalAccess> identsToRetain = new List<GlobalAccess>();

            // find all references associted with an instance of this datablock, but not used in front or in the structs
            foreach (int globalAccessIdentRefId in IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                var globalAccess = BaseIdentManagerPrivate.Get(globalAccessIdentRefId) as GlobalAccess;

                if (globalAccess != null)
                {
                    if (globalAccess.AccessObjects == null || globalAccess.AccessObjects.Length == 0)
                    {
                        identsToRetain.Add(globalAccess);
                    }
                }
            }

            // switch the references of the instaces back to this id
            foreach (var identRefId in new List<int>(oldObjAsDepDBBlock.IdentRefIDs_ThatAreDependendOn_ThisIdent))
            {
                // The loop runs over a copy of the old ident's dependency list, so changes made
                // below to the dependency lists cannot disturb the enumeration.
                var globalAccess = BaseIdentManagerPrivate.Get(identRefId) as GlobalAccess;

                if (globalAccess != null)
                {
                    // only change the reference not in a structure or an array
                    if (globalAccess.AccessObjects == null || globalAccess.AccessObjects.Length == 0)
                    {
                        // Set when the access matched a retained access and was merged into it
                        // instead of being relinked to this block.
                        bool changeAccess = false;

                        foreach (var parentAccess in identsToRetain)
                        {
                            // dependent or independent, if this reference is aequivalent to a parent element (in the instance), it must not change
                            if (parentAccess.Width == globalAccess.Width && parentAccess.AbsOffset == globalAccess.AbsOffset)
                            {
                                // A match needs equal Width and AbsOffset: an old access with
                                // width 16 at offset 32 merges into a retained access with width
                                // 16 at offset 32, while one at offset 48 is relinked instead. If
                                // several retained accesses match, each of them merges the same
                                // access.
                                changeAccess = true;
                                parentAccess.MergeIdent(globalAccess, mergedIdentList, deleteObsoleteIdent, allowIdentRemoval);
                            }
                        }

                        if (!changeAccess)
                        {
                            // Relinking registers the access as an internal reference, points its
                            // DBRefID at this block, flags the change and lets the access
                            // post-process the new dependency.
                            AddInternalReference(identRefId);
                            globalAccess.DBRefID = RefId;
                            SetExternalObjectChangeOnGlobalAccess(globalAccess);
                            globalAccess.PostProcessDependencyChange(RefId);
                        }
                    }
                    else
                    {
                        // idnent global access has arrays or structures
                        AddInternalReference(identRefId);
                        // Accesses into structures or arrays are always relinked and never merged,
                        // since no retained candidate is compared against them.
                        globalAccess.DBRefID = RefId;
                        SetExternalObjectChangeOnGlobalAccess(globalAccess);
                        globalAccess.PostProcessDependencyChange(RefId);
                    }
                }
            }

            // The base merge runs last, after all references of the old ident have been moved or
            // merged.
            base.MergeIdent(oldIdent, mergedIdentList, deleteObsoleteIdent, allowIdentRemoval);
        }

        /// <summary>
        /// Notification for structural changes to this identifier object.
        /// </summary>
        /// <param name="findCurrentUploadedBlock">A function which provides a structured datablock by matching the blocktype and number.</param>
        internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock)
        {
            // After the base adaptation the timestamps of the linked block are compared; a
            // mismatch only asks the manager for a deep check, and a missing block ends the method
            // silently.
            base.AdaptFromOnline(findCurrentUploadedBlock);

            // Abgleich der hochgeladenen Timestamps eines eingebinden DBs
            IIECPLObject iecplBlock = GetBlockBL();
            if (iecplBlock == null)
            {
                return;
            }

            IIECPLTimeStamps timestampsOfLoadedBlock = iecplBlock.TimeStamps;
            if (!CompareTimeStampsOnUpload(timestampsOfLoadedBlock))
            {
                BaseIdentManagerPrivate.IsDeepCheckRequired = true;
            }
        }

        private static void SetExternalObjectChangeOnGlobalAccess(GlobalAccess globalAccess)
        {
            // DBRefIDChanged is added and every possible change type is ORed in, so consumers
            // treat the access as changed in every respect.
            globalAccess.ExtendedChangeTypes |= ExtendedIdentChangeTypes.DBRefIDChanged;
            globalAccess.ChangeTypes |= IdentChangeTypes.AllPossibleChangeTypes;
        }

        internal override bool AllowsXrefWithAmbiguousIds
        {
            // DepDBBlock permits cross-references with ambiguous ids; FBTBlock returns false for
            // the same property.
            get { return true; }
        }

        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor receives the concrete DepDBBlock type.
            tdv.Visit_DepDBBlock(this);
        }
    }

    /// <summary>
    /// Identifier that represents an instance data block of a function block (FB block).
    /// Uses the <see cref="IIdentManager"/> to gain access to other identifier objects.
    /// </summary>
    [DebuggerDisplay("[FBBlock] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class FBBlock : CodeBlockOperand, IFBBlock
    {
        internal FBBlock(TempFBBlockData tempFBBlockData)
            : base(tempFBBlockData)
        {
            this.IdentBl = IdentBusinessLogics.FBBlock;
        }

        private TempFBBlockData FBBlockData
        {
            // Typed view of the shared ident data; the cast throws if the ident was built from a
            // different data type.
            get { return (TempFBBlockData)IdentData; }
        }

        public DateTime InterfaceModified
        {
            get { return FBBlockData.InterfaceModified; }
            internal set
            {
                // Only a real change of the value sets the change flag and marks the interface
                // timestamp attribute dirty, so assigning the same timestamp again produces no
                // notification.
                if (FBBlockData.InterfaceModified != value)
                {
                    FBBlockData.InterfaceModified = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.InterfaceTimeStampChanged;
                    DirtyAttributes.SetDirty(FbBlockAttributes.InterfaceTimeStamp);
                }
            }
        }

        internal override void CheckInternal(bool checkDeep = false)
        {
            var dirty = new IdentAttributes();
            dirty.SetDirty(GeneralIdentAttributes.TimeStampCode);
            base.CheckInternal(checkDeep);
            // In check mode the timestamp is only compared; a difference from the linked FB sets
            // ModifiedFbInterfaceTimeStamp for AdaptInternal to act on.
            CheckAdaptInterfaceTs(false);
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);

            // The flag was set by CheckInternal; adapting copies the timestamp, clears the flag
            // and reports FB_InterfaceModified.
            var timeStampChanged = (TempIdentState & IdentStates.ModifiedFbInterfaceTimeStamp) == IdentStates.ModifiedFbInterfaceTimeStamp;

            if (timeStampChanged)
            {
                CheckAdaptInterfaceTs(true);
                ChangeTypes |= IdentChangeTypes.FB_InterfaceModified;
            }
        }

        protected override bool LinkedBlockTypeMismatch(IIECPLObject iecplObject)
        {
            // Any linked block other than a function block or a T_ReferenceFunctionBlock counts as
            // a type mismatch.
            return iecplObject.Blocktype != BlockClass.FunctionBlock && iecplObject.Blocktype != BlockClass.T_ReferenceFunctionBlock;
        }

        protected override bool CompareTimeStampsOnUpload(IIECPLTimeStamps iecplTimestamps)
        {
            // Both the interface timestamp, compared at online precision depending on IsPlusPLC,
            // and the base timestamps must match; && skips the base comparison once the interface
            // differs.
            return InternalUtilities.CompareTimeStampsWithOnlinePrecision(iecplTimestamps.InterfaceModified, InterfaceModified, ((Workflow.IdentManager)BaseIdentManagerPrivate).IsPlusPLC) &&
                   base.CompareTimeStampsOnUpload(iecplTimestamps);
        }

        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            IdentChangeTypes changedIdentTypes = IdentChangeTypes.None;

            // find the linked block
            ICoreObject blockObject = BlockObject;

            // Without a linked block object nothing is dispatched beyond what the base already
            // sent.
            if (blockObject == null)
            {
                return;
            }

            IIECPLObject bl = IecplUtilities.GetIECPLObject(blockObject);
            IIECPLTimeStamps timestamps = bl?.TimeStamps;

            if (timestamps == null)
            {
                // A linked block whose IECPL object has no timestamps, or which yields no IECPL
                // object, is treated as an error and not skipped.
                throw new IdentManagerException(@"FB without timestamps");
            }

            // check for FB-InterfaceTs
            if (timestamps.InterfaceModified != InterfaceModified)
            {
                InterfaceModified = timestamps.InterfaceModified;
                changedIdentTypes |= IdentChangeTypes.FB_InterfaceModified;
            }

            // Both notifications are added even when nothing changed, in which case the first
            // carries IdentChangeTypes.None.
            myEventDispatcher.AddChangedIdent(this, NotificationType.Change, changedIdentTypes);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Change, ExtendedChangeTypes);
        }

        /// <summary>
        /// Shared by check (adapt false: detect and flag) and adapt (adapt true: copy and clear),
        /// so the two passes compare against the same block.
        /// </summary>
        private void CheckAdaptInterfaceTs(bool adapt)
        {
            // search the corresponding FB
            if (RelatedBlockFoundDuringCheck == null || RelatedBlockFoundDuringCheck.IsTRef)
            {
                // Skipped when check found no related block or the block is a TRef; the flag then
                // stays as it was.
                return;
            }

            IIECPLObject bl = IecplUtilities.GetIECPLObject(RelatedBlockFoundDuringCheck);
            IIECPLTimeStamps blTimestamps = bl?.TimeStamps;

            if (blTimestamps == null)
            {
                throw new IdentManagerException("FB without timestamps");
            }

            if (adapt)
            {
                // adapt the FBs
                InterfaceModified = blTimestamps.InterfaceModified;

                // reset the state
                TempIdentState &= unchecked(~IdentStates.ModifiedFbInterfaceTimeStamp);
            }
            else
            {
                // look if the timestamps have changed
                if (blTimestamps.InterfaceModified != InterfaceModified)
                {
                    // Only sets the flag; InterfaceModified itself stays unchanged until the adapt
                    // pass.
                    TempIdentState |= IdentStates.ModifiedFbInterfaceTimeStamp;
                }
            }
        }

        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_FBBlock(this);
        }

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // The source is the context object of the ident manager and the target is this
            // operand's block; the location is recorded as a Uses relation for a full compilation.
            var sourceObjDescription = new XrefSourceObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            ICoreObject targetObject = GetBlock();
            var targetObjectDescription = new XrefObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(targetObject as IBrowsable),
                targetObject);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.AddLocation(
                sourceObjDescription,
                targetObjectDescription,
                Automation.XRef.Data.XRefRelationType.Uses,
                usageKind,
                XRefUpdateContext.FullCompilation);
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Locations with a NetId below 1 are not removed, and neither is anything when the
            // block cannot be resolved.
            if (xrefLocation.NetId < 1)
            {
                return;
            }

            ICoreObject targetObject = GetBlock();
            if (targetObject == null)
            {
                return;
            }

            var sourceObjDescription = new XrefSourceObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as IBrowsable),
                m_IdentManager.ExternalContext.ContextObject,
                xrefLocation);

            var targetObjectDescription = new XrefObjectDescription(
                (Siemens.Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.DB,
                targetObject);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            // Removal uses the same relation type, usage kind and update context as
            // AddLocationToXrefDataBase.
            XRefDataSourceServiceCoordinator.DeleteLocation(
                sourceObjDescription,
                targetObjectDescription,
                Automation.XRef.Data.XRefRelationType.Uses,
                usageKind,
                XRefUpdateContext.FullCompilation);
        }
    }

    /// <summary>
    /// Identifier that represents a data type of an instance data block (FBT block).
    /// Uses the <see cref="IIdentManager"/> to gain access to other identifier objects.
    /// </summary>
    [DebuggerDisplay("[FBTBlock] {Display}  refId={RefId}  state={IdentState}")]
    internal sealed class FBTBlock : TypeOperand, IFBTBlock
    {
        internal FBTBlock(TempFBTBlockData tempFBTBlockData)
            : base(tempFBTBlockData)
        {
            if (tempFBTBlockData == null)
            {
                // Null data is rejected with an ArgumentNullException before the business logic is
                // assigned.
                throw new ArgumentNullException(nameof(tempFBTBlockData));
            }
            IdentBl = IdentBusinessLogics.FBTBlock;
        }

        public override string GetAbsDispString(Mnemonic mnemonic = 0)
        {
            // FBT blocks have no absolute address display, so the mnemonic is ignored.
            return string.Empty;
        }

        internal override void CheckInternal(bool checkDeep = false)
        {
            // reset all ident states
            TempIdentState &= ~IdentStates.MissingLink;
            // The four flags owned by this check are cleared first so that a passing check leaves
            // none of them behind.
            TempIdentState &= ~IdentStates.ModifiedStrucutreDependencies;
            TempIdentState &= ~IdentStates.DoNotCompile;
            TempIdentState &= ~IdentStates.LibVersionMismatch;

            CheckForDisplayChange();

            // abort check if required symbols are missing
            if (!CheckLinkToFBT())
            {
                // Without a usable link the library version cannot be checked, so the state set by
                // CheckLinkToFBT is final.
                return;
            }

            CheckLibraryVersion();
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // on modified display, change the SOURCE and compile
            HandleDisplayChange();


            // Only an inconsistent ident tries the library copy, and the check is repeated only if
            // the copy actually refreshed the data.
            if (TempIdentState != IdentStates.Consistent && CopyLibElementAndUpdateDataIfDifferent(LookupOption.NotFoundIsNoError))
            {
                CheckInternal();
            }
        }

        /// <summary>
        /// In the import/upload scenario, copy the type to the actual target and update the members (by comparing version guids)
        /// </summary>
        internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> findCurrentUploadedBlock)
        {
            // During upload or import a missing library element is an error, unlike the adapt
            // pass, which passes NotFoundIsNoError.
            CopyLibElementAndUpdateDataIfDifferent(LookupOption.NotFoundIsError);
        }

        public override ICoreObject GetBlock()
        {
            return TempTypeOperandData.Block;
        }

        private bool CopyLibElementAndUpdateDataIfDifferent(LookupOption option = LookupOption.NotFoundIsError)
        {
            // Returns true only when data was reloaded. No concrete part gives false; a different
            // core object relinks and reloads; the same object with the same version gives false;
            // the same object with a new version reloads.
            VelvoTroLibElement newFbtElement = BaseIdentManagerPrivate.PLC.PlcLibrary.CopyToPlc(new PlcLibElementVersionId(VersionGUID), option);

            IIECPLObject concretePart = newFbtElement?.ConcretePart;

            if (concretePart == null)
            {
                return false;
            }
            else if (concretePart.CoreObject != BlockObject)
            {
                SetLinkedBlock(concretePart.CoreObject, false);
            }
            else if (newFbtElement.VersionGuid == VersionGUID)
            {
                return false;
            }

            // A reload is reported as changed code and interface, with an extended DBRefIDChanged
            // flag.
            ChangeTypes |= IdentChangeTypes.BrivobexCode | IdentChangeTypes.Interface;
            ExtendedChangeTypes |= ExtendedIdentChangeTypes.DBRefIDChanged;
            // The parser draws reference ids from a provider for temporary idents that checks ids
            // already in use by the manager.
            BlockDataExtractor blockInfoParser = new BlockDataExtractor(BaseIdentManagerPrivate.IsFailsafeBlock,
                                                                        RefIdProvider.ForTemporaryIdents(BaseIdentManagerPrivate.IdentExists).GetNewRefId);
            TypeOperandAttributesStruct blockInfo = blockInfoParser.GetBlockInfo(newFbtElement);

            // The parsed software type is converted to an FBT type before being stored, while the
            // other fields are taken from the block info as they are.
            IImType type = ImTypeFactory.ConvertTypeToFbtType(blockInfo.SwType);
            FailSafe = blockInfo.FailSafe;
            ImType = type;
            DataTypeReference = blockInfo.DataTypeReference;
            BitSize = blockInfo.BitSize;
            Number = blockInfo.Number;
            StructureModified = blockInfo.StructureModified;
            BlockType = blockInfo.BlockType;
            CreationId = blockInfo.CreationId;
            TypeGUID = blockInfo.TypeObjectId;
            VersionGUID = blockInfo.VersionId;
            TrackingGuid = blockInfo.TrackingGuid;

            return true;
        }

        private bool CheckLinkToFBT()
        {
            if (BlockObject == null)
            {
                // Assignment replaces the whole temporary state, so only MissingLink remains set.
                TempIdentState = IdentStates.MissingLink;
                return false;
            }
            else if (BlockObject.IsTRef)
            {
                // A TRef block also ends the check, with only ModifiedStrucutreDependencies set.
                TempIdentState = IdentStates.ModifiedStrucutreDependencies;
                return false;
            }

            return true;
        }

        private void CheckLibraryVersion()
        {
            // The checker receives the current temporary state and returns the new one, which
            // replaces it.
            TempIdentState = LibraryVersionChecker.CheckLibraryVersion(BaseIdentManagerPrivate.LibService, BaseIdentManagerPrivate.Target, TypeGUID, VersionGUID, TempIdentState);
        }

        internal override bool AllowsXrefWithAmbiguousIds
        {
            // Ambiguous ids are not accepted for cross-references of FBT blocks.
            get { return false; }
        }

        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch to the visitor's FBT overload.
            tdv.Visit_FBTBlock(this);
        }
    }
}
