using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;

using Siemens.Automation.AccessService.LinkedDownload.Data.Serialization;
using Siemens.Automation.AccessService.LinkedDownload.Data.UserInterface;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.Util.BL;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.OnlineLogic;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IFolderService = Siemens.Automation.DomainServices.FolderService.IFolderService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Caches online-blocks from a PLC and provides methods for read and compare blocks.
    /// </summary>
    internal abstract class TargetCache : IDisposable, IOnlineNotification, IOnlineTargetCultureService, IOnlineTargetBlockService, IOnlineTargetObjectProvider
    {
        #region Fields

        /// <summary>
        /// Contains all objects loaded depedendent to the related online PLC
        /// </summary>
        private readonly Dictionary<int, ICoreObject> m_OnlineBlockCache = new Dictionary<int, ICoreObject>(0);

        /// <summary>
        /// True if object already disposed.
        /// </summary>
        private bool m_IsDisposed;
        /// <summary>
        /// Cached controller object.
        /// </summary>
        private ICoreObject m_ControllerTarget;
        /// <summary>
        /// Cached target object.
        /// </summary>
        private readonly ISwControllerTarget m_onlineTarget;

        /// <summary>
        /// All pending Async-Requests.
        /// </summary>
        private readonly List<AsyncRequest> m_RequestQueue = new List<AsyncRequest>(0);

        /// <summary>
        /// Block class of data blocks.
        /// </summary>
        private const BlockClass DataBlockClass = (BlockClass)15;

        /// <summary>
        /// Block class of technology objects.
        /// </summary>
        private const BlockClass TechBlockClass = (BlockClass)13;
        #endregion

        protected List<AsyncRequest> Requests
        {
            get
            {
                return m_RequestQueue;
            }
        }

        protected ITargetCacheBackgroundWorker AsyncRead { get; set; }
        protected readonly IWorkingContext m_WorkingContext;
        protected IWorkingContext IWorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        protected IIECPLCompareManager IECPLCompareManager
        {
            get
            {
                return IWorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager") as IIECPLCompareManager;
            }
        }

        protected ISplOnlineService SplOnlineService
        {
            get
            {
                return GetOnlineService(m_WorkingContext);
            }
        }

        /// <summary>
        /// A no-op online service: everything is offline, lookups return null, and registration and
        /// online changes are ignored.
        /// </summary>
        internal class NullOnlineService : ISplOnlineService
        {
            event EventHandler<OnlineStateChangedEventArgs> ISplOnlineService.OnlineStateChanged
            {
                add { }
                remove { }
            }

            event EventHandler<CompareStateChangedEventArgs> ISplOnlineService.CompareStateChanged
            {
                add { }
                remove { }
            }

            bool ISplOnlineService.IsOnline
            {
                get { return false; }
            }

            bool ISplOnlineService.IsOnlineDisconnected
            {
                get { return true; }
            }

            bool ISplOnlineService.IsOnlineObject(ICoreObject instance)
            {
                return false;
            }

            bool ISplOnlineService.HasOnlinePartnerType(ICoreObject offlineObject)
            {
                return false;
            }

            /// <summary>
            /// The offline type is returned unchanged, as there is no online counterpart here.
            /// </summary>
            IObjectTypeInfo ISplOnlineService.GetOnlineType(IObjectTypeInfo offlineType)
            {
                return offlineType;
            }

            bool ISplOnlineService.IsOnlineController(ICoreObject instance)
            {
                return false;
            }

            bool ISplOnlineService.IsOnlineTarget(ICoreObject instance)
            {
                return false;
            }

            bool ISplOnlineService.IsOfflineTarget(ICoreObject instance)
            {
                return false;
            }

            bool ISplOnlineService.IsLifelistNode(ICoreObject instance)
            {
                return false;
            }

            ICoreObject ISplOnlineService.GetOnlineObject(ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode)
            {
                return null;
            }

            ICoreObject ISplOnlineService.CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState)
            {
                return null;
            }

            ICoreObject ISplOnlineService.FindOfflineObject(ICoreObject onlinePartner)
            {
                return null;
            }

            ICoreObject ISplOnlineService.FindOnlineObject(ICoreObject offlinePartner)
            {
                return null;
            }

            void ISplOnlineService.AddOffline2OnlineLink(ICoreObject offline, ICoreObject online)
            {
                // noop;
            }


            void ISplOnlineService.RemoveOffline2OnlineLink(ICoreObject offline, ICoreObject online)
            {
                // noop
            }
            
            ICoreObject ISplOnlineService.FindOfflineTarget(ICoreObject startObject)
            {
                return null;
            }

            ICoreObject ISplOnlineService.FindOnlineTarget(ICoreObject startObject)
            {
                return null;
            }

            ICoreObject ISplOnlineService.FindOfflineController(ICoreObject startObject)
            {
                return null;
            }

            ICoreObject ISplOnlineService.FindOnlineController(ICoreObject startObject)
            {
                return null;
            }
     	 
            IOnlineItemAccess ISplOnlineService.FindOnlineItemProxy(ICoreObject startObject)
            {
                return null;
            }

            void ISplOnlineService.RegisterForOnline(IOnlineNotification notificationTarget)
            {
            }

            void ISplOnlineService.RegisterForOnline(IOnlineNotification notificationTarget, int priority)
            {
            }

            void ISplOnlineService.UnregisterForOnline(IOnlineNotification notificationTarget)
            {
            }

            void ISplOnlineService.GoOnline(ICoreObject offlineTarget)
            {
            }

            bool ISplOnlineService.CanGoOffline(ICoreObject offlineTarget)
            {
                return false;
            }

            void ISplOnlineService.GoOffline(ICoreObject offlineTarget)
            {
            }

            TargetOnlineState ISplOnlineService.GetOnlineState(ICoreObject target)
            {
                return TargetOnlineState.Off;
            }

            TargetOnlineState ISplOnlineService.GetOnlineState(ICoreObject target, bool ignoreHSystem)
            {
                return TargetOnlineState.Off;
            }

            bool ISplOnlineService.IsInCompareMode(ICoreObject offlineItem)
            {
                return false;
            }
        }

        /// <summary>
        /// A detached or detaching context gets a stub that reports offline and finds nothing, so
        /// callers need no null check in that case; otherwise the result is null if the provider
        /// cannot be loaded.
        /// </summary>
        protected static ISplOnlineService GetOnlineService(IWorkingContext workingContext)
        {
            if (workingContext.IsDetached || workingContext.IsDetaching)
                return new NullOnlineService();

            IServiceProvider sp = workingContext.DlcManager.Load(
                "Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
            return (ISplOnlineService)sp?.GetService(typeof(ISplOnlineService));
        }

        protected Siemens.Welrator.Lang.Online.RequiredServices.IConditionalSynchronizeContext SynchronizeContext { get; private set; }

        #region Construction
        /// <summary>
        /// Constructor of the OnlineCache.
        /// </summary>
        /// <param name="onlineTarget">The online target where the online tagfolder shpuld be created.</param>
        internal TargetCache(ISwControllerTarget onlineTarget)
        {
            m_onlineTarget = onlineTarget;
            var controllerCoreObject = onlineTarget.ToCoreObject();
            m_ControllerTarget = controllerCoreObject;

            // Throws ArgumentNullException when the target has no core object.
            m_WorkingContext = GetWorkingContextFromObject(controllerCoreObject);

            SynchronizeContext = m_WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.ThreadSynchronizerContext") as IConditionalSynchronizeContext;
            m_OnlineCommandInvoke = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke")
                as IOnlineCommandInvoke;
            // The invoker is required; without it the constructor throws instead of building a
            // cache that cannot run commands.
            if (m_OnlineCommandInvoke == null)
            {
                throw new BlockLogicException("Could not load IOnlineCommandInvoke service!");
            }
            AsyncRead = new TargetCacheBackgroundWorker
            {
                WorkerSupportsCancellation = true
            };
            AsyncRead.DoWork += AsyncGetBlocksOnTarget;
            AsyncRead.RunWorkerCompleted += AsyncGetBlocksOnTargetFinished;

            var nb = m_WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Notifications.INotificationService")
                as IOnlineNotificationBrokerService;
            // Notifications are scoped to this online target.
            m_NotificationBroker = nb.GetNotificationBroker<OnlineContentUpdatedNotification>(m_onlineTarget);

            // The legitimation service is subscribed once and unsubscribed in Dispose.
            RegisterPermanentEvents();
        }

        #endregion Construction

        #region Online Notification
        private bool ObjectHasOfflinePartner(ICoreObject coreObject, ISplOnlineService onlineService)
        {
            return onlineService.FindOfflineObject(coreObject) != null;
        }

        /// <summary>
        /// Returns only cached objects that have no offline partner, that is online-only ones; a
        /// null filter accepts all of them.
        /// </summary>
        public virtual List<IBrowsable> GetRequestedOnlineOnlys(IBrowsingFilter filter)
        {
            List<ICoreObject> matchingObjects = new List<ICoreObject>();
            if (Dictionary.Values.Count != 0)
            {
                ISplOnlineService onlineService = GetOnlineService(m_WorkingContext);
                foreach (ICoreObject coreObject in Dictionary.Values)
                {
                    if (ObjectHasOfflinePartner(coreObject, onlineService))
                    {
                        continue;
                    }
                    if (filter == null || filter.MatchesFilter(coreObject as IBrowsable))
                    {
                        matchingObjects.Add(coreObject);
                    }
                }
            }

            return matchingObjects.Cast<IBrowsable>().ToList<IBrowsable>();
        }

        #endregion

        #region classections...
        private void RegisterPermanentEvents()
        {
            // The guard keeps the handler from being added twice.
            if (m_RegisteredLegitimationService == null)
            {
                m_RegisteredLegitimationService = ILegitimationService;
                m_RegisteredLegitimationService.TargetConnectionsGainedMoreAccessRightsEvent += OnConnectionAccessRightsIncreased;

            }
        }

        private void UnregisterPermanentEvents()
        {
            if (m_RegisteredLegitimationService != null)
            {
                m_RegisteredLegitimationService.TargetConnectionsGainedMoreAccessRightsEvent -= OnConnectionAccessRightsIncreased;
                m_RegisteredLegitimationService = null;
            }
        }

        /// <summary>
        /// Called when the connections to the target gained more access rights.
        /// </summary>
        protected virtual void OnConnectionAccessRightsIncreased(object sender, TargetConnectionsGainedMoreAccessRightsEventArgs e)
        {
        }

        protected virtual void Clear()
        {
            Dictionary.Clear();
        }

        /// <summary>
        /// Delete all objects in a cache. No objects will be deleted in the target
        /// </summary>
        internal virtual void DeleteDepandantOnlineObjects()
        {
            // Nothing is deleted while the working context is detached or detaching.
            if (m_WorkingContext != null)
            {
                if (m_WorkingContext.IsDetached || m_WorkingContext.IsDetaching)
                    return;
            }
            // Only the project-side online mirror is removed, first the cache and then the
            // contents of the three online folders; nothing on the target itself is deleted.
            Clear();
            //Delete all objects in the target online folder. No objects will be deleted in the target
            if (ProgramBlockFolder != null)
            {
                using (ICoreObjectCollection folderElementsCol =
                    ProgramBlockFolder.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.AllLinks))
                {
                    ProgramBlockFolder.Context.DeleteObjects(folderElementsCol.ToArray());
                }
            }
            if (TechnologicalFolder != null)
            {
                using (ICoreObjectCollection folderElementsCol =
                    TechnologicalFolder.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.AllLinks))
                {
                    TechnologicalFolder.Context.DeleteObjects(folderElementsCol.ToArray());
                }
            }
            if (PLCDatatypeFolder != null)
            {
                using (ICoreObjectCollection folderElementsCol =
                    PLCDatatypeFolder.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.AllLinks))
                {
                    PLCDatatypeFolder.Context.DeleteObjects(folderElementsCol.ToArray());
                }
            }
        }
        
        /// <summary>
        /// Start asyn update of the online-programm-folder. 
        /// </summary>
        /// <returns>Async result to wait for async update finished.</returns>
        internal virtual IAsyncResult BeginUpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredTypes, AsyncCallback callback, object state)
        {

            // Dispose sets AsyncRead to null; a fresh worker is created only when the controller
            // is online, otherwise requests are just queued.
            if(AsyncRead == null && SplOnlineService.GetOnlineState(ControllerTarget, true) == TargetOnlineState.Online)
            { 
                AsyncRead = new TargetCacheBackgroundWorker
                {
                    WorkerSupportsCancellation = true
                };
                AsyncRead.DoWork += AsyncGetBlocksOnTarget;
                AsyncRead.RunWorkerCompleted += AsyncGetBlocksOnTargetFinished;
                AsyncRead.WorkerSupportsCancellation = true;
            }


            // While no worker exists or one is running, the request is only appended to the queue
            // and started later; the caller still gets the request back as its IAsyncResult.
            if (AsyncRead == null || AsyncRead.IsBusy)
            {
                AsyncRequest nonImmediateRequest = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
                lock (m_RequestQueueLock)
                {
                    Requests.Add(nonImmediateRequest);
                }
                return nonImmediateRequest;
            }

            // Connect is called before starting the worker; its result is not checked here.
            Connect();
            AsyncRequest request = new AsyncRequest(ControllerTarget, desiredTypes, callback, state);
            // The queue is shared with the background worker, so every access goes through
            // m_RequestQueueLock.
            lock (m_RequestQueueLock)
            {
                Requests.Add(request);
            }
            AsyncRead.RunWorkerAsync(request);

            return request;
        }


        /// <summary>
        /// Detach async thread for refreshing the onlineblocks and gets the error code from the async method.
        /// The function waits until the async phase is over.
        /// </summary>
        /// <param name="request">Request which was created by BeginUpdateDependantOnlineObjects command</param>
        internal virtual OnlineErrorState EndUpdateDependantOnlineObjects(AsyncRequest request)
        {
            return request.OnlineErrorState;
        }

        /// <summary>
        /// Synchronized update online programm mirror folder in the project tree:
        /// -delete deleted blocks
        /// -update exist blocks
        /// -create new blocks
        /// Gets the blocks from the specified target and puts them under the target-specific folder inside the target's item 
        /// tree. Previously existing blocks will be reused, new blocks will be created and deleted ones are removed.
        /// </summary>
        internal virtual OnlineErrorState UpdateDependantOnlineObjects(IObjectTypeInfoCollection desiredType)
        {
            return OnlineErrorState.AccessDenied;
        }
      
        #endregion

        #region Content management
        /// <summary>
        /// Write the Cachedocument to Disk
        /// </summary>
        /// <param name="document"></param>
        internal bool LoadDocument(SplDocument document)
        {
            // The connection is opened only for this read and is always closed in the finally
            // block, including on every early false return.
            if (Connect() != ConnectResult.Success)
            {
                return false;
            }

            try
            {
                var content = GetOnlineDocumentContent();
                if (content == null)
                {
                    return false;
                }

                return WriteOnlineDocumentContent(document, content);
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Write a Document to Disk.
        /// </summary>
        /// <param name="splDocument">SplDocument to write</param>
        /// <param name="content">SplDocument as stream</param>
        /// <returns></returns>
        internal bool WriteOnlineDocumentContent(SplDocument splDocument, IReadOnlyDictionary<uint, byte[]> content)
        {

            var documentService = DocumentUtilities.Instance.GetDocumentService(ControllerTarget);
            // need to get the SplDocument with Id since Id is not serialized in VelvoTroDocuments 
            var document = documentService.GetDocument(splDocument.Id);

            var onlineDocuments = GetDocuments();
            // return on mismatch of the names of the documents
            if (onlineDocuments.All(d => d.DocumentName != document.Name))
            {

                return false;
            }

            // Joins the path segments with '/', so ["A","B"] gives "A/B" for comparison with the
            // online path; an empty path gives an empty string.
            var relDocumentPath = string.Join("/", document.Path);
            foreach (var onlineDocument in onlineDocuments)
            {
                // try searching the document within the document which exists already 
                if (onlineDocument.DocumentName != document.Name || onlineDocument.Path != relDocumentPath)
                {
                    continue;
                }

                using (var output = new MemoryStream())
                {
                    byte[] gzip;
                    // The content is keyed by the online document's key; a match without content
                    // is skipped and the search goes on.
                    if (!content.TryGetValue(onlineDocument.Key, out gzip))
                    {
                        continue;
                    }

                    using (var compressed = new MemoryStream(gzip))
                    {
                        // The bytes are decompressed with a raw DeflateStream; the first match
                        // with content is written and ends the method with true.
                        using (Stream stream = new DeflateStream(compressed, CompressionMode.Decompress))
                        {
                            stream.CopyTo(output);
                            // The stream is rewound so WriteContent reads the decompressed data
                            // from the start.
                            output.Position = 0;
                            documentService.WriteContent(document.Id, output);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Ermittle alle im Cache hinterlegten ICoreObjects
        /// </summary>
        /// <returns>Alle im Cache hinterlegten ICoreObjects</returns>
        internal IReadOnlyCollection<ICoreObject> GetBlockObjects()
        {
            // Locks on this instance so the snapshot of values is not taken while another thread
            // changes the dictionary.
            Monitor.Enter(this); // Lock access since committing calls RefreshState in D.C.s)
            try
            {
                // The caller gets a copy; later cache changes do not show up in the returned
                // collection.
                var newObjects = new PEList<ICoreObject>(Dictionary.Values);
                return new PEReadOnlyCollection<ICoreObject>(newObjects);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        #region Implements IDisconnectable
        /// <summary>
        /// Implementation of the Interface <see cref="IDisposable"/>.
        /// </summary>
        public virtual void Dispose()
        {
            // Marked disposed first so queued online commands and merge callbacks see IsAlive as
            // false and do nothing.
            m_IsDisposed = true;
            UnregisterPermanentEvents();
            // ControllerTarget is null after this, which makes the folder getters return null and
            // CleanUpCache skip its delete call.
            m_ControllerTarget = null;
            this.m_OnlineBlockCache.Clear();
            if (AsyncRead != null)
            {
                AsyncRead.Dispose();
                AsyncRead = null;
            }
        }
        #endregion

        #region IOnlineNotification Members
        /// <summary>
        /// Called before any object of the targetList is going to be uploaded.
        /// If at least one object belonging to a target returns false the whole target will NOT go offline.
        /// </summary>
        /// <returns>true if object can go offline independent the working state, otherwise false.</returns>
        public virtual bool CanGoOffline(ICoreObject target)
        {
            return true;
        }
        /// <summary>
        /// Returns the update priority of this cache.
        /// </summary>
        /// <returns></returns>
        public virtual OnlineUpdatePriority GetUpdatePriority(ICoreObject target)
        {
            return OnlineUpdatePriority.Mirror;
        }

        /// <summary>
        ///  Called when the specified target is going offline.
        /// </summary>
        public virtual void GoingOffline(ICoreObjectCollection targetList)
        {
            // noop       
        }

        /// <summary>
        ///  Called when the specified target is going online.
        /// </summary>
        public virtual void GoingOnline(ICoreObjectCollection targetList)
        {
            // noop
        }

        /// <summary>
        /// Called when the specified target has been initialized with online contents.
        /// </summary>
        public virtual void GoneOnline(ICoreObject target)
        {
            // noop
        }
        #endregion

        internal virtual void SuspendPLCEvents()
        {
            m_PLCEventsSuspended = true;
        }

        internal virtual void ResumePLCEvents()
        {
            m_PLCEventsSuspended = false;
        }

        /// <summary>
        /// The alive and detach checks are made both before queuing and again inside the queued
        /// callback, because the cache can be disposed or the context detached while the command
        /// waits.
        /// </summary>
        protected void InvokeOnlineCommand(CommandCallback commandCallback)
        {
            if (!IsAlive() || IWorkingContext.IsDetached || IWorkingContext.IsDetaching)
                return;

            m_OnlineCommandInvoke.Invoke(() =>
            {
                if (IsAlive() && !IWorkingContext.IsDetached && !IWorkingContext.IsDetaching)
                {
                    commandCallback();
                }
            });
        }

        /// <summary>
        /// The condition is evaluated twice as well, once now and once when the queued command
        /// runs, so it must be cheap and free of side effects.
        /// </summary>
        protected void InvokeOnlineCommandIf(Func<bool> condition, CommandCallback commandCallback)
        {
            if (!IsAlive() || IWorkingContext.IsDetached || IWorkingContext.IsDetaching || !condition())
                return;
            m_OnlineCommandInvoke.Invoke(() =>
            {
                if (IsAlive() && !IWorkingContext.IsDetached && !IWorkingContext.IsDetaching && condition())
                {
                    commandCallback();
                }
            });
        }

        protected bool IsAlive()
        {
            return !m_IsDisposed;
        }

        protected bool CanContinueMerging(ISet<ICoreObject> mergedObjects)
        {
            // A merge may go on only while this cache is alive and its set is still the current
            // one; once m_MergedObjects is replaced, callbacks queued for an older merge become
            // no-ops.
            return this.IsAlive() && mergedObjects == this.m_MergedObjects;
        }

        /// <summary>
        /// The returned function runs the action on the synchronizing context and then through the
        /// online command invoker, rechecking that the merge is still current at each hop; the
        /// result reports whether the action really ran.
        /// </summary>
        protected Func<Action, InvocationResult> GetSyncToScopeFuncForPropagatingMatches(ISet<ICoreObject> mergedObjects)
        {
            return action =>
            {
                bool invoked = false;
                this.SynchronizeContext.InvokeIf(() =>
                {
                    return CanContinueMerging(mergedObjects);
                }, () =>
                {
                    InvokeOnlineCommandIf(() =>
            {
                return CanContinueMerging(mergedObjects);
            }, () =>
            {
                // The action runs only while the controller is still online, ignoring the H-system
                // flag, since the state may change between queuing and execution.
                if (this.SplOnlineService.GetOnlineState(this.ControllerTarget, true) == Siemens.Automation.DomainModel.TargetOnlineState.Online)
                {
                    // Event scheduling brackets the action; if the action throws,
                    // StopSchedulingEvents is not reached.
                    ControllerTarget.Context.StartSchedulingEvents();
                    action();
                    invoked = true;
                    ControllerTarget.Context.StopSchedulingEvents();
                }
            });
                });

                return new InvocationResult(invoked);
            };
        }

        protected virtual void CleanUpCache(
            IEnumerable<BlockClass> filterIgnoreBlockType,
            ISet<ICoreObject> allMergedObjects)
        {
            // Remove all online objects from the cache that have not been found within the target
            // It's possible that this object has a replacement among the composition objects (UDTs might do)

            // If ProgramBlockFolder is null this leads to an exception in the next foreach loop, see #C1631287,C1623752
            if (ProgramBlockFolder == null)
                return;

            IList<int> deleteFromCache = new List<int>(0);

            // Data Blocks and Tech Objects will not be deleted from cache when syncing C1635993
            IList<BlockClass> filterPlcTechBlock = new List<BlockClass> { DataBlockClass, TechBlockClass };
            // Data blocks and technology objects are always kept in the cache even when the target
            // did not report them; callers can only widen this set, never narrow it.
            IEnumerable<BlockClass> filterBlockType = filterPlcTechBlock;

            if (filterIgnoreBlockType != null)
            {
                // Union keeps the two fixed classes and adds the caller's classes without
                // duplicates.
                filterBlockType = filterPlcTechBlock.Union(filterIgnoreBlockType);
            }

            foreach (KeyValuePair<int, ICoreObject> keyValuePair in Dictionary)
            {
                // fix for issue C1591798:
                // the link in m_blockCache is now an ICoreObject so that link to online objects
                // will stay alive even if we load a new version of the project view.
                //
                // it might happen that we delete an object which is only mirrored in the frontend, so
                // make sure to check especially for this case and cache the link for later deletion.

                if (!allMergedObjects.Contains(keyValuePair.Value))
                {
                    // The cache key carries the block class in its upper 16 bits, so shifting
                    // right by 16 recovers it; for example key 0x000F0001 gives class 15, the data
                    // block class, with number 1 in the low bits.
                    var blockType = (BlockClass)(keyValuePair.Key >> 16);
                    if (!filterBlockType.Contains(blockType))
                    {
                        deleteFromCache.Add(keyValuePair.Key);
                    }
                }
                else if (!IsOnlineObjectValid(keyValuePair.Value))
                {
                    deleteFromCache.Add(keyValuePair.Key);
                }
            }

            // clean up cache: must delete these objects since we might have synchronized
            // a previously created online (S7PS) copy in table A 
            // and a previously created mirror copy in table B (see the part above)
            var toDeleteObjects = new List<ICoreObject>();
            // Keys are collected first and removed here, because removing from the dictionary
            // while enumerating it above would throw.
            foreach (int deleteKey in deleteFromCache)
            {
                var objectToDelete = Dictionary[deleteKey];
                // Objects already deleted or on their way out are dropped from the cache but not
                // passed to DeleteObjects again; the key is removed either way.
                if (objectToDelete != null && !objectToDelete.IsDeleting && !objectToDelete.IsDeleted)
                {
                    toDeleteObjects.Add(objectToDelete);
                }
                Dictionary.Remove(deleteKey);
            }

            // All deletions go to one DeleteObjects call, which is skipped when nothing is left or
            // the controller has been released by Dispose.
            if (toDeleteObjects.Count > 0 && ControllerTarget != null)
            {
                ControllerTarget.Context.DeleteObjects(toDeleteObjects.ToArray());
            }
        }

        #region Online Folder.
        /// <summary>
        /// Returns online target Program Block Folder. 
        /// In case an empty folder in not found and target exist create a new folder under target.
        /// </summary>
        protected virtual ICoreObject ProgramBlockFolder
        {
            get
            {
                // Returns null once the controller is released or being deleted; otherwise the
                // folder service is asked to create the folder if it is missing.
                if (ControllerTarget == null || ControllerTarget.IsDeleting || ControllerTarget.IsDeleted)
                {
                    return null;
                }

                return IFolderService.GetAppropriateFolder(
                    ControllerTarget,
                    ControllerTarget.Context.Meta.GetObjectType(
                        typeof(OnlineCodeBlockData).FullName),
                        true);
            }
        }

        /// <summary>
        /// Returns online target PLCDatatypeFolder. 
        /// In case an empty folder in not found and target exist create a new folder under target.
        /// </summary>
        protected virtual ICoreObject PLCDatatypeFolder
        {
            get
            {
                if (ControllerTarget == null || ControllerTarget.IsDeleting || ControllerTarget.IsDeleted)
                {
                    return null;
                }

                return IFolderService.GetAppropriateFolder(
                    ControllerTarget,
                    ControllerTarget.Context.Meta.GetObjectType(
                        typeof(OnlineUserTypeData).FullName),
                        true);
            }
        }

        /// <summary>
        /// Returns online target TechnologicalFolder.
        /// In case an empty folder in not found and target exist create a new folder under target.
        /// </summary>
        protected ICoreObject TechnologicalFolder
        {
            get
            {
                if (ControllerTarget == null || ControllerTarget.IsDeleting || ControllerTarget.IsDeleted)
                {
                    return null;
                }

                return IFolderService.GetAppropriateFolder(
                    ControllerTarget,
                    ControllerTarget.Context.Meta.GetObjectType(
                        typeof(TechnologicalFeatureData).FullName),
                        true);
            }
        }

        #endregion Online Folder.
        #region CPU csutted/commons attributes
        protected ICoreObject ControllerTarget
        {
            get
            {
                return m_ControllerTarget;
            }
        }

        protected ISwControllerTarget OnlineTarget
        {
            get
            {
                return m_onlineTarget;
            }
        }

        protected Dictionary<int, ICoreObject> Dictionary
        {
            get
            {
                return m_OnlineBlockCache;
            }
        }

        protected virtual IWorkingContext GetOfflineWorkingContext()
        {
            return null;
        }
        #endregion

        #region ICacheConnector Members

        /// <summary>
        /// Find the work context of the input object.
        /// </summary>
        /// <param name="contextBoundObject">Object that is bound to a work context</param>
        /// <exception cref="ArgumentNullException">Thrown when the passed object is null</exception>
        /// <returns></returns>
        protected static IWorkingContext GetWorkingContextFromObject(ICoreObject contextBoundObject, bool throwOnError = true)
        {
            if (contextBoundObject == null)
            {
                if (!throwOnError) return null;
                throw new ArgumentNullException("contextBoundObject", "The passed object must not be null!");
            }

            return contextBoundObject.GetWorkingContext();
        }

        protected ILegitimationService ILegitimationService
        {
            get
            {
                return IWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService")
                    as ILegitimationService;
            }
        }

        protected IFolderService IFolderService
        {
            get
            {
                return IWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService")
                    as IFolderService;
            }
        }

        protected VELVOTROLibraryServiceInternal LibraryService
        {
            get
            {
                // Loaded on first use and kept for later calls.
                if (m_LibraryService == null)
                {
                    m_LibraryService = m_WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryServiceInternal;
                }
                return m_LibraryService;
            }
        }
        #endregion ICacheConnector Members


        public IFeedbackContext FeedbackContext { get { return m_FeedbackContext; } }


        protected bool MergeWithCacheObjectsInProgress { get; set; }

        protected object m_RequestQueueLock = new object();

        // auxiliary fields
        private readonly IBlockFactory m_blockFactory = new Siemens.Welrator.Lang.Online.Adapters.BlockFactory();


        protected bool m_PLCEventsSuspended;
        protected IOnlineBlockAccess m_OnlineBlockAccess;
        protected IFeedbackContext m_FeedbackContext;

        private VELVOTROLibraryServiceInternal m_LibraryService;

        protected volatile ISet<ICoreObject> m_MergedObjects;

        /// <summary>
        /// Gets blocks sorted by priority during <see cref="TargetCache.GetEnumeratorWithPriority"/>. The first block of the returned list is handled with the highest priority.
        /// </summary>
        /// <returns>The blocks to be handled with highest priority.</returns>
        protected virtual IList<KeyValuePair<BlockClass,int>> GetHighPriorityBlocks() {
            return new List<KeyValuePair<BlockClass, int>>();
        }


        /// <summary>
        /// Gets blocks sorted by priority during <see cref="TargetCache.GetEnumeratorWithPriority"/>. 
        /// High priority blocks are compared first to the offline blocks in IEC check.   
        /// </summary>
        /// <param name="offlineTarget">Requesting target planning object</param>
        /// <returns>List of high priority blocks</returns>
        /// <remarks>This method is asking the <see cref="OfflineOnlineStatusObserver"/> service for all high priority blocks which where set by the IEC checker.</remarks>
        protected IList<KeyValuePair<BlockClass, int>> GetHighPriorityBlocks(ICoreObject offlineTarget)
        {
            // A missing or deleted offline target gives an empty list instead of querying the
            // registry.
            if (offlineTarget == null || offlineTarget.IsDeleted)
            {
                return new List<KeyValuePair<BlockClass, int>>();
            }

            var priorityList = GetHighPriorityBlocks(new RegistrationContext(offlineTarget));

            // Never returns null.
            return priorityList ?? new List<KeyValuePair<BlockClass, int>>();
        }

        /// <summary>
        /// Gets blocks sorted by priority during <see cref="TargetCache.GetEnumeratorWithPriority"/>. 
        /// High priority blocks are compared first to the offline blocks in IEC check. 
        /// </summary>
        /// <param name="registrationContext">The context in which the high priority blocks are registered</param>
        /// <returns>List of high priority</returns>
        /// <remarks>This method is asking the <see cref="OfflineOnlineStatusObserver"/> service for all high priority blocks which where set by the IEC checker.</remarks>
        protected IList<KeyValuePair<BlockClass, int>> GetHighPriorityBlocks(
            RegistrationContext registrationContext)
        {
            var workingContext = registrationContext.WorkingContext;
            // The registry is loaded with false, so it may be absent; then the result is an empty
            // list.
            var registry = (IObserverRegistryHost)workingContext?.DlcManager.Load(
                "Simatic.PlcLanguages.Online.OfflineOnlineStatusObserverRegistry", false);

            var notifyBlocks = registry?.RegisteredBlocks(registrationContext);
            return notifyBlocks == null ? new List<KeyValuePair<BlockClass, int>>() : notifyBlocks.ToList();
        }

        /// <summary>
        /// Gets an enumerator which used for sorting blocks first by the priority given by <see cref="GetHighPriorityBlocks"/> and second by alphabet. 
        /// </summary>
        /// <param name="onlineBlocks">The online blocks to be sorted.</param>
        /// <param name="priorityObjects">The priority objects we received from <see cref="GetHighPriorityBlocks"/>.</param>
        /// <param name="ignoreTypeFilter">Informs about which block types are not to be considered.</param>
        /// <returns>An enumerator iterating all blocks given by online blocks sorted as described above.</returns>
        protected virtual IEnumerator GetEnumeratorWithPriority(ICollection onlineBlocks, IList<KeyValuePair<BlockClass, int>> priorityObjects, IEnumerable<BlockClass> ignoreTypeFilter)
        {
            // The base version keeps the collection order and ignores priority and filters.
            return onlineBlocks.GetEnumerator();
        }

        #region IOnlineTargetCultureService
        public virtual IEnumerable<CultureInfo> GetOnlineCultureInfos()
        {
            return new List<CultureInfo>();
        }

        IEnumerable<CultureInfo> IOnlineTargetCultureService.GetUsedCultures()
        {
            return GetOnlineCultureInfos();
        }

        #endregion

        #region IOnlineTargetBlockService

        IReadOnlyCollection<ISoftwareBlock> IOnlineTargetBlockService.GetBlockObjects()
        {
            var objects = this.GetBlockObjects();
            return m_blockFactory.CreateOnlineBlocks(objects);
        }

        IReadOnlyCollection<ISoftwareBlock> IOnlineTargetBlockService.GetBlockObjects(BlockClass type)
        {
            IList foundBlocks;
            var found = this.GetBlockObjects(type, out foundBlocks);
            IReadOnlyCollection<ICoreObject> readOnlyBlocks;
            // A count of zero or less is returned as an empty list, without reading foundBlocks.
            if (found > 0)
            {
                readOnlyBlocks = foundBlocks.Cast<ICoreObject>().ToList();
            }
            else
            {
                readOnlyBlocks = Array.Empty<ICoreObject>();
            }
            return m_blockFactory.CreateOnlineBlocks(readOnlyBlocks);
        }

        ISoftwareBlock IOnlineTargetBlockService.GetOnlineBlock(ISoftwareBlock offlineBlock)
        {
            var offlineCoreObject = offlineBlock.ToCoreObject();
            var onlineCoreObject = this.GetBlockObject(offlineCoreObject);
            // Deleted or deleting objects are reported as not found, same as null.
            if (!IsCoreObjectNullOrDeleted(onlineCoreObject))
            {
                return m_blockFactory.CreateOnlineBlock(onlineCoreObject);
            }
            return null;
        }

        ISoftwareBlock IOnlineTargetBlockService.GetBlockObject(BlockClass type, int number)
        {
            var coreObject = this.GetBlockObject(type, number);
            if (!IsCoreObjectNullOrDeleted(coreObject))
            {
                return m_blockFactory.CreateOnlineBlock(coreObject);
            }
            return null;
        }

        object IOnlineTargetBlockService.ReadBlock(
            OamBlockType type, int number, OamBlockReadFlags readFlags)
        {
            return this.ReadBlock(type, number, readFlags);
        }

        bool IOnlineTargetBlockService.LoadDocument(SplDocument document)
        {
            return this.LoadDocument(document);
        }

        IReadOnlyCollection<IBrowsable> IOnlineTargetBlockService.GetOnlineOnlys(IBrowsingFilter filter)
        {
            return GetRequestedOnlineOnlys(filter);
        }

        void IOnlineTargetBlockService.SuspendPLCEvents()
        {
            this.SuspendPLCEvents();
        }

        void IOnlineTargetBlockService.ResumePLCEvents()
        {
            this.ResumePLCEvents();
        }

        ConnectResult IOnlineTargetBlockService.Connect(
            NeededProtectionLevel protectionLevel, bool askUserForPassword)
        {
            return this.Connect(protectionLevel, askUserForPassword);
        }

        void IOnlineTargetBlockService.Disconnect()
        {
            this.Disconnect();
        }
        #endregion IOnlineTargetBlockService
        #region IOnlineTargetObjectProvider

        bool IOnlineTargetObjectProvider.UpdateDependantOnlineObjectsAsync(
            IObjectTypeInfoCollection desiredTypes, Action<OnlineErrorState> userCallback)
        {
            IAsyncResult result = this.BeginUpdateDependantOnlineObjects(
                desiredTypes, cb =>
                {
                    // A missing request or one without a target is reported to the caller as
                    // Aborted instead of reading its error state.
                    var asyncRequest = cb as AsyncRequest;
                    if (asyncRequest == null || asyncRequest.OnlineTarget == null)
                    {
                        userCallback(OnlineErrorState.Aborted);
                        return;
                    }
                    var returnValue = this.EndUpdateDependantOnlineObjects(asyncRequest);
                    userCallback(returnValue);
                }, null);

            // Returns false only if no async result was created; a queued request counts as
            // started.
            return result != null;
        }

        bool IOnlineTargetObjectProvider.UpdateDependantOnlineObjectsAsync(
            Action<OnlineErrorState> callback)
        {
            return ((IOnlineTargetObjectProvider) this)
                .UpdateDependantOnlineObjectsAsync(null, callback);
        }

        OnlineErrorState IOnlineTargetObjectProvider.UpdateDependantOnlineObjects(
            IObjectTypeInfoCollection desiredTypes)
        {
            return this.UpdateDependantOnlineObjects(desiredTypes);
        }

        OnlineErrorState IOnlineTargetObjectProvider.UpdateDependantOnlineObjects()
        {
            return this.UpdateDependantOnlineObjects(null);
        }

        void IOnlineTargetObjectProvider.DeleteDependantOnlineObjects()
        {
            this.DeleteDepandantOnlineObjects();
        }
        #endregion

        private readonly IOnlineCommandInvoke m_OnlineCommandInvoke;
        private readonly INotificationBroker<OnlineContentUpdatedNotification> m_NotificationBroker;
        private ILegitimationService m_RegisteredLegitimationService;

        #region abstract methods

        internal abstract ConnectResult Connect();

        internal abstract ConnectResult Connect(
            Siemens.Automation.DomainServices.NeededProtectionLevel protectionLevel,
            bool showDialog);

        internal abstract void Disconnect();

        internal abstract ICoreObject GetBlockObject(ICoreObject offlineBlockObject);

        internal abstract ICoreObject GetBlockObject(BlockClass type, int number);

        internal abstract int GetBlockObjects(BlockClass type, out IList foundBlocks);

        internal abstract object ReadBlock(OamBlockType type, int number, OamBlockReadFlags readFlags);

        /// <summary>
        /// Gets the document content of every document in the document cache.
        /// </summary>
        /// <returns>Dictionary[Key=ID=CRC32 of the path+documentname, SplDocument content] as GZip compressed byte arrray or if failed null</returns>
        internal abstract IReadOnlyDictionary<uint, byte[]> GetOnlineDocumentContent();

        /// <summary>
        /// Get a stream from compressed VelvoTroDocuments
        /// arrays
        /// </summary>
        /// <returns>Compressed VelvoTroDocuments as byte</returns>
        /// <remarks>
        /// There is an additional logic in PlcContentLine.GetDocument() that
        /// is probably also valid for the logic in LikeOnlinePlcContentAdapter.cs
        /// </remarks>
        internal abstract IEnumerable<VelvoTroDocument> GetDocuments();

        /// <summary>
        /// This function will be overwritten for e.g. S_7 Style Versioning
        /// </summary>
        protected abstract void UpdateOnlineVersionInformation();

        protected abstract void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e);

        protected abstract void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e);

        /// <summary>
        /// Merges online blocks with existing blocks from the programm blocks folder
        /// If a source file (BRIVOBEX/STL) exsits, this file will be loaded and resetted with the knowledge base,
        /// to ensure the latest source information are shown in the project
        /// </summary>
        /// <param name="block">Online block to be merged</param>
        protected abstract ICoreObject MergeWithCacheObject(object block, ISet<ICoreObject> allMergedBlocks);

        #endregion

        /// <summary>
        /// Check if object is valid for cache
        /// Return false if object is invalid
        /// </summary>
        protected bool IsOnlineObjectValid(ICoreObject onlineObject)
        {
            // Objects being deleted count as invalid as well as deleted ones.
            if (onlineObject.IsDeleted || onlineObject.IsDeleting)
            {
                return false;
            }
            return true;
        }

        protected bool IsCoreObjectNullOrDeleted(ICoreObject coreObject)
        {
            return (coreObject == null || coreObject.IsDeleted || coreObject.IsDeleting);
        }

        /// <summary>
        /// Sets the TagFolders CompareState and also all Tablefolders, tableAttribute plcTag rows CompareState.
        /// </summary>
        /// <param name="tagFolder">Tagfolder with the assigned comparestate</param>
        protected void SetTagFolderCompareState(ICoreObject tagFolder, OnlineCompareState onlineCompareState)
        {
            if (tagFolder != null)
            {
                // For an online controller below compatibility version 14.0 the requested state is
                // replaced by Undefined.
                if (m_ControllerTarget.IsOnlineObject())
                {
                    var compatibilityVersion = InternalUtilities.GetCompatibilityVersion(m_ControllerTarget);

                    if (compatibilityVersion < new Version(14, 0))
                    {
                        onlineCompareState = OnlineCompareState.Undefined;
                    }
                }

                var container = tagFolder.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (container != null)
                {
                    // The state is written only if the property exists and has the expected type;
                    // otherwise the folder is left unchanged but its subfolders are still updated.
                    IPropertyAdapter propAdapter = container[typeof(IOnlineObjectData).FullName + ".CompareState"];
                    if (propAdapter != null && propAdapter.PropertyType == typeof(OnlineCompareState))
                    {
                        propAdapter.PropertyValue = onlineCompareState;
                    }
                }

                SetTagGroupsCompareStateSummaryState(tagFolder);
            }
        }

        /// <summary>
        /// Sets recursive the TagFolders/TableFolders CompareState to SummaryState.
        /// </summary>
        private void SetTagGroupsCompareStateSummaryState(ICoreObject tagFolder)
        {

            using (ICoreObjectCollection subTables = tagFolder.GetLinkedObjects(FolderData.AggregatedElements,
                tagFolder.GetObjectType(), GetLinkedObjectsFlags.AllLinks))
            {
                foreach (ICoreObject subTable in subTables)
                {
                    var container = subTable.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                    if (container != null)
                    {
                        IPropertyAdapter propAdapter = container[typeof(IOnlineObjectData).FullName + ".CompareState"];
                        if (propAdapter != null && propAdapter.PropertyType == typeof(OnlineCompareState))
                        {
                            propAdapter.PropertyValue = OnlineCompareState.SummaryState;
                        }

                        SetTagGroupsCompareStateSummaryState(subTable);
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the string at the first null character; null and empty come back unchanged, and
        /// "AB\0C" gives "AB".
        /// </summary>
        protected static string GetZeroTerminatedString(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                int index = data.IndexOf('\0');
                if (index == 0)
                {
                    data = string.Empty;
                }
                else if (index >= 0)
                {
                    data = data.Substring(0, index);
                }
            }
            return data;
        }

        /// <summary>
        /// High nibble is the major and low nibble the minor version, so 0x21 gives "2.1"; en-US
        /// keeps the output independent of the current culture.
        /// </summary>
        protected static string VersionByteToString(byte version)
        {
            CultureInfo cultureInfo = new CultureInfo("en-US");
            byte ver = (byte)(version & 0xF0);
            ver = (byte)(ver >> 4);
            string versionString = ver.ToString(cultureInfo) + ".";
            ver = (byte)(version & 0x0F);
            versionString += ver.ToString(cultureInfo);
            return versionString;
        }

        protected void SendOnlineContentUpdatedNotification(bool hasAnyBlockMatchChanged)
        {
            var notification = new OnlineContentUpdatedNotification(hasAnyBlockMatchChanged);
            m_NotificationBroker.Notify(notification);
        }
    }
}
