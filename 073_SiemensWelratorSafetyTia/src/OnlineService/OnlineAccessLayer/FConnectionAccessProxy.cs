/*
 * Defines the shared base for proxies that give fail-safe tooling access to a controller over an
 * online connection. Subclasses per controller family supply the block, card reader, fail-safe
 * control, runtime group and signature operations. The base holds the connection and the
 * factories, and reaches the online device, the offline CPU and the two services through delegates
 * invoked on each use. Target picks the controller core object those services work on. Dispose
 * clears the delegates and the connection, so the device-based members must not be used after it.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.EventHandler;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    internal abstract class FConnectionAccessProxy : IDisposable, IFConnectionAccessProxy
    {
        #region private members
        /// <summary>
        /// Set on the first Dispose(true) so that Deinitialize runs only once, however often
        /// Dispose is called.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Resolves the release management service for a given core object;
        /// GetFailsafeReleaseManagementService passes it the unwrapped CPU.
        /// </summary>
        private readonly Func<ICoreObject, IFailsafeReleaseManagementService> m_ReleaseManagementService;
        /// <summary>
        /// Resolves the connection service for a controller core object; DisposeConnection passes
        /// it the current Target.
        /// </summary>
        private readonly Func<ICoreObject, IConnectionService> m_ConnectionService;

        /// <summary>
        /// Not readonly because Deinitialize nulls it on dispose; after that, reading OfflineCpu
        /// throws a NullReferenceException.
        /// </summary>
        private Func<IUnspecificCpu> m_OfflineCpuFunc;
        private Func<IProgrammableDevice> m_OnlineDeviceFunc;
        #endregion

        #region internal methods

        public abstract bool TryGetWebServerUsers(out IList<Tuple<string, byte[]>> webServerUsers);

        public abstract bool IsBlockOnPlc(BlockClass blockType, int blockNumber);

        public abstract IEnumerable<IFOnlineBlock> GetBlocksFromCardReader { get; }

        public abstract void OpenConnection();

        public abstract void CloseConnection();

        public abstract bool IsValid();

        public abstract IEnumerable<IFOnlineBlock> GetBlocks(AttributesFilter attributesFilter, bool enableCpuCreatedBlockSearch);

        public abstract IEnumerable<IFOnlineBlock> GetBlocks(BlockClass blockType, AttributesFilter attributesFilter);

        public abstract IEnumerable<IFOnlineBlock> GetBlock(BlockClass blockType, int blockNumber, AttributesFilter attributesFilter);

        public abstract IFOnlineBlock GetBlock(uint rid, OnlineSource source, AttributesFilter attributesFilter);

        public abstract T GetFOnlineBlock<T, TU>(string blockHeaderName)
            where T : IFOnlineBlock
            where TU : new();

        public abstract IFOnlineBlock GetOnlineSdb99();

        public abstract List<IFOnlineCtrl1Idb> FindAllCtrl1Idbs(AttributesFilter attributesFilter);

        public abstract IEnumerable<ISafetyModeSupportBlock> FindAllSafetyModeBlockIdbs(IList<int> blockNumbers,
            AttributesFilter attributesFilter);

        public abstract void UpdateCardReaderData();

        public abstract void InitializeCardReader(ICoreObject onlineControllerTarget);

        public abstract IFOnlineBlock GetBlockFromEsOnlineTree(uint rid);

        public abstract IFOnlineObject GetObjectFromEsOnlineTree(uint rid);

        public abstract IFOnlineUdt GetUdtFromEsOnlineTree(uint rid);

        public abstract void CreateFailsafeControl();

        public abstract void CreateFailsafeRuntimeGroup(IEnumerable<IFRuntimegroup> runtimegroups);

        public abstract IEnumerable<IFailsafeRuntimeGroup> GetFailsafeRuntimeGroups();

        public abstract void DownloadFailsafeRuntimegroupToDevice(uint rtgRid);

        public abstract void DownloadFailsafeControlToDevice();

        public abstract void DeleteFailsafeControlFromOnlineTree();

        public abstract void DeleteFailsafeControlFromOnlineDevice();

        public abstract void DeleteFailsafeRuntimeGroupsFromOnlineDevice();

        public abstract void DeleteFailsafeRuntimeGroupsFromOnlineTree();

        public abstract bool ExistsFailsafeControlOnOnlineDevice();

        public abstract bool ExistsFailsafeControlInOnlineTree();

        public abstract void SetSafetyEsOnlineVersion(IFCpu fCpu);

        public abstract Version GetSafetyEsOnlineVersion();

        public abstract void ResetSafetyEsOnlineVersion();

        public abstract IFailsafeControl GetFailsafeControl();

        public abstract bool TryUploadFailsafeControlFromPlcToOnlineTree(out IFailsafeControl failsafeControl, AttributesFilter attributesFilter);

        public abstract bool TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(out IList<IFailsafeRuntimeGroup> runtimeGroups, AttributesFilter attributesFilter);

        public abstract uint GetFccConfig();

        public abstract uint GetOverallSignature();

        public abstract bool TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo);

        #endregion
        #region protected properties
        /// <summary>
        /// Family name that GetNotSupportedException puts into its message.
        /// </summary>
        protected abstract string PlcFamilyString { get; }

        #endregion
        #region constructor
        /// <summary>
        /// Stores the device and CPU delegates rather than their results, so each later access
        /// looks them up again.
        /// </summary>
        protected FConnectionAccessProxy(IConnection connection, Func<IProgrammableDevice> onlineDevice, Func<IUnspecificCpu> offlineCpu, IProxysFactory proxysFactory, IBlockFactory blockFactory, Func<ICoreObject, IFailsafeReleaseManagementService> releaseManagementService, Func<ICoreObject, IConnectionService> connectionService)
        {
            Connection = connection;
            m_OnlineDeviceFunc = onlineDevice;
            m_OfflineCpuFunc = offlineCpu;
            ProxysFactory = proxysFactory;
            BlockFactory = blockFactory;
            m_ReleaseManagementService = releaseManagementService;
            m_ConnectionService = connectionService;
        }
        #endregion

        public IConnection Connection { get; set; }

        public bool IsConnected
        {
            // Only the ACTIVE and AVAILABLE states count as connected; a null connection or any
            // other state yields false.
            get { return Connection != null && (Connection.State == OamConnectionState.ACTIVE || Connection.State == OamConnectionState.AVAILABLE); }
        }

        /// <summary>
        /// Invokes the delegate on every read, so repeated reads within one method may see
        /// different objects.
        /// </summary>
        protected IUnspecificCpu OfflineCpu { get { return m_OfflineCpuFunc.Invoke(); } }

        protected IProgrammableDevice OnlineDevice { get { return m_OnlineDeviceFunc.Invoke(); } }

        protected IProxysFactory ProxysFactory { get; }

        protected IBlockFactory BlockFactory { get; }

        /// <summary>
        /// Prefers the offline CPU's online CPU when the online device is missing or invalid, then
        /// the valid online device, then the offline CPU itself. For example, with no online device
        /// and a valid OnlineCpu, that OnlineCpu's core object is returned. If none of these is
        /// valid, the result is null.
        /// </summary>
        protected ICoreObject Target
        {
            get
            {
                if (OnlineDevice == null || !OnlineDevice.IsValid)
                {
                    if (OfflineCpu != null && OfflineCpu.OnlineCpu != null && OfflineCpu.OnlineCpu.IsValid)
                    {
                        return OfflineCpu.OnlineCpu.ExtractEncapsulatedCoreObject();
                    }
                }
                if (OnlineDevice != null && OnlineDevice.IsValid)
                    return OnlineDevice.ExtractEncapsulatedCoreObject();
                if (OfflineCpu != null && OfflineCpu.IsValid)
                    return OfflineCpu.ExtractEncapsulatedCoreObject();
                return null;
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            // The class declares no finalizer, but suppressing finalization still covers derived
            // types that add one.
            GC.SuppressFinalize(this);
        }

        #endregion
        #region public methods

        /// <summary>
        /// No-op by default; the callback is never invoked unless a subclass overrides this.
        /// </summary>
        public virtual void BeginOpenConnectionAndGetData(Action<IAsyncDataDto> updateCallBack) { }

        public virtual void TrySubscribeCallbackForOnlineMultiEsChanges(ICpuGranularCallbackbroker cpuGranularCallbackbroker)
        {
        }

        /// <summary>
        /// Defaults to false; subclasses that support access legitimation override it.
        /// </summary>
        public virtual bool ForceCheckFailsafeAccessLegitimation()
        {
            return false;
        }

        public virtual void DisposeConnection()
        {
            // Subclass resources are released first, while Connection and Target are still set.
            FreeAdditionalRessources();
            // Skips the service call when there is no connection or it is already NOT_CONNECTED;
            // Connection itself stays assigned afterwards.
            if (Connection != null && Connection.State != OamConnectionState.NOT_CONNECTED)
            {
                // The service is looked up for the current Target, which may differ from the
                // controller the connection was opened for if the device delegates now return
                // other objects.
                var connectionService = GetConnectionService(Target);
                connectionService.DisposeConnection(Connection);
            }
        }

        public virtual IEnumerable<IFOnlineBlock> GetBlocksFromEsOnlineTree()
        {
            // Throws by default; only subclasses that override it provide blocks from the online
            // tree.
            throw new InvalidOperationException("Property only available for plus cpus!");
        }
        #endregion
        #region protected methods
        protected IConnectionService GetConnectionService(ICoreObject controllerTarget)
        {
            return m_ConnectionService.Invoke(controllerTarget);
        }

        protected IFailsafeReleaseManagementService GetFailsafeReleaseManagementService(IFCpu fCpu)
        {
            // Unwraps the fail-safe CPU into its core object before lookup; a null fCpu throws
            // here.
            return m_ReleaseManagementService.Invoke(fCpu.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// Hook for subclasses, called at the start of DisposeConnection; the default does nothing.
        /// </summary>
        protected virtual void FreeAdditionalRessources() { }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write throw
        /// GetNotSupportedException(); the message names PlcFamilyString.
        /// </summary>
        protected NotSupportedException GetNotSupportedException()
        {
            return new NotSupportedException("This method doesn't exist in context of " + PlcFamilyString + " devices.");
        }
        #endregion
        #region private methods

        /// <summary>
        /// Drops references to the device, CPU and connection; the factories and service delegates
        /// are readonly and stay set.
        /// </summary>
        private void Deinitialize()
        {
            m_OfflineCpuFunc = null;
            m_OnlineDeviceFunc = null;
            Connection = null;
        }

        private void Dispose(bool disposing)
        {
            // A call with disposing false does nothing, since the class holds only managed
            // references.
            if (disposing && !m_Disposed)
            {
                m_Disposed = true;
                Deinitialize();
            }
        }
        #endregion
    }
}
