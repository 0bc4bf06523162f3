/*
 * Works out, for one controller target, which program blocks a build must compile and in what
 * order. ExplicitInitialize loads the target's blocks into a MakeServiceCollection and has a
 * TreeBuilder build the ordered make-relevant item list from them, then subscribes to write
 * notifications for created, deleted and address-changed objects. Those notifications are only
 * buffered, and are applied to the tree on the next Reinitialize. GetBlocksToCompile walks the
 * make-relevant items in order, runs a consistency check on each item in scope, and widens each
 * check result through the used-by relations into a scratch list, which is then sorted and
 * filtered. Most queries need a prior Initialize for the same controller target, and Dispose
 * removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.DomainServices.FolderService.Meta;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
    public class MakeService : DlcBase, IMakeService, IDisposable, IMakeServiceHelper
    {
        /// <summary>
        /// Scratch list, used only during GetBlocksToCompile and SortBlocksToCompile; it is null
        /// outside those calls, and AddItemToCheckList keeps it free of duplicates.
        /// </summary>
        private List<MakeServiceItem> m_ItemsToBeChecked;
        /// <summary>
        /// Ids of blocks already widened through the used-by hierarchy during one
        /// GetBlocksToCompile call; it stops repeated or cyclic expansion.
        /// </summary>
        private List<ObjectId>        m_AddedByHierarchy;
        /// <summary>
        /// Block collection of the initialized controller target; most queries treat null here as
        /// not initialized.
        /// </summary>
        private MakeServiceCollection m_TargetBlocks;
        /// <summary>
        /// Make-relevant items in the order SetupMakeTree returned them; the loops that decide what
        /// to build walk this list, so its order is the order in which items are checked.
        /// </summary>
        private List<MakeServiceItem> m_MakeRelevantItems;
        /// <summary>
        /// Set only at the end of a successful ExplicitInitialize and cleared by Dispose;
        /// Reinitialize refuses to run while it is false.
        /// </summary>
        private bool                  m_IsInitialized;
        /// <summary>
        /// Id of the current subscription, which is passed back to UnsubscribeNotification; -1 is
        /// only its value before any subscription is made.
        /// </summary>
        private int                   m_NotificationServiceId = -1;
        private IIecplObjectNotificationService m_NotificationService;
        /// <summary>
        /// The three notification buffers fill from OnBlockNotification between calls to
        /// Reinitialize, which applies each one to the make tree and then empties it.
        /// </summary>
        private readonly IList<IIECPLObject> m_NotificationBlockCreated;
        private readonly IList<IIECPLObject> m_NotificationBlockDeleted;
        private readonly IList<IIECPLObject> m_NotificationBlockAddressChanged;
        /// <summary>
        /// Kept from initialization because Reinitialize applies the buffered changes to the tree
        /// it built, instead of building a new one.
        /// </summary>
        private TreeBuilder           m_Treebuilder;
        /// <summary>
        /// Assigned only in ExplicitInitialize; the unit-service lookups in IsUnitCompile,
        /// GetCodeBlocksForCalleeListCheck and GetAllSWObjectDataOf depend on it.
        /// </summary>
        private ICoreExtensionFacade m_CoreExtensionFacade;

        #region Notification

        /// <summary>
        /// Callback registered in SetupNotificationService; it only records the changed objects,
        /// and the make tree stays unchanged until Reinitialize runs.
        /// </summary>
        private void OnBlockNotification(NotificationType notificationType, IecplObjectChangeTypes changeType, IIecplObjectChanges objectChanges)
        {
            // The subscription asks for Write notifications only, so any other type is rejected
            // with an exception instead of being silently recorded.
            if (NotificationType.Write != notificationType)
            {
                throw new InvalidOperationException("Only Write notification allowed.");
            }
            // A change type matching none of the three cases is ignored; an exact combined flag
            // value would also match no case.
            switch (changeType)
            {
                case IecplObjectChangeTypes.IecplObjectCreated:
                    TakeChangedObjects(m_NotificationBlockCreated, objectChanges);
                    break;

                case IecplObjectChangeTypes.IecplObjectDeleted:
                    TakeChangedObjects(m_NotificationBlockDeleted, objectChanges);
                    break;

                case IecplObjectChangeTypes.IecplObjectAddressChanged:
                    TakeChangedObjects(m_NotificationBlockAddressChanged, objectChanges);
                    break;
            }
        }

        /// <summary>
        /// Appends every changed object without removing duplicates, so an object reported twice is
        /// passed twice to the TreeBuilder call in Reinitialize.
        /// </summary>
        private static void TakeChangedObjects(IList<IIECPLObject> blockList, IIecplObjectChanges objectChanges)
        {
            foreach (var changedObject in objectChanges.GetChangedIecplObjects())
            {
                blockList.Add(changedObject.ChangedObject);
            }
        }
        #endregion Notification

        //Methods of IDomainLogicConnector
        #region IDomainLogicConnector

        [ExcludeFromCodeCoverage]
        public MakeService()
        {
            // The buffers are readonly and exist from construction, so Reinitialize and Dispose
            // can clear them even before any subscription was made.
            m_NotificationBlockCreated    = new List<IIECPLObject>();
            m_NotificationBlockDeleted    = new List<IIECPLObject>();
            m_NotificationBlockAddressChanged = new List<IIECPLObject>();
        }
        #endregion IDomainLogicConnector

        //Methods of IMakeService
        #region IMakeService Members

        /// <summary>
        /// Initializes from a IControllerTarget object.
        /// </summary>
        /// <param name="controllerTarget">IControllerTarget object</param>
        void IMakeService.Initialize(ICoreObject controllerTarget)
        {
            ExplicitInitialize(controllerTarget);
        }

        /// <summary>
        ///     Initializes from a IControllerTarget object to compile only the given objects and their children as selected.
        /// </summary>
        /// <param name="controllerTarget">IControllerTarget object</param>
        /// <param name="items">IecplObjects to be considered for the initialization</param>
        void IMakeService.Initialize(ICoreObject controllerTarget, IList<ICoreObject> items)
        {
            ExplicitInitialize(controllerTarget, items);
        }

        /// <summary>
        ///     Initializes from a IControllerTarget object to compile only the given objects and their children as selected.
        /// </summary>
        /// <param name="controllerTarget">IControllerTarget object</param>
        /// <param name="items">IecplObjects to be considered for the initialization</param>
        /// <param name="isLibraryUpload">True, if the download is about uploading the slave station afterwards</param>
        void IMakeService.Initialize(ICoreObject controllerTarget, IList<ICoreObject> items, bool isLibraryUpload)
        {
            // All three Initialize overloads end in ExplicitInitialize; the shorter ones pass null
            // items and false for isLibraryUpload.
            ExplicitInitialize(controllerTarget, items, isLibraryUpload);
        }

        /// <summary>
        /// With items null the whole target is set up by calling SetupMakeTree with true; otherwise
        /// only the given items are passed, together with isLibraryUpload. Calling it again for a
        /// different target replaces all state and the subscription.
        /// </summary>
        internal void ExplicitInitialize(ICoreObject controllerTarget, IList<ICoreObject> items = null, bool isLibraryUpload = false)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (!controllerTarget.IsTypeOf(typeof(ControllerTargetData).FullName))
            {
                throw new ArgumentException("The parameter controllerTarget must be a type of ControllerTargetData.");
            }

            // On repeated initialization the previous collections are emptied before the fields
            // are replaced; after Dispose the flag is false, so these Clear calls are skipped on
            // the nulled fields.
            if (m_IsInitialized)
            {
                m_TargetBlocks.Clear();
                m_MakeRelevantItems.Clear();
            }

            m_CoreExtensionFacade = CoreExtensionFacade.Instance;
            m_TargetBlocks = new MakeServiceCollection(controllerTarget);
            // The collection is filled by ExecuteQuery before it is handed to SetupMakeTree and
            // before its ControllerTarget is used for the subscription.
            m_TargetBlocks.ExecuteQuery();

            m_Treebuilder = new TreeBuilder();
            if (items != null)
            {
                m_MakeRelevantItems = m_Treebuilder.SetupMakeTree(m_TargetBlocks, items, false, isLibraryUpload);
            }
            else
            {
                m_MakeRelevantItems = m_Treebuilder.SetupMakeTree(m_TargetBlocks, null, true);
            }

            // Runs after m_TargetBlocks is assigned, because the subscription is scoped to
            // m_TargetBlocks.ControllerTarget.
            SetupNotificationService();

            // Reached only if every step above succeeded; if a step throws during a repeated
            // initialization, the flag keeps its earlier true value.
            m_IsInitialized = true;
        }

        private void SetupNotificationService()
        {
            // Dropping the previous subscription first keeps a single OnBlockNotification
            // registration when Initialize is called more than once.
            m_NotificationService?.UnsubscribeNotification(m_NotificationServiceId);
            m_NotificationService = WorkingContextExtensionFacade.Instance.GetCommonService<IIecplObjectNotificationService>(WorkingContext);
            m_NotificationServiceId = m_NotificationService.SubscribeForObjectsInTarget(NotificationType.Write, IecplObjectChangeTypes.IecplObjectCreated | IecplObjectChangeTypes.IecplObjectDeleted | IecplObjectChangeTypes.IecplObjectAddressChanged, m_TargetBlocks.ControllerTarget, OnBlockNotification);
        }

        /// <summary>
        /// Updates the Make-Service from a IControllerTarget object.
        /// </summary>
        /// <param name="controllerTarget">IControllerTarget object</param>
        void IMakeService.Reinitialize(ICoreObject controllerTarget)
        {
            // Reinitialize does not rebuild the tree; it resets the actions and applies the
            // buffered notifications in a fixed order: deletions, then creations, then address
            // changes.
            if (!m_IsInitialized)
            {
                throw new MakeServiceException("Make-Service was not initialized.");
            }
            // Compares the target objects with Equals, while the other queries compare Id values.
            if (!m_TargetBlocks.ControllerTarget.Equals(controllerTarget))
            {
                throw new MakeServiceException("Make-Service was initialized with a different controller target");
            }

            // The query methods add to Action with |=, so every item is reset to None here;
            // without this reset, flags from the previous make would carry over.
            foreach (MakeServiceItem item in m_TargetBlocks)
            {
                item.Action = MakeAction.None;
            }

            if (m_NotificationBlockDeleted.Count > 0)
            {
                m_Treebuilder.RemoveItemsFromMakeTree(m_NotificationBlockDeleted);
                m_NotificationBlockDeleted.Clear();
            }
            if (m_NotificationBlockCreated.Count > 0)
            {
                // Of the three TreeBuilder calls, only this one replaces m_MakeRelevantItems with
                // its return value.
                m_MakeRelevantItems = m_Treebuilder.IntegrateNewItemsToMakeTree(m_NotificationBlockCreated);
                m_NotificationBlockCreated.Clear();
            }
            if (m_NotificationBlockAddressChanged.Count > 0)
            {
                m_Treebuilder.AdaptAddressInMakeTreeItems(m_NotificationBlockAddressChanged);
                m_NotificationBlockAddressChanged.Clear();
            }
        }

        /// <summary>
        /// Readiness is judged by m_TargetBlocks and not by m_IsInitialized, so after Dispose this
        /// throws MakeServiceException.
        /// </summary>
        IList<ICoreObject> IMakeService.GetDuplicates()
        {
            if (m_TargetBlocks == null)
            {
                throw new MakeServiceException("Make-Service is not initialized.");
            }

            return m_TargetBlocks.DuplicateAddresses;
        }

        /// <summary>
        /// Returns all blocks which must be resolved by selecting all given blocks.
        /// All blocks containing these blocks as dependents are also returned.
        /// </summary>
        /// <param name="scopeObjects">IecplObjects (or IecplBlockObjects) selected for downloading</param>
        /// <param name="prepareMemoryReset"> determines if programBlocks are checked for extension memory usage </param>
        /// <returns>List of IECPLBuilderStatus with all blocks to be resolved.</returns>
        IList<IMakeServiceItem> IMakeService.GetBlocksToCompile(IList<ICoreObject> scopeObjects, bool prepareMemoryReset)
        {
            if (scopeObjects == null)
            {
                throw new ArgumentNullException("scopeObjects");
            }

            if (scopeObjects.Count == 0)
            {
                 throw new ArgumentOutOfRangeException("scopeObjects", " is emtpy");
            }

            // Only the first element is checked, because it alone determines the controller target
            // in GetBlocksToCompile.
            if (scopeObjects[0] == null)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", "scopeObjects[0] is null");
            }

            if (m_TargetBlocks == null)
            {
                throw new MakeServiceException("Make-Service is not initialized.");
            }

            return GetBlocksToCompile(scopeObjects, prepareMemoryReset, false);
        }

        /// <summary>
        /// True only when the scope is non-empty, does not contain the target itself, the target
        /// provides an ISplSwUnitManager, and at least one scope object is a unit. For example, a
        /// scope of one unit on such a target gives true, and a scope holding just the target gives
        /// false.
        /// </summary>
        private bool IsUnitCompile(IList<ICoreObject> scopeObjects, ICoreObject target)
        {
            if(scopeObjects.IsNullOrEmpty() || scopeObjects.Contains(target))
            {
                return false;
            }

            if(m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(target) == null)
            {
                return false;
            }

            return scopeObjects.Any(scopeObject => scopeObject.IsTypeOf(UnitData.FullName));

        }

        /// <param name="prepareMemoryReset"> determines if programBlocks are checked for extension memory usage </param>
        /// <param name="excludeLogMessageItems">determines if log message hw items (PCLogOffLine only) are returned</param>
        internal IList<IMakeServiceItem> GetBlocksToCompile(IList<ICoreObject> scopeObjects, bool prepareMemoryReset, bool excludeLogMessageItems)
        {
            // The target comes from the first scope object only; the other scope objects are not
            // compared with it.
            ICoreObject controllerTarget = GetControllerTarget(scopeObjects[0]);
            if (m_TargetBlocks.ControllerTarget.Id != controllerTarget.Id)
            {
                throw new MakeServiceException("Make-Service was initialized with a different controller target.");
            }

            SplObjectConsistency objectConsistency = new SplObjectConsistency(controllerTarget);
            // A null result from GetAllBlockOfScope is treated below as "no scope filter", so
            // every make-relevant item is considered.
            IList<ICoreObject> allScopeObjects = GetAllBlockOfScope(scopeObjects);
            bool isUnitCompile = IsUnitCompile(scopeObjects, controllerTarget);

            // Fresh scratch lists for this call; the Add helpers below read and fill them, and
            // they are set back to null before returning.
            m_ItemsToBeChecked = new List<MakeServiceItem>();
            m_AddedByHierarchy = new List<ObjectId>();

            //-----------------------------------------------------------------
            // doing consistency check sorted by outer structure
            // installing folder comes first, object belonging to it
            // may be compiled
            //-----------------------------------------------------------------
            foreach (MakeServiceItem makeServiceItem in m_MakeRelevantItems)
            {
                // Items are visited in make-tree order; an item already pulled in by an earlier
                // item's used-by expansion is not checked a second time.
                if (allScopeObjects == null || allScopeObjects.Contains(makeServiceItem.Block))
                {
                    if (!m_ItemsToBeChecked.Contains(makeServiceItem))
                    {
                        // The switch matches exact CheckResult values, so a flag combination other
                        // than the six named members falls through and the item is not added.
                        switch (objectConsistency.CheckConsistency(makeServiceItem, prepareMemoryReset))
                        {
                            case CheckResult.AddSingleItem:
                                AddItemToCheckList(makeServiceItem);
                                break;

                            case CheckResult.AddUsedByObject:
                                AddUsedByObjectToCheckList(makeServiceItem, false);
                                break;

                            case CheckResult.AddUsedByObjectWithItem:
                                AddUsedByObjectToCheckList(makeServiceItem, true);
                                break;

                            case CheckResult.AddHierarchy:
                                AddHierachieToList(makeServiceItem, false);
                                break;

                            case CheckResult.AddHierarchyWithItem:
                                AddHierachieToList(makeServiceItem, true);
                                break;

                            // A block that needs no build is still added with Build when the scope
                            // is a unit compile, so every in-scope block of the unit gets
                            // compiled.
                            case CheckResult.None:
                                if (isUnitCompile)
                                {
                                    makeServiceItem.Action |= MakeAction.Build;
                                    AddItemToCheckList(makeServiceItem);
                                }
                                break;
                        }
                    }
                }
            }
            // Sorted with MakeServiceItem's own ordering, because the used-by expansion appends
            // items out of tree order.
            m_ItemsToBeChecked.Sort();
            // Attention default flag in bitfield is None
            // therefore do not change it afterwards
            // use |= ! only
            List<IMakeServiceItem> result = new List<IMakeServiceItem>();
            // Used-by expansion can add items outside the scope; this pass drops them again. For
            // example, with scope {B}, where A uses B and B's check returns
            // AddUsedByObjectWithItem, both B and A enter the check list, but only B is returned
            // unless A is also in scope. A still keeps its Build flag.
            foreach (MakeServiceItem item in m_ItemsToBeChecked)
            {
                if (allScopeObjects == null  || allScopeObjects.Contains(item.Block))
                {
                    // The comparison is an exact equality, so only an item whose Action is
                    // LogMessage alone is excluded; LogMessage combined with other flags is kept.
                    if (!excludeLogMessageItems || (item.Action != MakeAction.LogMessage))
                    {
                        if (m_MakeRelevantItems.Contains(item))
                        {
                            result.Add(item);
                        }
                    }
                }
            }

            // Clearing the scratch lists keeps the Add helpers from being used outside a query; if
            // an exception occurs above, they stay set until the next query replaces them.
            m_ItemsToBeChecked = null;
            m_AddedByHierarchy = null;
            return result;
        }

        /// <summary>
        /// Uses the object's own target if it has one; an object without a target is accepted only
        /// if it is itself a controller target. Otherwise an ArgumentException is thrown, so this
        /// never returns null.
        /// </summary>
        private static ICoreObject GetControllerTarget(ICoreObject scopeObject)
        {
            ICoreObject controllerTarget = scopeObject.GetTarget();
            if (controllerTarget == null)
            {
                if (scopeObject.IsTypeOf(ControllerTargetData.FullName))
                {
                    controllerTarget = scopeObject;
                }
                else
                {
                    throw new ArgumentException("For scopeObjects is no controller target available.");
                }
            }

            return controllerTarget;
        }

        /// <summary>
        /// Returns all blocks which must be resolved by selecting all given blocks.
        /// </summary>
        /// <param name="scopeObjects">  IecplObjects (or IecplBlockObjects) selected for downloading </param>
        /// <param name="prepareMemoryReset"> determines if programBlocks are checked for extension memory usage </param>
        /// <returns>
        /// List of IECPLBuilderStatus with all blocks to be resolved.
        /// </returns>
        IList<IMakeServiceItem> IMakeService.GetBlocksFromSelection(IList<ICoreObject> scopeObjects, bool prepareMemoryReset)
        {
            if (scopeObjects == null)
            {
                throw new ArgumentNullException("scopeObjects");
            }

            if (scopeObjects.Count == 0)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", " is emtpy");
            }

            if (scopeObjects[0] == null)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", "scopeObjects[0] is null");
            }

            // Does not check m_TargetBlocks against this target. GetAllBlockOfScope still reads
            // m_TargetBlocks for a single controller-target scope or a unit without a unit
            // service.
            ICoreObject controllerTarget = GetControllerTarget(scopeObjects[0]);
            SplObjectConsistency objectConsistency = new SplObjectConsistency(controllerTarget);
            IList<IMakeServiceItem> selectedItems = new List<IMakeServiceItem>();
            IList<ICoreObject> allScopeObjects = GetAllBlockOfScope(scopeObjects);

            if (!allScopeObjects.IsNullOrEmpty())
            {
                foreach (ICoreObject swObject in allScopeObjects)
                {
                    // A new MakeServiceItem is made for each object, so the Action set here never
                    // touches the shared tree items; the result keeps the scope expansion order
                    // and is not sorted.
                    var item = new MakeServiceItem(swObject);
                    // An object is selected if the check asks for any kind of addition, or if its
                    // BuildReason differs from NotAnalyzed after the check, even when the result
                    // is None.
                    if (objectConsistency.CheckConsistency(item, prepareMemoryReset) != CheckResult.None || (item.BuildReason != ConsistencyCheckResult.NotAnalyzed))
                    {
                        item.Action |= MakeAction.Build;
                        selectedItems.Add(item);
                    }
                }
            }

            return selectedItems;
        }

        /// <summary>
        /// Returns all blocks which must be resolved by selecting all given blocks.
        /// </summary>
        /// <param name="scopeObjects">  IecplObjects (or IecplBlockObjects) selected for downloading </param>
        /// <param name="prepareMemoryReset"> determines if programBlocks are checked for extension memory usage </param>
        /// <returns>
        /// List of IECPLBuilderStatus with all blocks to be resolved.
        /// </returns>
        IList<IMakeServiceItem> IMakeService.GetBlocksSortedFromSelection(IList<ICoreObject> scopeObjects, bool prepareMemoryReset)
        {
            if (scopeObjects == null)
            {
                throw new ArgumentNullException("scopeObjects");
            }

            if (scopeObjects.Count == 0)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", " is emtpy");
            }

            if (scopeObjects[0] == null)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", "scopeObjects[0] is null");
            }

            ICoreObject controllerTarget = GetControllerTarget(scopeObjects[0]);
            SplObjectConsistency objectConsistency = new SplObjectConsistency(controllerTarget);
            List<IMakeServiceItem> selectedItems = new List<IMakeServiceItem>();
            IList<ICoreObject> allScopeObjects = GetAllBlockOfScope(scopeObjects);

            if (!allScopeObjects.IsNullOrEmpty())
            {
                // Iterate over m_MakeRelevantItems instead of scopeObjects to get all compilation relevant items in the right order.
                // This can not be guaranteed by scopeObjects, because the topologic order is not available here.
                foreach (MakeServiceItem item in m_MakeRelevantItems)
                {
                    if (allScopeObjects.Contains(item.Block))
                    {
                        if (objectConsistency.CheckConsistency(item, prepareMemoryReset) != CheckResult.None || (item.BuildReason != ConsistencyCheckResult.NotAnalyzed))
                        {
                            item.Action |= MakeAction.Build;
                            selectedItems.Add(item);
                        }
                    }
                }
            }
            // Sorting after collection gives the same ordering used by GetBlocksToCompile.
            selectedItems.Sort();
            return selectedItems;
        }

        /// <summary>
        /// Performes for all blocks
        /// </summary>
        IList<IMakeServiceItem> IMakeService.GetAllBlocksForRebuild(ICoreObject controllerTarget, bool doCompile, bool prepareMemoryReset)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (!controllerTarget.IsTypeOf(typeof(ControllerTargetData).FullName))
            {
                throw new ArgumentException("controllerTarget must be of type ControllerTargetData");
            }

            if (m_TargetBlocks == null)
            {
                throw new MakeServiceException("Make-Service is not initialized.");
            }

            if (!m_TargetBlocks.ControllerTarget.Id.Equals(controllerTarget.Id))
            {
                throw new MakeServiceException("Make-Service was initialized with different controller target.");
            }

            var result = new List<IMakeServiceItem>();
            // Selects items that the make is responsible for or that use other items; items that
            // satisfy neither are left unchanged and are not returned.
            foreach (MakeServiceItem item in m_MakeRelevantItems)
            {
                if (item.IsIecplMakeResponsible || item.Uses.Count != 0)
                {
                    // Action is assigned with = here, not |=, so flags from earlier queries are
                    // replaced. With doCompile true, prepareMemoryReset has no effect.
                    if (doCompile)
                    {
                        item.Action = MakeAction.Build | MakeAction.Download;
                    }
                    else
                    {
                        item.Action = MakeAction.Build;
                        if (prepareMemoryReset)
                        {
                            // Only blocks whose interface reports extension memory use get the
                            // CoreMemoryExceeded reason and the Download action added on top of
                            // Build.
                            IBLBlockInterfaceInternal blockInterface = item.Block.GetService<IBLBlockInterface>() as IBLBlockInterfaceInternal;
                            if (blockInterface != null && blockInterface.IsExtensionMemoryUsed)
                            {
                                item.BuildReason |= ConsistencyCheckResult.CoreMemoryExceeded;
                                item.Action |= MakeAction.Build | MakeAction.Download;
                            }
                        }
                    }
                    result.Add(item);
                }
            }

            result.Sort();
            return result;
        }

        IList<IMakeServiceItem> IMakeService.GetCodeBlocksForCalleeListCheck(ICoreObject controllerTarget, IList<ICoreObject> scopeObjects)
        {
            var result = new List<IMakeServiceItem>();
            // A null or empty scope yields an empty list instead of an exception, unlike the other
            // scope-taking queries.
            if (scopeObjects == null || scopeObjects.Count == 0)
            {
                return result;
            }

            // Everything is taken when the scope is exactly the target object, by reference, or
            // when the target has no unit manager; with a unit manager, only the blocks of the
            // given scope are used.
            bool takeAll = ((scopeObjects.Count == 1 && scopeObjects[0] == controllerTarget)
                            || m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(controllerTarget) == null );
                  
            if(takeAll) 
            {
                // The call to GetAllBlocksForRebuild sets Action to Build on every returned tree
                // item, including those dropped by the code-block filter, as a side effect of this
                // query.
                result.AddRange(((IMakeService)this).GetAllBlocksForRebuild(controllerTarget, false, false).Where(makeItem => makeItem.CoreObject.IsTypeOf(CodeBlockData.FullName)));
            }
            else
            {
                IList<ICoreObject> allScopeObjects = GetAllBlockOfScope(scopeObjects);
                // In this branch the items are newly created rather than taken from the tree, so
                // they carry no action or used-by data from the tree.
                result.AddRange(allScopeObjects.Where(block => block.IsTypeOf(CodeBlockData.FullName)).Select(block => new MakeServiceItem(block)));
            }

            return result;
        }

        /// <summary>
        /// Adds the localRootItem to the list to be checked.
        /// localRootItem is a parent object such as a Prog or IECPLDataBlock
        /// It is necessary to add all used by elements to the list to make sure to compile the structures.
        /// If AddItemToList is true, the object is compiled.
        /// For the used by elements AddHierachieToList is called.
        /// </summary>
        private void AddHierachieToList(MakeServiceItem localRootItem, bool addItemToList)
        {
            // Only ids of items added with addItemToList true are recorded, so the root of a plain
            // AddHierarchy result is not recorded and is not added itself.
            if (m_AddedByHierarchy.Contains(localRootItem.Block.Id))
            {
                return; //already added
            }

            if (addItemToList)
            {
                AddItemToCheckList(localRootItem);
                // The id is recorded before the used-by items are visited, so a cycle back to an
                // item already recorded ends the recursion.
                m_AddedByHierarchy.Add(localRootItem.Block.Id);
            }
            // For example, with C used by B and B used by A, AddHierarchy on C marks B and A with
            // Build and adds both, while C itself stays out unless the result includes the item
            // flag.
            if (localRootItem.UsedBy.Count > 0)
            {
                foreach (MakeServiceItem usedBy in localRootItem.UsedBy)
                {
                    usedBy.Action |= MakeAction.Build;
                    AddHierachieToList(usedBy, true);
                }
            }
        }

        /// <summary>
        /// Sorts all IecplObject by using outer structure
        /// </summary>
        /// <param name="scopeObjects"> all IecplObjects - IecplBlockObject will be Sorted </param>
        IList<ICoreObject> IMakeService.SortBlocksToCompile(IList<ICoreObject> scopeObjects)
        {
            if (scopeObjects == null)
            {
                throw new ArgumentNullException("scopeObjects");
            }

            if (scopeObjects.Count == 0)
            {
                throw new ArgumentOutOfRangeException("scopeObjects", " is emtpy");
            }

            if (scopeObjects[0] == null)
            {
                throw new ArgumentNullException("scopeObjects", "scopeObjects[0] is null");
            }

            ICoreObject rootObject = GetControllerTarget(scopeObjects[0]);

            if (rootObject == null)
            {
                throw new ArgumentException("For scopeObjects is no controller target available.");
            }

            if (m_TargetBlocks == null)
            {
                throw new MakeServiceException("Make-Service is not initialized.");
            }
            if (m_TargetBlocks.ControllerTarget.Id != rootObject.Id)
            {
                throw new MakeServiceException("Make-Service was initialized with different controller target.");
            }

            // A single object is returned as the same list instance, without a lookup or a check
            // that it is a make-relevant block.
            if (scopeObjects.Count == 1)
            {
                return scopeObjects;
            }

            m_ItemsToBeChecked = new List<MakeServiceItem>();
            m_AddedByHierarchy = new List<ObjectId>();

            // Get all block objects in the scopes
            foreach (ICoreObject item in scopeObjects)
            {
                MakeServiceItem makeTreeItem;
                // Objects that have no item in the collection, or whose item is not make-relevant,
                // are dropped from the result.
                if (m_TargetBlocks.TryGetMakeServiceItem(item, out makeTreeItem))
                {
                    if (m_MakeRelevantItems.Contains(makeTreeItem))
                    {
                        AddItemToCheckList(makeTreeItem);
                    }
                }
            }

            // The output order comes only from the items' sort order, not from the order of
            // scopeObjects.
            m_ItemsToBeChecked.Sort();

            var result = new List<ICoreObject>();
            foreach (var item in m_ItemsToBeChecked)
            {
                if (m_MakeRelevantItems.Contains(item))
                {
                    result.Add(item.Block);
                }
            }

            m_ItemsToBeChecked = null;
            m_AddedByHierarchy = null;

            return result;
        }

        ICoreObject[] IMakeService.GetBlocksByAddress(BlockClass addressType, ushort addressNumber)
        {
            // Data blocks and library blocks are never looked up by address; for them, and for any
            // address with no match, an empty array is returned.
            switch (addressType)
            {
                case BlockClass.DataBlock:
                case BlockClass.LibraryBlock:
                    break;
                default:
                    // The key joins the enum member name and the number, for example
                    // LibraryTypeInstanceDataBlock and 3 give "LibraryTypeInstanceDataBlock3".
                    var address = string.Format("{0}{1}", addressType, addressNumber);
                    List<ICoreObject> blocksWithSameAddress;
                    if (m_TargetBlocks.TryGetBlocksByAddress(address, out blocksWithSameAddress))
                    {
                        // Blocks already marked deleted are filtered out, because the collection
                        // is not updated until Reinitialize applies the buffered notifications.
                        return blocksWithSameAddress.Where(obj => !obj.IsDeleted).ToArray();
                    }
                    break;
            }

            return new ICoreObject[0];
        }

        MakeServiceCounter IMakeService.GetMakeServiceCounter()
        {
            return m_TargetBlocks.GetMakeServiceCounter();
        }
        #endregion IMakeService Members

        //Methods of IMakeServiceHelper
        #region IMakeServiceHelper Members

        IMakeServiceItem IMakeServiceHelper.GetMakeServiceItemForObject(ICoreObject iecplObject)
        {
            MakeServiceItem makeServiceItem = null;

            // Only code blocks, data blocks, user types and classes get an item, and it is a new
            // one, not the tree's; any other object returns null.
            if (iecplObject.IsTypeOf(CodeBlockData.FullName) || iecplObject.IsTypeOf(DataBlockData.FullName) || iecplObject.IsTypeOf(UserTypeData.FullName) || iecplObject.IsTypeOf(ClassData.FullName))
            {
                makeServiceItem = new MakeServiceItem(iecplObject);
            }

            return makeServiceItem;
        }

        #endregion IMakeServiceHelper Members

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> the method is called in the context of Dispose().</param>
        protected virtual void Dispose(bool disposing)
        {
            // Called with false there is nothing to release, because all fields hold managed
            // objects.
            if (!disposing)
            {
                return;
            }

            // Removes the subscription so no more notifications are buffered into the lists
            // cleared below.
            m_NotificationService?.UnsubscribeNotification(m_NotificationServiceId);
            m_NotificationService = null;
            m_NotificationBlockCreated.Clear();
            m_NotificationBlockDeleted.Clear();
            m_NotificationBlockAddressChanged.Clear();

            m_MakeRelevantItems = null;
            m_TargetBlocks      = null;
            // With the flag false, Reinitialize throws and a later Initialize starts over, without
            // clearing the nulled collections.
            m_IsInitialized     = false;

            m_ItemsToBeChecked  = null;
            m_AddedByHierarchy  = null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //Methods for the depth- and wide-search
        #region Depth- and Wide-Search

        /// <summary>
        /// Checks localRootItem and adds all uses to the list to be checked.
        /// The localRootItem can be used in several blocks.
        /// In this case all blocks must be compiled to make sure that the code with the references is correct.
        /// All used by elements are added to the list to be checked.
        /// </summary>
        private void AddUsedByObjectToCheckList(MakeServiceItem localRootItem, bool takeSingleItem)
        {
            // Skips an item already widened through the hierarchy in this query; this method
            // itself records no ids, so it only guards against AddHierachieToList.
            if (m_AddedByHierarchy.Contains(localRootItem.Block.Id))
            {
                return; //already added
            }

            if (takeSingleItem)
            {
                AddItemToCheckList(localRootItem);
            }

            // Goes one level deep only: the direct users of localRootItem get Build and are added,
            // but their own users are not visited.
            if (localRootItem.UsedBy.Count > 0)
            {
                foreach (MakeServiceItem usedBy in localRootItem.UsedBy)
                {
                    usedBy.Action |= MakeAction.Build;
                    AddItemToCheckList(usedBy);
                }
            }
        }

        private void AddItemToCheckList(MakeServiceItem item)
        {
            // A linear Contains check keeps each item once; this is the only way items enter
            // m_ItemsToBeChecked.
            if (!m_ItemsToBeChecked.Contains(item))
            {
                m_ItemsToBeChecked.Add(item);
            }
        }

        private IList<ICoreObject> GetAllBlockOfScope(IList<ICoreObject> scopeObjects)
        {
            // A scope that is just the controller target expands to all software objects of the
            // target, and any folder structure is skipped.
            if ((scopeObjects.Count == 1) && scopeObjects[0].IsTypeOf(ControllerTargetData.FullName))
            {
                return m_TargetBlocks.GetSwObjectsFromControllerTarget();
            }

            IList<ICoreObject> selectedSwObjectList = new List<ICoreObject>();
            foreach (ICoreObject scopeObject in scopeObjects)
            {
                // The subtype is read for every scope object before the folder test, so even
                // non-folder objects must provide ICoreAttributes.
                string subtype = scopeObject.GetAttributeSet<ICoreAttributes>().Subtype;
                // A system folder other than the program units folder is replaced by its parent
                // object, so selecting such a folder selects its parent's content.
                if (scopeObject.IsTypeOf(FolderData.FullName) && IsSystemFolder(scopeObject) && !subtype.Equals("ProgramUnitsFolder"))
                {
                    ICoreObject parent = scopeObject.GetParent();
                    if (!selectedSwObjectList.Contains(parent))
                    {
                        selectedSwObjectList.Add(parent);
                    }
                }
                else
                {
                    if (!selectedSwObjectList.Contains(scopeObject))
                    {
                        selectedSwObjectList.Add(scopeObject);
                    }
                }
            }

            List<ICoreObject> swObjectList = new List<ICoreObject>();
            foreach (ICoreObject scopeObject in selectedSwObjectList)
            {
                // A software object reached through two selected objects, such as a folder and a
                // block inside it, is listed only once.
                GetAllSWObjectDataOf(scopeObject, ref swObjectList);
            }

            return swObjectList;
        }

        /// <summary>
        /// False when the object has no business logic connector or its folder business logic is
        /// not an IFolder; only an IFolder that reports IsSystemfolder returns true.
        /// </summary>
        private bool IsSystemFolder(ICoreObject folder)
        {
            IFolder             folderBl = null;
            IBusinessLogicConnector blc = folder as IBusinessLogicConnector;
            if (blc != null)
            {
                folderBl = blc.GetBusinessLogic("Siemens.Automation.DomainServices.FolderService.FolderBL") as IFolder;
            }

            return folderBl != null && folderBl.IsSystemfolder;
        }

        /// <summary>
        /// Depth-first walk that adds software objects once each, descending into class methods,
        /// folder elements and unit contents. The branches are exclusive, so an object counted as a
        /// software object is never treated as a folder.
        /// </summary>
        private void GetAllSWObjectDataOf(ICoreObject scopeObject, ref List<ICoreObject> refList)
        {
            IList<ICoreObject> folderContentObjects = null;
            if (scopeObject.IsTypeOf(SWObjectData.FullName))
            {
                if (!refList.Contains(scopeObject))
                {
                    refList.Add(scopeObject);
                }

                if (scopeObject.IsTypeOf(ClassData.FullName))
                {
                    folderContentObjects = scopeObject.GetLinkedObjects(ClassData.Methods, GetLinkedObjectsFlags.ReadWrite).ToArray();
                }
            }
            else if (scopeObject.IsTypeOf(FolderData.FullName))
            {
                folderContentObjects = scopeObject.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.ReadWrite).ToArray();
            }
            //unit service support must be used
            else if (scopeObject.IsTypeOf(BaseUnitData.FullName))
            {
                var unitService = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(scopeObject);
                if (unitService != null)
                {
                    // For a unit with a unit service, only code elements are examined, and data
                    // blocks, library blocks and library-type instance data blocks are skipped.
                    // These elements are added directly and not walked further.
                    var codeElements = unitService.GetUnitElementsByTypes(SplUnitCodeElementType.CodeBlock);
                    foreach (var codeElement in codeElements)
                    {
                        IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(codeElement.CoreObject);
                        if (iecplObject != null)
                        {
                            if (iecplObject.Blocktype != BlockClass.DataBlock && iecplObject.Blocktype != BlockClass.LibraryBlock && iecplObject.Blocktype != BlockClass.LibraryTypeInstanceDataBlock
                                && !refList.Contains(codeElement.CoreObject))
                            {
                                refList.Add(codeElement.CoreObject);
                            }
                        }
                    }
                }
                else
                {
                    // A unit without a unit service falls back to all software objects of the
                    // target, which are then walked like folder content.
                    folderContentObjects = m_TargetBlocks.GetSwObjectsFromControllerTarget();
                }
            }

            if (folderContentObjects != null)
            {
                foreach (ICoreObject childObject in folderContentObjects)
                {
                    GetAllSWObjectDataOf(childObject, ref refList);
                }
            }
        }

        #endregion Depth- and Wide-Search

        /// <summary>
        /// Flag values built from three bits, so that the "WithItem" members add the single-item
        /// bit to the base action.
        /// </summary>
        [Flags]
        internal enum CheckResult
        {
            None = 0,
            AddSingleItem = 1,
            AddUsedByObject = 1 << 1,
            AddUsedByObjectWithItem = AddUsedByObject | AddSingleItem,
            /// <summary>
            /// The shift binds tighter than the OR, so AddHierarchy is 4 or 2, which is 6, and
            /// AddHierarchyWithItem is 7; AddUsedByObjectWithItem is 3.
            /// </summary>
            AddHierarchy = 1 << 2 | AddUsedByObject,
            AddHierarchyWithItem = AddHierarchy | AddSingleItem
        }
    }
}
