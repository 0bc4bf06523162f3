/*
 * Keeps an instance data block ident consistent with the function block type it instantiates.
 * Checks compare the block's current source block with the stored type reference, and a mismatch
 * sets a modified flag. Adapting then reruns the reference-type update, and library version
 * changes are turned into ident state changes and notifications. The class also writes its usage
 * locations into and out of the cross-reference database, and it moves internal back-references on
 * the referenced type when the reference or the ref id changes.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.MPESimPrivate;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [System.Diagnostics.DebuggerDisplay("[AufDBBlock] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class AufDBBlock : DBBlock, IAufDBBlock, IDBBlockInternal, IDBBlock, ITypeOperand, IOperand, IIdent, IIdentXRefInfo
    {
        /// <summary>
        /// Filled lazily by the LibraryService property on first access.
        /// </summary>
        private VELVOTROLibraryServiceInternal m_LibraryService;
        internal AufDBBlock(TempDBBlockData tempDBBlockData)
            : base(tempDBBlockData)
        {
            IdentBl = IdentBusinessLogics.AufDBBlock;
        }

        /// <summary>The reference id of the data type the block is an instance of (0 where none).</summary>
        internal int DataTypeReferenceId => ((IOperandPrivate)this).DataTypeReferenceId;

        /// <summary>
        /// Runs the base check first, then takes one of two paths depending on whether a type
        /// reference is already stored.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            base.CheckInternal(checkDeep);
            // Once a type reference is set, only the source block is compared against it; the
            // library version is not checked again here.
            if (DataTypeReference != null)
            {
                // Falls back to the block found during the check when BlockObject is not yet set.
                // A source block whose type operand differs from the stored one (including
                // resolving to null) marks the ident modified.
                ICoreObject currentSourceBlock = IEPCLExtensions.GetSourceBlockOfIDB(BlockObject ?? RelatedBlockFoundDuringCheck);
                if (currentSourceBlock != null && FindTypeOperandForDbSourceBlock(currentSourceBlock) != DataTypeReference)
                {
                    IdentModifiedState |= IdentModified.cBL;
                }
                return;
            }
            // No type reference is stored yet. The library version is checked only for offline
            // idents, and any non-null type operand found for the source block counts as a change.
            // For example, a source FB that resolves to a cached ident compares unequal to the
            // null reference, so cBL is set.
            ICoreObject blockObject = (BlockObject ?? RelatedBlockFoundDuringCheck);
            ICoreObject sourceBlockOfIDB = IEPCLExtensions.GetSourceBlockOfIDB(blockObject);
            if (sourceBlockOfIDB != null)
            {
                IDataBlock dataBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.TryGetBlockBL<IDataBlock>(blockObject);
                if (dataBlock != null && !BaseIdentManagerPrivate.HasOnlineParent)
                {
                    TempIdentState = LibraryVersionChecker.CheckLibraryVersion(dataBlock, LibraryService, TempIdentState);
                }
                if (FindTypeOperandForDbSourceBlock(sourceBlockOfIDB) != DataTypeReference)
                {
                    IdentModifiedState |= IdentModified.cBL;
                }
            }
        }

        /// <summary>
        /// Returns the cached ident of the source block only when it is an FB, SFB or TEC block
        /// with no IsDerivedFrom link. Any other block, or a null object, gives null.
        /// </summary>
        private ITypeOperand FindTypeOperandForDbSourceBlock(ICoreObject dbSourceBlock)
        {
            IIECPLObject iECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(dbSourceBlock);
            if (iECPLObject != null && (iECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB || iECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SFB || iECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.TEC) && dbSourceBlock.GetLinkedObject(SWObjectData.IsDerivedFrom) == null)
            {
                return IdentManagerInternalHelper.FindBlockInCache(BaseIdentManagerPrivate, dbSourceBlock, false) as ITypeOperand;
            }
            return null;
        }

        /// <summary>
        /// Replaces the stored type reference with whatever the current source block resolves to,
        /// which may be null.
        /// </summary>
        internal void AdaptDataTypeReference()
        {
            ICoreObject sourceBlockOfIDB = IEPCLExtensions.GetSourceBlockOfIDB(BlockObject);
            ITypeOperand dataTypeReference = FindTypeOperandForDbSourceBlock(sourceBlockOfIDB);
            DataTypeReference = dataTypeReference;
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
            // Merged idents skip the reference-type update; the others update it only under the
            // conditions in CheckAndUpdateRefIdRefType.
            if (!IdentManagerInternalHelper.IsIdentMerged(mergedIdentList, RefId))
            {
                CheckAndUpdateRefIdRefType();
            }
            // Clears the conflict error once the referenced type can be resolved again, so a stale
            // error does not survive an adapt.
            if ((TempIdentState & IdentStates.DataTypeRefIdConflictError) == IdentStates.DataTypeRefIdConflictError && GetReferencedType() != null)
            {
                TempIdentState &= ~IdentStates.DataTypeRefIdConflictError;
            }
        }

        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);
            // Library version changes are rechecked using the manager's LibService rather than the
            // lazily loaded LibraryService used in CheckInternal.
            if (changes.Contains(NotificationChangeTypes.LibraryVersionChanged))
            {
                IDataBlock dataBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.TryGetBlockBL<IDataBlock>(BlockObject);
                if (dataBlock != null)
                {
                    IdentStates identStates = LibraryVersionChecker.CheckLibraryVersion(dataBlock, BaseIdentManagerPrivate.LibService, IdentState);
                    // Two Modified notifications go out only when the recomputed state differs
                    // from the current one, so an unchanged state stays silent.
                    if (IdentState != identStates)
                    {
                        IdentState = identStates;
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, IdentChangeTypes.PartsModified);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.Modified, ExtendedChangeTypes);
                    }
                }
            }
        }

        private void CheckAndUpdateRefIdRefType()
        {
            // All three must hold: no DataTypeIdRefIdConflictError, the cBL flag set by
            // CheckInternal, and an existing block object.
            if ((TempIdentState & IdentStates.DataTypeIdRefIdConflictError) != IdentStates.DataTypeIdRefIdConflictError && IdentModifiedState.HasFlag(IdentModified.cBL) && (object)BlockObject != null)
            {
                UpdateRefIdRefType();
            }
        }

        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            // The type ident found under DataTypeReferenceId drops its back-reference to the old
            // ref id and gains one to the new ref id, whether it is an FBBlock or a CBBlock.
            // Neither step runs when the lookup gives another type.
            FBBlock fBBlock = ((IBaseIdentManager)BaseIdentManagerPrivate).Get(((IOperandPrivate)this).DataTypeReferenceId) as FBBlock;
            if (fBBlock != null)
            {
                fBBlock.RemoveInternalReference(oldRefId);
                fBBlock.AddInternalReference(newRefId);
            }
            CBBlock cBBlock = ((IBaseIdentManager)BaseIdentManagerPrivate).Get(((IOperandPrivate)this).DataTypeReferenceId) as CBBlock;
            if (cBBlock != null)
            {
                cBBlock.RemoveInternalReference(oldRefId);
                cBBlock.AddInternalReference(newRefId);
            }
        }

        /// <summary>
        /// When Load does not return the expected type, the as-cast yields null, the field stays
        /// null, and the next access loads again.
        /// </summary>
        private VELVOTROLibraryServiceInternal LibraryService => m_LibraryService ?? (m_LibraryService = BaseIdentManagerPrivate.WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryServiceInternal);

        public override bool IsValid()
        {
            // The equality test means the classic-PLC exception applies only when the
            // missing-library-version error is the whole state, not one flag among others.
            return base.IsValid() || (BaseIdentManagerPrivate.Context.Target.IsClassicPLC && IdentState == IdentStates.SpecifiedLibraryVersionMissingError);
        }

        /// <summary>
        /// Temporary idents and idents without dependencies report false.
        /// </summary>
        public bool IsOnlyUsedByAddressIdents()
        {
            if (IsTemporaryIdent)
            {
                return false;
            }
            if (IdentDeps == null)
            {
                return false;
            }
            IList<CrossRefLocation> list = new List<CrossRefLocation>();
            // Collects the locations of every dependency that is an address ident. For example, 3
            // own locations against address dependencies holding 2 and 1 locations gives 3 == 3,
            // so the result is true.
            foreach (IAddress item in from refId in IdentDeps
                                      select ((IBaseIdentManager)BaseIdentManagerPrivate).Get(refId) into _
                                      where _ is IAddress
                                      select _ as IAddress)
            {
                list.AddRange(((IIdentXRefInfo)item).Locations);
            }
            return Locations.Count() == list.Count;
        }

        /// <summary>
        /// The old type loses its back-reference to this ref id and the new one gains it; a null
        /// side is skipped by the null-conditional calls.
        /// </summary>
        internal override void HandleDataTypeReferenceChange(ITypeOperand oldReference, ITypeOperand newReference)
        {
            ((Ident)oldReference)?.RemoveInternalReference(RefId);
            (newReference as Ident)?.AddInternalReference(RefId);
        }

        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Locations are not recorded while PLC library generation is running.
            if (Siemens.Welrator.Lang.Toolbox.ApplicationContext.ApplicationContext<Siemens.Welrator.Lang.Toolbox.ApplicationContext.PlcLibraryGeneration>.IsRunning)
            {
                return;
            }
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // The context object is the source of the relation, the block is the destination,
                // and the usage kind comes from the location's access kind.
                Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefSourceObjectDescription sourceObject = new Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable), m_IdentManager.ExternalContext.ContextObject, xrefLocation);
                ICoreObject blockObject = GetBlock();
                Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefObjectDescription destinationObject = new Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as Siemens.Automation.Basics.Browsing.IBrowsable), blockObject);
                Siemens.Automation.XRef.Data.XRefRelationType xRefRelationType = Siemens.Automation.XRef.Data.XRefRelationType.UsedBy;
                Siemens.Automation.XRef.Data.UsageKind usageKindFromAccessKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
                Siemens.Welrator.PlcLanguages.CrossReference.XRefDataSourceServiceCoordinator.AddLocation(sourceObject, destinationObject, xRefRelationType, usageKindFromAccessKind);
            }
        }

        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // Locations with NetId below 1 are not removed, and neither is anything when
                // GetBlock returns null.
                if (xrefLocation.NetId >= 1)
                {
                    ICoreObject blockObject = GetBlock();
                    if (blockObject != null)
                    {
                        Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefSourceObjectDescription sourceObject = new Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(m_IdentManager.ExternalContext.ContextObject as Siemens.Automation.Basics.Browsing.IBrowsable), m_IdentManager.ExternalContext.ContextObject, xrefLocation);
                        XRefObjectType supportedXRefObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as Siemens.Automation.Basics.Browsing.IBrowsable);
                        ICoreObject destinationBlock = blockObject;
                        Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefObjectDescription destinationObject = new Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription.XrefObjectDescription(supportedXRefObjectType, destinationBlock);
                        Siemens.Automation.XRef.Data.XRefRelationType xRefRelationType = Siemens.Automation.XRef.Data.XRefRelationType.UsedBy;
                        Siemens.Automation.XRef.Data.UsageKind usageKindFromAccessKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
                        Siemens.Welrator.PlcLanguages.CrossReference.XRefDataSourceServiceCoordinator.DeleteLocation(sourceObject, destinationObject, xRefRelationType, usageKindFromAccessKind);
                    }
                }
            }
        }

        /// <summary>
        /// Double dispatch that sends the visitor to its AufDBBlock overload.
        /// </summary>
        public override void Accept(Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces.IIdentVisitor tdv)
        {
            tdv.Visit_AufDBBlock(this);
        }
    }
}
