/*
 * Caches the content of an online controller target: it connects, reads blocks, documents and
 * document contents through the client session of a connection surrogate, and it answers content
 * change notifications and card content queries. Connections are reference counted under a lock on
 * the instance. The first Connect runs ConnectCriticalPath, which needs cached target version
 * info, opens the surrogate and initializes the OMSPlus factory and RID service in AfterConnect.
 * Later calls only raise the count, and each Disconnect lowers it, closing everything when it
 * reaches zero. Asynchronous updates queue their requests, run ReadBlocks on a background worker
 * and complete every queued request with one shared result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Plugins;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OMSPlus.Managed.Facet;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Documents.DOLExternal.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Implementation of a target cache for online targets
    /// </summary>
    internal class WFSTargetCache : 
        LifeListPlusTargetCache, 
        INotificationConsumer<OnlineContentChangeNotification>,
        ICardContentInquirer
    {
        #region Private Fields -----------------------------------------------

        /// <summary>
        /// The subscription made in the constructor is undone in Dispose with the same target and
        /// the same consumer cast.
        /// </summary>
        private IOnlineNotificationRegistryService m_notificationRegistryService;
        /// <summary>
        /// Holds the open connection while connection references are outstanding. Its ClientSession
        /// is the session that every read uses. It is set by ConnectCriticalPath and cleared by a
        /// failed connect, by the final Disconnect and by Dispose.
        /// </summary>
        private IPlusCardReaderConnectionSurrogate m_connectionSurrogate;
        private readonly IConnectionService m_connectionService;
        /// <summary>
        /// Counts the successful Connect calls not yet matched by Disconnect. It is read and
        /// changed only inside lock(this) in ConnectWithLock and Disconnect.
        /// </summary>
        private int m_connectRefCount;

        #endregion Private Fields

        #region Private Properties -------------------------------------------

        /// <summary>
        /// Gets the WFS session.
        /// The WFSSession should be not null, before invoking this method.
        /// </summary>
        /// <value>
        /// The WFS session.
        /// </value>
        private ClientSession WFSSession
        {
            get
            {
                // Without a surrogate there is no session. ReadBlocks treats a null session as not
                // connected and returns OnlineErrorState.None.
                if (m_connectionSurrogate == null)
                {
                    return null;
                }

                return m_connectionSurrogate.ClientSession;
            }
        }

        #endregion Private Properties

        #region Constructor --------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="WFSTargetCache"/> class.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="workingContext">The working context.</param>
        public WFSTargetCache(ISwControllerPlusTarget onlineTarget, IWorkingContext workingContext, ICoreExtensionFacade coreExtensionFacade) :
            base(onlineTarget, workingContext, coreExtensionFacade)
        {
            // Used by ConnectCriticalPath for the first connection, and by
            // Connect(protectionLevel, showDialog) to legitimate further connections while one is
            // open.
            m_connectionService = workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IConnectionService") as IConnectionService;

            var notificationService = IWorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Notifications.INotificationService");
            m_notificationRegistryService = notificationService as IOnlineNotificationRegistryService;
            // Subscribing here means OnNotify receives content change notifications for
            // OnlineTarget from construction until Dispose.
            m_notificationRegistryService.Subscribe(OnlineTarget, (INotificationConsumer<OnlineContentChangeNotification>)this);
        }

        #endregion Constructor

        #region Internal Methods and Operators -------------------------------

        /// <summary>
        /// Connects to the target.
        /// </summary>
        /// <param name="desiredType">The desired type.</param>
        /// <returns>
        /// <c>OnlineErrorState.Ok</c> if successfully, 
        /// <c>OnlineErrorState.None</c> if operation has been canceled, 
        /// or any other if an error occured.
        /// </returns>
        /// <exception cref="BlockLogicException">When connecting to the PLC fails.</exception> 
        internal override OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
        {
            // Connect to the PLC
            ConnectResult conResult = Connect();
            // A failed connect is returned without calling Disconnect, because ConnectWithLock
            // raises the reference count only on success.
            if (conResult != ConnectResult.Success)
            {
                return conResult;
            }

            // ReadBlocks runs while the connection reference is held. Its result is returned only
            // after that reference is released.
            conResult = this.ReadBlocks(desiredType);
            Disconnect();
            return conResult;
        }

        /// <summary>
        /// Gets a block object for a given type and number.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="number">The number.</param>
        /// <returns></returns>
        internal override ICoreObject GetBlockObject(BlockClass type, int number)
        {
            ICoreObject blockObject = null;

            // connect to the PLC
            if (Connect() != ConnectResult.Success)
            {
                return null;
            }

            // The finally block releases the reference taken by Connect on every path out of the
            // lookup.
            try
            {
                // Packs the block class and number into one key, with the class in the upper 16
                // bits and the low 16 bits of the number below it. For example, class value 2 and
                // number 5 give 0x20005 (131077). Number 65541 keeps only its low 16 bits, so it
                // also contributes 5.
                int dictionaryKey = (int)type << 16;
                dictionaryKey |= number & 0xffff;
                // Try to find the block in the cache
                Dictionary.TryGetValue(dictionaryKey, out blockObject);
            }
            finally
            {
                // disconnect the connection
                Disconnect();
            }

            // Null when the packed key is not in Dictionary.
            return blockObject;
        }

        /// <summary>
        /// disposing method
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribing first stops further OnNotify calls. The finally block runs
            // base.Dispose even if unsubscribing or disposing the surrogate throws.
            // m_connectRefCount is left unchanged here.
            try
            {
                m_notificationRegistryService.Unsubscribe(OnlineTarget, (INotificationConsumer<OnlineContentChangeNotification>)this);
                m_connectionSurrogate?.Dispose();
                m_connectionSurrogate = null;
            }
            finally
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Read a block from the online target
        /// </summary>
        /// <param name="type">type of the block</param>
        /// <param name="number">number of the block</param>
        /// <param name="readFlags">determines, wether the block is only meta only or full.</param>
        /// <returns>the resulting block instance, or null</returns> 
        internal override object ReadBlock(OamBlockType type, int number, OamBlockReadFlags readFlags)
        {
            OmspBlock simaticBlock = null;

            // connect to the plc
            if (Connect() != ConnectResult.Success)
            {
                return simaticBlock;
            }

            // AfterConnect assigns m_RidService on every first connection, so this check throws
            // only when the connection was established without it.
            if (m_RidService == null)
            {
                throw new BlockLogicException("m_RidService is null. Please call Connect() method first.");
            }

            // The OAM block type is converted to a block class, and the class and number are
            // turned into a resource ID. The factory wraps that ID, with null as its second
            // argument, while the connection is still open.
            var blockRid = GetBlockRid(type.ToBlockClass(), number);

            simaticBlock = OMSPlusFactory.CreateOmspBlockWrapper(blockRid, null);

            // disconnect the connection
            Disconnect();

            return simaticBlock;
        }

        /// <summary>
        /// Gets the documents.
        /// </summary>
        internal override IEnumerable<VelvoTroDocument> GetDocuments()
        {
            // No Connect is made here, so the caller must already hold a connection: WFSSession is
            // null when none is open.
            var plcContentFactory = (VelvoTroContentFactory)IWorkingContext.DlcManager
                .Load(
                    "Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory");
            var locator = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentLocator();
            var root = locator.FindPlcContentOmsValue(this.WFSSession);
            // Plc content is built from the OMS value found in the current session, and the
            // document list is read from the target entity. A missing content object or entity
            // provider yields an empty sequence instead of null.
            var plcContent = plcContentFactory.CreatePlcContent(new PlcContentStore(root));
            var targetEntity = plcContent?.GetEntity(EntityInstanceRid.TargetId);
            var entityAccess = PlcContentFactory.GetEntityProvider<PlcEntityDocuments>(targetEntity);

            return entityAccess?.Documents ?? Enumerable.Empty<VelvoTroDocument>();
        }

        /// <summary>
        /// Returns a dictionary containing all online documents and their contents
        /// </summary>
        /// <returns></returns>
        internal override IReadOnlyDictionary<uint, byte[]> GetOnlineDocumentContent()
        {
            // Like GetDocuments, this uses WFSSession directly, so a connection must already be
            // open.
            var access = OnlineBlockAccess.GetBlockAccess(ControllerTarget, WFSSession);
            // The RID service is created here only when no earlier connection has created it.
            if (m_RidService == null)
            {
                m_RidService = new RidServiceFactory().GetRidService(ControllerTarget);
            }

            // The document container source info RID is accessed through the block access before
            // its proxy object is fetched by the same RID.
            var manager = new DocumentRidManager(m_RidService);
            var rid = manager.GetDocumentContainerEsSourceInfoRid();
            access.AccessBlock(rid);

            var wfsObject = default(Object);
            var error = WFSSession.ProxyObjectRoot.GetObjectFromID((uint)rid, ref wfsObject);
            // A failed object lookup, or a failed data read below, returns null instead of an
            // empty dictionary, so callers must handle null.
            if (error.Failed)
            {
                return null;
            }

            IAsDataMapper dataMapper = SPLOMSPlusObject.Create(ref wfsObject, false);
            // Reads the value for identifier 4683 from the mapped object as a dictionary from uint
            // keys to byte arrays.
            var (dataAccessResult, source) = dataMapper.TryGetData<IReadOnlyDictionary<uint, byte[]>>(4683u);
            if (dataAccessResult.Failed)
            {
                return null;
            }

            return source;
        }

        internal override IAsyncResult BeginUpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredTypes, AsyncCallback callback, object state)
        {
            // While the worker is busy, a new request is only queued. The running read's
            // completion handler completes it with that read's result, and the request takes no
            // connection reference of its own.
            if (AsyncRead.IsBusy)
            {
                AsyncRequest request = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
                lock (m_RequestQueueLock)
                {
                    Requests.Add(request);
                }

                return request;
            }
            // The reference taken here is released by the Disconnect in
            // AsyncGetBlocksOnTargetFinished. If connecting failed, ReadBlocks on the worker finds
            // no session or no initialized factory and reports None or Internal.
            Connect();

            var newRequest = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
            lock (m_RequestQueueLock)
            {
                Requests.Add(newRequest);
            }

            // The request passed here reaches AsyncGetBlocksOnTarget as e.Argument.
            AsyncRead.RunWorkerAsync(newRequest);

            return newRequest;
        }

        protected override void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e)
        {
            AsyncRequest request = e.Argument as AsyncRequest;
            // Runs on the worker thread. The request is handed back through e.Result so the
            // completion handler can copy its error state to the other queued requests.
            request.OnlineErrorState = this.ReadBlocks(request.DesiredTypes);
            e.Result = request;
        }

        protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SynchronizeContext.InvokeIf(
                () => this.IsAlive(),
                (args) =>
                {
                    AsyncRequest request = args.Result as AsyncRequest;

                    // The queued requests are marked completed with the read result, whether it
                    // succeeded or not, and the connection is released.
                    if (request != null)
                    {
                        lock (m_RequestQueueLock)
                        {
                            // The queue is copied with ToArray so that removing entries inside the
                            // loop does not change the collection being enumerated. Every queued
                            // request, including the one that ran, receives the same error state.
                            var requests = Requests.ToArray();
                            foreach (var curRequest in requests)
                            {
                                curRequest.OnlineErrorState = request.OnlineErrorState;
                                curRequest.Completed = true;
                                Requests.Remove(curRequest);
                            }
                        }
                    }

                    // Releases the one reference taken when the worker was started. This also
                    // happens when the result carries no request.
                    Disconnect();
                }, e);
        }

        /// <summary>
        /// Gets the offline working context.
        /// </summary>
        /// <returns></returns>
        protected override IWorkingContext GetOfflineWorkingContext() => IWorkingContext;

        /// <summary>
        /// Get the version of online project
        /// </summary>
        /// <returns>the version of online project</returns>
        protected override string GetProjectVersionString()
        {
            // Requires an open connection, because WFSSession is null without one.
            return this.WFSSession.ClientVersion.ProjectVersionString;
        }
        #endregion Internal Methods and Operators

        #region Private Methods ----------------------------------------------

        internal override ConnectResult Connect()
        {
            // Uses Read protection, no dialog and no legitimator. While a connection is open, a
            // further call only raises the reference count and returns Success.
            return this.ConnectWithLock(NeededProtectionLevel.Read, false, null);
        }

        /// <summary>
        /// Called after connecting to the PLC.
        /// Initialize all services needing an open connection.
        /// </summary>
        private ConnectResult AfterConnect()
        {
            try
            {
                // re-init mddservice if RID/MLFB patch level of MDDS and online target mismatches
                UnInitMDDService();
                // to update the product version compatibility, compare the offline and online target information
                UpdateOnlineVersionInformation();

                // A factory that survived an earlier connection is re-initialized with the new
                // session; otherwise a new one is created.
                if (OMSPlusFactory != null)
                {
                    OMSPlusFactory.Init(this.WFSSession, IWorkingContext, this.ControllerTarget);
                }
                else
                {
                    OMSPlusFactory = new
                        PlcLanguages.BlockLogic.Online.Plus.OMSpFactory(
                            this.WFSSession,
                            IWorkingContext,
                            ControllerTarget,
                            true);
                }

                // A new RID service is obtained on each first connection, so it belongs to the
                // current target.
                m_RidService = new RidServiceFactory().GetRidService(ControllerTarget);

                return ConnectResult.Success;
            }
            catch (BlockLogicException)
            {
                // Only BlockLogicException is caught here. The factory is disposed and an Internal
                // result is returned; any other exception propagates to the caller.
                if (OMSPlusFactory != null)
                {
                    OMSPlusFactory.Dispose();
                    OMSPlusFactory = null;
                }
            }

            return new ConnectResult(OnlineErrorState.Internal);

        }

        protected override void UpdateOnlineVersionInformation()
        {
            this.SynchronizeContext.InvokeIf(() => this.IsAlive(),
                () =>
                {
                    // Only online object data and card reader slot targets get their version
                    // information refreshed; other targets return with nothing changed.
                    if (
                        !ControllerTarget.IsTypeOf(typeof(OnlineObjectData)) &&
                        !ControllerTarget.IsTypeOf(typeof(CardReaderSlotData)))
                    {
                        return;
                    }

                    var manager = ControllerTarget.GetWorkingContext().DlcManager;

                    var providerFactory = manager.LoadByDlcId<BlockLogic.IOnlineTargetInfoDataProviderFactory>(
                        Utilities.DlcIds.Iecpl.BlockLogic.OnlineTargetInfoDataProviderFactory);
                    // The provider reads from the current session. The target info cache it
                    // updates is what ConnectCriticalPath consults on the next first connection.
                    var provider = providerFactory.CreateTargetInfoDataProvider(ControllerTarget, this.WFSSession);

                    var onlineInfoCache = manager.LoadByDlcId<BlockLogic.ITargetInfoCacheInternal>(
                        Utilities.DlcIds.Iecpl.BlockLogic.TargetInfoCache);

                    onlineInfoCache.UpdateData(ControllerTarget, provider);
                });
        }

        /// <summary>
        /// When a connection is already open, the legitimator runs a separate TryConnect with the
        /// requested protection level and dialog setting. Only its result decides whether the
        /// reference count grows.
        /// </summary>
        internal override ConnectResult Connect(NeededProtectionLevel protectionLevel, bool showDialog)
        {
            return this.ConnectWithLock(
                protectionLevel,
                showDialog,
                () =>
                {
                    IConnectionSurrogate surrogate = null;
                    try
                    {
                        var connectResult = m_connectionService.TryConnect(
                            this.OnlineTarget,
                            protectionLevel,
                            showDialog,
                            out surrogate);
                        return connectResult;
                    }
                    finally
                    {
                        // The extra surrogate is disposed even when TryConnect throws, and
                        // m_connectionSurrogate keeps the connection that was opened first.
                        if (surrogate != null)
                        {
                            surrogate.Dispose();
                        }
                    }
                });
        }

        private ConnectResult ConnectWithLock(
            NeededProtectionLevel protectionLevel,
            bool showDialog,
            Func<ConnectResult> existingConnectionLegitimator)
        {
            // Locking on the instance serializes first connection and reference counting with
            // Disconnect, which takes the same lock.
            lock (this)
            {
                // Only the first reference runs the full connect. For example, count 0 and a
                // successful ConnectCriticalPath give 1. A following Connect() with no legitimator
                // gives 2. Two Disconnect calls then bring it back to 0 and close the connection.
                if (m_connectRefCount == 0)
                {
                    var initialConnectResult = this.ConnectCriticalPath(protectionLevel, showDialog);

                    if (initialConnectResult.IsSuccess)
                    {
                        m_connectRefCount++;
                    }
                    
                    return initialConnectResult;
                }

                // A null legitimator counts as success, so further references are granted without
                // contacting the target.
                var furtherConnectResult = existingConnectionLegitimator != null ? existingConnectionLegitimator() : ConnectResult.Success;

                if (furtherConnectResult.IsSuccess)
                {
                    m_connectRefCount++;
                }

                return furtherConnectResult;
            }
        }

        private ConnectResult ConnectCriticalPath(NeededProtectionLevel protectionLevel, bool showDialog)
        {
            // A missing target info cache throws BlockLogicException instead of returning an error
            // result.
            var targetInfoCache = (BlockLogic.ITargetInfoCache)IWorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.TargetInfoCache", false);
            if (targetInfoCache == null)
            {
                throw new BlockLogicException("Couldn't load target info cache instance");
            }

            BlockLogic.VelvoTroVersionInfo plcVersionInfo = null;
            BlockLogic.ITargetInfoContainer targetInfoContainer = targetInfoCache.GetTargetInfoContainer(ControllerTarget);
            if (targetInfoContainer != null)
            {
                plcVersionInfo = targetInfoContainer.VersionInfo;
            }

            // Without cached target info and version info, no connection is attempted and
            // Disconnected is returned.
            if (targetInfoContainer == null || plcVersionInfo == null)
            {
                return new ConnectResult(OnlineErrorState.Disconnected);
            }

            IConnectionSurrogate connectionSurrogate;
            var connectResult = m_connectionService.TryConnect(
                this.OnlineTarget,
                protectionLevel,
                showDialog,
                out connectionSurrogate);

            if (connectResult.IsSuccess)
            {
                // On success the surrogate is kept as a card reader surrogate, and AfterConnect's
                // result becomes the connect result.
                m_connectionSurrogate = (IPlusCardReaderConnectionSurrogate)connectionSurrogate;
                return this.AfterConnect();
            }

            // On failure the surrogate is cleared and any factory is disposed, so no state from an
            // earlier connection remains.
            m_connectionSurrogate = null;

            if (OMSPlusFactory != null)
            {
                OMSPlusFactory.Dispose();
                OMSPlusFactory = null;
            }

            return connectResult;
        }

        /// <summary>
        /// Disconnects from target
        /// </summary>
        /// <exception cref="BlockLogicException">if an error occured while disconnecting</exception>
        internal override void Disconnect()
        {
            lock (this)
            {
                // Each Disconnect undoes one successful Connect. Only the call that brings the
                // count to zero or below closes the surrogate and disposes the factory. The count
                // is then reset to 0, so a Disconnect without a matching Connect leaves it at 0
                // and not negative.
                m_connectRefCount--;
                if (m_connectRefCount > 0)
                {
                    return;
                }

                // Disconnect
                m_connectionSurrogate?.Dispose();
                m_connectionSurrogate = null;
                OMSPlusFactory?.Dispose();
                OMSPlusFactory = null;
                m_connectRefCount = 0;
            }
        }

        /// <summary>
        /// Reads all blocks from target.
        /// Assumes Connect/Disconnect to be called before/after.
        /// </summary>
        /// <exception cref="BlockLogicException">When reading of blocks failed (invokes IExceptionHandler objects if present).</exception>
        protected override OnlineErrorState ReadBlocks(IObjectTypeInfoCollection desiredType)
        {
            // A null session returns None. A null or uninitialized factory returns Internal.
            if (this.WFSSession == null)
            {
                return OnlineErrorState.None;
            }

            if (OMSPlusFactory == null || !OMSPlusFactory.IsInitialized)
            {
                return OnlineErrorState.Internal;
            }

            // Full access legitimation runs through SynchronizeContext with the IsAlive condition.
            // If it was not invoked, Internal is returned; otherwise FuncResult is passed to
            // CacheUpdate as the password.
            var password = this.SynchronizeContext.InvokeIf(() => this.IsAlive(),
                () => this.ILegitimationService.Legitimate(
                    this.WFSSession,
                    NeededProtectionLevel.FullAccess,
                    false));

            if (!password.IsInvoked)
            {
                return OnlineErrorState.Internal;
            }

            // CacheUpdate fills this cache with the online blocks through the factory; a false
            // result maps to Internal.
            if (!CacheUpdate.GetOnlineBlocks(OMSPlusFactory, this, password.FuncResult))
            {
                return OnlineErrorState.Internal;
            }

            return OnlineErrorState.Ok;
        }
        #endregion Private Methods

        public void OnNotify(OnlineContentChangeNotification notification)
        {
            // alright. At this point we know that the PLC content has changed. In order to proceed we just clean all the cache entries.
            this.Disconnect();
            this.CleanUpCache(null, new HashSet<ICoreObject>());
            this.m_DocumentService.CleanupOnlineObjects(this.ControllerTarget);
        }
        bool ICardContentInquirer.HasForceJob(IConnectionSurrogate connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // technically, this will never be the case, as this FPI is only offered by PLUS services via SPL
            if (!(connection is IPlusCardReaderConnectionSurrogate surrogate))
            {
                throw new ArgumentException($"The parameter is not type of {nameof(IPlusCardReaderConnectionSurrogate)}", nameof(connection));
            }
            // Uses the session of the connection passed in, not m_connectionSurrogate, so the
            // check also works on a connection this cache does not hold.
            var session = surrogate.ClientSession;
            return this.CheckSDCardForForceJob(session);
        }
        /// <summary>
        /// Check if force job file exists of the SD card
        /// </summary>
        /// <param name="clientSession"></param>
        /// <returns></returns>
        private bool CheckSDCardForForceJob(ClientSession clientSession)
        {
            // Walks the children of the object with ID 7 and reads identifier 2694 of each child
            // as a byte array. It returns true at the first child whose second byte is 4. Any
            // failed lookup or read returns false at once, even if a later child would match.
            Iterator iterator = new Iterator();
            Object sessionObject = new Object();
            try
            {
                var error = clientSession.ProxyObjectRoot.GetObjectFromID(7u, ref sessionObject);
                if (error.Failed)
                {
                    return false;
                }

                var error_iterator = iterator.InitForEachChildIterator(sessionObject);
                if (error_iterator.Failed)
                {
                    return false;
                }
                else
                {
                    // The loop ends when Next leaves no current object, and false is returned
                    // after the iterator and session object are disposed.
                    while (iterator.CurrentObject != null)
                    {
                        byte[] val = null;
                        using (var value = new Value())
                        {
                            var getError = iterator.CurrentObject.GetVariable(new Aid(2694u), value);
                            if (getError.Failed)
                            {
                                return false;
                            }

                            getError = value.GetValue(ref val);
                            if (getError.Failed)
                            {
                                return false;
                            }
                        }

                        if (val[1] == 4)
                        {
                            return true;
                        }

                        iterator.Next();
                    }

                }
            }
            finally
            {
                // Runs on every return path, including the early true and false results inside the
                // loop.
                iterator?.Dispose();
                sessionObject?.Dispose();
            }

            return false;
        }

        bool ICardContentInquirer.HasSystemData(IConnectionSurrogate connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // technically, this will never be the case, as this FPI is only offered by PLUS services via SPL
            if (!(connection is IPlusCardReaderConnectionSurrogate surrogate))
            {
                throw new ArgumentException($"The parameter is not type of {nameof(IPlusCardReaderConnectionSurrogate)}", nameof(connection));
            }

            var session = surrogate.ClientSession;
            Object controllerContainer = null;
            // True only when the object with ID 2 can be fetched and its attribute 2458 is true.
            // Because && short-circuits, the attribute is not read when the lookup fails.
            return session.ProxyObjectRoot.GetObjectFromID(2u, ref controllerContainer)
                .Succeeded
                   && (bool)OmsPlusBlockUtilities2.GetAttributeValue(controllerContainer, 2458u);
        }
    }
}
