// ReSharper disable PossibleUnintendedLinearSearchInSet

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks
{
    /// <summary>
    /// Keeps the persistent data-block idents in the ident dictionary in step with notifications
    /// about changed data blocks. For each modified block, OnDataBlockModified first merges all
    /// related DepDBBlock idents into one main ident. It then works through the reported change
    /// types (name, address, compile status) to adopt or merge idents not yet linked to the block,
    /// and finally adapts the main ident and updates internal references. The whole batch then goes
    /// to the base block handler. Events go to two dispatchers: the base handler's active
    /// dispatcher and a collecting dispatcher for internal references. The other public handlers
    /// re-adapt constant DB accesses by DB number, or re-adapt DB idents whose block got a new
    /// parent.
    /// </summary>
    internal class DataBlockNotificationHandler
    {
        /// <summary>
        /// Gets my Ident Manager
        /// </summary>
        /// <value>The Ident manager.</value>
        private IIdentManagerPrivate MyIdentManager { get; }

        /// <summary>
        /// Gets the Ident dictionary of my Ident Mananger
        /// </summary>
        /// <value>The Ident dictonary.</value>
        private IIdentAdministrationFacade IdentDictionaryFacade => MyIdentManager.IdentDictionaryFacade;

        /// <summary>
        /// General block handler this class relies on for the active event dispatcher, unlinked
        /// storage lookup, duplicate-state resolution and the final block-modified processing of
        /// the batch.
        /// </summary>
        private INotificationHandlerForBlocksPrivate BaseHandlerInstance { get; }

        public DataBlockNotificationHandler(
            IIdentManagerPrivate myIdentManager,
            INotificationHandlerForBlocksPrivate baseHandlerInstance)
        {
            // Both dependencies are required; a null argument fails at construction instead of on
            // the first notification.
            MyIdentManager = myIdentManager ?? throw new ArgumentNullException(nameof(myIdentManager));
            BaseHandlerInstance = baseHandlerInstance ?? throw new ArgumentNullException(nameof(baseHandlerInstance));
        }

        /// <summary>
        /// The objects argument maps each changed core object to its reported change types. The
        /// oldNumbers argument holds previous block numbers and is read only for Address changes.
        /// If an object has no IIECPLObject business logic block, an IdentManagerException stops
        /// the loop: objects already handled stay adapted and the base handler is not called.
        /// </summary>
        public void OnDataBlockModified(
            IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects,
            IDictionary<ICoreObject, int> oldNumbers)
        {
            var eventDispatcherForInterfaceAccesses = BaseHandlerInstance.GetActiveEventDispatcher();
            // Created once per call, so internal-reference events from every object in the batch
            // accumulate in one collecting dispatcher.
            var eventDispatcherForInternalReferences = new CollectingIdentEventDispatcher(MyIdentManager.IdentManagerEventProvider);
            foreach (var pair in objects)
            {
                var coreObject = pair.Key;
                var bobj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IIECPLObject;
                if (bobj == null)
                {
                    throw new IdentManagerException("Block without IBusinessLogicObject");
                }

                // Read inside the loop, so each object sees the dictionary as left by the merges
                // done for the objects before it.
                var blockIdentsEnum = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDepDBBlock), true).ToList();

                // Yields null when no related DepDBBlock ident exists; the unrelated pass below
                // may still find one.
                var result = HandleRelatedDbIdents(bobj, blockIdentsEnum, eventDispatcherForInterfaceAccesses);
                var handleUnrelatedIdentsResult = HandleNotRelatedDbIdents(
                    result,
                    pair.Value,
                    bobj,
                    oldNumbers,
                    blockIdentsEnum,
                    eventDispatcherForInterfaceAccesses,
                    eventDispatcherForInternalReferences);

                // MainBlock is typed as TypeOperand, so it is cast back. When no ident was found
                // it is null, and AdaptDbIdent then returns without doing anything.
                AdaptDbIdent(
                    handleUnrelatedIdentsResult.MainBlock as DepDBBlock,
                    handleUnrelatedIdentsResult.PerformReloadOfExternalObject,
                    pair.Value,
                    eventDispatcherForInterfaceAccesses,
                    eventDispatcherForInternalReferences);
            }

            // Runs once for the whole batch, after the data-block specific work on every object
            // has finished.
            BaseHandlerInstance.OnBlockModifiedPrivate(objects, oldNumbers);
        }

        /// <summary>
        /// Objects that are null or that lack IGeneralBlockSourceData are skipped. For every other
        /// object, the constants that access its DB number are re-adapted.
        /// </summary>
        public void OnConstDBAccessRefCreatedDeleted(IList<ICoreObject> objects)
        {
            var eventDispatcherForInterfaceAccesses = BaseHandlerInstance.GetActiveEventDispatcher();

            foreach (var o in objects)
            {
                if (o == null)
                {
                    continue;
                }

                var src = o.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (src != null)
                {
                    var refDbNum = src.Number;
                    AdaptConstDBAccesses(eventDispatcherForInterfaceAccesses, refDbNum);
                }
            }
        }

        /// <summary>
        /// Each value is the DB number before the change. Constants for both the new and the old
        /// number are re-adapted, so accesses that matched either number get refreshed. If both
        /// numbers are equal, the same set is adapted twice.
        /// </summary>
        public void OnConstDBAccessRefModified(IDictionary<ICoreObject, int> objects)
        {
            var eventDispatcherForInterfaceAccesses = BaseHandlerInstance.GetActiveEventDispatcher();

            foreach (var pair in objects)
            {
                var oldDbNum = pair.Value;
                var src = pair.Key.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (src != null)
                {
                    var newDbNum = src.Number;
                    AdaptConstDBAccesses(eventDispatcherForInterfaceAccesses, newDbNum);
                    AdaptConstDBAccesses(eventDispatcherForInterfaceAccesses, oldDbNum);
                }
            }
        }

        /// <summary>
        /// The keys are business logic blocks whose parent changed; the dictionary values are not
        /// read here. Returns at once when the dictionary holds no persistent IDBBlock idents.
        /// </summary>
        public void OnDataBlockParentExchanged(IDictionary<IIECPLObject, ICoreObject> objects)
        {
            var dbs = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDBBlock), true).ToList();
            if (dbs.Count == 0)
            {
                return;
            }

            var totalEventDispatcher = MyIdentManager.ActiveEventDispatcher;
            var triggeredByEvents = new List<NotificationChangeTypes>
            {
                NotificationChangeTypes.ParentObjectChanged
            };

            // The cast in the foreach throws InvalidCastException for any returned ident that is
            // not a DBBlock.
            foreach (DBBlock depDB in dbs)
            {
                // The link is reloaded for every DB ident, matched or not, and before GetBlock, so
                // the block lookup uses the refreshed link.
                depDB.ReloadLink_ToExternalObject();
                var block = depDB.GetBlock();
                // DB idents without a block, or whose block is a TRef, are left unadapted.
                if (block == null || block.IsTRef)
                {
                    continue;
                }

                var bobj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
                if (bobj != null && objects.ContainsKey(bobj))
                {
                    // Only one change type, ParentObjectChanged, is passed. Its events and the
                    // internal-reference events both go straight into the manager's active
                    // dispatcher.
                    depDB.AdaptTriggeredByEvent(triggeredByEvents, totalEventDispatcher);
                    var eventsForInternalReferences = NotificationHelper.UpdateInternalReferences(depDB, totalEventDispatcher, MyIdentManager);

                    totalEventDispatcher.AppendEvents(eventsForInternalReferences);
                }
            }
        }

        /// <summary>
        /// Finds the constants that access the DB with the given number (OnlyNotRef search mode)
        /// and adapts each with an empty change list. The cast throws if a returned ident is not a
        /// Constant.
        /// </summary>
        private void AdaptConstDBAccesses(IIdentEventDispatcher myEventDispatcher, int refDbNum)
        {
            var consts = IdentDictionaryFacade.GetConstDbAccesses(refDbNum, IdentSearchMode.OnlyNotRef);
            foreach (var ident in consts)
            {
                ((Constant)ident).AdaptTriggeredByEvent(new List<NotificationChangeTypes>(), myEventDispatcher);
            }
        }
        
        /// <summary>
        /// Handle changes for DepDBs with merge
        /// </summary>
        private DepDBBlock HandleRelatedDbIdents(
            IIECPLObject bobj,
            IEnumerable<IIdent> blockIdentsEnum,
            IIdentEventDispatcher totalEventDispatcher)
        {
            // The first related ident becomes the main block, and every later one is merged into
            // it, with ChangeTypes reset after each merge. Example: related idents A, B and C give
            // B and C merged into A, and A is returned. If the first ident is not a DepDBBlock,
            // nothing is merged and null is returned.
            var relIdents = IdentManagerInternalHelper.GetRelatedIdentsForObject(bobj.CoreObject, blockIdentsEnum);
            DepDBBlock currentMainBlock = null;
            if (relIdents.Count > 0)
            {
                currentMainBlock = relIdents[0] as DepDBBlock;
                if (relIdents.Count > 1)
                {
                    for (var i = 1; i < relIdents.Count; i++)
                    {
                        if (currentMainBlock != null)
                        {
                            var mergeBlock = relIdents[i] as DepDBBlock;
                            currentMainBlock.MergeIdent(mergeBlock, totalEventDispatcher);
                            currentMainBlock.ChangeTypes = IdentChangeTypes.None;
                        }
                    }
                }
            }

            return currentMainBlock;
        }

        /// <summary>
        /// Starts from the main block found by the related pass, with a reload flag that defaults
        /// to true. Change types are handled in list order, so a Name change can set the main block
        /// that a later Address change merges into. Change types other than Name, Address and
        /// CompileStatus are ignored.
        /// </summary>
        private HandleUnrelatedIdentsResult HandleNotRelatedDbIdents(
            DepDBBlock currentMainBlock,
            IList<NotificationChangeTypes> changes,
            IIECPLObject bobj,
            IDictionary<ICoreObject, int> oldNumbers,
            IList<IIdent> blockIdentsEnum,
            IIdentEventDispatcher totalEventDispatcher,
            IIdentEventDispatcher eventDispatcherForInternalReferences)
        {
            var result = new HandleUnrelatedIdentsResult(currentMainBlock);

            foreach (var ct in changes)
            {
                switch (ct)
                {
                    case NotificationChangeTypes.Name:
                        HandleNotRelatedDbIdentsForBlockNameChange(bobj, totalEventDispatcher, result);
                        break;
                    case NotificationChangeTypes.Address:
                        // A found TypeOperand that is not a DepDBBlock reaches
                        // HandleUnrelatedDbIdent as null.
                        var relevantTypeOperand = FindRelevantTypeOperandAddressChange(bobj, oldNumbers, blockIdentsEnum, totalEventDispatcher);
                        if (relevantTypeOperand != null)
                        {
                            HandleUnrelatedDbIdent(relevantTypeOperand as DepDBBlock, bobj, totalEventDispatcher, result);
                        }

                        break;
                    case NotificationChangeTypes.CompileStatus:
                        // Only when a main block exists and the block reports ElementChanged are
                        // two modification events queued for internal references.
                        if (result.MainBlock != null && bobj?.CurrentChangeState == ChangeState.ElementChanged)
                        {
                            eventDispatcherForInternalReferences.AddChangedIdent(
                                result.MainBlock,
                                NotificationType.IdentModified,
                                IdentChangeTypes.InterfaceCompileRelevant);

                            // The second event carries the main block's extended change types, on
                            // top of the compile-relevant one above.
                            eventDispatcherForInternalReferences.AddChangedIdent(
                                result.MainBlock,
                                NotificationType.IdentModified,
                                result.MainBlock.ExtendedChangeTypes);
                        }

                        break;
                }
            }

            return result;
        }

        private void HandleNotRelatedDbIdentsForBlockNameChange(
            IIECPLObject bobj,
            IIdentEventDispatcher totalEventDispatcher,
            HandleUnrelatedIdentsResult result)
        {
            // Storages that belong to this block but are not linked to it; only a non-empty result
            // is processed.
            var storages = BaseHandlerInstance.FindUnlinkedSimaticStoragesForBlock(bobj);
            if (storages.Count > 0)
            {
                HandleUnrelatedSimaticStorages(
                    storages,
                    totalEventDispatcher,
                    result);
            }
        }

        /// <summary>
        /// If the block's old number is known, duplicate state is first resolved for idents with
        /// that old number. If FindBlock then reports more than one block with the new type and
        /// number, null is returned. Otherwise the first persistent TypeOperand with an empty or
        /// null name and the same number and block type is returned, or null if none matches.
        /// </summary>
        private TypeOperand FindRelevantTypeOperandAddressChange(IIECPLObject bobj, IDictionary<ICoreObject, int> oldNumbers, IEnumerable<IIdent> blockIdentsEnum, IIdentEventDispatcher totalEventDispatcher)
        {
            if (oldNumbers.ContainsKey(bobj.CoreObject))
            {
                BaseHandlerInstance.ResolveTypeOperandDuplicateState(blockIdentsEnum, oldNumbers[bobj.CoreObject], bobj.Blocktype, totalEventDispatcher);
            }

            // The state returned by FindBlock is not read.
            IdentStates dummyState;
            var nonDepDB = IdentManagerInternalHelper.FindBlock(
                    MyIdentManager.ExternalContext.ContextObject,
                    MyIdentManager.HasOnlineParent,
                    bobj.Blocktype,
                    bobj.Number,
                    false,
                    true,
                    out dummyState);

            if (nonDepDB.Count > 1)
            {
                // block was present twice (not allowed)
                return null;
            }

            // Reads the dictionary again instead of using the passed snapshot, so the state left
            // by resolving duplicate states is what gets searched.
            blockIdentsEnum = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDepDBBlock), true);

            foreach (var ident in blockIdentsEnum)
            {
                var typeOperand = ident as TypeOperand;
                if (typeOperand != null)
                {
                    if (string.IsNullOrEmpty(typeOperand.Name)
                        && typeOperand.Number == bobj.Number
                        && typeOperand.BlockType == bobj.Blocktype)
                    {
                        return typeOperand;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Each storage is removed from the dictionary, and then, inside an ident manager
        /// transaction, a new ident is built from its first location, access path, scope and access
        /// modifier. The cast in the foreach throws for a non-SimaticStorage entry, and First
        /// throws if a storage has no locations.
        /// </summary>
        private void HandleUnrelatedSimaticStorages(
            IList<ISimaticStorage> idents,
            IIdentEventDispatcher totalEventDispatcher,
            HandleUnrelatedIdentsResult result)
        {
            foreach (SimaticStorage bident in idents)
            {
                // If no ident can be created, the else branch adds the storage back, so it is not
                // lost.
                IdentDictionaryFacade.Remove(bident);
                using (MyIdentManager.Transaction())
                {
                    var accPath = IdentManagerStaticHelper.AccessObjects2PathElements(bident.AccessObjects);
                    var loc = bident.Locations.First();
                    var mergeIdent =
                        MyIdentManager.MyIdentFactory.Impl.CreateIdent(
                            loc,
                            accPath,
                            bident.Scope,
                            bident.AccessModifier,
                            false) as Ident;
                    if (mergeIdent != null)
                    {
                        MyIdentManager.ExternalXRefLocationManager.AddLocation(
                            mergeIdent,
                            loc);

                        // The storage is merged into the freshly created ident, and a merge event
                        // is recorded that links the old ident to the new one.
                        mergeIdent.MergeIdent(bident, new List<IIdent>(), true, true);
                        totalEventDispatcher.AddMergedIdents(bident, mergeIdent, NotificationType.IdentModified);
                        if (result.MainBlock == null)
                        {
                            // Only the first storage that resolves to a DepDBBlock sets the main
                            // block; later storages leave it unchanged.
                            result.MainBlock = (mergeIdent as GlobalAccess)?.GetDepDB() as DepDBBlock;
                        }
                    }
                    else
                    {
                        IdentDictionaryFacade.Add(bident);
                    }
                }
            }
        }


        /// <summary>
        /// If no main block exists yet, the unrelated ident is adopted and linked directly to the
        /// block's core object. The reload is then turned off because the link was just set.
        /// Otherwise the ident is merged into the existing main block. A null ident with no main
        /// block leaves MainBlock null and the reload flag true.
        /// </summary>
        private void HandleUnrelatedDbIdent(
            DepDBBlock notRelDepDB,
            IIECPLObject bobj,
            IIdentEventDispatcher totalEventDispatcher,
            HandleUnrelatedIdentsResult result)
        {
            if (result.MainBlock == null)
            {
                result.MainBlock = notRelDepDB;
                if (result.MainBlock != null)
                {
                    result.PerformReloadOfExternalObject = false;
                    result.MainBlock.SetLinkedBlock(bobj.CoreObject, false);
                }
            }
            else
            {
                result.MainBlock.MergeIdent(notRelDepDB, totalEventDispatcher);
                result.MainBlock.ChangeTypes = IdentChangeTypes.None;
            }
        }

        /// <summary>
        /// Resets the temporary and modified states and reloads the external link unless that was
        /// turned off. It then adapts the main block to the reported changes and updates internal
        /// references from the internal-reference dispatcher. Events from those references are
        /// added to the total dispatcher.
        /// </summary>
        private void AdaptDbIdent(
            DepDBBlock mainBlock,
            bool performReloadFromStorage,
            IList<NotificationChangeTypes> changes,
            IIdentEventDispatcher totalEventDispatcher,
            IIdentEventDispatcher eventDispatcherForInternalReferences)
        {
            if (mainBlock == null)
            {
                return;
            }

            // A fresh dispatcher isolates the events of this adaptation, so exactly those events
            // can be copied into both outer dispatchers.
            var identEventDispatcher = new IdentEventDispatcher(MyIdentManager.IdentManagerEventProvider);
            mainBlock.TempIdentState = 0;
            mainBlock.IdentModifiedState = 0;

            if (performReloadFromStorage)
            {
                mainBlock.ReloadLink_ToExternalObject();
            }

            mainBlock.AdaptTriggeredByEvent(changes, identEventDispatcher);
            totalEventDispatcher.AppendEvents(identEventDispatcher);
            eventDispatcherForInternalReferences.AppendEvents(identEventDispatcher);

            var eventsForInternalReferences = NotificationHelper.UpdateInternalReferences(mainBlock, eventDispatcherForInternalReferences, MyIdentManager);
            totalEventDispatcher.AppendEvents(eventsForInternalReferences);
        }
    }
}
