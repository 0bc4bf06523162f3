/*
 * Keeps a cache of a controller's online blocks and pairs each one with its offline counterpart in
 * the project. The constructor resolves the offline target and its working context, then builds a
 * match service over an offline block set and an online block set, and subscribes to five
 * notification types for the online target. Lookups and cache updates run inside
 * InvokeOnlineCommand, and most of them sit between Connect and Disconnect calls. Cache entries
 * are keyed by block type and number packed into one int. Offline edits and online-state changes
 * arrive as notifications and trigger a rematch, a refresh of the target info cache, or a reset
 * when the target goes offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Matching;
using Siemens.Welrator.Lang.Online.Matching.Sets;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.OfferedServices;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Caches the online blocks of a target.
    /// </summary>
    internal class OnlineTargetCache : LifelistTargetCache,
        INotificationConsumer<OnlineContentChangeNotification>,
        INotificationConsumer<OfflineBlockChangeNotification>,
        INotificationConsumer<OnlineTargetOnlineStateNotification>,
        INotificationConsumer<OfflineFingerprintChangeNotification>,
        INotificationConsumer<OfflineOBEventChangeNotification>
    {
        #region Private data
        // The watching controller of offline instance.
        private readonly ICoreObject m_OfflineControllerTarget;

        // The transient working context which wraps the offline controller target.
        private readonly IWorkingContext m_WorkingContextOffline;

        /// <summary>
        /// Built once in InitMatchService from the offline and online block sets. It creates match
        /// contexts for online changes, rematches offline change sets, and is cleared when the
        /// target goes offline.
        /// </summary>
        private IMatchService<ISoftwareBlock, ISoftwareBlock> m_matchService;

        /// <summary>
        /// Kept so that UnsubscribeFromNotifications uses the same registry that
        /// SubscribeToNotifications registered with, and so that online match contexts can
        /// subscribe through it.
        /// </summary>
        private IOnlineNotificationRegistryService m_notificationRegistryService;

        /// <summary>
        /// The offline target in its interface form, handed to the offline block set. The core
        /// object form in m_OfflineControllerTarget serves folder lookups and priority lists.
        /// </summary>
        private readonly ISwControllerTarget m_offlineTarget;

        /// <summary>
        /// Consulted for each block being created. A block whose extended header it reports as
        /// disabled gets no online core object.
        /// </summary>
        private readonly ICfcPlusFilter m_cfcPlusFilter;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineTargetCache"/> class.
        /// </summary>
        /// <param name="onlineTarget">The online controller target.</param>
        /// <param name="offlineTarget">The offline controller target.</param>
        /// <param name="workingContext">The WorkingContext of the online controller target.</param>
        internal OnlineTargetCache(ISwControllerClassicTarget onlineTarget, ISwControllerClassicTarget offlineTarget, IWorkingContext workingContext)
            : base(onlineTarget, workingContext)
        {
            // This check runs only after the base constructor has already run with the online
            // target.
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }

            m_offlineTarget = offlineTarget;
            m_OfflineControllerTarget = ((ICoreObjectConvertible)offlineTarget).ToCoreObject();
            // The offline working context feeds the block service and the block info provider in
            // InitMatchService, and GetOfflineWorkingContext returns it.
            m_WorkingContextOffline = GetWorkingContextFromObject(m_OfflineControllerTarget, true);
            m_cfcPlusFilter = workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.ICfcPlusFilter") as ICfcPlusFilter;

            // Must run last: InitMatchService reads m_WorkingContextOffline and m_offlineTarget,
            // which are assigned just above.
            Init();
        }

        private void Init()
        {
            var requiredServiceProvider = this.IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IRequiredServiceProvider") as IRequiredServiceProvider;

            InitMatchService(requiredServiceProvider);

            // Subscription comes after the match service exists, because the notification handlers
            // call into m_matchService.
            SubscribeToNotifications();
        }

        private void InitMatchService(IRequiredServiceProvider requiredServiceProvider)
        {
            var offlineCheckService = requiredServiceProvider.LoadOfflineOnlineMatchService(IWorkingContext);
            // Both converters turn a software block into its core object, so the compare manager
            // works on core objects on both sides.
            var compareManager = requiredServiceProvider.LoadIECPLCompareManager<ISoftwareBlock, ISoftwareBlock>(IWorkingContext, obj => ((ICoreObjectConvertible)obj).ToCoreObject(), obj => ((ICoreObjectConvertible)obj).ToCoreObject());
            var blockService = requiredServiceProvider.LoadBlockService(m_WorkingContextOffline);
            var blockInfoProvider = requiredServiceProvider.GetBlockInfoProvider(m_WorkingContextOffline);
            var onlineBlockService = IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.IOnlineBlockService") as Siemens.Welrator.Lang.Online.OfferedServices.IOnlineBlockService;
            // The offline side is read through the block service of the offline working context.
            // The online side below is read through the online block service for OnlineTarget.
            IMatchingObjectSet<ISoftwareBlock> offlineBlockSet = new OfflineTargetBlockSet(blockService, m_offlineTarget);
            IMatchingObjectSet<ISoftwareBlock> onlineBlockSet = new OnlineTargetBlockSet(onlineBlockService, OnlineTarget);

            m_matchService = MatchServiceFactory.CreateClassicBlockMatchService(offlineBlockSet, onlineBlockSet, blockInfoProvider, offlineCheckService, compareManager);
        }

        private void SubscribeToNotifications()
        {
            var notificationService = this.IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Notifications.INotificationService");
            m_notificationRegistryService = notificationService as IOnlineNotificationRegistryService;

            // All five subscriptions are keyed on OnlineTarget with this instance as consumer.
            // UnsubscribeFromNotifications must remove the same five pairs.
            m_notificationRegistryService.Subscribe<OnlineContentChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Subscribe<OfflineBlockChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Subscribe<OnlineTargetOnlineStateNotification>(OnlineTarget, this);
            m_notificationRegistryService.Subscribe<OfflineFingerprintChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Subscribe<OfflineOBEventChangeNotification>(OnlineTarget, this);
        }

        private void UnsubscribeFromNotifications()
        {
            m_notificationRegistryService.Unsubscribe<OnlineContentChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Unsubscribe<OfflineBlockChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Unsubscribe<OnlineTargetOnlineStateNotification>(OnlineTarget, this);
            m_notificationRegistryService.Unsubscribe<OfflineFingerprintChangeNotification>(OnlineTarget, this);
            m_notificationRegistryService.Unsubscribe<OfflineOBEventChangeNotification>(OnlineTarget, this);
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// An empty override, so the base implementation of this call does nothing for this cache.
        /// </summary>
        internal override void DeleteDepandantOnlineObjects()
        {
        }

        /// <summary>
        /// Validates the block, lets the base create the core object and requires a non-null
        /// result. The result is captured in a local because it is produced inside the
        /// InvokeOnlineCommand lambda.
        /// </summary>
        protected override ICoreObject Internal_CreateOnlineCoreBlock(IOamBlock onlineBlock)
        {
            ICoreObject createdOnlineCoreObject = null;
            InvokeOnlineCommand(() =>
            {
                if (onlineBlock == null)
                {
                    throw new BlockLogicException("onlineBlock instance isn't supposed to be null!");
                }

                if (ProgramBlockFolder == null)
                {
                    throw new BlockLogicException("Program block folder instance isn't supposed to be null!");
                }

                // An early return leaves createdOnlineCoreObject null. Callers then receive null
                // for a filtered block instead of an exception.
                if (m_cfcPlusFilter.IsBlockDisabled(onlineBlock.ExtHeader))
                {
                    return;
                }

                var type = onlineBlock.Type;
                var number = onlineBlock.Number;
                // A type value of 0 or a negative number marks an unusable block and is rejected
                // before anything is created.
                if (type == 0 || number < 0)
                {
                    throw new BlockLogicException("Invalid OMS online block instance");
                }

                createdOnlineCoreObject = base.Internal_CreateOnlineCoreBlock(onlineBlock);

                if (createdOnlineCoreObject == null)
                {
                    throw new BlockLogicException("Fatal: Couldnt' create online core block instance!!!");
                }
            });
            return createdOnlineCoreObject;
        }

        internal override OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
        {
            var errorState = OnlineErrorState.NoError;

            InvokeOnlineCommand(() =>
            {
                // The base result is copied out of the lambda. NoError stays in place only if the
                // lambda never assigns it.
                errorState = base.UpdateDependantOnlineObjects(desiredType);
            });

            return errorState;
        }

        /// <summary>
        /// Returns the number of blocks found, or -1 when the base lookup fails or
        /// CheckOfflineBlocks reports a missing offline link.
        /// </summary>
        internal override int GetBlockObjects(BlockClass type, out IList foundBlocks)
        {
            int retval = -1;
            IList foundBlockList = null;

            InvokeOnlineCommand(() =>
            {
                if (base.GetBlockObjects(type, out foundBlockList) < 0)
                {
                    return;
                }

                if (CheckOfflineBlocks() != OnlineErrorState.NoError)
                {
                    return;
                }

                retval = foundBlockList.Count;
            });

            // A lambda cannot capture an out parameter, so the list goes through a local. It can
            // be non-null even when -1 is returned, namely when the base filled it and the offline
            // check then failed.
            foundBlocks = foundBlockList;

            return retval;
        }

        internal override ICoreObject GetBlockObject(BlockClass type, int number)
        {
            ICoreObject onlineCoreBlock = null;
            InvokeOnlineCommand(() =>
            {
                // Only OB, FB, FC, SFB, SFC and DB are read. Any other class returns null without
                // connecting.
                if ((type != BlockClass.OB) && (type != BlockClass.FB) && (type != BlockClass.FC) && (type != BlockClass.SFB) &&
                    (type != BlockClass.SFC) && (type != BlockClass.DB))
                {
                    return;
                }

                if (Connect() != OnlineErrorState.NoError)
                {
                    return;
                }

                // The header is accessed first and the block is then fetched from the connection.
                // Both must succeed before the cache is touched.
                bool success = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(type, number);
                IOamBlock iOamBlock = GetOnlineBlock(SPS7Connection.Blocks, type.ToOamBlockType(), number);

                if (success && (iOamBlock != null))
                {
                    // The type goes into the upper 16 bits and the number's low 16 bits into the
                    // lower half. For example, type value 2 and number 17 give 2<<16 | 17 =
                    // 131089. Number 65553 masks to 17 as well, so it maps to the same key.
                    int dictKey = (int)type << 16;
                    dictKey |= (number & 0x00FFFF);
                    if (!Dictionary.TryGetValue(dictKey, out onlineCoreBlock))
                    {
                        // Create a new instance of online core block.
                        onlineCoreBlock = Internal_CreateOnlineCoreBlock(iOamBlock);
                        // Checked again before Add, so Add never runs for a key that is already
                        // present after creation.
                        if (!Dictionary.ContainsKey(dictKey))
                        {
                            Dictionary.Add(dictKey, onlineCoreBlock);
                        }
                    }

                    UpdateOnlineCoreBlockState(onlineCoreBlock);
                }
                // Reached on every path after a successful Connect, so each lookup that connected
                // also disconnects.
                Disconnect();
            });

            return onlineCoreBlock;
        }

        /// <summary>
        /// First tries the paired online object through the indexer. If there is none, it connects,
        /// reads the header for the offline block's type and number, and then reuses or creates the
        /// cached online block.
        /// </summary>
        internal override ICoreObject GetBlockObject(ICoreObject offlineBlockObject)
        {
            ICoreObject onlineBlockObject = null;

            InvokeOnlineCommand(() =>
            {
                onlineBlockObject = this[offlineBlockObject];

                if (onlineBlockObject != null)
                {
                    return;
                }

                onlineBlockObject = null;

                if (Connect() != OnlineErrorState.NoError)
                {
                    return;
                }

                var genBlockSourceData = offlineBlockObject.GetAttributeSet<IGeneralBlockSourceData>();
                // Without general source data there is no type or number to read, so the
                // connection is closed before the early return.
                if (genBlockSourceData == null)
                {
                    Disconnect();
                    return;
                }

                bool success = ((IOnlineClassicBlockAccess)m_OnlineBlockAccess).AccessHeader(genBlockSourceData.BlockType.ToBlockClass(), genBlockSourceData.Number);
                IOamBlock iOamBlock = GetOnlineBlock(SPS7Connection.Blocks, genBlockSourceData.BlockType.ToOamBlockType(),
                    genBlockSourceData.Number);

                if (success && (iOamBlock != null))
                {
                    // Same key packing as in the type-and-number overload, but built from the
                    // offline block's source data.
                    int dictKey = (int)genBlockSourceData.BlockType << 16;
                    dictKey |= (genBlockSourceData.Number & 0x00FFFF);

                    if (!Dictionary.TryGetValue(dictKey, out onlineBlockObject))
                    {
                        // Create a new instance of online core block.
                        onlineBlockObject = Internal_CreateOnlineCoreBlock(iOamBlock);
                        if (!Dictionary.ContainsKey(dictKey))
                        {
                            Dictionary.Add(dictKey, onlineBlockObject);
                        }
                    }
                    else
                    {
                        // A cached entry is reused only if it is paired with this same offline
                        // object. A cached entry with no offline partner is returned without the
                        // instance update.
                        ICoreObject cachedOfflineObject = SplOnlineService.FindOfflineObject(onlineBlockObject);
                        if (cachedOfflineObject != null)
                        {
                            if (cachedOfflineObject.Id.Equals(offlineBlockObject.Id))
                            {
                                // Objects being deleted or already deleted are not refreshed from
                                // the freshly read block.
                                if (!onlineBlockObject.IsDeleting && !onlineBlockObject.IsDeleted)
                                {
                                    // We already have an online block object for the given offline block, so update it.
                                    var businessLogicBlock =
                                        ((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(onlineBlockObject) as IClassicOnlineBlockInternal;
                                    if (businessLogicBlock != null)
                                    {
                                        businessLogicBlock.UpdateInstance(iOamBlock);
                                    }
                                }
                            }
                            else
                            {
                                // The key is taken by an online block paired with a different
                                // offline object, so this offline block gets no online object.
                                onlineBlockObject = null;
                            }
                        }
                    }

                    // The compare state is refreshed only when an object is actually returned.
                    if (onlineBlockObject != null)
                    {
                        UpdateOnlineCoreBlockState(onlineBlockObject);
                    }
                }
                Disconnect();
            });

            return onlineBlockObject;
        }
        #endregion

        #region Overrides.

        /// <summary>
        /// Runs when the background read of the target's blocks completes. It marks every queued
        /// request as finished and then closes the connection.
        /// </summary>
        protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            // No blocklogic interaction allowed at this point, this is invoked from UI/background thread, not from invocation thread!!!
            SynchronizeContext.InvokeIf(IsAlive, () =>
            {
                // We have to invoke this on "Invocation Thread"!
                InvokeOnlineCommand(() =>
                {
                    var request = e.Result as AsyncRequest;

                    // The queue is emptied with the read result, whether it succeeded or not.
                    // Disconnect is called either way.
                    if (request != null)
                    {
                        lock (m_RequestQueueLock)
                        {
                            // The queue is copied first so that requests can be removed from it
                            // while the loop runs.
                            var requestCopy = Requests.ToArray();
                            foreach (var r in requestCopy)
                            {
                                // Every queued request gets the error state of the single finished
                                // read, whichever request started it.
                                r.OnlineErrorState = request.OnlineErrorState;
                                r.Completed = true;
                                Requests.Remove(r);
                            }
                        }
                    }

                    // Runs even when the result is not an AsyncRequest, so the connection is
                    // closed in every case.
                    Disconnect();
                });

            });
        }

        /// <summary>
        /// Resolves the online partner of an offline block. It returns null for blocks with no
        /// online partner type, for user data types and for online objects that are not valid.
        /// </summary>
        private ICoreObject this[ICoreObject offlineCoreBlock]
        {
            get
            {
                if (offlineCoreBlock == null)
                {
                    throw new ArgumentNullException("offlineCoreBlock");
                }

                if (!SplOnlineService.HasOnlinePartnerType(offlineCoreBlock) ||
                    offlineCoreBlock.IsTypeOf(UserTypeData.FullName))
                {
                    return null;
                }

                // Lazy invalidation is requested. A returned object whose compare state is still
                // Unknown is synchronized and updated right here.
                var onlineCoreBlock = SplOnlineService.GetOnlineObject(offlineCoreBlock, true,
                    mode: OnlineCreateMode.LazyInvalidation);

                if (onlineCoreBlock != null)
                {
                    var onlineObjectData = onlineCoreBlock.GetAttributeSet<IOnlineObjectData>();
                    // In this cache, all online blocks are already updated.
                    if (onlineObjectData.OwnCompareState == OnlineCompareState.Unknown)
                    {
                        if (!onlineCoreBlock.IsDeleted && !onlineCoreBlock.IsDeleting)
                        {
                            SynchronizeOfflineOnlineCoreBlocks(offlineCoreBlock, onlineCoreBlock);
                            UpdateOnlineCoreBlock(onlineCoreBlock);
                            UpdateOnlineCoreBlockState(onlineCoreBlock);
                        }
                    }
                    else if (!IsOnlineObjectValid(onlineCoreBlock))
                    {
                        return null;
                    }

                    return onlineCoreBlock;
                }

                return null;
            }
        }


        protected override IWorkingContext GetOfflineWorkingContext()
        {
            return m_WorkingContextOffline;
        }

        /// <summary>
        /// Merges one read block into the cache only while CanContinueMerging holds. A
        /// NullReferenceException during the merge is logged as a read error and produces a null
        /// result.
        /// </summary>
        protected override ICoreObject MergeWithCacheObject(object block, ISet<ICoreObject> allMergedObjects)
        {
            ICoreObject cacheObject = null;
            InvokeOnlineCommandIf(
                () => this.CanContinueMerging(allMergedObjects),
                () =>
                {
                    string blockDescription = string.Empty;
                    try
                    {
                        IOamBlock iBlock = (IOamBlock)block;
                        // Set before the base merge, so the log entry can name the block. It stays
                        // empty if the cast block itself fails before this point.
                        blockDescription = iBlock.Type.ToString() + iBlock.Number.ToString();

                        cacheObject = base.MergeWithCacheObject(block, allMergedObjects);
                    }
                    catch (NullReferenceException)  
                    {
                        var feedbackSvc = ControllerTarget.GetCommonService<IFeedbackService>();
                        var feedbackContext = feedbackSvc.DefaultContext;
                        if (feedbackContext != null)
                        {
                            var messageCellParameters = new MessageCellParameters(null, new object[] { blockDescription });
                            feedbackContext.Log("FeedbackBlocklogic", "BL_ONLINE_CLASSIC_INTERN_READ_ERROR", DisplayStrategy.ErrorWarning, messageCellParameters);
                        }
                    }
                });

            return cacheObject;
        }

        protected override IOnlineMatchContext<ISoftwareBlock, ISoftwareBlock> CreateOnlineMatchContext()
        {
            // A match context is only created while the controller is online. Otherwise null is
            // returned.
            if (SplOnlineService.GetOnlineState(ControllerTarget, true) == TargetOnlineState.Online)
            {
                return m_matchService.CreateMatchContextForOnlineChanges(m_notificationRegistryService, OnlineTarget);
            }

            return null;
        }

        /// <summary>
        /// Rematches offline changes only while online, with event scheduling started around the
        /// match. It then reports through a notification whether online content changed.
        /// </summary>
        private void RematchForOfflineChanges(IEnumerable<ISoftwareBlock> changeSet)
        {
            InvokeOnlineCommand(() =>
            {
                if (SplOnlineService.GetOnlineState(ControllerTarget, true) == TargetOnlineState.Online)
                {
                    // Events raised during matching are collected between StartSchedulingEvents
                    // and StopSchedulingEvents.
                    ControllerTarget.Context.StartSchedulingEvents();

                    bool bOnlineContentChanged = m_matchService.MatchOfflineChanges(changeSet);

                    ControllerTarget.Context.StopSchedulingEvents();

                    SendOnlineContentUpdatedNotification(bOnlineContentChanged);
                }
            });
        }

        /// <summary>
        /// After the base cleanup, CheckOfflineBlocks resets the compare state of the tag table and
        /// user type folders. Both steps run only if merging may continue.
        /// </summary>
        protected override void CleanUpCache(IEnumerable<BlockClass> ignoreTypeFilter, ISet<ICoreObject> allMergedBlocks)
        {
            InvokeOnlineCommandIf(
                () => this.CanContinueMerging(allMergedBlocks),
                () =>
                {
                    base.CleanUpCache(ignoreTypeFilter, allMergedBlocks);
                    CheckOfflineBlocks();
                });
        }

        /// <summary>
        /// Clears the match results and, if a background read is still running, disposes it, waits
        /// and drops the reference.
        /// </summary>
        private void HandleGoingOffline()
        {
            this.m_matchService.Clear();

            // Read into a local so that the busy check and the Dispose call act on the same worker
            // instance.
            var BackgroundWorker = this.AsyncRead;
            if (BackgroundWorker != null && BackgroundWorker.IsBusy)
            {
                // We can directly dispose it, thanks to our cleanup cases.
                // We even don't need to wait for the completed event.
                BackgroundWorker.Dispose();
                // As we disposed it while it was busy, we need to make sure the
                // thread pool thread has really finished.
                System.Threading.Thread.Sleep(500);
                // Set to null to show that is currently no operation anymore.
                this.AsyncRead = null;
            }
        }

        /// <summary>
        /// Routes the base update through InvokeOnlineCommand, as the other cache operations are.
        /// </summary>
        protected override void UpdateOnlineCoreBlock(ICoreObject onlineCoreBlock)
        {
            InvokeOnlineCommand(() =>
            {
                base.UpdateOnlineCoreBlock(onlineCoreBlock);
            });
        }

        protected override IList<KeyValuePair<BlockClass, int>> GetHighPriorityBlocks()
        {
            // We keep the GetHighPriorityBlocks-function simple in that case.
            // because we don't need more - all blocks are loaded already to the target anyway!
            return GetHighPriorityBlocks(m_OfflineControllerTarget);
        }

        /// <summary>
        /// The finally block ensures base.Dispose runs even if unsubscribing throws.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                UnsubscribeFromNotifications();
            }
            finally
            {
                base.Dispose();
            }
        }
        #endregion

        #region Private methods
        private void SynchronizeOfflineOnlineCoreBlocks(ICoreObject offlineCoreBlock, ICoreObject onlineCoreBlock)
        {
            InvokeOnlineCommand(() =>
            {
                // Holds the type and number that become the online block's new identity.
                var genBlkSourceData = offlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();

                // The entry is removed under the online block's current type and number. It is
                // re-added under a key built from the offline block's type and number after the
                // online attributes are overwritten, so afterwards the online block is filed under
                // the offline identity.
                var onlineGenBlkSourceData = onlineCoreBlock.GetAttributeSet<IGeneralBlockSourceData>();
                var oldKey = (int)onlineGenBlkSourceData.BlockType << 16;
                oldKey |= (onlineGenBlkSourceData.Number & 0x00FFFF);
                var key = (int)genBlkSourceData.BlockType << 16;
                key |= (genBlkSourceData.Number & 0x00FFFF);

                // Remove the core object from the cache with the old key
                Dictionary.Remove(oldKey);

                // Update the number and the type from the offline source data

                onlineGenBlkSourceData.BlockType = genBlkSourceData.BlockType;
                onlineGenBlkSourceData.Number = genBlkSourceData.Number;

                // Update the studio name of the online block to match the offline block
                var coreAttributes = onlineCoreBlock.GetCoreAttributes();
                // The name is the block type's text followed by the number. For number 5 it is the
                // type text with "5" appended.
                coreAttributes.Name = onlineGenBlkSourceData.BlockType.ToString() + onlineGenBlkSourceData.Number.ToString();

                // Guards Add against a key that another cached block already holds.
                if (!Dictionary.ContainsKey(key))
                {
                    Dictionary.Add(key, onlineCoreBlock);
                }
            });
        }

        /// <summary>
        /// The only failure is a missing offline target. Otherwise the tag table folder and the
        /// user type folder, where present, are marked NoComparision and NoError is returned.
        /// </summary>
        private OnlineErrorState CheckOfflineBlocks()
        {
            // check for Online/Offline Link
            if (m_OfflineControllerTarget == null)
            {
                return OnlineErrorState.NoConsistentLink;
            }

            var symFolder = IFolderService.GetAppropriateFolder(m_OfflineControllerTarget, EAMTZTagTableData.FullName, false, false);
            if (symFolder != null)
            {
                SetTagFolderCompareState(symFolder, OnlineCompareState.NoComparision);
            }

            var udtFolder = IFolderService.GetAppropriateFolder(m_OfflineControllerTarget, UserTypeData.FullName, false, false);
            if (udtFolder != null)
            {
                SetTagFolderCompareState(udtFolder, OnlineCompareState.NoComparision);
            }

            return OnlineErrorState.NoError;
        }

        /// <summary>
        /// Wraps the virtual state update in InvokeOnlineCommand so that subclasses override only
        /// the invoked body.
        /// </summary>
        private void UpdateOnlineCoreBlockState(ICoreObject onlineCoreBlock)
        {
            InvokeOnlineCommand(() => InvokedUpdateOnlineCoreBlockState(onlineCoreBlock));
        }

        /// <summary>
        /// Leaves invalid online objects untouched. For valid ones the compare manager is run with
        /// no explicit partner and its OnlineCompareState becomes the object's own compare state.
        /// </summary>
        protected virtual void InvokedUpdateOnlineCoreBlockState(ICoreObject onlineCoreBlock)
        {
            if (!IsOnlineObjectValid(onlineCoreBlock))
            {
                return;
            }

            var onlineObjectData = onlineCoreBlock.GetAttributeSet<IOnlineObjectData>();
            // The online core block updated, it is possible that the state has changed, so apply it
            onlineObjectData.OwnCompareState = this.IECPLCompareManager.Compare(onlineCoreBlock, null, plcContentRelevantPlcComparer: null).OnlineCompareState;
        }
        #endregion // Private methods

        #region Notification handling

        public void OnNotify(OnlineContentChangeNotification notification)
        {
            // A failed connection with read access means the notification is dropped without
            // starting an update.
            if (Connect(NeededProtectionLevel.ReadAccess, true) == OnlineErrorState.NoError)
            {
                // Starts the update with no type filter and an empty callback, then disconnects
                // right after the call returns.
                BeginUpdateDependantOnlineObjects(null, (result) => { }, null);
                Disconnect();
            }
        }

        public void OnNotify(OfflineBlockChangeNotification notification)
        {
            // Notifications that arrive while a merge is in progress are ignored rather than
            // queued.
            if (MergeWithCacheObjectsInProgress)
            {
                return;
            }

            // Added, modified and deleted blocks are flattened into a single change set in that
            // order.
            var changedBlocks = new[] { notification.AddedBlocks, notification.ModifiedBlocks, notification.DeletedBlocks }.SelectMany(x => x);

            RematchForOfflineChanges(changedBlocks);
        }

        public void OnNotify(OnlineTargetOnlineStateNotification notification)
        {
            // Going online refreshes the target info cache, and going offline clears the matching
            // and stops a running background read. Any other transition is ignored.
            if (notification.Transition == OnlineStateTransition.GoingOnline)
            {
                InformTargetInfoCacheForStateTransition(this.ControllerTarget);
            }
            else if (notification.Transition == OnlineStateTransition.GoingOffline)
            {
                HandleGoingOffline();
            }
        }

        /// <summary>
        /// Builds an offline target info data provider for the target and hands it to the shared
        /// target info cache, so that the cached data is refreshed.
        /// </summary>
        private static void InformTargetInfoCacheForStateTransition(ICoreObject onlineTarget)
        {
            var dlcManager = onlineTarget.GetWorkingContext().DlcManager;
            var offlineTargetInfoDataProviderFactory = dlcManager.LoadByDlcId<IOfflineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OfflineTargetInfoDataProviderFactory);
            var offlineTargetInfoDataProvider = offlineTargetInfoDataProviderFactory.CreateTargetInfoDataProvider(onlineTarget);
            var targetInfoCache = dlcManager.LoadByDlcId<ITargetInfoCacheInternal>(DlcIds.Iecpl.BlockLogic.TargetInfoCache);

            targetInfoCache.UpdateData(onlineTarget, offlineTargetInfoDataProvider);
        }

        public void OnNotify(OfflineFingerprintChangeNotification notification)
        {
            // Fingerprint changes and OB event changes both feed the same rematch path as block
            // changes.
            HandleOfflineBlockChanges(notification.Blocks);
        }

        public void OnNotify(OfflineOBEventChangeNotification notification)
        {
            HandleOfflineBlockChanges(notification.Blocks);
        }
        #endregion

        /// <summary>
        /// Applies the same merge-in-progress guard as the block change handler before rematching.
        /// </summary>
        private void HandleOfflineBlockChanges(IEnumerable<ISoftwareBlock> changedBlocks)
        {
            if (MergeWithCacheObjectsInProgress)
            {
                return;
            }

            RematchForOfflineChanges(changedBlocks);
        }
    }
}
