namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// Handles notifications related to block objects in the Identification Manager.
    /// This class provides methods for managing block lifecycle events.
    /// </summary>
    internal sealed class BlockNotificationHandler : INotificationHandlerForBlocks, INotificationHandlerForBlocksPrivate {
        /// <summary>
        /// Gets the Identification Manager instance this handler is associated with.
        /// This property provides access to the private interface of the Identification Manager.
        /// </summary>
        internal IIdentManagerPrivate MyIdentManager { get; }

        /// <summary>
        /// Gets the identification dictionary facade for accessing identity data.
        /// </summary>
        private IIdentAdministrationFacade IdentDictionaryFacade => MyIdentManager.IdentDictionaryFacade;

        /// <summary>
        /// Gets the identification manager events instance for dispatching events within Identification Manager.
        /// </summary>
        private IdentManagerEvents MyIdentManagerEvents => MyIdentManager.IdentManagerEventProvider;

        /// <summary>
        /// Gets the notification handler for user-defined data types (UDTs).
        /// </summary>
        private UdtNotificationHandler UdtNotificationHandlerInstance { get; }

        /// <summary>
        /// Gets the notification handler for data blocks.
        /// </summary>
        private DataBlockNotificationHandler DataBlockNotificationHandlerInstance { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockNotificationHandler"/> class.
        /// This constructor establishes the relationship with the Identification Manager
        /// and creates instances of specialized notification handlers.
        /// </summary>
        /// <param name="myIdentManager">The Identification Manager associated with this handler.</param>
        public BlockNotificationHandler(IIdentManagerPrivate myIdentManager) {
            // A null manager is rejected at once, because every member reaches the registry
            // through it.
            this.MyIdentManager = myIdentManager ?? throw new ArgumentNullException(nameof(myIdentManager));
            // Initialize specialized notification handlers
            this.UdtNotificationHandlerInstance = new UdtNotificationHandler(myIdentManager, this);
            // The sub-handlers get this instance, so they can call back into block handling.
            this.DataBlockNotificationHandlerInstance = new DataBlockNotificationHandler(myIdentManager, this);
        }

        /// <summary>
        /// Gets the currently active event dispatcher.
        /// This method retrieves the appropriate event dispatcher from the Identification Manager.
        /// </summary>
        /// <returns>The active event dispatcher instance.</returns>
        public IIdentEventDispatcher GetActiveEventDispatcher() {
            return this.MyIdentManager.ActiveEventDispatcher;
        }

        /// <summary>
        /// Updates associated data block identifications when a block is modified.
        /// </summary>
        /// <param name="block">The block whose modification needs to be processed.</param>
        /// <param name="blockType">The type of the block, identifies whether it's a function block or a user-defined data type.</param>
        /// <param name="eventDispatcher">The event dispatcher for reporting changes.</param>
        /// <param name="changeTypes">A selection of the notificationchange types that occurred.</param>
        public void UpdateAssociatedDBIdents(ICoreObject block, BlockClass blockType, IIdentEventDispatcher eventDispatcher, List<NotificationChangeTypes> changeTypes) {
            if (block == null) {
                return;
            }

            IList<ICoreObject> instanceDbs = this.GetInstanceDbsForBlock(blockType, block);
            // Only function blocks and UDTs produce instance DBs. Any other type ends the method
            // here.
            if (instanceDbs.Count == 0) {
                return;
            }

            IList<IIdent> dbs = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDBBlock)).ToList();
            if (dbs.Count == 0) {
                return;
            }

            IList<IIdent> affectedInstanceDBs = new List<IIdent>();
            foreach (var db in dbs) {
                // Every persistent DB ident is cast to DBBlock, so that type must back all of
                // them.
                ICoreObject linkedObject = ((DBBlock)db).GetBlock();
                if (linkedObject != null &&
                    instanceDbs.Contains(linkedObject)) {
                    affectedInstanceDBs.Add(db);
                }
            }

            foreach (DBBlock affectedInstanceDB in affectedInstanceDBs) {
                // Process each affected instance DB
                affectedInstanceDB.AdaptTriggeredByEvent(changeTypes, eventDispatcher);

                // Update internal references
                IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(affectedInstanceDB, eventDispatcher, MyIdentManager);

                // Append the resulting events to the dispatcher
                eventDispatcher.AppendEvents(newDispatcher);
            }
        }

        /// <summary>
        /// Resolves duplicate states in type operands associated with a block.
        /// </summary>
        /// <param name="typeOperands">The type operands to process.</param>
        /// <param name="blockNumber">The block number to identify the relevant blocks.</param>
        /// <param name="blockType">The block's type.</param>
        /// <param name="eventDispatcher">The event dispatcher for tracking changes and propagating results.</param>
        public void ResolveTypeOperandDuplicateState(IEnumerable<IIdent> typeOperands,
                                                    int blockNumber,
                                                    BlockClass blockType,
                                                    IIdentEventDispatcher eventDispatcher) {
            // Create local event dispatcher to manage events internally before forwarding to the given dispatcher
            IIdentEventDispatcher localEventDispatcher = new IdentEventDispatcher(this.MyIdentManagerEvents);

            // Find the block by its type and number
            IdentStates identStates;
            IList<ICoreObject> coreObjects = IdentManagerInternalHelper.FindBlock(
                this.MyIdentManager.Target,
                this.MyIdentManager.HasOnlineParent,
                blockType,
                blockNumber,
                false,
                true,
                out identStates);

            // Without exactly one block with this type and number, no single target exists to link
            // the absolute operand to, so nothing is resolved.
            if (coreObjects.Count == 0 || coreObjects.Count > 1) {
                return;
            }

            ICoreObject blockCoreObject = coreObjects[0];

            // Search for type operand matching blockNumber, existing block and being empty (name is EMPTY)
            TypeOperand absoluteTypeOperand = this.GetAbsTypeOperand(typeOperands, blockNumber, blockType);
            if (absoluteTypeOperand == null) {
                return;
            }

            // Retrieve the business logic block for this core object
            IIECPLObject coreObjectBusinessLogicObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockCoreObject) as IIECPLObject;
            TypeOperand identOfTypeWithBlockName = null;
            if (coreObjectBusinessLogicObject != null) {
                identOfTypeWithBlockName = this.MyIdentManager.GetIdentOfTypeByName(typeof(ITypeOperand), coreObjectBusinessLogicObject.Name) as TypeOperand;
            }

            if (identOfTypeWithBlockName != null) {
                // Adapt the identifier to the name of the external block
                identOfTypeWithBlockName.AdaptTriggeredByEvent(new List<NotificationChangeTypes>() { NotificationChangeTypes.Name }, localEventDispatcher);

                // Ensure the available identifier matches the external name
                if (identOfTypeWithBlockName.Name.ToLower(CultureInfo.InvariantCulture) == coreObjectBusinessLogicObject.Name.ToLower(CultureInfo.InvariantCulture)) {
                    // Merge the absolute identifier into the found identifier
                    identOfTypeWithBlockName.MergeIdent(absoluteTypeOperand, eventDispatcher);
                    // After the merge the surviving ident is the one found by name. The update of
                    // internal references and the events that follow use it instead of the
                    // absorbed absolute operand.
                    absoluteTypeOperand = identOfTypeWithBlockName;

                    localEventDispatcher.AddChangedIdent(absoluteTypeOperand,
                                                        NotificationType.Changed,
                                                        IdentChangeTypes.All);
                    localEventDispatcher.AddChangedIdent(absoluteTypeOperand,
                                                        NotificationType.Changed,
                                                        absoluteTypeOperand.ExtendedChangeTypes);

                }
            } else {
                // No identifier found by name; link the absolute identifier to the block
                absoluteTypeOperand.SetLinkedBlock(blockCoreObject, false);
                absoluteTypeOperand.IdentState = IdentStates.IsValid;

                localEventDispatcher.AddChangedIdent(absoluteTypeOperand,
                                                    NotificationType.Changed,
                                                    IdentChangeTypes.All);
                localEventDispatcher.AddChangedIdent(absoluteTypeOperand,
                                                    NotificationType.Changed,
                                                    absoluteTypeOperand.ExtendedChangeTypes);

                // Trigger address update of identifier
                absoluteTypeOperand.AdaptTriggeredByEvent(new List<NotificationChangeTypes>() { NotificationChangeTypes.Address },
                                                            localEventDispatcher);
            }

            // Update internal references
            IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(
                absoluteTypeOperand,
                localEventDispatcher,
                this.MyIdentManager);

            // Append the resulting events to the dispatcher
            eventDispatcher.AppendEvents(newDispatcher);

            // Ensure not to pass on events of data block
            if (absoluteTypeOperand is DepDBBlock) {
                return;
            }

            // Pass on the collected local events
            eventDispatcher.AppendEvents(localEventDispatcher);
        }

        /// <summary>
        /// Searches for simatic storage identifiers that refer to the given block.
        /// </summary>
        /// <param name="block">The current block.</param>
        /// <returns>A list of found SimaticStorage objects.</returns>
        public List<ISimaticStorage> FindUnlinkedSimaticStoragesForBlock(IIECPLObject block) {
            List<ISimaticStorage> result = new List<ISimaticStorage>();

            // Each storage is taken out of the dictionary before its path is resolved again, so
            // that CreateIdent cannot return the storage itself; it is put back after the check,
            // whether or not it matched.
            foreach (SimaticStorage storage in this.MyIdentManager.GetIdentsByType<ISimaticStorage>(false)) {
                // Temporarily remove the storage from the dictionary
                ((IIdentAdministrationFacade)storage.IdentDictionaryFacade).Remove(storage);

                // Create a new identifier from existing access path
                PathElement[] path = IdentManagerStaticHelper.AccessObjects2PathElements(storage.BaseAccessObjects);
                // The ident built here is a throwaway used only to learn which block the storage
                // path now resolves to. Its reference is released again before the next storage is
                // checked.
                IIdent ident = this.MyIdentManager.MyIdentFactory.Impl.CreateIdent(null, path, storage.Scope, storage.AccessModifier, false);
                if (ident != null) {
                    if (ident is ITypeOperand || ident is IGlobalAccess) {
                        IIECPLObject businessLogicBlock = null;
                        var typeOperand = ident as ITypeOperand;
                        if (typeOperand != null) {
                            businessLogicBlock = typeOperand.GetBlockBL();
                        } else {
                            var globalAccess = ident as IGlobalAccess;
                            if (globalAccess != null) {
                                businessLogicBlock = globalAccess.GetBlockBL();
                            }
                        }

                        if (businessLogicBlock == block) {
                            result.Add(storage);
                        }
                    }

                    // This releases the throwaway ident for matched and unmatched storages alike,
                    // so it does not stay referenced in the registry.
                    ident.DeleteReference();
                }

                // Add the storage to the dictionary again
                ((IIdentAdministrationFacade)storage.IdentDictionaryFacade).Add(storage);
            }

            return result;
        }

        /// <summary>
        /// Handles modification notifications for block objects.
        /// </summary>
        /// <param name="objects">The objects that were modified along with their change types.</param>
        /// <param name="oldNumbers">Dictionary containing previous block numbers.</param>
        public void OnBlockModifiedPrivate(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers) {
            this.OnBlockModified(objects, oldNumbers);
        }

        /// <summary>
        /// Handles creation notifications for user-defined data types (UDTs).
        /// </summary>
        /// <param name="objects">The objects that were created.</param>
        public void OnUdtCreated(IList<ICoreObject> objects) {
            IDictionary<ICoreObject, IList<NotificationChangeTypes>> udts =
                new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();

            foreach (ICoreObject coreObject in objects) {
                List<NotificationChangeTypes> udtChanges = new List<NotificationChangeTypes>();

                IIECPLObject bobj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IIECPLObject;
                if (bobj == null) {
                    throw new IdentManagerException("Block without IBusinessLogicObject");
                }

                // UDTs without a name are not forwarded, because only a name change is reported
                // for them.
                if (!string.IsNullOrEmpty(bobj.Name)) {
                    udtChanges.Add(NotificationChangeTypes.Name);
                    udts.Add(coreObject, udtChanges);
                }
            }

            if (udts.Count != 0) {
                this.UdtNotificationHandlerInstance.OnUdtModified(udts);
                this.OnDataTypeModified(udts);
            }
        }

        /// <summary>
        /// Handles modification notifications for user-defined data types (UDTs).
        /// </summary>
        /// <param name="objects">The modified objects along with their change types.</param>
        public void OnUdtModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects) {
            this.UdtNotificationHandlerInstance.OnUdtModified(objects);
        }

        /// <summary>
        /// Handles deletion notifications for user-defined data types (UDTs).
        /// </summary>
        /// <param name="objects">The objects that were deleted.</param>
        public void OnUdtDeleted(IList<ICoreObject> objects) {
            this.UdtNotificationHandlerInstance.OnUdtDeleted(objects);
        }

        /// <summary>
        /// Handles modification notifications for data types.
        /// </summary>
        /// <param name="objects">The modified objects along with their change types.</param>
        public void OnDataTypeModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects) {
            this.UdtNotificationHandlerInstance.OnDataTypeModified(objects);
        }

        /// <summary>
        /// Handles creation notifications for block objects.
        /// </summary>
        /// <param name="objects">The objects that were created.</param>
        public void OnBlockCreated(IList<ICoreObject> objects) {
            IDictionary<ICoreObject, IList<NotificationChangeTypes>> blocks =
                new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            IDictionary<ICoreObject, IList<NotificationChangeTypes>> dataBlocks =
                new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();

            foreach (ICoreObject coreObject in objects) {
                List<NotificationChangeTypes> blockChanges = new List<NotificationChangeTypes>();

                IIECPLObject bobj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IIECPLObject;
                if (bobj == null) {
                    throw new IdentManagerException("Block without IBusinessLogicObject");
                }

                if (!string.IsNullOrEmpty(bobj.Name)) {
                    blockChanges.Add(NotificationChangeTypes.Name);
                }

                // A created block always gets an address change and gets a name change only when
                // it has a name. The count check below therefore always passes.
                blockChanges.Add(NotificationChangeTypes.Address);

                if (blockChanges.Count != 0) {
                    switch (bobj.Blocktype) {
                        case BlockClass.FunctionBlock:
                        case BlockClass.Function:
                        case BlockClass.Alarm:
                        case BlockClass.Organization:
                        case BlockClass.TimedOrganization:
                            blocks.Add(coreObject, blockChanges);
                            break;
                        case BlockClass.DataBlock:
                        case BlockClass.DataBlockInstance:
                            dataBlocks.Add(coreObject, blockChanges);
                            break;
                        // Other block classes get no ident handling on creation.
                        default:
                            break;
                    }
                }
            }

            if (blocks.Count != 0) {
                // Created blocks have no previous number, so an empty map of old numbers is
                // passed.
                this.OnBlockModified(blocks, new PEDictionary<ICoreObject, int>());
            }

            if (dataBlocks.Count != 0) {
                this.OnDataBlockModified(dataBlocks, new PEDictionary<ICoreObject, int>());
            }
        }

        /// <summary>
        /// Handles deletion notifications for block objects.
        /// </summary>
        /// <param name="objects">The objects that were deleted.</param>
        public void OnBlockDeleted(IList<ICoreObject> objects) {
            IList<ICoreObject> mfbUdtRelevantObjects = new List<ICoreObject>();
            IIdentEventDispatcher myEventDispatcher = this.GetActiveEventDispatcher();
            foreach (ICoreObject coreObject in objects) {
                this.HandleBlockDeletion(coreObject, mfbUdtRelevantObjects, myEventDispatcher);
            }

            if (mfbUdtRelevantObjects.Count != 0) {
                this.UdtNotificationHandlerInstance.OnUdtDeleted(mfbUdtRelevantObjects);
            }
        }

        /// <summary>
        /// Handles modification notifications for block objects.
        /// </summary>
        /// <param name="objects">The modified objects along with their change types.</param>
        /// <param name="oldNumbers">Dictionary containing previous block numbers.</param>
        public void OnBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers) {
            IDictionary<ICoreObject, IList<NotificationChangeTypes>> udts =
                new PEDictionary<ICoreObject, IList<NotificationChangeTypes>>();
            IIdentEventDispatcher myEventDispatcher = this.GetActiveEventDispatcher();

            bool performAdatpionInterfaceAccesses = false;
            foreach (KeyValuePair<ICoreObject, IList<NotificationChangeTypes>> coreObjectAndChanges in objects) {
                // Process each core object with its corresponding change types
                ICoreObject coreObject = coreObjectAndChanges.Key;

                IIECPLObject bobj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as IIECPLObject;
                if (bobj == null) {
                    throw new IdentManagerException("Block without IBusinessLogicObject");
                }

                // Instance-only filtering is passed here, so only idents of instance DBs are
                // considered for data block classes.
                Type identTypeForBlockClass = this.GetIdentTypeForBlockClass(bobj.Blocktype, true);
                if (this.IsRelevantForUdtIdents(bobj.Blocktype)) {
                    // The object is queued for UDT handling before the ident-type check, so it is
                    // still processed even when no ident type applies.
                    udts.Add(coreObjectAndChanges);
                }

                if (identTypeForBlockClass == null) {
                    continue;
                }

                IList<IIdent> blockIdentsEnum = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(identTypeForBlockClass).ToList();
                TypeOperand currentMainBlock = this.HandleRelatedIdents(coreObject, blockIdentsEnum, myEventDispatcher);

                HandleUnrelatedIdentsResult handleUnrelatedIdentsResult = this.HandleNotRelatedIdents(
                    currentMainBlock,
                    coreObjectAndChanges.Value,
                    bobj,
                    myEventDispatcher,
                    blockIdentsEnum,
                    oldNumbers,
                    identTypeForBlockClass);

                // The flags are OR-ed across the batch so that the interface accesses are adapted
                // once after every block is handled.
                performAdatpionInterfaceAccesses |= handleUnrelatedIdentsResult.AdaptInterfaceAccessIdents;
                currentMainBlock = handleUnrelatedIdentsResult.MainBlock;

                if (currentMainBlock != null) {
                    // The related operand is adapted after the unrelated idents have been merged
                    // into it. It then reflects the final set.
                    this.AdaptRelatedTypeOperand(currentMainBlock, coreObjectAndChanges.Value, myEventDispatcher, handleUnrelatedIdentsResult.PerformReloadOfExternalObject);
                }
            }

            if (performAdatpionInterfaceAccesses) {
                this.TriggerAdaptionOfInterfaceAccesses(myEventDispatcher);
            }

            if (udts.Count != 0) {
                this.UdtNotificationHandlerInstance.OnUdtModified(udts);
            }
        }

        /// <summary>
        /// Handles modification notifications for data blocks.
        /// </summary>
        /// <param name="objects">The modified objects along with their change types.</param>
        /// <param name="oldNumbers">Dictionary containing previous block numbers.</param>
        public void OnDataBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers) {
            this.DataBlockNotificationHandlerInstance.OnDataBlockModified(objects, oldNumbers);
        }

        /// <summary>
        /// Handles notifications related to data block parent exchange.
        /// </summary>
        /// <param name="objects">Dictionary of business logic object states prior and after the parent exchange.</param>
        public void OnDataBlockParentExchanged(IDictionary<IIECPLObject, ICoreObject> objects) {
            this.DataBlockNotificationHandlerInstance.OnDataBlockParentExchanged(objects);
        }

        /// <summary>
        /// Handles notifications regarding creation or deletion of ConstDB access references in block signature.
        /// </summary>
        /// <param name="objects">The objects that were deleted or created.</param>
        public void OnConstDBAccessRefCreatedDeleted(IList<ICoreObject> objects) {
            this.DataBlockNotificationHandlerInstance.OnConstDBAccessRefCreatedDeleted(objects);
        }

        /// <summary>
        /// Handles notifications regarding modification of ConstDB access references in block signature.
        /// </summary>
        /// <param name="objects">The modified objects along with their previous numbers.</param>
        public void OnConstDBAccessRefModified(IDictionary<ICoreObject, int> objects) {
            this.DataBlockNotificationHandlerInstance.OnConstDBAccessRefModified(objects);
        }

        /// <summary>
        /// Handles notifications regarding deletion of the function block types (FBTs).
        /// </summary>
        public void OnFbtDeleted() {
            IEnumerable<IIdent> fbtIdents = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IFBTBlock), false);
            IList<IIdent> removedIdents = new List<IIdent>();
            IList<IIdent> changedIdents = new List<IIdent>();
            foreach (Ident ident in fbtIdents) {
                // Every FBT ident is checked again and adapted. Removals and changes are gathered
                // first and then sent in one batch.
                ident.Check(false, true);
                ident.Adapt(removedIdents, changedIdents, false);
            }

            this.MyIdentManager.SendAdaptionEvents(removedIdents, changedIdents);
        }

        /// <summary>
        /// Search for an absolute typeoperand with given attributes.
        /// </summary>
        /// <param name="typeOperands">Set of type operands.</param>
        /// <param name="blockNumber">Block number parameter.</param>
        /// <param name="blockType">The block type parameter.</param>
        /// <returns>A valid TypeOperand or null if none is found.</returns>
        private TypeOperand GetAbsTypeOperand(IEnumerable<IIdent> typeOperands,
                                                int blockNumber,
                                                BlockClass blockType) {
            TypeOperand absoluteTypeOperand = null;

            // The enumeration is cast to TypeOperand, so every element passed in must be one. An
            // empty name marks an operand that was entered only by type and number. The first
            // match wins.
            foreach (TypeOperand identTypeOperands in typeOperands) {
                if (string.IsNullOrEmpty(identTypeOperands.Name) &&
                    identTypeOperands.Number == blockNumber &&
                    identTypeOperands.BlockType == blockType) {
                    absoluteTypeOperand = identTypeOperands;
                    break;
                }
            }

            return absoluteTypeOperand;
        }

        /// <summary>
        /// Gets the identification type for a specific block class.
        /// </summary>
        /// <param name="blockClass">The block class to find identification type for.</param>
        /// <param name="onlyAufDBs">Determines whether are only DBs related to FB-instances target of filtering.</param>
        /// <returns>The identification type, or null if the block class is not recognized.</returns>
        private Type GetIdentTypeForBlockClass(BlockClass blockClass, bool onlyAufDBs = false) {
            Type blockIdentType = null;

            switch (blockClass) {
                case BlockClass.Function:
                case BlockClass.Alarm:
                    blockIdentType = typeof(IFCBlock);
                    break;

                case BlockClass.FunctionBlock:
                case BlockClass.TimedOrganization:
                    blockIdentType = typeof(IFBBlock);
                    break;

                case BlockClass.DataBlock:
                case BlockClass.DataBlockInstance:
                    // Filter by instance DBS or all DBs
                    blockIdentType = onlyAufDBs ? typeof(IAufDBBlock) : typeof(IDBBlock);
                    break;

                case BlockClass.Organization:
                    blockIdentType = typeof(IOBBlock);
                    break;

                case BlockClass.FunctionBlockType:
                    blockIdentType = typeof(ICodeBlockOperand);
                    break;

                case BlockClass.Neutral:
                default:
                    break;
            }

            return blockIdentType;
        }

        /// <summary>
        /// Checks whether a block class is relevant for user-defined data type (UDT) identification.
        /// </summary>
        /// <param name="blockClass">The block class to check.</param>
        /// <returns>True if relevant for UDT identification; otherwise, false.</returns>
        private bool IsRelevantForUdtIdents(BlockClass blockClass) {
            return blockClass == BlockClass.Organization ||
                blockClass == BlockClass.Function ||
                blockClass == BlockClass.FunctionBlock ||
                blockClass == BlockClass.TimedOrganization ||
                blockClass == BlockClass.Alarm;
        }

        /// <summary>
        /// Handles the deletion process for a block object.
        /// </summary>
        /// <param name="blockObj">The block object to process.</param>
        /// <param name="mfbUdtRelevantObjects">Collection of objects relevant for UDT processing.</param>
        /// <param name="eventDispatcher">The event dispatcher to report changes to.</param>
        private void HandleBlockDeletion(ICoreObject blockObj,
                                        IList<ICoreObject> mfbUdtRelevantObjects,
                                        IIdentEventDispatcher eventDispatcher) {
            IGeneralBlockSourceData sourceData = blockObj.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;

            // Objects without general block source data are skipped, because their type and number
            // are unknown.
            if (sourceData == null) {
                return;
            }

            BlockClass blockType = sourceData.BlockType.ToBlockClass();
            Type identType = this.GetIdentTypeForBlockClass(blockType);

            // UDT-relevant blocks are collected even when they have no ident type. The UDT handler
            // processes them once after the whole batch.
            if (this.IsRelevantForUdtIdents(blockType)) {
                mfbUdtRelevantObjects.Add(blockObj);
            }

            if (identType == null) {
                return;
            }

            IList<IIdent> blockIdentsEnum = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(identType).ToList();

            int blockNumber = sourceData.Number;

            // The duplicate state is resolved before the deleted block's idents are marked, so
            // that an unnamed operand with the same number can attach to a remaining block.
            this.ResolveTypeOperandDuplicateState(blockIdentsEnum, blockNumber, sourceData.BlockType.ToBlockClass(), eventDispatcher);

            IEnumerable<IIdent> allCodeBlockOperand = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ICodeBlockOperand));

            IList<IIdent> unrelatedFbts = this.GetIdentForDeletedObject(blockObj, allCodeBlockOperand);

            this.CheckAdaptLinkedBlockTypeMismatch(unrelatedFbts, eventDispatcher);

            IList<IIdent> unrelatedIdents = this.GetIdentForDeletedObject(blockObj, blockIdentsEnum);
            if (unrelatedIdents == null || unrelatedIdents.Count == 0) {
                return;
            }

            foreach (Ident ident in unrelatedIdents) {
                ident.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(ident, false);

                // A matched ident stays in the registry but is marked as no longer backed by an
                // external source. Both the full and the extended change sets are reported.
                ident.IdentState = IdentStates.NotActivatedExtSrc;
                eventDispatcher.AddChangedIdent(ident, NotificationType.Changed, IdentChangeTypes.All);

                eventDispatcher.AddChangedIdent(ident, NotificationType.Changed, ident.ExtendedChangeTypes);

                IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(ident, eventDispatcher, this.MyIdentManager);
                eventDispatcher.AppendEvents(newDispatcher);
            }
        }

        /// <summary>
        /// Triggers adaptation of interface accesses.
        /// </summary>
        /// <param name="eventDispatcher">The event dispatcher for tracking changes.</param>
        private void TriggerAdaptionOfInterfaceAccesses(IIdentEventDispatcher eventDispatcher) {
            foreach (InterfaceAccess interfaceAccess in this.MyIdentManager.GetIdentsByType<IInterfaceAccess>(true).Cast<InterfaceAccess>()) {
                // Interface accesses without resolved access objects cannot be adapted relatively,
                // so they get an absolute adaptation.
                if (interfaceAccess.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0) {
                    // Perform an absolute adaption when no access objects are present yet
                    interfaceAccess.AdaptAbsoluteTriggeredByEvent(
                        new List<NotificationChangeTypes>() { NotificationChangeTypes.OnlySymbolicAccess },
                        eventDispatcher);
                } else {
                    interfaceAccess.AdaptTriggeredByEvent(new List<NotificationChangeTypes>() { NotificationChangeTypes.OnlySymbolicAccess }, eventDispatcher);
                }

                // Ensure internal references remain up to date
                IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(interfaceAccess, eventDispatcher, this.MyIdentManager);
                eventDispatcher.AppendEvents(newDispatcher);
            }
        }

        /// <summary>
        /// Handles already related identifiers for a block object.
        /// </summary>
        /// <param name="block">The block object.</param>
        /// <param name="blockIdentsEnum">The enumerator of block identifiers.</param>
        /// <param name="eventDispatcher">The event dispatcher for tracking changes.</param>
        /// <returns>The main type operand, or null if none found.</returns>
        private TypeOperand HandleRelatedIdents(ICoreObject block,
                                                IList<IIdent> blockIdentsEnum,
                                                IIdentEventDispatcher eventDispatcher) {
            IList<IIdent> alreadyRelatedIdents = IdentManagerInternalHelper.GetRelatedIdentsForObject(block, blockIdentsEnum);
            TypeOperand currentMainBlock = null;
            if (alreadyRelatedIdents.Count > 0) {
                currentMainBlock = this.TryGetMainBlock(alreadyRelatedIdents);

                // Merge multiple references into one as necessary
                if (alreadyRelatedIdents.Count > 1) {
                    this.MergeWithMainBlock(eventDispatcher, alreadyRelatedIdents, currentMainBlock);
                }
            }

            return currentMainBlock;
        }

        /// <summary>
        /// Handles a set of identifiers that cannot yet be related to any object.
        /// </summary>
        /// <param name="currentMainBlock">Already found main block, can be null or valid.</param>
        /// <param name="changes">A set of changes on the core object block.</param>
        /// <param name="bobj">The actual object block.</param>
        /// <param name="eventDispatcher">The event dispatcher used for dispatching events.</param>
        /// <param name="blockIdentsEnum">Set of block idents.</param>
        /// <param name="oldNumbers">A set of general block numbers.</param>
        /// <param name="identType">The ident type.</param>
        /// <returns>Container with the result.</returns>
        private HandleUnrelatedIdentsResult HandleNotRelatedIdents(
            TypeOperand currentMainBlock,
            IList<NotificationChangeTypes> changes,
            IIECPLObject bobj,
            IIdentEventDispatcher eventDispatcher,
            IList<IIdent> blockIdentsEnum,
            IDictionary<ICoreObject, int> oldNumbers,
            Type identType) {

            HandleUnrelatedIdentsResult result = new HandleUnrelatedIdentsResult(currentMainBlock);

            ICoreObject block = bobj.CoreObject;
            foreach (NotificationChangeTypes changeType in changes) {
                switch (changeType) {
                    case NotificationChangeTypes.Name:
                        List<IIdent> idents = this.FindRelevantIdentForNameChange(bobj, eventDispatcher);

                        if (idents.Count > 0) {
                            this.AdaptIdentsToBlockNameChange(bobj, eventDispatcher, idents, result);
                        }

                        List<ISimaticStorage> foundStorages = this.FindUnlinkedSimaticStoragesForBlock(bobj);
                        if (foundStorages.Count > 0) {
                            this.AdaptSimaticStorageIdents(foundStorages, eventDispatcher, result.MainBlock);
                        }

                        break;
                    case NotificationChangeTypes.Address:
                        TypeOperand matchingTypeOperand = this.FindRelevantTypeOperandForAddressChange(bobj, eventDispatcher, blockIdentsEnum, oldNumbers, identType);
                        if (matchingTypeOperand != null) {
                            this.AdaptTypeOperandToAddressChange(eventDispatcher, matchingTypeOperand, result, block);
                        }

                        break;
                    case NotificationChangeTypes.OnlySymbolicAccess:
                        // Only a symbolic-access change on the block that is the manager's own
                        // context object triggers adaptation of the interface accesses.
                        if (this.MyIdentManager.ExternalContext.ContextObject.Equals(block)) {
                            result.AdaptInterfaceAccessIdents = true;
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Adapts a type operand to an address change.
        /// </summary>
        /// <param name="eventDispatcher">Event dispatcher instance.</param>
        /// <param name="ident">The type operand.</param>
        /// <param name="result">A result container containing the main block.</param>
        /// <param name="block">A block core object.</param>
        private void AdaptTypeOperandToAddressChange(IIdentEventDispatcher eventDispatcher,
                                                    TypeOperand ident,
                                                    HandleUnrelatedIdentsResult result,
                                                    ICoreObject block) {
            // Once a main block exists, any further matching operand is merged into it rather than
            // becoming a second ident for the same block.
            if (result.MainBlock != null) {
                this.MyIdentManager.MergeIdents(result.MainBlock, ident);
                eventDispatcher.AddMergedIdents(ident, result.MainBlock, NotificationType.Changed);
            } else {
                result.MainBlock = ident;
                // An operand linked here was just bound to the block, so the external object does
                // not need reloading afterwards.
                result.PerformReloadOfExternalObject = false;
                result.MainBlock.SetLinkedBlock(block, false);
            }
        }

        /// <summary>
        /// Adapts identifiers to name changes on blocks.
        /// </summary>
        /// <param name="externalBlock">The external business logic block with changes.</param>
        /// <param name="eventDispatcher">Event dispatcher keeping track of changes.</param>
        /// <param name="idents">Matching identifiers.</param>
        /// <param name="result">The current main block, may be null or valid.</param>
        public void AdaptIdentsToBlockNameChange(IIECPLObject externalBlock,
                                                IIdentEventDispatcher eventDispatcher,
                                                List<IIdent> idents,
                                                HandleUnrelatedIdentsResult result) {
            foreach (IIdent ident in idents) {
                // The first ident that converts becomes the main block. Every later ident in the
                // list is merged into it.
                if (result.MainBlock != null) {
                    this.MyIdentManager.MergeIdents(result.MainBlock, ident);
                    eventDispatcher.AddMergedIdents(ident, result.MainBlock, NotificationType.Changed);
                } else {
                    List<IIdent> mainBlocks = new List<IIdent>();

                    // Convert current identifier to a type operand
                    ((IIdentPrivate)ident).TriggerAdaptInternal(new List<IIdent>(), mainBlocks, false);

                    if (mainBlocks.Count != 0) {
                        TypeOperand newMainBlock = (TypeOperand)mainBlocks[0];
                        eventDispatcher.AddMergedIdents(ident, newMainBlock, NotificationType.Changed);

                        // Remove old identifier from global dictionary
                        this.MyIdentManager.DeleteIdent(ident, true);

                        result.MainBlock = newMainBlock;
                        result.PerformReloadOfExternalObject = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adapts the found related type operand.
        /// </summary>
        /// <param name="mainBlock">The main type operand of the block.</param>
        /// <param name="changes">The changes for the found type operand.</param>
        /// <param name="eventDispatcher">Event dispatcher to keep track of changes.</param>
        /// <param name="performReloadOfExternalObject">Indicates whether the  reference of the block should be re-established.</param>
        private void AdaptRelatedTypeOperand(TypeOperand mainBlock,
                                                IList<NotificationChangeTypes> changes,
                                                IIdentEventDispatcher eventDispatcher,
                                                bool performReloadOfExternalObject) {
            if (performReloadOfExternalObject) {
                mainBlock.ReloadLink_ToExternalObject();
            }

            mainBlock.AdaptTriggeredByEvent(changes, eventDispatcher);

            IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(mainBlock, eventDispatcher, this.MyIdentManager);
            eventDispatcher.AppendEvents(newDispatcher);
        }

        /// <summary>
        /// Finds a relevant identifier to change its name.
        /// </summary>
        /// <param name="bobj">External business logic block with changes.</param>
        /// <param name="eventDispatcher">An Event dispatcher keeping track of changes.</param>
        /// <returns>A list of relevant identifiers.</returns>
        private List<IIdent> FindRelevantIdentForNameChange(IIECPLObject bobj, IIdentEventDispatcher eventDispatcher) {
            this.CheckAdaptLinkedBlockTypeMismatch(bobj.CoreObject, eventDispatcher);

            return this.FindUnlinkedIdents(bobj);
        }

        /// <summary>
        /// Search for an identifier to match the new block address difference.
        /// </summary>
        /// <param name="bobj">External business logic block.</param>
        /// <param name="eventDispatcher">An event dispatcher.</param>
        /// <param name="blockIdentsEnum">All ident block enumerator.</param>
        /// <param name="oldNumbers">Old block numbers.</param>
        /// <param name="identType">Ident type of a found entity.</param>
        /// <returns>A type operand matching the new block address.</returns>
        private TypeOperand FindRelevantTypeOperandForAddressChange(
            IIECPLObject bobj,
            IIdentEventDispatcher eventDispatcher,
            IList<IIdent> blockIdentsEnum,
            IDictionary<ICoreObject, int> oldNumbers,
            Type identType) {
            ICoreObject block = bobj.CoreObject;
            // A renumbered block first resolves the duplicate state at its old number. An absolute
            // operand left there can then be relinked before the new number is searched.
            if (oldNumbers.ContainsKey(block)) {
                this.ResolveTypeOperandDuplicateState(blockIdentsEnum, oldNumbers[block], bobj.Blocktype, eventDispatcher);
            }

            IdentStates identStatesUnused;
            // When more than one block has the new type and number, the address is ambiguous and
            // no operand is picked.
            if (IdentManagerInternalHelper.FindBlock(
                        this.MyIdentManager.ExternalContext.ContextObject,
                        this.MyIdentManager.HasOnlineParent,
                        bobj.Blocktype,
                        bobj.Number,
                        false,
                        true,
                        out identStatesUnused)
                    .Count
                > 1) {
                return null;
            }

            // Search for an unnamed identifier matching the block's number and type
            blockIdentsEnum = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(identType).ToList();
            foreach (IIdent identToCheck in blockIdentsEnum) {
                TypeOperand identTypeOfBlockClass = identToCheck as TypeOperand;
                if (identTypeOfBlockClass != null &&
                    string.IsNullOrEmpty(identTypeOfBlockClass.Name) &&
                    identTypeOfBlockClass.Number == bobj.Number &&
                    identTypeOfBlockClass.BlockType == bobj.Blocktype) {
                    return identTypeOfBlockClass;
                }
            }

            return null;
        }

        /// <summary>
        /// Adapts simatic storage identifiers to a block name change.
        /// </summary>
        /// <param name="idents">A list of identifiers to adapt.</param>
        /// <param name="eventDispatcher">An event dispatcher.</param>
        /// <param name="mainBlock">The existing main block.</param>
        private void AdaptSimaticStorageIdents(IList<ISimaticStorage> idents, IIdentEventDispatcher eventDispatcher, TypeOperand mainBlock) {
            foreach (SimaticStorage foundStorage in idents) {
                // Remove old identifier, create new one, restore internal state
                this.IdentDictionaryFacade.Remove(foundStorage);
                using (this.MyIdentManager.Transaction()) {
                    PathElement[] path = IdentManagerStaticHelper.AccessObjects2PathElements(foundStorage.AccessObjects);
                    // This takes the first cross-reference location of the storage and throws when
                    // the storage has none.
                    CrossRefLocation location = foundStorage.Locations.First();

                    IIdent ident = this.MyIdentManager.MyIdentFactory.Impl.CreateIdent(location, path, foundStorage.Scope, foundStorage.AccessModifier, false);

                    var identBl = ident as Ident;
                    if (identBl != null) {
                        this.MyIdentManager.ExternalXRefLocationManager.AddLocation(ident, location);
                        // The new ident absorbs the old storage, and the merge event reports the
                        // storage as replaced by the new ident.
                        identBl.MergeIdent(foundStorage, new List<IIdent>(), true, true);
                        eventDispatcher.AddMergedIdents(foundStorage, identBl, NotificationType.Changed);

                        // As SimaticStorage may reference a different block than the TypeOperand, we need to merge them directly
                        TypeOperand typeOperand = this.GetTypeOperand(identBl);
                        // Both merges are needed because the recreated storage can resolve to a
                        // type operand that differs from the block's main one. Merging that
                        // operand into the main block leaves one ident per block.
                        if (typeOperand != null && mainBlock != null && typeOperand != mainBlock) {
                            mainBlock.MergeIdent(typeOperand, new List<IIdent>(), true, true);
                            eventDispatcher.AddMergedIdents(typeOperand, mainBlock, NotificationType.Changed);
                        }
                    } else {
                        // Restore the old identifier in case no new one could be created
                        this.IdentDictionaryFacade.Add(foundStorage);
                    }
                }
            }
        }

        /// <summary>
        /// Cast identifier to its most specific type operand implementation.
        /// </summary>
        /// <param name="ident">An identifier.</param>
        /// <returns>DepDBBlock, TypeOperand implementation or <code>null</code> if non is there.</returns>
        private TypeOperand GetTypeOperand(Ident ident) {
            var typeOperand = ident as TypeOperand;
            if (typeOperand == null) {
                var globalAccess = ident as GlobalAccess;
                if (globalAccess == null) {
                    return null;
                }

                return globalAccess.GetDepDB() as DepDBBlock;
            }

            return typeOperand;
        }

        /// <summary>
        /// Gets the respective instance DBs for a function block or user-defined data type.
        /// </summary>
        /// <param name="blockType">The block type.</param>
        /// <param name="block">The block.</param>
        /// <returns>List of core object resembling instance DBs.</returns>
        private IList<ICoreObject> GetInstanceDbsForBlock(BlockClass blockType, ICoreObject block) {
            var instanceDBs = new List<ICoreObject>();
            RelationId relationId;

            switch (blockType) {
                case BlockClass.FunctionBlock:
                    relationId = FunctionalObjectData.GeneratedByThis;
                    break;

                case BlockClass.UserDefinedDataType:
                    relationId = DataTypeData.GeneratedByThis;
                    break;

                default:
                    // Other block types have no instance DBs, return empty list
                    return instanceDBs;
            }

            // The linked objects are materialised before they are returned. The enumeration is
            // disposed after being read.
            instanceDBs.AddRange(block.EnumerateLinkedObjects_ThenDispose(relationId).ToList());
            return instanceDBs;
        }

        /// <summary>
        /// Finds unlinked ident.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>A list of idents representing unlinked idents.</returns>
        private List<IIdent> FindUnlinkedIdentLegacy(IIECPLObject block) {
            List<IIdent> result = new List<IIdent>();
            IIdent ident = this.MyIdentManager.GetBasicIdentByName(block.Name, OperandScope.Global);
            if (ident != null) {
                result.Add(ident);
            }

            return result;
        }

        /// <summary>
        /// Finds unlinked ident.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>A list of idents representing unlinked idents.</returns>
        public List<IIdent> FindUnlinkedIdents(IIECPLObject block) {
            List<IIdent> result = new List<IIdent>();
            INamespaceEntity namespaceEntity = block.GetService<INamespaceEntity>();
            if (namespaceEntity == null) {
                // Blocks without namespace support are looked up by their plain name alone.
                return this.FindUnlinkedIdentLegacy(block);
            }

            IIdent ident = this.MyIdentManager.GetBasicIdentByName(namespaceEntity.FullyQualifiedName, OperandScope.Global);
            if (ident != null) {
                result.Add(ident);
            }

            var contextNamespace = this.MyIdentManager.Context.NamespaceOfContextObject;
            // The short entity name is also searched, but only when the block's namespace is a
            // prefix of the context's namespace, compared case-insensitively. In that case a
            // reference without the qualifier can still mean this block.
            if (!string.IsNullOrEmpty(namespaceEntity.Namespace) && contextNamespace.StartsWith(namespaceEntity.Namespace, StringComparison.InvariantCultureIgnoreCase)) {
                ident = this.MyIdentManager.GetBasicIdentByName(namespaceEntity.EntityName, OperandScope.Global);
                if (ident != null) {
                    result.Add(ident);
                }
            }

            return result;
        }

        /// <summary>
        /// Merge same type operands.
        /// </summary>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        /// <param name="blockIdents">List of idents of block.</param>
        /// <param name="mainBlock">The main block.</param>
        private void MergeWithMainBlock(IIdentEventDispatcher eventDispatcher,
            IList<IIdent> blockIdents,
            TypeOperand mainBlock) {
            for (int i = 0; i < blockIdents.Count; i++) {
                TypeOperand block = blockIdents[i] as TypeOperand;
                // The main block is skipped so that it is never merged into itself. Every other
                // related ident is folded into it and reported as merged.
                if (block != mainBlock) {
                    this.MyIdentManager.MergeIdents(mainBlock, block);
                    eventDispatcher.AddMergedIdents(block, mainBlock, NotificationType.Changed);
                }
            }
        }

        /// <summary>
        /// Tries to get the main block.
        /// </summary>
        /// <param name="blockIdents">Block identifiers.</param>
        /// <returns>The main block if found; otherwise null.</returns>
        private TypeOperand TryGetMainBlock(IList<IIdent> blockIdents) {
            // A valid ident is preferred as the main block. Otherwise the first entry is used,
            // which can be null when that entry is not a TypeOperand.
            TypeOperand result = blockIdents.OfType<TypeOperand>().FirstOrDefault(ident => ident.IsValid());
            if (result == null && blockIdents.Count > 0) {
                result = blockIdents[0] as TypeOperand;
            }

            return result;
        }

        /// <summary>
        /// Get the corresponding ident to a deleted core object.
        /// </summary>
        /// <param name="coreObject">The deleted core object.</param>
        /// <param name="idents">The set of idents of the deleted core object.</param>
        /// <returns>A matching ident set for the deleted object.</returns>
        private IList<IIdent> GetIdentForDeletedObject(ICoreObject coreObject, IEnumerable<IIdent> idents) {
            ICoreAttributes coreAttributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            if (coreAttributes == null) {
                // A deleted object without core attributes has no name to match against, so this
                // is treated as an error.
                throw new IdentManagerException("CoreObject without CoreAttributes");
            }

            string blockName = coreAttributes.Name;
            IList<IIdent> result = new List<IIdent>();
            foreach (Ident ident in idents) {
                // Check external link of current ident - there might be path changes
                ident.BaseIdentManagerPrivate.StorageManager.SynchronizeExternalLinkOfIdent(ident, false);

                // Keep identifiers that are linked and carry the name of the core object
                if (ident.GetExternalObject() != null && ident.Name == blockName) {
                    result.Add(ident);
                }
            }

            return result;
        }

        /// <summary>
        /// Checks whether replacements are required for tied block.
        /// </summary>
        /// <param name="linkedBlock">The extension block.</param>
        /// <param name="myEventDispatcher">An event dispatcher.</param>
        private void CheckAdaptLinkedBlockTypeMismatch(ICoreObject linkedBlock, IIdentEventDispatcher myEventDispatcher) {
            // Search for an ident that may need adaption
            IEnumerable<IIdent> allCodeBlockOperand = this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ICodeBlockOperand));

            IList<IIdent> relevantIdents = IdentManagerInternalHelper.GetRelatedIdentsForObject(linkedBlock, allCodeBlockOperand);
            this.CheckAdaptLinkedBlockTypeMismatch(relevantIdents, myEventDispatcher);
        }

        /// <summary>
        /// Checks whether replacements are required for tied blocks.
        /// </summary>
        /// <param name="blockIdents">The extension blocks.</param>
        /// <param name="myEventDispatcher">An event dispatcher.</param>
        private void CheckAdaptLinkedBlockTypeMismatch(IList<IIdent> blockIdents, IIdentEventDispatcher myEventDispatcher) {
            foreach (IIdent ident in blockIdents) {
                // Each code block operand is checked against the whole set. Internal references
                // are updated only when the check produced a new main block.
                Ident mainBlockNeedsUpdate = ((CodeBlockOperand)ident).CheckAdaptLinkedBlockTypeMismatch(blockIdents, myEventDispatcher, out var mainBlockIsNew) as Ident;

                if (mainBlockIsNew) {
                    IIdentEventDispatcher newDispatcher = NotificationHelper.UpdateInternalReferences(mainBlockNeedsUpdate, myEventDispatcher, this.MyIdentManager);
                    myEventDispatcher.AppendEvents(newDispatcher);
                }
            }
        }
    }
}
