/*
 * Keeps an identifier for a data type block in step with the block it stands for, mainly through
 * the block's interface timestamp. CheckInternal compares the stored timestamp with the block's
 * business logic and only sets WrongIfTimeStamp in the temporary state. AdaptInternal later
 * repairs the timestamp and clears that flag. AdaptTriggeredByEvent recomputes the state and
 * timestamp at once when a change notification arrives, and reports the result to the event
 * dispatcher. Merging points dependent data type accesses at this identifier before the base merge
 * runs, and cross-reference locations are added or removed between the context object and the
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.COGeneralObjectsAdapter.DACPrivate;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Manager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents an datatype block (for example UDT)
    /// </summary>
    internal class DataTypeBlock : TypeOperand, IDataTypeBlock
    {
        /// <summary>
        /// The 'typed' TempDataTypeBlockData instance of the "TempIdentData" reference.
        /// </summary>
        private TempDataTypeBlockData TempDataTypeBlockData
        {
            get
            {
                // The constructor hands a TempDataTypeBlockData to the base, so IdentData is
                // expected to hold that type; any other type here makes the cast throw an
                // InvalidCastException.
                return ((TempDataTypeBlockData)(IdentData));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeBlock"/> class.
        /// </summary>
        /// <param name="tempDataTypeBlockData">the temporary data of this kind of IDENT</param>
        internal DataTypeBlock(TempDataTypeBlockData tempDataTypeBlockData)
            : base(tempDataTypeBlockData)
        {
            // This check runs only after the base constructor has already received the same
            // argument, so a null reaches the base before the ArgumentNullException is thrown.
            if (tempDataTypeBlockData == null)
            {
                throw new ArgumentNullException("tempDataTypeBlockData");
            }

            // link the new instance to its corresponding business logic IDENT
            IdentBl = IdentBusinessLogics.DataTypeBlock;
        }

        /// <summary>
        /// access the provider interface timestamp
        /// </summary>
        public DateTime InterfaceModified
        {
            get
            {
                return TempDataTypeBlockData.InterfaceModified;
            }

            set
            {
                // Flags are set only on a real change, so assigning the current value leaves
                // ExtendedChangeTypes and the dirty attribute untouched; flags set earlier are
                // never cleared here.
                if (TempDataTypeBlockData.InterfaceModified != value)
                {
                    TempDataTypeBlockData.InterfaceModified = value;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.InterfaceModified;
                    DirtyAttributes.SetDirty(DataTypeBlockAttributes.InterfaceModified);
                }
            }
        }

        /// <inheritdoc/>
        internal override void CheckInternal(bool checkDeep = false)
        {
            base.CheckInternal(checkDeep);
            // Broken or TReferenced idents skip the business logic lookup and the timestamp
            // comparison, so this method never gives them WrongIfTimeStamp.
            if (TempIdentState.IsOn(IdentStates.Broken) || TempIdentState.IsOn(IdentStates.TReferenced))
            {
                return;
            }

            IIECPLObject blockLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(BlockObject) as IIECPLObject;
            if (blockLogic == null)
            {
                // A missing business logic object is treated as an error, not as a timestamp
                // mismatch.
                throw new IdentManagerException("Block without BusinessLogic");
            }

            if (InterfaceModified != blockLogic.TimeStamps.InterfaceModified)
            {
                // Only the flag is set; the stored value stays as it is until AdaptInternal copies
                // it. For example, a stored 10:00 against a block value of 10:05 sets the flag,
                // and a later adapt stores 10:05, clears the flag and adds
                // InterfaceModifiedChanged.
                TempIdentState |= IdentStates.WrongIfTimeStamp;
            }
        }

        /// <inheritdoc/>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // HINT TRef resolving must happen before base AdaptInternal
            // check for TReference on library element (resolve actual block), can set Extended change types because the VersionID change
            if (TempIdentState.IsOn(IdentStates.TReferenced) && (this.TypeGUID != Guid.Empty))
            {
                // Resolution may clear TReferenced, relink the block and add WrongIfPointer, so
                // the base adapt and the checks below work on the updated state.
                this.ResolveTextualReferenceOfLibraryElements();
            }

            base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);

            // An ident that is still TReferenced, for example because no library type was found,
            // or that is broken keeps its stored timestamp.
            if (TempIdentState.IsOn(IdentStates.Broken) || TempIdentState.IsOn(IdentStates.TReferenced))
            {
                return;
            }

            if (TempIdentState.IsOn(IdentStates.WrongIfTimeStamp))
            {
                IIECPLObject blockLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(BlockObject) as IIECPLObject;
                if (blockLogic == null)
                {
                    throw new IdentManagerException("Block without BusinessLogic");
                }

                // Assigning through the property also sets the InterfaceModified extended change
                // type and the dirty attribute when the value differs.
                this.InterfaceModified = blockLogic.TimeStamps.InterfaceModified;

                // Clearing the flag keeps later adapt passes from repeating the repair until a new
                // check sets it again.
                TempIdentState &= ~IdentStates.WrongIfTimeStamp;
                this.ChangeTypes |= IdentChangeTypes.InterfaceModifiedChanged;
            }
        }

        /// <summary>
        /// Event handler called when a PlC change occurred (Recompile block)
        /// </summary>
        /// <param name="changes">All possible changes the block could have</param>
        /// <param name="myEventDispatcher">The event dispatcher used to send the event</param>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            // The block is read once, and the same reference is used for the state decision and
            // the timestamp comparison.
            var blockObject = this.BlockObject;

            // Identstate will not be updated automatically in this phase.
            if (changes.Contains(NotificationChangeTypes.PlcChanged))
            {
                // The state is rebuilt from scratch: GoodIdent, then Broken if the block is gone,
                // or TReferenced if it is a placeholder. Any flags accumulated earlier in the
                // temporary state are dropped.
                this.TempIdentState = IdentStates.GoodIdent;
                if (blockObject == null)
                {
                    // block no longer exists
                    this.TempIdentState = IdentStates.Broken;
                }
                else if (blockObject.IsTRef)
                {
                    // Block was TReference placeholder
                    this.TempIdentState = IdentStates.TReferenced;
                }

                // Changes are reported only when the recomputed state differs from the stored one;
                // for example, going from GoodIdent to Broken sends Recompiled and then the
                // current extended change types.
                if (this.TempIdentState != this.IdentState)
                {
                    this.IdentState = this.TempIdentState;

                    myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, IdentChangeTypes.Recompiled);
                    myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);
                }

                // early quit, because everything is broken now
                if (TempIdentState != IdentStates.GoodIdent)
                {
                    // A Broken or TReferenced ident gets no timestamp processing and no base
                    // adaptation.
                    return;
                }
            }

            // Without a PlcChanged notification, a missing block ends processing silently with
            // nothing reported.
            if (blockObject == null)
            {
                return;
            }

            base.AdaptTriggeredByEvent(changes, myEventDispatcher);

            // check for further changes like timestamps
            IdentChangeTypes changeTypes = IdentChangeTypes.NoChange;
            // Unlike the check and adapt pair, this path updates the timestamp at once instead of
            // flagging WrongIfTimeStamp.
            var blockLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockObject) as IIECPLObject;
            if (blockLogic == null)
            {
                throw new IdentManagerException("Block without BusinessLogic");
            }

            if (this.InterfaceModified != blockLogic.TimeStamps.InterfaceModified)
            {
                this.InterfaceModified = blockLogic.TimeStamps.InterfaceModified;
                changeTypes |= IdentChangeTypes.InterfaceModifiedChanged;
            }

            // The dispatcher is called even when changeTypes is still NoChange.
            myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, changeTypes);
            myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);

            // The stored state, minus Unchecked, is OR-ed into the temporary state, so flags held
            // in IdentState carry over into this pass.
            IdentStates additionalIdentState = (this.IdentState & ~IdentStates.Unchecked);
            this.TempIdentState |= additionalIdentState;
        }

        /// <inheritdoc/>
        protected override Ident GetMergeIdent(string name)
        {
            // The lookup is limited to DataTypeBlock idents with this name. The cast to the
            // workflow IdentManager throws if the manager is of another type, and the result is
            // null if the found object is not an Ident.
            var foundIdent = ((DOL.Workflow.IdentManager)this.BaseIdentManagerPrivate).GetIdentOfTypeByName(typeof(DataTypeBlock), name) as Ident;
            return foundIdent;
        }

        /// <inheritdoc/>
        internal override bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps)
        {
            // Both the base timestamps and the interface timestamp must match; if the base check
            // fails, the interface comparison is skipped.
            return base.CheckTimeStamps(iecplTimestamps) && iecplTimestamps.InterfaceModified == this.InterfaceModified;
        }

        /// <inheritdoc />
        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // the object that refer to the block
            var xRefSourceObj = new XrefSourceObjectDescription(
                                                                IecplXRefSupportUtil.GetSupportedXRefObjectType(
                                                                                                                m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                                                                m_IdentManager.ExternalContext.ContextObject,
                                                                xrefLocation);
            
            var block = GetBlock();

            // the block
            var xRefDestinationObject = new XrefObjectDescription(
                                                                  IecplXRefSupportUtil.GetSupportedXRefObjectType(block as IBrowsable, null),
                                                                  block);
            // The usage kind recorded in the cross-reference store comes from the location's
            // access kind.
            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            // Adding and deleting both use the Method relation type and the same usage mapping, so
            // a deletion describes the same entry that was added.
            XRefDataSourceServiceCoordinator.AddLocation(
                                                         xRefSourceObj,
                                                         xRefDestinationObject,
                                                         XRefRelationType.Method,
                                                         usageKind,
                                                         XRefUpdateContext.NotSpecified);
        }

        /// <inheritdoc />
        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            var block = GetBlock();

            if (block == null)
            {
                // With no block there is no destination to describe, so nothing is removed.
                return;
            }

            var xRefSourceObj = new XrefSourceObjectDescription(
                                                    IecplXRefSupportUtil.GetSupportedXRefObjectType(
                                                                                                    m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                                                    m_IdentManager.ExternalContext.ContextObject,
                                                    xrefLocation);
            var xRefDestinationObject = new XrefObjectDescription(
                                              IecplXRefSupportUtil.GetSupportedXRefObjectType(block as IBrowsable, null),
                                              block);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);
            XRefDataSourceServiceCoordinator.DeleteLocation(xRefSourceObj, xRefDestinationObject, XRefRelationType.Method, usageKind, XRefUpdateContext.NotSpecified);
        }

        /// <inheritdoc/>
        internal override void MergeIdent(IIdent oldIdent, IIdentEventDispatcher myEventDispatcher)
        {
            // Merging is delegated to the shared helper, which also invalidates internal
            // references and reports to the dispatcher.
            MergeIdentAndInvalidateInternalReferencesAndAddToDispatcher(oldIdent, myEventDispatcher);
        }

        /// <inheritdoc/>
        public override void MergeIdent(IIdent oldIdent, IList<IIdent> mergedIdentList, bool deleteObsoleteIdent, bool allowIdentRemoval = true)
        {
            var specificOldIdent = oldIdent as Ident;
            if (specificOldIdent == null)
            {
                // An old ident that is not an Ident is ignored completely, including the base
                // merge.
                return;
            }

            // redirect all data types recursively; if there is an AccessOfType to a duplicated DataType 
            foreach (var refIdOfIdentDependendOnOldIdent in specificOldIdent.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                // Only DataTypeAccess dependents are redirected here; any other dependents are
                // left as they are.
                var accessOfType = this.BaseIdentManagerPrivate.Get(refIdOfIdentDependendOnOldIdent) as DataTypeAccess;
                if (accessOfType != null)
                {
                    // The access is repointed first, then marked changed, then post-processed with
                    // the new ref ID, so post-processing sees the new target.
                    accessOfType.BlockIdentRefID = this.RefId;
                    SetExternalObjectChangeOnDataTypeAccess(accessOfType);
                    accessOfType.PostProcessDependencyChange(this.RefId);
                }
            }

            // The base merge runs only after all dependents have been redirected away from the old
            // ident.
            base.MergeIdent(specificOldIdent, mergedIdentList, deleteObsoleteIdent, allowIdentRemoval);
        }

        /// <summary>
        /// Sets the <see cref="ExtendedIdentChangeTypes.ExternalObjectChange"/> and all
        /// <see cref="IdentChangeTypes.NameChanged"/> and <see cref="IdentChangeTypes.EditorDataChanged"/>
        /// <see cref="IdentChangeTypes.OrderChanged"/> and <see cref="IdentChangeTypes.CommentChanged"/>
        /// flags.
        /// This method does NOT use an appropriate <see cref="IIdentEventDispatcher"/>. 
        /// </summary>
        /// <param name="dataTypeAccess">the data type of which the change status shall be set</param>
        private static void SetExternalObjectChangeOnDataTypeAccess(DataTypeAccess dataTypeAccess)
        {
            // Flags are only OR-ed in and nothing is cleared. Because no dispatcher is involved,
            // the change is only recorded on the access.
            dataTypeAccess.ExtendedChangeTypes |= ExtendedIdentChangeTypes.ExternalObjectChange;
            dataTypeAccess.ChangeTypes |= IdentChangeTypes.NameChanged |
                IdentChangeTypes.EditorDataChanged | IdentChangeTypes.OrderChanged | IdentChangeTypes.CommentChanged;
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports Xref informations that refer to an Ident with ambiguous name.
        /// </summary>
        /// <value>
        /// <c>true</c> if [allows xref with ambiguous ids]; otherwise, <c>false</c>.
        /// </value>
        internal override bool AllowsXrefWithAmbiguousIds
        {
            // Data type blocks always accept cross-reference information for ambiguous names.
            get { return true; }
        }

        /// <summary>
        /// Resolves the textual reference symbol.
        /// </summary>
        private void ResolveTextualReferenceOfLibraryElements()
        {
            // The library type is looked up by the "GUID:" prefix plus this ident's type GUID, in
            // the interface namespace of the manager's target.
            ICoreObject blockObject = this.BaseIdentManagerPrivate.LibService.FindAndCopyLibraryType(
                "GUID:" + this.TypeGUID,
                this.BaseIdentManagerPrivate.Target,
                LibraryElementNamespace.Interface,
                false);

            if (blockObject == null)
            {
                // If no library type is found, TReferenced stays set, and AdaptInternal then stops
                // before the timestamp repair.
                return;
            }

            // TReferenced is cleared once the library type is found, even if the current block is
            // not a placeholder.
            this.TempIdentState &= ~IdentStates.TReferenced;
            if (BlockObject.IsTRef)
            {
                // The ident is relinked to the found block only when the current block is a
                // placeholder, and WrongIfPointer records that the link changed.
                this.SetLinkedBlock(blockObject, false);

                this.TempIdentState |= IdentStates.WrongIfPointer;
            }
        }

        /// <inheritdoc/>
        public override void Accept(IIdentVisitor tdv)
        {
            // Double dispatch: the visitor receives this instance through its data-type-block
            // overload.
            tdv.Visit_DataTypeBlock(this);
        }
    }
}
