/*
 * Wraps one failsafe connection to a controller target and gives access to its online safety data:
 * the overall signature, program info, password data, blocks, UDTs, runtime groups and the
 * failsafe control object. Many calls first ask the connection to reconnect and then delegate to
 * it. Attribute reads go through an online service cache, which is either checked first or
 * bypassed and refreshed, depending on useCacheIfPossible. The constructor subscribes to
 * online-state, working-context-closing, target-deleted, load-service and active-connection
 * events, and several handlers raise FailsafeOnlineServiceCanBeDisposed so the owner can release
 * the instance. Dispose removes most of these subscriptions and disposes the cache, the connection
 * and the lazily created password utilities.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.FTarget;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.LoadService;
using Siemens.Welrator.Safety.Tia.OnlineService.Caching;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineProgram;
using Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities;
using IDownUploadConnection = global::Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.IDownUploadConnection;
using IDownloadManager = global::Siemens.Welrator.Safety.Tia.LoadService.Factories.IDownloadManager;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal partial class FailsafeOnlineService : IFailsafeOnlineService, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose(true), so that a second Dispose call skips all unsubscribing
        /// and disposing.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Backing field for PasswordUtilities; stays null until first read and is disposed and
        /// cleared in Dispose.
        /// </summary>
        private IFOnlinePasswordUtilities m_PasswordUtilities;
        /// <summary>
        /// Becomes true after the first browse of the online program block folder on S71200Plc or
        /// S71500Plc targets. It is reset to false when the connection reports Disconnected, so the
        /// next call browses again.
        /// </summary>
        private bool m_OnlineBlockAlreadyLoaded;
        /// <summary>
        /// Same role as m_OnlineBlockAlreadyLoaded, but for the user data type folder browsed in
        /// FillUpOnlineUdtList.
        /// </summary>
        private bool m_OnlineUdtAlreadyLoaded;
        /// <summary>
        /// The controller target whose ObjectDeletedEvent was subscribed, kept so the same object
        /// is unsubscribed in Dispose. It is null when the target does not implement
        /// ICoreObjectEvents.
        /// </summary>
        private ICoreObjectEvents m_CoreObjectEventsFailsafeProxy;
        /// <summary>
        /// The working context whose closing event was subscribed, kept so Dispose can detach from
        /// exactly that context.
        /// </summary>
        private IWorkingContext m_SubscribedWorkingContext;

        /// <summary>
        /// Almost every operation delegates here. Its runtime interface (IGoOnlineConnection,
        /// IDownUploadConnection, ILifeListConnection, ICardReaderConnection) decides which events
        /// are subscribed and how blocks are looked up.
        /// </summary>
        private readonly IFailsafeConnection m_FailsafeConnection;
        /// <summary>
        /// This and the other Func fields resolve a per-object service from a core object at the
        /// moment it is needed, not at construction.
        /// </summary>
        private readonly Func<ICoreObject, IOnlineEventProvider> m_OnlineEventProvider;

        /// <summary>
        /// Created by the factory with this service as owner. Values are keyed by an attribute
        /// filter plus an attribute, and writes go through its IOnlineServiceCacheModifier
        /// interface.
        /// </summary>
        private readonly IOnlineServiceCacheBase m_OnlineServiceCache;
        private readonly IOnlineServiceBlFactory                m_OnlineServiceBlFactory;
        private readonly IGenericBrowser                        m_GenericBrowser;
        private readonly IFailsafeObjectFactory                 m_FailsafeObjectFactory;
        private readonly IClassifier                            m_Classifier;
        private readonly IConnectionFactory                     m_ConnectionFactory;
        /// <summary>
        /// Supplies the download notifications used by SubscribeLoadEvents and
        /// UnsubscribeLoadEvents.
        /// </summary>
        private readonly Func<ICoreObject, ILoadServiceNotifications> m_LoadService;
        private readonly Func<ICoreObject, IOnlineCommandInvoke> m_OnlineCmdInvoke;
        private readonly Func<ICoreObject, IFolderService> m_FolderService;
        private readonly Func<ICoreObject, IHFCapableOnlineService> m_OnlineService;
        private readonly IRidServiceFactory                     m_RidServiceFactory;
        private readonly IIecplTargetPublicFacade               m_IecplTargetPublicFacade;
        private readonly IIecplInfoPublicFacade                 m_IecplInfoPublicFacade;

        /// <summary>
        /// Callback stored by BeginGetDataAsync. It is invoked after asynchronous data has been put
        /// into the cache, or at once when no asynchronous read is started.
        /// </summary>
        private Action                                          m_PnvUpdateFunc;

        /// <summary>
        /// Created on first read from this service and the cache, then reused until Dispose clears
        /// it.
        /// </summary>
        private IFOnlinePasswordUtilities PasswordUtilities => 
            m_PasswordUtilities ?? (m_PasswordUtilities = m_OnlineServiceBlFactory.CreateFOnlinePasswordUtilities(this, m_OnlineServiceCache));

        /// <summary>
        /// Used only when subscribing to the working-context closing event.
        /// </summary>
        private IWorkingContext CurrentTargetWorkingContext
        {
            get
            {
                // A missing, deleting or deleted offline target falls back to the online target's
                // working context.
                if (!HasValidOfflineControllerTarget)
                {
                    return m_FailsafeConnection.OnlineControllerTarget.GetWorkingContext();
                }

                return m_FailsafeConnection.OfflineControllerTarget.GetWorkingContext();
            }
        }

        /// <summary>
        /// True only when the offline target exists and is neither being deleted nor already
        /// deleted. Example: a target with IsDeleting true counts as invalid, so callers switch to
        /// the online target.
        /// </summary>
        private bool HasValidOfflineControllerTarget => m_FailsafeConnection.OfflineControllerTarget != null
                                                    && m_FailsafeConnection.OfflineControllerTarget.IsDeleting == false
                                                    && m_FailsafeConnection.OfflineControllerTarget.IsDeleted == false;

        /// <summary>
        /// Builds a fresh wrapper over the online controller target on every read.
        /// </summary>
        private IProgrammableDevice ProgrammableDevice => m_FailsafeObjectFactory.Create<IProgrammableDevice>(m_FailsafeConnection.OnlineControllerTarget);

        /// <summary>
        /// Returns false when there is no online controller target or when the factory yields null;
        /// the out value is null in both cases.
        /// </summary>
        private bool TryGetProgrammableDevice(out IProgrammableDevice programmableDevice)
        {
            programmableDevice = null;
            if (m_FailsafeConnection.OnlineControllerTarget != null)
            {
                programmableDevice = m_FailsafeObjectFactory.Create<IProgrammableDevice>(
                    m_FailsafeConnection.OnlineControllerTarget);
            }
            return programmableDevice != null;
        }

        /// <summary>
        /// On a cache hit with useCacheIfPossible true, returns the cached value without contacting
        /// the device. Otherwise it reconnects and reads the value from the device: classic PLCs
        /// use the signature of the F global DB, other PLCs the online program's overall signature.
        /// The result is then written to the cache.
        /// </summary>
        public uint GetOverallSignature(bool useCacheIfPossible = true)
        {
            // The value is stored under the FProgramSettings filter and the OverallSignature
            // attribute, the same key OverallUpdate fills from asynchronous data.
            var attributesFilter = AttributesFilter.FProgramSettings;
            var cacheAttribute = OnlineServiceCacheAttributes.OverallSignature;
            if (useCacheIfPossible && m_OnlineServiceCache.IsValueInCache(attributesFilter, cacheAttribute))
            {
                return m_OnlineServiceCache.GetOnlineAttribute<uint>(attributesFilter, cacheAttribute, true);
            }
            ReConnectIfTemporarilyDisconnected();
            uint overallSignature;
            // The online target is preferred, and the offline one is used only when there is none;
            // this choice only serves to tell classic PLCs from the others.
            var onlineDevice = m_FailsafeConnection.OnlineControllerTarget ?? m_FailsafeConnection.OfflineControllerTarget;
            if (m_IecplTargetPublicFacade.IsClassicPLC(onlineDevice))
            {
                // useCacheIfPossible is passed on, so the global DB itself may still come from the
                // cache even when the signature is recomputed.
                var fOnlineGlobDb = GetFOnlineGlobDb(useCacheIfPossible);
                // A missing global DB yields 0 rather than an exception.
                overallSignature = (uint)(fOnlineGlobDb == null ? 0 : fOnlineGlobDb.Signature);
            }
            else
            {
                IProgrammableDevice programmableDevice;
                // Without a programmable device the signature is 0. Otherwise an online program is
                // built from the device's type information, and it gets the same cache preference.
                overallSignature = TryGetProgrammableDevice(out programmableDevice)
                    ? m_OnlineServiceBlFactory.CreateOnlineProgram(programmableDevice.TypeInformation, this).OverallSignature(useCacheIfPossible)
                    : 0u;
            }

            ((IOnlineServiceCacheModifier)m_OnlineServiceCache).SetOnlineAttributeAndReplaceIfExists(attributesFilter, cacheAttribute, overallSignature);
            // The value just stored replaces any earlier one. A later call with useCacheIfPossible
            // true therefore returns it without going to the device, even when it is 0.
            return overallSignature;
        }

        /// <summary>
        /// Every argument is checked for null before anything is assigned. The connection and cache
        /// must be set before the subscriptions at the end, because those helpers read
        /// m_FailsafeConnection and HasTemporaryConnection.
        /// </summary>
        internal FailsafeOnlineService(IFailsafeConnection fConnection,
            Func<ICoreObject, IOnlineEventProvider> onlineEventProvider,
            IOnlineServiceBlFactory onlineServiceBlFactory,
            IGenericBrowser genericBrowser,
            IFailsafeObjectFactory failsafeObjectFactory,
            IClassifier classifier,
            Func<ICoreObject, IConnectionFactory> connectionFactory,
            Func<ICoreObject, ILoadServiceNotifications> loadService,
            Func<ICoreObject, IOnlineCommandInvoke> onlineCmdInvoke,
            Func<ICoreObject, IFolderService> folderService,
            Func<ICoreObject, IHFCapableOnlineService> onlineService,
            IRidServiceFactory ridServiceFactory,
            IIecplTargetPublicFacade iecplTargetPublicFacade,
            IIecplInfoPublicFacade iecplInfoPublicFacade)
        {
            // Each null argument throws ArgumentNullException naming the parameter, so a partly
            // built instance never subscribes to anything.
            if (fConnection == null) throw new ArgumentNullException(nameof(fConnection));
            if (onlineEventProvider == null) throw new ArgumentNullException(nameof(onlineEventProvider));
            if (onlineServiceBlFactory == null) throw new ArgumentNullException(nameof(onlineServiceBlFactory));
            if (genericBrowser == null) throw new ArgumentNullException(nameof(genericBrowser));
            if (failsafeObjectFactory == null) throw new ArgumentNullException(nameof(failsafeObjectFactory));
            if (classifier == null) throw new ArgumentNullException(nameof(classifier));
            if (connectionFactory == null) throw new ArgumentNullException(nameof(connectionFactory));
            if (loadService == null) throw new ArgumentNullException(nameof(loadService));
            if (onlineCmdInvoke == null) throw new ArgumentNullException(nameof(onlineCmdInvoke));
            if (folderService == null) throw new ArgumentNullException(nameof(folderService));
            if (onlineService == null) throw new ArgumentNullException(nameof(onlineService));
            if (ridServiceFactory == null) throw new ArgumentNullException(nameof(ridServiceFactory));
            if (iecplTargetPublicFacade == null) throw new ArgumentNullException(nameof(iecplTargetPublicFacade));
            if (iecplInfoPublicFacade == null) throw new ArgumentNullException(nameof(iecplInfoPublicFacade));

            m_OnlineServiceBlFactory = onlineServiceBlFactory;
            m_GenericBrowser = genericBrowser;
            // The browser is initialised once here, before CreateAndGetTransientBlocks and
            // FillUpOnlineUdtList call GetChildren on it.
            m_GenericBrowser.InitBrowser("ProjectNavigator");
            m_LoadService = loadService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_Classifier = classifier;
            m_OnlineCmdInvoke = onlineCmdInvoke;
            m_FolderService = folderService;
            m_OnlineService = onlineService;
            m_RidServiceFactory = ridServiceFactory;
            m_IecplTargetPublicFacade = iecplTargetPublicFacade;
            m_IecplInfoPublicFacade = iecplInfoPublicFacade;
            m_OnlineBlockAlreadyLoaded = false;
            m_OnlineUdtAlreadyLoaded = false;

            // Assigned before the cache is created and before the subscription helpers run,
            // because all of them read this field.
            m_FailsafeConnection = fConnection;
            m_OnlineEventProvider = onlineEventProvider;
            // The cache receives this instance while construction is still under way.
            m_OnlineServiceCache = m_OnlineServiceBlFactory.CreateFailsafeOnlineServiceCache(this);

            // Only go-online and download/upload connections listen for online state changes;
            // Dispose uses the same test to remove the handler.
            if (m_FailsafeConnection is IGoOnlineConnection || m_FailsafeConnection is IDownUploadConnection)
            {
                SubscribeOnlineEvents(m_FailsafeConnection.OfflineControllerTarget);
            }

            SubscribeToWorkingContextCloseEvent();
            SubscribeTargetDeletedEvent();
            // Load events are bound to the offline target when one exists, otherwise to the online
            // target.
            SubscribeLoadEvents(m_FailsafeConnection.OfflineControllerTarget ?? m_FailsafeConnection.OnlineControllerTarget);
            // The connection factory is resolved for that same target. Its active-connection
            // change is routed into OnLoadServiceCanBeDisposed, and Dispose removes it again.
            m_ConnectionFactory = connectionFactory(m_FailsafeConnection.OfflineControllerTarget ?? m_FailsafeConnection.OnlineControllerTarget);
            m_ConnectionFactory.OnActiveConnectionToTargetChanged += OnActiveConnectionToTargetChanged;
        }

        /// <summary>
        /// For a go-online connection whose offline target is a Plus PLC, the read runs
        /// asynchronously and OverallUpdate calls the callback later. In every other case the
        /// callback runs synchronously before this method returns.
        /// </summary>
        public void BeginGetDataAsync(Action pnvUpdateFunc)
        {
            m_PnvUpdateFunc = pnvUpdateFunc;
            var goOnlineConnection = m_FailsafeConnection as IGoOnlineConnection;
            if (goOnlineConnection != null && m_IecplTargetPublicFacade.IsPlusPLC(goOnlineConnection.OfflineControllerTarget))
            {
                goOnlineConnection.BeginGetDataAsync(OverallUpdate);
            }
            else
            {
                m_PnvUpdateFunc();
            }
        }

        /// <summary>
        /// Reconnects first so the connection can read the serial numbers from the device.
        /// </summary>
        public IEnumerable<string> GetSerialNumbers()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetSerialNumbers();
        }

        /// <summary>
        /// Runs when asynchronous data arrives. It fills the program info, overall signature and
        /// password entries of the cache and then always calls the stored callback.
        /// </summary>
        private void OverallUpdate(IAsyncDataDto asyncDataDto)
        {
            var updateCache = (IOnlineServiceCacheModifier)m_OnlineServiceCache;
            try
            {
                // Invalid data leaves the cache untouched, but the callback still runs in the
                // finally block.
                if (asyncDataDto.HasValidData)
                {
                    // The IfNotExist writes keep any value already cached by an earlier
                    // synchronous read instead of overwriting it.
                    updateCache.SetOnlineAttributeIfNotExist(AttributesFilter.FProgramInfo, OnlineServiceCacheAttributes.FailsafeProgramInfo, asyncDataDto.ProgramInfo);
                    updateCache.SetOnlineAttributeIfNotExist(AttributesFilter.FProgramSettings, OnlineServiceCacheAttributes.OverallSignature, asyncDataDto.OverallSignature);
                    updateCache.SetOnlineAttributeIfNotExist(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.OnlinePassword, asyncDataDto.Password);
                }
            }
            finally
            {
                // Runs even if a cache write throws, so the caller's update is never skipped.
                m_PnvUpdateFunc();
            }
        }

        /// <summary>
        /// Registers at HIGH priority for state changes of the offline target. The handler forwards
        /// them to ConnectionStateChanged and resets the browse flags on disconnect.
        /// </summary>
        private void SubscribeOnlineEvents(ICoreObject offlineControllerTarget)
        {
            GetOnlineEventProvider(offlineControllerTarget).SubscribeOnlineStateChangedEvent(
                offlineControllerTarget, FailsafeConnection_ConnectionStateChanged, OnlineEventPriority.HIGH);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body only once and only when disposing is true. Handlers are detached before
        /// the cache and connection they use are disposed. Load-service subscriptions are removed
        /// in OnLoadServiceCanBeDisposed and OnTargetDeleted, not here.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !m_Disposed)
            {
                UnsubscribeTargetDeletedEvent();
                if (m_SubscribedWorkingContext != null)
                {
                    m_SubscribedWorkingContext.WorkingContextClosingEvent -= OnWorkingContextClosing;
                    m_SubscribedWorkingContext = null;
                }
                m_ConnectionFactory.OnActiveConnectionToTargetChanged -= OnActiveConnectionToTargetChanged;
                m_Disposed = true;
                // Uses the same test as the constructor, so only connections that subscribed to
                // online events unsubscribe from them.
                if (m_FailsafeConnection is IGoOnlineConnection || m_FailsafeConnection is IDownUploadConnection)
                {
                    UnsubscribeOnlineEvents(m_FailsafeConnection.OfflineControllerTarget);
                }

                m_OnlineServiceCache.Dispose();
                m_FailsafeConnection.Dispose();

                // Password utilities exist only if PasswordUtilities was ever read; they are
                // cleared so the lazy getter would rebuild them.
                if (m_PasswordUtilities != null)
                {
                    m_PasswordUtilities.Dispose();
                    m_PasswordUtilities = null;
                }
            }
        }

        private void UnsubscribeOnlineEvents(ICoreObject offlineControllerTarget)
        {
            GetOnlineEventProvider(offlineControllerTarget).UnsubscribeOnlineStateChangedEvent(
                offlineControllerTarget, FailsafeConnection_ConnectionStateChanged);
        }

        #region public events
        /// <summary>
        /// Raised for every online state change reported for the offline target, carrying the new
        /// state and the target.
        /// </summary>
        public event EventHandler<OnlineStateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Raised when the load service reports this connection as disposable, when the active
        /// connection changes, when the working context closes, or when the target is deleted.
        /// </summary>
        public event EventHandler<EventArgs> FailsafeOnlineServiceCanBeDisposed;

        /// <summary>
        /// Raised only for failsafe data modified by a download of the same offline target (see
        /// OnFailsafeLoadFinished).
        /// </summary>
        public event EventHandler<OnlineDataChangedStatusEventArgs> FailsafeOnlineDataChanged;

        #endregion public events

        #region public methods
        public bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter)
        {
            ReConnectIfTemporarilyDisconnected();

            CheckForValidConnection();

            return m_FailsafeConnection.TryUploadFailsafeControlFromPlcToOnlineTree(out failsafeControl, attributesFilter);
        }

        /// <summary>
        /// Returns true only when the upload succeeds and the uploaded list has exactly
        /// offlineRuntimegroupsCount entries. Example: with 2 offline groups, an upload of 3 groups
        /// returns false and replaces runtimeGroups with an empty list. If the upload itself fails,
        /// runtimeGroups keeps whatever the connection set.
        /// </summary>
        public bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(int offlineRuntimegroupsCount, out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter)
        {
            ReConnectIfTemporarilyDisconnected();

            CheckForValidConnection();

            if (!m_FailsafeConnection.TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out runtimeGroups, attributesFilter))
            { return false; }
            if (runtimeGroups != null && runtimeGroups.Count == offlineRuntimegroupsCount)
            { return true; }
            runtimeGroups = new List<IFailsafeRuntimeGroup>();
            return false;
        }
        #endregion

        /// <summary>
        /// Only life-list and card-reader connections count as temporary and are disconnected here;
        /// other connections are left open.
        /// </summary>
        void IFailsafeOnlineService.CloseTemporaryConnections()
        {
            if (HasTemporaryConnection())
            {
                m_FailsafeConnection.Disconnect();
            }
        }

        /// <summary>
        /// True only when the device behind the offline CPU is an IUnspecificOnlineCpu whose
        /// operating mode is Run; any other device type gives false.
        /// </summary>
        bool IFailsafeOnlineService.IsCpuInRun()
        {
            ReConnectIfTemporarilyDisconnected();
            var onlineCpu = m_FailsafeConnection.OnlineDeviceFromOfflineCpu as IUnspecificOnlineCpu;
            return onlineCpu != null && onlineCpu.OperationMode == OnlineOperatingMode.Run;
        }

        public IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetBlocksFromEsOnlineTree();
        }

        /// <summary>
        /// A FailsafeException while reading is swallowed and reported as 0, so callers cannot tell
        /// a failed read from a configuration value of 0.
        /// </summary>
        public uint GetFccConfig(bool useCacheIfPossible = true)
        {
            try
            {
                return GetCachedAttribute<uint>(AttributesFilter.FccInformation, OnlineServiceCacheAttributes.FccConfig, useCacheIfPossible);
            }
            catch (FailsafeException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Always bypasses the cache and lets any exception from the read reach the caller.
        /// </summary>
        public uint GetFccConfigWithException()
        {
            return GetCachedAttribute<uint>(AttributesFilter.FccInformation, OnlineServiceCacheAttributes.FccConfig, false);
        }

        /// <summary>
        /// Returns false when the cache yields null for the program info.
        /// </summary>
        public bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo, bool useCacheIfPossible = true)
        {
            fProgramInfo = GetCachedAttribute<IFailsafeProgramInfo>(AttributesFilter.FProgramInfo, OnlineServiceCacheAttributes.FailsafeProgramInfo, useCacheIfPossible);
            return fProgramInfo != null;
        }

        bool IFailsafeOnlineService.IsAssociatedPlcOnline
        {
            get
            {
                ReConnectIfTemporarilyDisconnected();
                return m_FailsafeConnection.IsAssociatedPlcOnline;
            }
        }

        /// <summary>
        /// A null block throws here, while the core-object overload it calls answers false for
        /// null.
        /// </summary>
        bool IFailsafeOnlineService.IsOnlineObject(IFObject block)
        {
            if (block == null) throw new ArgumentNullException("block");

            return ((IFailsafeOnlineService)this).IsOnlineObject(block.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// True only when an online service is resolved for the object and that service reports the
        /// wrapped object as online.
        /// </summary>
        bool IFailsafeOnlineService.IsOnlineObject(ICoreObject coreBlock)
        {
            if (coreBlock == null)
            {
                return false;
            }

            var onlineService = GetOnlineService(coreBlock);
            return onlineService != null && onlineService.IsOnlineObject(m_FailsafeObjectFactory.Create<IFObject>(coreBlock));
        }

        IConnection IFailsafeOnlineService.Connection
        {
            get
            {
                ReConnectIfTemporarilyDisconnected();
                return m_FailsafeConnection.Connection;
            }
        }

        ICoreObject IFailsafeOnlineService.OfflineControllerTarget => m_FailsafeConnection.OfflineControllerTarget;

        /// <summary>
        /// Life-list and card-reader connections are temporary. They skip load-event subscription
        /// and are the only ones closed by CloseTemporaryConnections.
        /// </summary>
        public bool HasTemporaryConnection()
        {
            return m_FailsafeConnection is ILifeListConnection || m_FailsafeConnection is ICardReaderConnection;
        }

        public bool RequestSafetyPlcAuthorization()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.RequestSafetyPlcAuthorization();
        }

        /// <summary>
        /// The cache key depends on the flag. Example: enableCpuCreatedBlockSearch true uses
        /// CpuLoadedOnlineProgram, false uses ProgramBlocks, so the two lists are cached
        /// separately.
        /// </summary>
        public IEnumerable<IFOnlineBlock> GetCompleteDirectoryInformation(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch = false, bool useCacheIfPossible = true)
        {
            var cacheAttribute = enableCpuCreatedBlockSearch ? OnlineServiceCacheAttributes.CpuLoadedOnlineProgram : OnlineServiceCacheAttributes.ProgramBlocks;
            if (useCacheIfPossible && m_OnlineServiceCache.IsValueInCache(attributesFilter, cacheAttribute))
            {
                return m_OnlineServiceCache.GetOnlineAttribute<IEnumerable<IFOnlineBlock>>(attributesFilter, cacheAttribute, true);
            }

            ReConnectIfTemporarilyDisconnected();
            // An invalid download/upload connection throws S7OamConnectionException with the fixed
            // code, instead of returning an empty list.
            if (m_FailsafeConnection is IDownUploadConnection && !m_FailsafeConnection.IsValid())
            {
                throw new S7OamConnectionException(20766);
            }

            // Card-reader blocks are returned straight from the connection and never stored in the
            // cache.
            var iCard = m_FailsafeConnection as ICardReaderConnection;
            if (iCard != null)
            {
                return iCard.GetBlocksFromCardReader;
            }

            // Reached on a cache miss or when the caller opted out of the cache; the cache then
            // reads the blocks, with the caller's flag passed on.
            return m_OnlineServiceCache.GetOnlineAttribute<IEnumerable<IFOnlineBlock>>(attributesFilter, cacheAttribute, useCacheIfPossible);
        }

        /// <summary>
        /// Passes no block list, so the lookup falls back to the card-reader blocks or the
        /// connection.
        /// </summary>
        IFOnlineBlock IFailsafeOnlineService.GetOnlineBlock(BlockClass type, int number, AttributesFilter attributesFilter)
        {
            return GetOnlineBlockFromList(type, number, attributesFilter, null);
        }

        /// <summary>
        /// A caller that already holds all blocks can pass them in, so the card-reader path
        /// searches that list instead of reading again.
        /// </summary>
        public IFOnlineBlock GetOnlineBlockFromList(BlockClass type, int number, AttributesFilter attributesFilter, IEnumerable<IFOnlineBlock> allFOnlineBlocks)
        {
            ReConnectIfTemporarilyDisconnected();
            return GetSingleBlock(type, number, attributesFilter, allFOnlineBlocks);
        }

        IFOnlineBlock IFailsafeOnlineService.GetOnlineBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            ReConnectIfTemporarilyDisconnected();
            return GetSingleBlock(rid, source, attributesFilter);
        }

        IFOnlineBlock IFailsafeOnlineService.GetOnlineBlockFromEsOnlineTree(uint rid)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetBlockFromEsOnlineTree(rid);
        }

        IFOnlineObject IFailsafeOnlineService.GetOnlineObjectFromEsOnlineTree(uint rid)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetObjectFromEsOnlineTree(rid);
        }

        IFOnlineUdt IFailsafeOnlineService.GetOnlineUdtFromEsOnlineTree(uint rid)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetUdtFromEsOnlineTree(rid);
        }

        IFOnlineBlock IFailsafeOnlineService.GetOnlineSdb99()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetOnlineSdb99();
        }

        void IFailsafeOnlineService.CreateFailsafeControl()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.CreateFailsafeControl();
        }

        void IFailsafeOnlineService.CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.CreateFailsafeRuntimeGroup(runtimegroups);
        }

        public IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetFailsafeRuntimeGroups();
        }

        public void DownloadFailsafeRuntimeGroupToDevice(uint rtgRid)
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.DownloadFailsafeRuntimeGroupToDevice(rtgRid);
        }

        /// <summary>
        /// Card-reader connections download without checking serial numbers. Any other connection
        /// downloads only when the serial numbers configured for fCpu match those read from the
        /// device; on a mismatch FOnlineConnectionException is thrown and nothing is downloaded.
        /// </summary>
        void IFailsafeOnlineService.DownloadFailsafeControlToDevice(IFCpu fCpu)
        {
            ReConnectIfTemporarilyDisconnected();
            if (!(m_FailsafeConnection is ICardReaderConnection))
            {
                if (SerialNumberUtilities.Compare(fCpu.FProgramSettings.SerialNumbers, GetSerialNumbers()))
                {
                    m_FailsafeConnection.DownloadFailsafeControlToDevice();
                }
                else
                {
                    throw new FOnlineConnectionException("serial numbers did not match.");
                }
            }
            else
            {
                m_FailsafeConnection.DownloadFailsafeControlToDevice();
            }
        }

        public void DeleteFailsafeControlFromOnlineTree()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.DeleteFailsafeControlFromOnlineTree();
        }

        public void DeleteFailsafeRuntimeGroupsFromOnlineTree()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.DeleteFailsafeRuntimeGroupsFromOnlineTree();
        }

        void IFailsafeOnlineService.DeleteFailsafeControlFromOnlineDevice()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.DeleteFailsafeControlFromOnlineDevice();
        }

        void IFailsafeOnlineService.DeleteFailsafeRuntimeGroupsFromOnlineDevice()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.DeleteFailsafeRuntimeGroupsFromOnlineDevice();
        }

        public bool ExistsFailsafeControlOnOnlineDevice()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.ExistsFailsafeControlOnOnlineDevice();
        }

        public bool ExistsFailsafeControlInOnlineTree()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.ExistsFailsafeControlInOnlineTree();
        }

        public void SetSafetyEsVersionRemote(IFCpu fCpu)
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.SetSafetyEsVersionRemote(fCpu);
        }

        [CanBeNull]
        public Version GetSafetyEsVersionRemote()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetSafetyEsVersionRemote();
        }

        public void ResetSafetyEsVersionRemote()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.ResetSafetyEsVersionRemote();
        }

        IFailsafeControl IFailsafeOnlineService.GetFailsafeControl()
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.GetFailsafeControl();
        }

        /// <summary>
        /// Reads the classic F global DB under HeaderInformation. GetOverallSignature and
        /// GetOnlinePasswordDataFromDevice both depend on it.
        /// </summary>
        public IFOnlineGlobDb GetFOnlineGlobDb(bool useCacheIfPossible = true)
        {
            return GetCachedAttribute<IFOnlineGlobDb>(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.ClassicFSystemInfoDb, useCacheIfPossible);
        }

        /// <summary>
        /// Same pattern as GetOverallSignature: on a cache miss or opt-out it reads from the device
        /// and replaces the cached entry.
        /// </summary>
        public IOnlinePasswordData GetOnlinePasswordData(bool useCacheIfPossible = true)
        {
            if (useCacheIfPossible && m_OnlineServiceCache.IsValueInCache(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.OnlinePasswordData))
            {
                return m_OnlineServiceCache.GetOnlineAttribute<IOnlinePasswordData>(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.OnlinePasswordData, true);
            }

            ReConnectIfTemporarilyDisconnected();
            // Connection errors become default password data here, and that default is cached like
            // a real value.
            var onlinePasswordData = GetOnlinePasswordDataFromDevice();
            ((IOnlineServiceCacheModifier)m_OnlineServiceCache).SetOnlineAttributeAndReplaceIfExists(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.OnlinePasswordData, onlinePasswordData);
            return onlinePasswordData;
        }

        public IFOnlineEngineDb GetFOnlineFEngDb(bool useCacheIfPossible = true)
        {
            return GetCachedAttribute<IFOnlineEngineDb>(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.ClassicFSystemEngineDb, useCacheIfPossible);
        }

        /// <summary>
        /// A linear search that returns the first IDB whose number matches, or null when none does.
        /// </summary>
        IFOnlineCtrl1Idb IFailsafeOnlineService.GetFOnlineCtrl1Idb(int blockNumber, AttributesFilter attributesFilter)
        {
            ReConnectIfTemporarilyDisconnected();
            foreach (var ctrl1Idb in m_FailsafeConnection.FindAllCtrl1Idbs(attributesFilter))
            {
                if (ctrl1Idb.Number == blockNumber)
                {
                    return ctrl1Idb;
                }
            }
            return null;
        }

        IFOnlinePasswordUtilities IFailsafeOnlineService.GetOnlineFPasswordUtilities()
        {
            return PasswordUtilities;
        }

        /// <summary>
        /// The caller's filter is widened with HeaderInformation by bitwise OR before the search.
        /// </summary>
        List<IFOnlineCtrl1Idb> IFailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.FindAllCtrl1Idbs(attributesFilter | AttributesFilter.HeaderInformation);
        }

        /// <summary>
        /// Takes the IDB numbers of the program info's system acknowledgement entries (cache
        /// allowed), drops zeros, and asks the connection for those blocks. Example: numbers 5, 0
        /// and 7 become a search for 5 and 7. Without program info the result is an empty list.
        /// </summary>
        IEnumerable<ISafetyModeSupportBlock> IFailsafeOnlineService.FindAllSafetyModeBlockIdbs()
        {
            var safetyModeIdbs = new List<ISafetyModeSupportBlock>();
            ReConnectIfTemporarilyDisconnected();
            IFailsafeProgramInfo failsafeProgramInfo;
            if (((IFailsafeOnlineService)this).TryGetFailsafeProgramInfo(out failsafeProgramInfo, true))
            {
                IList<int> systemAckIDbNumbers = failsafeProgramInfo.SystemAckOpInfos.Select(blockInfo => blockInfo.IDbNumber).Where(number => number != 0).ToList();
                safetyModeIdbs.AddRange(m_FailsafeConnection.FindAllSafetyModeBlocksIdbs(systemAckIDbNumbers, AttributesFilter.ProgramBlocksWithAttributes));
            }
            return safetyModeIdbs;
        }

        /// <summary>
        /// Reads program info from the connection, not the cache. On failure it returns false with
        /// an empty, non-null list.
        /// </summary>
        bool IFailsafeOnlineService.TryGetSafetyModeBlockInfos(out IList<ISafetyModeBlockInfo> safetyModeBlockInfos)
        {
            ReConnectIfTemporarilyDisconnected();
            IFailsafeProgramInfo failsafeProgramInfo;
            if (m_FailsafeConnection.TryGetFailsafeProgramInfo(out failsafeProgramInfo))
            {
                safetyModeBlockInfos = failsafeProgramInfo.SystemAckOpInfos;
                return true;
            }
            safetyModeBlockInfos = new List<ISafetyModeBlockInfo>();
            return false;
        }

        public void UpdateCardReaderData()
        {
            ReConnectIfTemporarilyDisconnected();
            m_FailsafeConnection.UpdateCardReaderData();
        }

        /// <summary>
        /// The RID service is chosen by the feature set provider of the block's PLC, and the result
        /// is cast to uint.
        /// </summary>
        public uint GetBlockRid(ICoreObject objectToLoad)
        {
            var block = m_IecplInfoPublicFacade.GetBusinessLogicBlock(objectToLoad) as IIECPLObject;

            var ridService = m_RidServiceFactory.GetRidService(block?.PLC.FeatureSetProvider);
            return (uint)ridService.GetBlockRid(objectToLoad);
        }

        /// <summary>
        /// Returns false with rid 0 when the object has no IIECPLObject business-logic block;
        /// otherwise it uses the same lookup as GetBlockRid.
        /// </summary>
        public bool TryGetBlockRid(ICoreObject objectToLoad, out uint rid)
        {
            rid = 0;
            var block = m_IecplInfoPublicFacade.GetBusinessLogicBlock(objectToLoad) as IIECPLObject;
            if (block == null)
            {
                return false;
            }
            rid = (uint)m_RidServiceFactory.GetRidService(block.PLC.FeatureSetProvider).GetBlockRid(objectToLoad);
            return true;
        }

        /// <summary>
        /// Null input throws; otherwise the encapsulated core object goes through the core-object
        /// overload.
        /// </summary>
        public uint GetBlockRid(IOfflineBlockBase block)
        {
            if (block == null) throw new ArgumentNullException("block");
            return GetBlockRid(block.ExtractEncapsulatedCoreObject());
        }

        bool IFailsafeOnlineService.IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.IsBlockOnPlc(blockType, blockNumber);
        }

        /// <summary>
        /// On S71200Plc or S71500Plc targets the first call after connect or disconnect only
        /// browses the program block folder and returns an empty list; later calls return the
        /// failsafe blocks found in it. On other targets the blocks are collected at once, provided
        /// an online target exists.
        /// </summary>
        IEnumerable<ICoreObject> IFailsafeOnlineService.CreateAndGetTransientBlocks(ICoreObject onlineProgramBlock)
        {
            ReConnectIfTemporarilyDisconnected();

            var onlineProgramBlocks = new List<ICoreObject>();

            // The offline target is used when it is valid, otherwise the online one, and only to
            // read the target environment.
            var onlineControllerTarget = HasValidOfflineControllerTarget ? m_FailsafeConnection.OfflineControllerTarget : m_FailsafeConnection.OnlineControllerTarget;

            if (onlineProgramBlock == null)
            {
                // A null folder is replaced by the device's program block folder, read through
                // ProgrammableDevice.
                onlineProgramBlock = ProgrammableDevice.ProgamBlockFolder.ExtractEncapsulatedCoreObject();
            }
            
            if (onlineControllerTarget != null
                && (m_IecplTargetPublicFacade.GetTargetInfo(onlineControllerTarget).Environment == TargetEnvironment.S71200Plc || m_IecplTargetPublicFacade.GetTargetInfo(onlineControllerTarget).Environment == TargetEnvironment.S71500Plc))
            {
                #region S7-1200
                if (!m_OnlineBlockAlreadyLoaded)
                {
                    // The browsed collection is disposed unused; the browse is what matters here,
                    // and the flag records that it has happened.
                    m_GenericBrowser.GetChildren(onlineProgramBlock as IBrowsable, BrowsableCollectionBehavior.IgnoreFilters).Dispose();
                    m_OnlineBlockAlreadyLoaded = true;
                }
                else if (m_OnlineBlockAlreadyLoaded)
                {
                    onlineProgramBlocks = GetFailsafeOnlineBlocks(onlineProgramBlock);
                }
                #endregion
            }
            else
            {
                // Non-1200/1500 targets always use the online target, even when a valid offline
                // target exists.
                onlineControllerTarget = m_FailsafeConnection.OnlineControllerTarget;
                if (onlineControllerTarget != null)
                {
                    onlineProgramBlocks = GetFailsafeOnlineBlocks(onlineProgramBlock);
                }
            }
            return onlineProgramBlocks;
        }

        /// <summary>
        /// Mirrors CreateAndGetTransientBlocks for user data types, except that the first S71200Plc
        /// or S71500Plc call already returns the compliant UDTs. A missing UserDataTypeFolder
        /// leaves the folder null.
        /// </summary>
        IEnumerable<ICoreObject> IFailsafeOnlineService.CreateAndGetTransientUdts(ICoreObject onlineUserDataTypeFolder)
        {
            ReConnectIfTemporarilyDisconnected();
            var onlineUdts = new List<ICoreObject>();

            var onlineControllerTarget = HasValidOfflineControllerTarget ? m_FailsafeConnection.OfflineControllerTarget : m_FailsafeConnection.OnlineControllerTarget;

            if (onlineUserDataTypeFolder == null)
            {
                onlineUserDataTypeFolder = ProgrammableDevice.UserDataTypeFolder?.ExtractEncapsulatedCoreObject();
            }

            if (onlineControllerTarget != null
                && (m_IecplTargetPublicFacade.GetTargetInfo(onlineControllerTarget).Environment == TargetEnvironment.S71200Plc || m_IecplTargetPublicFacade.GetTargetInfo(onlineControllerTarget).Environment == TargetEnvironment.S71500Plc))
            {
                #region S7-1200
                onlineUdts = FillUpOnlineUdtList(onlineUserDataTypeFolder, onlineUdts);
                #endregion
            }
            else
            {
                onlineControllerTarget = m_FailsafeConnection.OnlineControllerTarget;
                if (onlineControllerTarget != null)
                {
                    onlineUdts = GetFCompliantOnlineUdts(onlineUserDataTypeFolder);
                }
            }
            return onlineUdts;
        }

        /// <summary>
        /// The first call with a non-null folder browses it and keeps only OnlineUserTypeData
        /// objects marked FailsafeCompliant. Later calls read the folder's aggregated elements
        /// instead. While the flag is false and the folder is null, the passed list is returned
        /// unchanged.
        /// </summary>
        private List<ICoreObject> FillUpOnlineUdtList(ICoreObject onlineUserDataTypeFolder, List<ICoreObject> onlineUdts)
        {
            if (!m_OnlineUdtAlreadyLoaded && onlineUserDataTypeFolder != null)
            {
                using (var onlineUdtCollection = m_GenericBrowser.GetChildren(onlineUserDataTypeFolder as IBrowsable, BrowsableCollectionBehavior.IgnoreFilters))
                {
                    foreach (IBrowsable item in onlineUdtCollection)
                    {
                        var currentUdt = item as ICoreObject;
                        if (currentUdt != null && currentUdt.IsTypeOf(typeof(OnlineUserTypeData)))
                        {
                            // The property's presence is checked before it is read and cast to
                            // bool; UDTs without the property are skipped.
                            if (m_Classifier.HasDomainProperty(currentUdt, "FailsafeCompliant") == ClassifierResult.Success
                                && (bool)m_Classifier.GetDomainPropertyValue(currentUdt, "FailsafeCompliant"))
                            {
                                onlineUdts.Add((item as ICoreObject));
                            }
                        }
                    }
                }
                m_OnlineUdtAlreadyLoaded = true;
            }
            else if (m_OnlineUdtAlreadyLoaded)
            {
                onlineUdts = GetFCompliantOnlineUdts(onlineUserDataTypeFolder);
            }
            return onlineUdts;
        }

        IFailsafeConnection IFailsafeOnlineService.FailsafeConnection
        {
            get { return m_FailsafeConnection; }
        }

        /// <summary>
        /// Null input throws ArgumentNullException; otherwise it returns the CPU's own flag without
        /// contacting the connection.
        /// </summary>
        public bool IsActiveFPlc(IUnspecificOnlineCpu onlineCpu)
        {
            if (onlineCpu == null) throw new ArgumentNullException("onlineCpu");
            return onlineCpu.IsActiveFPlc;
        }

        /// <summary>
        /// Cached under HeaderInformation. A cache miss or opt-out recomputes the value from the
        /// device and replaces the cached entry.
        /// </summary>
        public bool HasActiveSupportedFPlc(bool useCacheIfPossible)
        {
            if (useCacheIfPossible && m_OnlineServiceCache.IsValueInCache(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.HasActiveSupportedFPlc))
            {
                return m_OnlineServiceCache.GetOnlineAttribute<bool>(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.HasActiveSupportedFPlc, true);
            }

            ReConnectIfTemporarilyDisconnected();
            var hasActiveSupportedFPlc = GetHasActiveSupportedFPlc();
            ((IOnlineServiceCacheModifier)m_OnlineServiceCache).SetOnlineAttributeAndReplaceIfExists(AttributesFilter.HeaderInformation, OnlineServiceCacheAttributes.HasActiveSupportedFPlc, hasActiveSupportedFPlc);
            return hasActiveSupportedFPlc;
        }

        /// <summary>
        /// Returns false when the factory cannot build an online CPU from the target.
        /// </summary>
        public bool IsActiveFPlc(ICoreObject controllerTarget)
        {
            ReConnectIfTemporarilyDisconnected();
            IUnspecificOnlineCpu onlineCpu;
            if (m_FailsafeObjectFactory.TryCreate(controllerTarget, out onlineCpu))
            {
                return onlineCpu.IsActiveFPlc;
            }
            return false;
        }

        /// <summary>
        /// Looks up the folder meant for online code blocks on the target through its folder
        /// service. Null input throws.
        /// </summary>
        public ICoreObject GetOnlineProgramFolder(
            ICoreObject controllerTarget)
        {
            if (controllerTarget == null) throw new ArgumentNullException("controllerTarget");

            var type = controllerTarget.Context.Meta.GetObjectType(OnlineCodeBlockData.TypeId);
            return GetCoreObject(controllerTarget, type);
        }

        public bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.TryGetWebServerUsers(out webServerUsers);
        }

        public bool TryGetFBaseId(out long fBaseId)
        {
            ReConnectIfTemporarilyDisconnected();
            return m_FailsafeConnection.TryGetFBaseId(out fBaseId);
        }

        /// <summary>
        /// Does not reconnect first, unlike most queries here.
        /// </summary>
        public bool IsPlusConnection()
        {
            return m_FailsafeConnection.IsPlusConnection();
        }

        /// <summary>
        /// Throws FOnlineConnectionException when no connection is held.
        /// </summary>
        private void CheckForValidConnection()
        {
            if (m_FailsafeConnection == null)
            {
                throw new FOnlineConnectionException("FailsafeConnection not available.");
            }
        }

        /// <summary>
        /// False when there is no online CPU. Classic PLCs need only IsActiveFPlc, while other PLCs
        /// also need IsFailsafeSupported. Example: a non-classic CPU that is active but not
        /// failsafe-supported gives false.
        /// </summary>
        private bool GetHasActiveSupportedFPlc()
        {
            ReConnectIfTemporarilyDisconnected();

            var onlineCpu = m_FailsafeConnection?.OnlineDevice as IUnspecificOnlineCpu;
            if (onlineCpu == null)
            {
                return false;
            }

            var onlineDevice = m_FailsafeConnection.OnlineControllerTarget ?? m_FailsafeConnection.OfflineControllerTarget;
            if (m_IecplTargetPublicFacade.IsClassicPLC(onlineDevice))
            {
                return onlineCpu.IsActiveFPlc;
            }
            else
            {
                return onlineCpu.IsFailsafeSupported && onlineCpu.IsActiveFPlc;
            }
        }

        private void OnFailsafeLoadFinished(object sender, LoadModifiedFailsafeDataEventArgs e)
        {
            if (!(sender is IDownloadManager))
            {
                //We only want to notify, that online data changed due to download
                return;
            }

            // Loads of a different offline target are ignored. If either side has no valid offline
            // target, the event passes through.
            if (HasValidOfflineControllerTarget && e.HasValidOfflineControllerTarget && 
                !e.OfflineControllerTarget.Equals(m_FailsafeConnection.OfflineControllerTarget))
            {
                return;
            }

            // Extended arguments carry the changed online data; otherwise a plain Fsoftware change
            // is raised.
            ExtendedOnlineDataChangedStatusEventArgs argsExtended;
            if (TryCreateExtendedOnlineDataChangedStatusEventArgs(e, out argsExtended))
            {
                FireOnlineDataChangedEvent(argsExtended);
            }
            else
            {
                FireOnlineDataChangedEvent(OnlineValueChanged.Fsoftware);
            }
        }

        /// <summary>
        /// Returns false with a null out value when the load event carries no extended data.
        /// </summary>
        private bool TryCreateExtendedOnlineDataChangedStatusEventArgs(LoadModifiedFailsafeDataEventArgs e, out ExtendedOnlineDataChangedStatusEventArgs extendedOnlineDataChangedStatusEventArgs)
        {
            extendedOnlineDataChangedStatusEventArgs = null;

            var extendedLoadModifiedFailsafeDataEventArgs = e as ExtendedLoadModifiedFailsafeDataEventArgs;
            if (extendedLoadModifiedFailsafeDataEventArgs == null)
            {
                return false;
            }

            var changedOnlineData = extendedLoadModifiedFailsafeDataEventArgs.ChangedOnlineData;
            extendedOnlineDataChangedStatusEventArgs = new ExtendedOnlineDataChangedStatusEventArgs(OnlineValueChanged.Fsoftware, changedOnlineData);

            return true;
        }

        private void FireOnlineDataChangedEvent(OnlineValueChanged change)
        {
            FireOnlineDataChangedEvent(new OnlineDataChangedStatusEventArgs(change));
        }

        /// <summary>
        /// With no subscribers, nothing is raised.
        /// </summary>
        private void FireOnlineDataChangedEvent(OnlineDataChangedStatusEventArgs e)
        {
            if (FailsafeOnlineDataChanged != null)
            {
                FailsafeOnlineDataChanged(this, e);
            }
        }

        /// <summary>
        /// Only the download notifications of the target's load service are used.
        /// </summary>
        private IFLoadServiceNotifications GetLoadServiceNotifications(ICoreObject controllerTarget)
        {
            return m_LoadService(controllerTarget).DownloadServiceNotifications;
        }

        /// <summary>
        /// Card-reader connections search the given list or the card's blocks for the first match
        /// of both type and number, returning null when nothing matches. Other connections delegate
        /// to GetBlock.
        /// </summary>
        private IFOnlineBlock GetSingleBlock(BlockClass type, int number, AttributesFilter attributesFilter, IEnumerable<IFOnlineBlock> allFOnlineBlocks)
        {
            // Same check and code as in GetCompleteDirectoryInformation.
            if (m_FailsafeConnection is IDownUploadConnection && !m_FailsafeConnection.IsValid())
            {
                throw new S7OamConnectionException(20766);
            }

            var cardReader = m_FailsafeConnection as ICardReaderConnection;
            if (cardReader != null)
            {
                var onlineBlocksFromCard = allFOnlineBlocks ?? cardReader.GetBlocksFromCardReader;

                if (onlineBlocksFromCard != null)
                {
                    foreach (var onlineBlock in onlineBlocksFromCard)
                    {
                        if (type == onlineBlock.BlockType && number == onlineBlock.Number)
                        {
                            return onlineBlock;
                        }
                    }
                }
                return null;
            }

            return m_FailsafeConnection.GetBlock(type, number, attributesFilter, allFOnlineBlocks);
        }

        /// <summary>
        /// On card readers a RID of 0 never matches and yields null.
        /// </summary>
        private IFOnlineBlock GetSingleBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            if (m_FailsafeConnection is IDownUploadConnection && !m_FailsafeConnection.IsValid())
            {
                throw new S7OamConnectionException(20766);
            }

            var cardReader = m_FailsafeConnection as ICardReaderConnection;
            if (cardReader != null)
            {
                var onlineBlocksFromCard = cardReader.GetBlocksFromCardReader;

                if (onlineBlocksFromCard != null && rid != 0)
                {
                    foreach (var onlineBlock in onlineBlocksFromCard)
                    {
                        if (onlineBlock.Rid == rid) return onlineBlock;
                    }
                }
                return null;
            }

            return m_FailsafeConnection.GetBlock(rid, source, attributesFilter);
        }

        /// <summary>
        /// Wraps the folder as an IFObject and keeps every aggregated element that the classifier
        /// places in its domain. The result is empty when the folder cannot be wrapped.
        /// </summary>
        private List<ICoreObject> GetFailsafeOnlineBlocks(ICoreObject programBlocksFolder)
        {
            var onlineProgramBlocks = new List<ICoreObject>();

            IFObject programBlockFolder;
            if (m_FailsafeObjectFactory.TryCreate(programBlocksFolder, out programBlockFolder))
            {
                foreach (var fBlock in programBlockFolder.GetAggregatedElements<IFObject>(true))
                {
                    ICoreObject currentBlock = fBlock.ExtractEncapsulatedCoreObject();

                    if (m_Classifier.IsInDomain(currentBlock) == ClassifierResult.Success)
                    {
                        onlineProgramBlocks.Add(currentBlock);
                    }
                }
            }
            return onlineProgramBlocks;
        }

        /// <summary>
        /// Reads the folder's aggregated elements and keeps those whose FailsafeCompliant property
        /// exists and is true. The linked-object collection is disposed after the loop.
        /// </summary>
        private List<ICoreObject> GetFCompliantOnlineUdts(ICoreObject onlineUserTypeDataFolder)
        {
            var onlineFailsafeUdts = new List<ICoreObject>();

            using (var aggregatedElementCollection = onlineUserTypeDataFolder.GetLinkedObjects(FolderData.AggregatedElements))
            {
                foreach (ICoreObject currentUdt in aggregatedElementCollection)
                {
                    if (m_Classifier.HasDomainProperty(currentUdt, "FailsafeCompliant") == ClassifierResult.Success
                        && (bool)m_Classifier.GetDomainPropertyValue(currentUdt, "FailsafeCompliant"))
                    {
                        onlineFailsafeUdts.Add(currentUdt);
                    }
                }
            }

            return onlineFailsafeUdts;
        }

        /// <summary>
        /// Subscribers are notified first. On Disconnected both browse flags are reset, so the next
        /// transient block or UDT request browses again.
        /// </summary>
        private void OnConnectionStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(this, new OnlineStateEventArgs(onlineState, onlineTarget));
            }

            if (onlineState == OnlineState.Disconnected)
            {
                m_OnlineBlockAlreadyLoaded = false;
                m_OnlineUdtAlreadyLoaded = false;
            }
        }

        private void FailsafeConnection_ConnectionStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            OnConnectionStateChanged(onlineState, onlineTarget);
        }

        private IOnlineCommandInvoke GetOnlineCommandInvoke(ICoreObject coreObject)
        {
            return m_OnlineCmdInvoke(coreObject);
        }

        private IFolderService GetFolderService(ICoreObject coreObject)
        {
            return m_FolderService(coreObject);
        }

        /// <summary>
        /// The folder of the target where objects of the type belong, as the target's folder service finds it; it is
        /// not created where it is missing (null then).
        /// </summary>
        private ICoreObject GetCoreObject(ICoreObject controllerTarget, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType)
        {
            return GetFolderService(controllerTarget).GetAppropriateFolder(controllerTarget, objectType, false);
        }

        private IOnlineEventProvider GetOnlineEventProvider(ICoreObject coreObject)
        {
            return m_OnlineEventProvider(coreObject);
        }

        private IHFCapableOnlineService GetOnlineService(ICoreObject coreObject)
        {
            return m_OnlineService(coreObject);
        }

        /// <summary>
        /// Acts only for this service's own connection identifier: it removes the load-event
        /// subscriptions on the offline target and raises FailsafeOnlineServiceCanBeDisposed.
        /// </summary>
        private void OnLoadServiceCanBeDisposed(object sender, OnLoadServiceCanBeDisposedEventArgs e)
        {
            if (m_FailsafeConnection.FConnectionIdentifier == e.FConnectionId)
            {
                UnsubscribeLoadEvents(m_FailsafeConnection.OfflineControllerTarget);
                if (FailsafeOnlineServiceCanBeDisposed != null)
                {
                    FailsafeOnlineServiceCanBeDisposed(this, new EventArgs());
                }
            }
        }

        private void OnActiveConnectionToTargetChanged(object sender, EventArgs e)
        {
            // The sender must be an IFailsafeConnection. Its identifier is compared in
            // OnLoadServiceCanBeDisposed, so changes on other connections are ignored.
            OnLoadServiceCanBeDisposed(sender, new OnLoadServiceCanBeDisposedEventArgs((((IFailsafeConnection) sender).FConnectionIdentifier)));
        }

        /// <summary>
        /// The handler detaches itself first, so each context triggers it once. It then closes the
        /// project's connections and signals that this service can be disposed.
        /// </summary>
        private void OnWorkingContextClosing(object sender, EventArgs e)
        {
            ((IWorkingContext)sender).WorkingContextClosingEvent -= OnWorkingContextClosing;
            m_ConnectionFactory.CloseProjectConnections();
            if (FailsafeOnlineServiceCanBeDisposed != null)
            {
                FailsafeOnlineServiceCanBeDisposed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Needs m_FailsafeConnection to be set, because CurrentTargetWorkingContext reads it; a
        /// null working context would throw here.
        /// </summary>
        private void SubscribeToWorkingContextCloseEvent()
        {
            m_SubscribedWorkingContext = CurrentTargetWorkingContext;
            m_SubscribedWorkingContext.WorkingContextClosingEvent += OnWorkingContextClosing;
        }

        private void SubscribeTargetDeletedEvent()
        {
            // Offline target first, online target as fallback, the same choice as for load events.
            var controllerTarget = m_FailsafeConnection.OfflineControllerTarget ?? m_FailsafeConnection.OnlineControllerTarget;
            m_CoreObjectEventsFailsafeProxy = controllerTarget as ICoreObjectEvents;
            if (m_CoreObjectEventsFailsafeProxy != null)
            {
                m_CoreObjectEventsFailsafeProxy.ObjectDeletedEvent += OnTargetDeleted;
            }
        }

        /// <summary>
        /// The sender is the deleted target. Its load events are removed before owners are told to
        /// dispose this service.
        /// </summary>
        private void OnTargetDeleted(object sender, CoreObjectEventArgs e)
        {
            UnsubscribeLoadEvents((ICoreObject) sender);
            if (FailsafeOnlineServiceCanBeDisposed != null)
            {
                FailsafeOnlineServiceCanBeDisposed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Temporary connections subscribe to nothing. Download/upload connections also listen on
        /// the offline target's notifications for the can-be-disposed signal. All others listen for
        /// failsafe data modified on the given target.
        /// </summary>
        private void SubscribeLoadEvents(ICoreObject controllerTarget)
        {
            if (HasTemporaryConnection())
            {
                return;
            }

            if (m_FailsafeConnection is IDownUploadConnection)
            {
                GetLoadServiceNotifications(m_FailsafeConnection.OfflineControllerTarget).OnLoadServiceCanBeDisposed += OnLoadServiceCanBeDisposed;
            }
            GetLoadServiceNotifications(controllerTarget).FailsafeDataModified += OnFailsafeLoadFinished;
        }

        /// <summary>
        /// Mirror of SubscribeLoadEvents. It must get the same target to remove the handler that
        /// was added.
        /// </summary>
        private void UnsubscribeLoadEvents(ICoreObject controllerTarget)
        {
            if (HasTemporaryConnection())
            {
                return;
            }

            if (m_FailsafeConnection is IDownUploadConnection)
            {
                GetLoadServiceNotifications(m_FailsafeConnection.OfflineControllerTarget).OnLoadServiceCanBeDisposed -= OnLoadServiceCanBeDisposed;
            }
            GetLoadServiceNotifications(controllerTarget).FailsafeDataModified -= OnFailsafeLoadFinished;
        }

        private void UnsubscribeTargetDeletedEvent()
        {
            if (m_CoreObjectEventsFailsafeProxy != null)
            {
                m_CoreObjectEventsFailsafeProxy.ObjectDeletedEvent -= OnTargetDeleted;
            }
        }

        /// <summary>
        /// A cache hit returns at once. Otherwise it reconnects and asks the cache for the value
        /// with its flag false.
        /// </summary>
        private T GetCachedAttribute<T>(AttributesFilter attributesFilter, OnlineServiceCacheAttributes attribute, bool useCacheIfPossible )
        {
            if (useCacheIfPossible && m_OnlineServiceCache.IsValueInCache(attributesFilter, attribute))
            {
                return m_OnlineServiceCache.GetOnlineAttribute<T>(attributesFilter, attribute, true);
            }

            ReConnectIfTemporarilyDisconnected();
            return m_OnlineServiceCache.GetOnlineAttribute<T>(attributesFilter, attribute, false);
        }

        /// <summary>
        /// Every call is forwarded; the connection decides whether a reconnect is needed.
        /// </summary>
        private void ReConnectIfTemporarilyDisconnected()
        {
            m_FailsafeConnection.Reconnect();
        }

        /// <summary>
        /// Reads the F global DB, cache allowed, and builds password data from its lazy version and
        /// the password for that version. A missing DB or a connection exception yields default
        /// password data.
        /// </summary>
        private IOnlinePasswordData GetOnlinePasswordDataFromDevice()
        {
            try
            {
                var fOnlineGlobDb = GetFOnlineGlobDb(true);

                if (fOnlineGlobDb == null)
                {
                    return new OnlinePasswordData();
                }

                var lazyVersion = fOnlineGlobDb.LazyVersion;
                var lazyPassword = fOnlineGlobDb.GetLazyPassword(lazyVersion);
                // Both lazy values are evaluated inside the try, so connection failures during
                // their reads are caught below.
                return new OnlinePasswordData(lazyVersion.Value, lazyPassword.Value);
            }
            catch (FOnlineConnectionException)
            {
                return new OnlinePasswordData();
            }
        }
    }
}
