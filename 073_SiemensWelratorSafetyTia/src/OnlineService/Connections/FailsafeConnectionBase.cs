/*
 * Wraps one failsafe connection to a controller and forwards safety program, block and
 * runtime-group operations to an access proxy, which is kept per online device id and looked up
 * through the current online device. Derived classes supply how the connection is closed and
 * disposed, plus optional hooks for opening, reconnecting and event unregistration. Online-state
 * notifications are marshalled onto the synchronizer's thread, where they either drop the online
 * device and disconnect, or adopt a newly online device that belongs to the offline CPU. Most
 * forwarding methods either return null, zero or false when no proxy is reachable, or throw
 * FOnlineProxyException through a guard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.SFObjectProperties;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Cards;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Automation.DomainModel.Security;
using ICardReader = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.ICardReader;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal abstract class FailsafeConnectionBase : IFailsafeConnection
    {
        /// <summary>
        /// Raw connection handed to the proxy factory each time a proxy is created; the public
        /// Connection property reads the proxy's connection instead.
        /// </summary>
        private readonly IConnection m_Connection;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Resolves the online service for a given controller object; used by
        /// IsOnlineCpuNotReachable to query the reachability state.
        /// </summary>
        private readonly Func<ICoreObject, IHFCapableOnlineService> m_OnlineService;
        /// <summary>
        /// Runs the go-offline command when a safety authorization check fails.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// We access some internal /private things that must not be executed from other threads - this is a helper for thread-safety
        /// </summary>
        private readonly ISynchronizeInvoke m_Synchronizer;
        private readonly IProxysFactory m_ProxysFactory;
        /// <summary>
        /// Set once by Dispose; afterwards OnlineControllerTarget and TryGetOnlineControllerTarget
        /// report no target.
        /// </summary>
        protected bool m_Disposed;
        /// <summary>
        /// Current online device; it is the key into the proxy dictionary, so replacing or clearing
        /// it changes which proxy FConnectionProxy returns.
        /// </summary>
        protected ICoreObject m_OnlineDevice;
        public abstract bool IsAssociatedPlcOnline { get; }
        protected readonly IOnlineEventProvider m_OnlineEventProvider;

        protected abstract void CloseConnection();
        protected abstract void DisposeConnection();

        /// <summary>
        /// Proxies keyed by online device id, so a device that goes offline and another that comes
        /// online each keep their own entry until Dispose disposes and clears them all.
        /// </summary>
        private readonly Dictionary<ObjectId, IFConnectionAccessProxy> m_ConnectionProxyAccess = new Dictionary<ObjectId, IFConnectionAccessProxy>();

        protected FailsafeConnectionBase(ICoreObject offlineCpu, ICoreObject onlineCpu, IConnection connection, string fConnectionId, IFailsafeObjectFactory fObjectFactory,
          ISynchronizeInvoke synchronizer, Func<ICoreObject, IHFCapableOnlineService> onlineService,
          IProxysFactory proxysFactory, IOnlineEventProvider onlineEventProvider, ICommandProcessor commandProcessor)
        {
            FConnectionIdentifier = fConnectionId;
            m_Synchronizer = synchronizer;
            m_FailsafeObjectFactory = fObjectFactory;
            m_OnlineService = onlineService;
            m_CommandProcessor = commandProcessor;
            m_ProxysFactory = proxysFactory;
            m_OnlineEventProvider = onlineEventProvider;

            // A null offline or online CPU leaves the target unset rather than overwriting it, so
            // the connection can start with only one side known.
            if (offlineCpu != null)
            {
                OfflineControllerTarget = offlineCpu;
            }

            if (onlineCpu != null)
            {
                m_OnlineDevice = onlineCpu;
            }

            m_Connection = connection;
        }

        #region Events
        public event EventHandler<PropertyAdapterUpdateEventArgs> OperationModeChanged;
        public event EventHandler<EventArgs> FailsafeConnectionDisposing;
        #endregion

        #region Properties
        protected OnlineState CurrentOnlineState { get; private set; }

        public string FConnectionIdentifier { get; }

        public bool IsConnected
        {
            // False when no proxy is reachable, for example when the online device is null or its
            // persistence is closed.
            get { return FConnectionProxy != null && FConnectionProxy.IsConnected; }
        }

        /// <summary>
        /// Wraps the offline controller through the factory on every access and yields null while
        /// that controller is being deleted or has been deleted.
        /// </summary>
        protected IUnspecificCpu OfflineCpu
        {
            get
            {
                return (OfflineControllerTarget != null
                        && !OfflineControllerTarget.IsDeleting
                        && !OfflineControllerTarget.IsDeleted)
                  ? m_FailsafeObjectFactory.Create<IUnspecificCpu>(OfflineControllerTarget)
                  : null;
            }
        }

        public IProgrammableDevice OnlineDevice
        {
            get
            {
                // Card reader slots are wrapped as card readers and anything else as an online
                // CPU; a deleted or deleting device yields null.
                return (m_OnlineDevice != null && !m_OnlineDevice.IsDeleting && !m_OnlineDevice.IsDeleted)
                    ? m_OnlineDevice.IsTypeOf(typeof(CardReaderSlotData))
                        ? m_FailsafeObjectFactory.Create<ICardReader>(m_OnlineDevice)
                        : m_FailsafeObjectFactory.Create<IUnspecificOnlineCpu>(m_OnlineDevice)
                    : null;
            }
        }

      public IProgrammableDevice OnlineDeviceFromOfflineCpu
      {
         get
         {
            // Prefers the device derived from the offline CPU and falls back to OnlineDevice when
            // none can be derived.
            return !TryGetOnlineProgrammableDeviceFromOfflineCpu(out var onlineProgrammableDevice)
                      ? OnlineDevice
                      : onlineProgrammableDevice;
         }
      }

        public IConnection Connection
        {
            get
            {
                return FConnectionProxy?.Connection;
            }
        }

        /// <summary>
        /// Internal setter lets code in the same assembly retarget the connection; the constructor
        /// sets it only for a non-null offline CPU.
        /// </summary>
        public ICoreObject OfflineControllerTarget { get; internal set; }

        public ICoreObject OnlineControllerTarget
        {
            get
            {
                // Unlike OnlineDevice this also returns null after disposal, but it does not check
                // persistence or validity as TryGetOnlineControllerTarget does.
                return
                    (!m_Disposed && m_OnlineDevice != null && !m_OnlineDevice.IsDeleting && !m_OnlineDevice.IsDeleted)
                      ? m_OnlineDevice
                      : null;
            }
        }

        protected IFConnectionAccessProxy FConnectionProxy
        {
            get
            {
                // Dictionary keys are unique, so SingleOrDefault cannot throw here; when the key
                // is missing the default pair has a null Value, giving null just as a closed
                // persistence does.
                return m_OnlineDevice == null || !m_OnlineDevice.Persistence.IsOpen
                  ? null
                  : m_ConnectionProxyAccess
                    .SingleOrDefault(a => a.Key == m_OnlineDevice.Id)
                    .Value;
            }
            private set
            {
                // With no online device the assignment is silently dropped, so a proxy can only be
                // stored after an online device is known.
                if (m_OnlineDevice != null)
                {
                    m_ConnectionProxyAccess[m_OnlineDevice.Id] = value;
                }
            }
        }

        private bool HasFConnectionProxy
        {
            get
            {
                return FConnectionProxy != null;
            }
        }

        protected bool IsOnlineCpuNotReachable
        {
            get
            {
                // Card reader connections never report as unreachable; for others the online
                // service of the wrapped device decides.
                return !(this is ICardReaderConnection) && OnlineDevice != null &&
                       GetOnlineService(OnlineDevice.ExtractEncapsulatedCoreObject()).GetOnlineState(OnlineDevice) ==
                       TargetOnlineState.NotReachable;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Ensures a proxy exists for the current online device, creating one only if none is
        /// registered yet.
        /// </summary>
        protected void InitConnectionProxyIfNecessary()
        {
            if (FConnectionProxy == null)
            {
                // Must run first: the proxy is stored under the online device id, and without an
                // online device the setter would discard the new proxy.
                DetermineOnlineTarget();

                // The lambdas let the proxy read OnlineDevice and OfflineCpu later, so it sees
                // target changes made after creation.
                if (m_ProxysFactory.TryCreateFConnectionAccessProxy(
                  m_Connection,
                  () => OnlineDevice,
                  () => OfflineCpu,
                  m_ProxysFactory,
                  out var fConnectionProxy))
                {
                    FConnectionProxy = fConnectionProxy;
                }
            }
        }

        protected IHFCapableOnlineService GetOnlineService(ICoreObject controllerTarget)
        {
            return m_OnlineService(controllerTarget);
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Two connections are equal when they have the same runtime type and the same identifier,
        /// even if they point at different devices.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;

            if (this == obj)
                return true;

            var otherConnection = (IFailsafeConnection)obj;
            return (otherConnection.FConnectionIdentifier == FConnectionIdentifier);
        }

        public override int GetHashCode()
        {
            // Hashes only the identifier, matching Equals.
            return FConnectionIdentifier.GetHashCode();
        }

        /// <summary>
        /// Unlike InitConnectionProxyIfNecessary this does not determine the online target first,
        /// so a proxy is only stored if m_OnlineDevice is already set, for instance by
        /// InitializeOpen or the constructor.
        /// </summary>
        protected void Open()
        {
            InitializeOpen();

            if (FConnectionProxy == null)
            {
                if (m_ProxysFactory.TryCreateFConnectionAccessProxy(
                  m_Connection,
                  () => OnlineDevice,
                  () => OfflineCpu,
                  m_ProxysFactory,
                  out var fConnectionProxy))
                {
                    FConnectionProxy = fConnectionProxy;
                }
            }

            // EPROM drive connections are never opened here; other proxies are opened only when
            // their connection is missing or in neither ready state.
            if (FConnectionProxy != null && !(FConnectionProxy is EpromS7DriveConnection))
            {
                if (FConnectionProxy.Connection == null || (FConnectionProxy.Connection.State != OamConnectionState.ReadyForCommunication && FConnectionProxy.Connection.State != OamConnectionState.ReadyWithoutFunctions))
                {
                    OpenConnection();
                }
            }
        }

        /// <summary>
        /// Dispose(false) does nothing, and a second Dispose(true) is ignored because of the flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && !m_Disposed)
            {
                // Set before the event is raised, so handlers already see OnlineControllerTarget
                // as null while the proxies are still usable.
                m_Disposed = true;

                FailsafeConnectionDisposing?.Invoke(this, new EventArgs());

                // The current device's proxy gets a full Dispose; afterwards every stored proxy,
                // including that one again, has its connection disposed.
                if (FConnectionProxy != null)
                {
                    FConnectionProxy.Dispose();
                }

                foreach (var connectionProxy in m_ConnectionProxyAccess)
                {
                    connectionProxy.Value?.DisposeConnection();
                }

                m_ConnectionProxyAccess.Clear();

                UnregisterFromOnlineServiceEvents();
            }
        }

        /// <summary>
        /// Hook run at the start of Open, before the proxy lookup.
        /// </summary>
        protected virtual void InitializeOpen()
        {
            // noop
        }

        /// <summary>
        /// Hook Open calls when the proxy's connection is missing or not ready.
        /// </summary>
        protected virtual void OpenConnection()
        {
            // noop
        }

        /// <summary>
        /// Hook run as the last step of disposal.
        /// </summary>
        protected virtual void UnregisterFromOnlineServiceEvents()
        {
            // noop
        }

        /// <summary>
        /// Hook behind Reconnect; the base class does nothing.
        /// </summary>
        protected virtual void TryReConnect()
        {
            // noop
        }

        public bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter)
        {
            // Throws when no proxy is available, so the dereference on the next line cannot hit
            // null.
            CheckForValidFConnection();
            return FConnectionProxy.TryUploadFailsafeControlFromPlcToOnlineTree(out failsafeControl, attributesFilter);
        }

        /// <summary>
        /// Guard shared by the operations that cannot return a neutral value; it throws
        /// FOnlineProxyException rather than letting a null proxy be used.
        /// </summary>
        private void CheckForValidFConnection()
        {
            if (!HasFConnectionProxy)
            {
                throw new FOnlineProxyException("FConnectionProxy not available.");
            }
        }

        public bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimegrops, AttributesFilter attributesFilter)
        {
            CheckForValidFConnection();
            return FConnectionProxy.TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out runtimegrops, attributesFilter);
        }

        /// <summary>
        /// Stricter than OnlineControllerTarget: the device must also have open persistence and be
        /// valid, and the result is reported through the return value.
        /// </summary>
        public bool TryGetOnlineControllerTarget(out ICoreObject onlineControllerTarget)
        {
            onlineControllerTarget = null;
            if (!m_Disposed && OnlineDeviceIsValid)
            {
                onlineControllerTarget = m_OnlineDevice;
                return true;
            }

            return false;
        }

        private bool OnlineDeviceIsValid
        {
            get
            {
                return m_OnlineDevice != null && m_OnlineDevice.Persistence.IsOpen && m_OnlineDevice.IsValid &&
                       !m_OnlineDevice.IsDeleted && !m_OnlineDevice.IsDeleting;
            }
        }

        /// <summary>
        /// Forces a fresh legitimation check. On failure it takes the offline controller offline
        /// and returns false, or throws if the go-offline command fails.
        /// </summary>
        public bool RequestSafetyPlcAuthorization()
        {
            CheckForValidFConnection();
            var isTargetLegitimated = FConnectionProxy.ForceCheckFailsafeAccessLegitimation();
            if (!isTargetLegitimated)
            {
                GoOfflineForDelegitimatedTarget(OfflineControllerTarget);
            }

            return isTargetLegitimated;
        }

        public uint GetFccConfig()
        {
            // Yields 0 when no proxy is reachable, so callers cannot tell that case apart from a
            // genuine zero value.
            return FConnectionProxy?.GetFccConfig() ?? 0;
        }

        public uint GetOverallSignature()
        {
            return FConnectionProxy?.GetOverallSignature() ?? 0;
        }

        /// <summary>
        /// Returns false with a null info when no proxy exists, instead of throwing like the
        /// guarded operations.
        /// </summary>
        public bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo)
        {
            if (FConnectionProxy == null)
            {
                fProgramInfo = null;
                return false;
            }
            else
            {
                return FConnectionProxy.TryGetFailsafeProgramInfo(out fProgramInfo);
            }
        }

        public IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlocksIdbs(IList<int> blockNumbers, AttributesFilter attributesFilter)
        {
            return FConnectionProxy?.FindAllSafetyModeBlockIdbs(blockNumbers, attributesFilter);
        }

        /// <summary>
        /// Closes before disposing; both steps are supplied by the derived class.
        /// </summary>
        public void Disconnect()
        {
            CloseConnection();
            DisposeConnection();
        }

        public void Reconnect()
        {
            TryReConnect();
        }

        public void UpdateCardReaderData()
        {
            CheckForValidFConnection();
            FConnectionProxy.UpdateCardReaderData();
        }

        public bool IsValid()
        {
            return FConnectionProxy != null && FConnectionProxy.IsValid();
        }

        public IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch)
        {
            return FConnectionProxy?.GetBlocks(attributesFilter, enableCpuCreatedBlockSearch);
        }

        public IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree()
        {
            return FConnectionProxy?.GetBlocksFromEsOnlineTree();
        }

      public IEnumerable<IFOnlineBlock> GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad()
      {
         // Works only when the proxy is an OAM connection; any other proxy, or none at all, yields
         // null.
         return (FConnectionProxy as IOamConnection)?.GetAllBlocksWithDefaultFilterAndWithCpuCreatedBlocksDuringLoad(OnlineControllerTarget);
      }

      /// <summary>
      /// A supplied block list is searched directly; otherwise the proxy is queried with MetaOnly
      /// added to the filter. Either way only the first block matching both type and number is
      /// returned, e.g. type FB with number 5 skips an FB 6 and a DB 5.
      /// </summary>
      public IFOnlineBlock GetBlock(BlockClass type, int blockNumber, AttributesFilter attributesFilter, IEnumerable<IFOnlineBlock> allFOnlineBlocks)
      {
         if (FConnectionProxy != null)
         {
            var fOnlineBlocks = allFOnlineBlocks ?? FConnectionProxy.GetBlock(type, blockNumber, attributesFilter | AttributesFilter.MetaOnly);
            if (fOnlineBlocks != null)
            {
               return fOnlineBlocks.FirstOrDefault(block => type == block.BlockType && blockNumber == block.Number);
            }
         }
         return null;
      }

      public IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter)
        {
            return FConnectionProxy?.GetBlock(rid, source, attributesFilter);
        }

        public bool IsBlockOnPlc(BlockClass blockType, int blockNumber)
        {
            return FConnectionProxy != null && FConnectionProxy.IsBlockOnPlc(blockType, blockNumber);
        }

        public IFOnlineBlock GetBlockFromEsOnlineTree(uint rid)
        {
            return FConnectionProxy?.GetBlockFromEsOnlineTree(rid);
        }

        public IFOnlineObject GetObjectFromEsOnlineTree(uint rid)
        {
            return FConnectionProxy?.GetObjectFromEsOnlineTree(rid);
        }

        public IFOnlineUdt GetUdtFromEsOnlineTree(uint rid)
        {
            return FConnectionProxy?.GetUdtFromEsOnlineTree(rid);
        }

        public void CreateFailsafeControl()
        {
            CheckForValidFConnection();
            FConnectionProxy.CreateFailsafeControl();
        }

        public void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups)
        {
            CheckForValidFConnection();
            FConnectionProxy.CreateFailsafeRuntimeGroup(runtimegroups);
        }

        public IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups()
        {
            CheckForValidFConnection();
            return FConnectionProxy.GetFailsafeRuntimeGroups();
        }

        public void DownloadFailsafeRuntimeGroupToDevice(uint rtgRid)
        {
            CheckForValidFConnection();
            FConnectionProxy.DownloadFailsafeRuntimegroupToDevice(rtgRid);
        }

        public void DownloadFailsafeControlToDevice()
        {
            CheckForValidFConnection();
            FConnectionProxy.DownloadFailsafeControlToDevice();
        }

        public void DeleteFailsafeControlFromOnlineTree()
        {
            CheckForValidFConnection();
            FConnectionProxy.DeleteFailsafeControlFromOnlineTree();
        }

        public void DeleteFailsafeRuntimeGroupsFromOnlineTree()
        {
            CheckForValidFConnection();
            FConnectionProxy.DeleteFailsafeRuntimeGroupsFromOnlineTree();
        }

        public void DeleteFailsafeControlFromOnlineDevice()
        {
            CheckForValidFConnection();
            FConnectionProxy.DeleteFailsafeControlFromOnlineDevice();
        }

        public void DeleteFailsafeRuntimeGroupsFromOnlineDevice()
        {
            CheckForValidFConnection();
            FConnectionProxy.DeleteFailsafeRuntimeGroupsFromOnlineDevice();
        }

        public bool ExistsFailsafeControlOnOnlineDevice()
        {
            CheckForValidFConnection();
            return FConnectionProxy.ExistsFailsafeControlOnOnlineDevice();
        }

        public bool ExistsFailsafeControlInOnlineTree()
        {
            CheckForValidFConnection();
            return FConnectionProxy.ExistsFailsafeControlInOnlineTree();
        }

        public void SetSafetyEsVersionRemote(IFCpu fCpu)
        {
            CheckForValidFConnection();
            FConnectionProxy.SetSafetyEsOnlineVersion(fCpu);
        }

        public Version GetSafetyEsVersionRemote()
        {
            CheckForValidFConnection();
            return FConnectionProxy.GetSafetyEsOnlineVersion();
        }

        public void ResetSafetyEsVersionRemote()
        {
            CheckForValidFConnection();
            FConnectionProxy.ResetSafetyEsOnlineVersion();
        }

        public IFailsafeControl GetFailsafeControl()
        {
            CheckForValidFConnection();
            return FConnectionProxy.GetFailsafeControl();
        }

        public List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter)
        {
            // BistableCounting is always added to the caller's filter, so callers cannot turn it
            // off.
            return FConnectionProxy?.FindAllCtrl1Idbs(attributesFilter | AttributesFilter.BistableCounting);
        }

        /// <summary>
        /// Without a proxy this returns default(T), which is null for reference types.
        /// </summary>
        public T GetFOnlineBlock<T, TU>(string blockHeaderName) where T : IFOnlineBlock where TU : new()
        {
            if (FConnectionProxy != null)
            {
                return FConnectionProxy.GetFOnlineBlock<T, TU>(blockHeaderName);
            }
            return default(T);
        }

        public IFOnlineBlock GetOnlineSdb99()
        {
            return FConnectionProxy?.GetOnlineSdb99();
        }

        /// <summary>
        /// Without a proxy this hands back an empty list rather than null, so callers may iterate
        /// it even when it returns false.
        /// </summary>
        public bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers)
        {
            if (FConnectionProxy == null)
            {
                webServerUsers = new List<Tuple<string, byte[]>>();
                return false;
            }

            return FConnectionProxy.TryGetWebServerUsers(out webServerUsers);
        }

        public IDictionary<uint, IFOnlineBlock> GetBlocksByRidForDownload(IEnumerable<uint> requiredRidsToUpdate)
        {
            // Only OMSP-capable proxies support these lookups; other proxies give null here, an
            // empty sequence from GetSerialNumbers and false with 0 from TryGetFBaseId.
            return (FConnectionProxy as IOmspConnection)?.GetBlocksByRidForDownload(requiredRidsToUpdate);
        }

        public IEnumerable<string> GetSerialNumbers()
        {
            var omspConnection = FConnectionProxy as IOmspConnection;

            return omspConnection != null ? omspConnection.GetSerialNumbers() : Enumerable.Empty<string>();
        }

        public bool TryGetFBaseId(out long fBaseId)
        {
            IOmspConnection omspConnection = FConnectionProxy as IOmspConnection;
            if (omspConnection != null)
            {
                return omspConnection.TryGetFBaseId(out fBaseId);
            }
            fBaseId = 0;
            return false;
        }

        /// <summary>
        /// A connection counts as a plus connection exactly when its proxy implements the OMSP
        /// interface; with no proxy this is false.
        /// </summary>
        public bool IsPlusConnection()
        {
            return FConnectionProxy is IOmspConnection;
        }

        #endregion

        /// <summary>
        /// Called when the online state for a connection target is changed.
        /// </summary>
        /// <param name="onlineState">State of the online.</param>
        protected void OnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // The state is recorded on the calling thread before the handlers are marshalled, so
            // CurrentOnlineState may update ahead of their effects.
            CurrentOnlineState = onlineState;

            OnOnlineStateChanged(onlineState, onlineTarget);
        }

        /// <summary>
        /// Determines the online target.
        /// </summary>
        protected void DetermineOnlineTarget()
        {
            // Card reader connections keep their online device; others adopt the offline CPU's
            // online CPU when it has one, and otherwise leave the current device unchanged.
            if (!(this is ICardReaderConnection) && OfflineControllerTarget != null)
            {
                var offlineCpu = m_FailsafeObjectFactory.Create<IUnspecificCpu>(OfflineControllerTarget);
                if (offlineCpu.HasOnlineCpu)
                {
                    m_OnlineDevice = offlineCpu.OnlineCpu.ExtractEncapsulatedCoreObject();
                }
            }
        }

        /// <summary>
        /// Typed delegate so the handler can be passed through ISynchronizeInvoke.Invoke with its
        /// two arguments.
        /// </summary>
        private delegate void OnlineStateChangedDelegate(OnlineState onlineState, ICoreObject onlineTarget);

        private void OnOnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // When called off the synchronizer's thread, the method re-invokes itself
            // synchronously on that thread and returns; the second pass finds InvokeRequired false
            // and runs the handlers.
            if (m_Synchronizer != null && m_Synchronizer.InvokeRequired)
            {
                TrySyncInvoke(new OnlineStateChangedDelegate(OnOnlineStateChanged), new object[] { onlineState, onlineTarget });
                return;
            }

            // Both handlers run for every notification, but each one acts only on its own state
            // (Offline or Online).
            OnlineTargetIsGoneOffline(onlineState, onlineTarget);
            OfflineTargetIsGoneOnline(onlineState, onlineTarget);
        }

        private void OnlineTargetIsGoneOffline(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // Acts only when the notification is for the device in use and a proxy is registered
            // for it; offline notices about other devices are ignored.
            if (onlineState == OnlineState.Offline && m_OnlineDevice != null && m_OnlineDevice.IsValid &&
                (m_OnlineDevice.Id == onlineTarget.Id) && FConnectionProxy != null)
            {
                // Disconnect runs while m_OnlineDevice is still set, so proxy lookups made during
                // the close still resolve; clearing the device afterwards makes FConnectionProxy
                // return null.
                Disconnect();
                m_OnlineDevice = null;
            }
        }

        private void OfflineTargetIsGoneOnline(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // Only targets the factory can wrap as an online CPU qualify, and it is adopted only
            // if its offline CPU has the same id as OfflineControllerTarget. A new device id means
            // FConnectionProxy stays null until a proxy is created for it.
            if (onlineState == OnlineState.Online && m_FailsafeObjectFactory.TryCreate<IUnspecificOnlineCpu>(onlineTarget, out var onlineCpu))
            {
                var onlineCpuCoreObject = onlineCpu.Cpu.ExtractEncapsulatedCoreObject();
                if (onlineCpuCoreObject != null && OfflineControllerTarget != null && onlineCpuCoreObject.Id == OfflineControllerTarget.Id)
                {
                    m_OnlineDevice = onlineTarget;
                }
            }
        }

        /// <summary>
        /// Only reached after OnOnlineStateChanged has checked that m_Synchronizer is non-null;
        /// Invoke blocks until the delegate has run.
        /// </summary>
        private void TrySyncInvoke(Delegate method, params object[] args)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            m_Synchronizer.Invoke(method, args);
        }

      private bool TryGetOnlineProgrammableDeviceFromOfflineCpu(
         out IProgrammableDevice onlineProgrammableDevice)
      {
         onlineProgrammableDevice = null;

         // Every read of OfflineCpu wraps the controller again through the factory, and it is null
         // when the controller is missing or being deleted.
         if (OfflineCpu == null)
         {
            return false;
         }

         // For H systems the current online device is preferred, since it may be either redundant
         // CPU; otherwise the offline CPU's own online CPU is used when it has one.
         if (OfflineCpu.TypeInformation.Is1500HSystem && OnlineDevice != null)
         {
            onlineProgrammableDevice = OnlineDevice;
         }
         else if (OfflineCpu.HasOnlineCpu)
         {
            onlineProgrammableDevice = OfflineCpu.OnlineCpu;
         }

         return onlineProgrammableDevice != null;
      }

        private void GoOfflineForDelegitimatedTarget(ICoreObject target)
        {
            // Runs the go-offline command through the command processor with the target as its
            // only argument and checks the result code afterwards.
            ICommand command = m_CommandProcessor.CreateCommand("OnlineService.GoOffline", new object[] { target });
            m_CommandProcessor.Execute(command);

            // Any return code other than OK raises InvalidOperationException naming the command
            // and its target, so RequestSafetyPlcAuthorization then throws instead of returning
            // false.
            if (command.CommandResult.ReturnCode != CommandReturnCodes.OK)
            {
                throw new InvalidOperationException(string.Format("Could not handle '{0}' of '{1}'", command.CommandID, command.CommandTarget));
            }
        }
    }
}
