/*
 * Manages an online session to a fail-safe head module and its CPU, and reads and writes data
 * records on the modules behind the head module. The constructor loads platform services through
 * the DLC manager and reports the initial, unconnected state to the head module. Connect reads
 * OnlineConnectionType ("SPS7", "OMS" or "Pnio"). It may first offer to add a PG IP address, then
 * opens and legitimates a CPU connection, plus a head module connection for "Pnio". After that it
 * builds a ReaderWriterContext that maps each slot to a logical address or a RID, and from that
 * context a dataset reader/writer and a geo address proxy. Disconnect and Dispose take this down
 * in reverse, and every Connect or Disconnect pushes IsConnected to the head module; callers must
 * set OnlineConnectionType and NoDilTargetInfo before Connect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineAccess;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OnlineAccess.OnlineInterface.Attributes;
using Siemens.Automation.OnlineAccess.OnlineInterface.Attributes.IsoAttributes;
using Siemens.Automation.OMSPlus.Acf.Base;
using Siemens.Automation.OMSPlus.Interfaces.Managed;
using Siemens.Automation.OMSPlus.Managed.Datasets;
using Siemens.Automation.ProductBrand;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Topography;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
using Siemens.Welrator.HwConfiguration.FHwcn;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities.AddressSupplements;
using Siemens.Welrator.OMSPlusAccess;
using Siemens.Welrator.Safety.F_AL.BL;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;
using Siemens.Welrator.SystemDiagnosis.Sdal.SdalPE;
using IServiceProvider = System.IServiceProvider;
using IFBaseUtilities = global::Siemens.Welrator.HwConfiguration.FHwcn.Utilities.IFBaseUtilities;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Holds at most one CPU connection and one head module connection at a time.
    /// OnlineConnectionType both chooses the connect path and the reader/writer branch, and
    /// Disconnect clears it, so a type must be set again before each new Connect.
    /// </summary>
    internal class OnlineServiceProxy : NoDilProxyBase, IDeviceOnlineAccess, IOnlineServiceProxy
    {
        #region Attributes

        /// <summary>
        /// Adapter built in the constructor from the job based synchronizer and the job id; exposed
        /// through SynchronizeInvoke and set to null on Dispose.
        /// </summary>
        private ISynchronizeInvokeAdapter m_SynchronizeInvoke;

        /// <summary>
        /// Set only by HandleCPUConnection after legitimation succeeds; being non-null is the main
        /// condition of IsConnected.
        /// </summary>
        private Siemens.Automation.OnlineAccess.OnlineInterface.IConnection PEOnlineCPUConnection { get; set; }

        /// <summary>
        /// Used only on the "Pnio" path; set only by HandleHeadModuleConnection after legitimation
        /// succeeds.
        /// </summary>
        private Siemens.Automation.OnlineAccess.OnlineInterface.IConnection PEOnlineHeadModuleConnection { get; set; }

        /// <summary>
        /// Stays null until CreateReaderWriter gets an instance; ReadDataRecord and WriteDataRecord
        /// return false while it is null.
        /// </summary>
        private IDatasetReaderWriter DatasetReaderWriter { get; set; }

        /// <summary>
        /// Id of Cpu at the moment its connection was legitimated; Connect compares it with the
        /// current Cpu to decide whether the existing session can be reused.
        /// </summary>
        private ObjectId ConnectedCpuObjectId { get; set; }

        #endregion

        #region Implementation of IDeviceOnlineAccess
        /// <summary>
        /// Resolved through the head module's working context on every access; every DLC load in
        /// this class goes through it.
        /// </summary>
        private IDlcManager DlcManager
        {
            get { return HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager; }
        }

        private IConnectionService m_PEConnectionService;
        /// <summary>
        /// Loaded on first access and cached in m_PEConnectionService, so all later calls use the
        /// same service instance.
        /// </summary>
        private IConnectionService PEConnectionService
        {
            get
            {
                return m_PEConnectionService ??
                    (m_PEConnectionService =
                     (Siemens.Automation.DomainServices.IConnectionService)DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService"));
            }
        }

        public Siemens.Automation.DomainServices.IOnlineService PlatformOnlineService { get; private set; }

        /// <summary>
        /// Same service object as PEConnectionService, cast to its private configuration interface;
        /// a direct cast, so a service that does not implement it throws InvalidCastException here.
        /// </summary>
        private Siemens.Automation.DomainServices.ConnectionService.Private.IOnlineConfiguration ConnectionServicePrivate
        {
            get { return (Siemens.Automation.DomainServices.ConnectionService.Private.IOnlineConfiguration)PEConnectionService; }
        }

        /// <summary>
        /// Starts as the head module's currently selected CPU and is replaced only through
        /// ChangeParentTarget.
        /// </summary>
        private Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase Cpu { get; set; }

        private IFAddressUtilities FAddressUtilities { get; set; }

        public IGeoAddressProxy GeoAddressProxy { get; private set; }

        private IReaderWriterContext ReaderWriterContext { get; set; }

        private ILegitimationService LegitimationService { get; set; }

        private IServiceProvider SdalServiceProvider { get; }

        public System.ComponentModel.ISynchronizeInvoke SynchronizeInvoke { get { return m_SynchronizeInvoke; } }

        private Siemens.Automation.Basics.Synchronizer.ISynchronizer Synchronizer { get; set; }

        /// <summary>
        /// Empty means nothing to connect; Connect then only reports state. During a "Pnio" connect
        /// it temporarily holds the CPU's own type ("SPS7" or "OMS").
        /// </summary>
        public string OnlineConnectionType { get; set; }

        /// <summary>
        /// Services loaded with "as" become null when the loaded object has another type; later
        /// code checks PlatformOnlineService and LegitimationService for null before using them.
        /// </summary>
        internal OnlineServiceProxy(IFailsafeNoDilHeadModuleInternal headModule, int synchronizeJobId, Siemens.Welrator.HwConfiguration.FHwcn.Utilities.IFAddressUtilities fAddressUtilities)
            : base(headModule)
        {
            OnlineConnectionType = string.Empty;
            Cpu = headModule.CurrentSelectedCpu;
            FAddressUtilities = fAddressUtilities;
            PlatformOnlineService = DlcManager.Load("Siemens.Automation.DomainServices.OnlineService") as Siemens.Automation.DomainServices.IOnlineService;
            LegitimationService = DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService") as ILegitimationService;
            SdalServiceProvider = (IServiceProvider)DlcManager.Load("Siemens.Welrator.SystemDiagnosis.Sdal.SdalPE.SdalFacade");
            var factory = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>();
            Synchronizer = DlcManager.Load("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer") as Siemens.Automation.Basics.Synchronizer.ISynchronizer;

            // The cast may yield null; it is handed to the factory as is.
            var jobBasedSynchronizer = Synchronizer as IJobbasedSynchronizeInvoke;
            m_SynchronizeInvoke = factory.CreateSynchronizeInvokeAdapter(jobBasedSynchronizer, synchronizeJobId);

            // No connection exists yet, so this reports false.
            headModule.UpdateOnlineConnectionState(IsConnected);
        }

        /// <summary>
        /// Example: CPU connection set and type "SPS7" gives true; the same with type "Pnio" gives
        /// false until the head module connection is also set.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return PEOnlineCPUConnection != null &&
                    (OnlineConnectionType != "Pnio" || PEOnlineHeadModuleConnection != null);
            }
        }

        public INoDilTargetConnectionInfo NoDilTargetInfo { get; set; }

        /// <summary>
        /// Switching to a CPU with a different id drops the whole session, since connections and
        /// the reader/writer context belong to the old CPU. A null partner or the same id changes
        /// nothing and returns false. Disconnect clears OnlineConnectionType, so the caller must
        /// set it again before Connect.
        /// </summary>
        public bool ChangeParentTarget(IConfigBase partner)
        {
            if (partner != null && Cpu.CoreObject.Id != partner.CoreObject.Id)
            {
                Cpu = partner;
                Disconnect();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns at once when already connected to the current Cpu. Any failure while connecting
        /// throws FailsafeNoDilOnlineException, and in that case the head module state update at
        /// the end is not reached.
        /// </summary>
        public bool Connect()
        {
            if (IsConnected && ConnectedCpuObjectId == Cpu.CoreObject.Id)
            {
                return IsConnected;
            }

            if (!string.IsNullOrEmpty(OnlineConnectionType))
            {
                // The default router, when present, is the IP target instead of the CPU;
                // NoDilTargetInfo must be set at this point or the access throws.
                ICoreObject deviceOnline = NoDilTargetInfo.TargetInfo.DefaultRouter ?? Cpu.CoreObject;
                AssignNewIpAddressIfNecessary(deviceOnline);

                // These two types need only a single legitimated CPU connection.
                if (OnlineConnectionType.Equals("SPS7") || OnlineConnectionType.Equals("OMS"))
                {
                    TryConnectCpu();
                }
                else if (OnlineConnectionType.Equals("Pnio"))
                {
                    // For "Pnio" the CPU is first connected with its own type, chosen by
                    // IsPlusDevice; the catch restores "Pnio" so a later retry takes the same
                    // path.
                    OnlineConnectionType = DetermineConnectionTypeAccordingToPlcType(Cpu);
                    try
                    {
                        TryConnectCpu();
                    }
                    catch
                    {
                        OnlineConnectionType = "Pnio";
                        throw;
                    }
                    // This sets the type back to "Pnio", so CreateReaderWriterContext takes the
                    // "Pnio" branch and IsConnected also requires the head module connection.
                    TryConnectHeadModuleAfterLegitimization();
                }
                else
                {
                    throw new InvalidOperationException("Unknow connection type " + OnlineConnectionType);
                }

                // Order matters: the context needs the open connections, and both the
                // reader/writer and the geo address proxy are built from that context.
                CreateReaderWriterContext();
                CreateReaderWriter();
                GeoAddressProxy = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>().CreateGeoAddressProxy(ReaderWriterContext);
            }

            HeadModule.UpdateOnlineConnectionState(IsConnected);

            return IsConnected;
        }

        /// <summary>
        /// Example: a CPU for which IsPlusDevice is false gives "SPS7"; otherwise "OMS".
        /// </summary>
        internal string DetermineConnectionTypeAccordingToPlcType(IConfigBase cpu)
        {
            var fBaseUtilities = cpu.ResolveDlc<IFBaseUtilities>();
            return !fBaseUtilities.IsPlusDevice(cpu) ? "SPS7" : "OMS";
        }

        /// <summary>
        /// All address objects of the module must share one start address. Example: start addresses
        /// [16, 16] map the slot to 16; [16, 20] throw InvalidOperationException. An empty list or
        /// a missing context adds nothing, and -1 marks that no address has been seen yet, so only
        /// a non-negative final start address is recorded.
        /// </summary>
        private void AddLogicalAdressToReaderWriterConfig(IConfigObject offlineConfigObject, int slot)
        {
            IList<IFailsafeInternalAddressObject> logicalAddresses = FAddressUtilities.GetAddressObjects(offlineConfigObject.ConfigObject.CoreObject);
            int address = -1;
            if (logicalAddresses.Count <= 0  || ReaderWriterContext == null)
            {
                return;
            }
            foreach (IFailsafeInternalAddressObject logicalAddress in logicalAddresses)
            {
                if (address >= 0 && logicalAddress.StartAddress != address)
                {
                    throw new InvalidOperationException("This module has different addresses");
                }
                address = logicalAddress.StartAddress;
            }
            if (address >= 0)
            {
                ReaderWriterContext.LogicalAdressRelation.Add(slot, Convert.ToUInt32(address));
            }
        }

        /// <summary>
        /// Example: laddr 0x0105 gives rid 0x88E10105. The ushort is widened to uint before the
        /// addition, so even 0xFFFF stays within range (0x88E1FFFF).
        /// </summary>
        private void AddRIDToReaderWriterConfig(IConfigObject offlineConfigObject, int slot)
        {
            ushort laddr;
            if (!GetLADDR(offlineConfigObject, out laddr) || ReaderWriterContext == null)
            {
                return;
            }

            uint rid = laddr + 0x88E10000;
            var rid2 = new Siemens.Automation.OMSPlus.Managed.Rid(rid);
            ReaderWriterContext.RidModuleSlotRelation.Add(slot, rid2);
        }

        /// <summary>
        /// Calls the named method on the config object. Returns false when the call fails or
        /// returns null; otherwise converts the result with the invariant culture, and
        /// Convert.ToUInt16 throws OverflowException for values outside 0..65535.
        /// </summary>
        private static bool GetLADDR(IConfigObject offlineConfigObject, out ushort laddr)
        {
            laddr = 0;
            var methodData = offlineConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "LAddressGetAddress";
            if (!offlineConfigObject.BaseActions.CallMethod(methodData))
            {
                return false;
            }
            if (methodData.ReturnValue == null)
            {
                return false;
            }
            laddr = Convert.ToUInt16(methodData.ReturnValue, CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Releases the context before closing the connections. The head module state is updated on
        /// every call, and the return value is true when no longer connected. Calling it again
        /// finds nothing to release and only reports state.
        /// </summary>
        public bool Disconnect()
        {
            if (IsConnected || PEOnlineCPUConnection != null || PEOnlineHeadModuleConnection != null)
            {
                ReaderWriterContext?.Dispose();
                ReaderWriterContext = null;
                DatasetReaderWriter = null;
                GeoAddressProxy = null;

                if (PEOnlineCPUConnection != null)
                {
                    CloseConnection(PEOnlineCPUConnection);
                }
                PEOnlineCPUConnection = null;

                if (PEOnlineHeadModuleConnection != null)
                {
                    CloseConnection(PEOnlineHeadModuleConnection);
                }
                PEOnlineHeadModuleConnection = null;

                // With the type cleared, a later Connect without a newly set type only reports
                // state.
                OnlineConnectionType = string.Empty;
            }
            HeadModule.UpdateOnlineConnectionState(IsConnected);

            return (!IsConnected);
        }

        /// <summary>
        /// The out list is never null and stays empty on failure. Read fills the dataset through
        /// ref, and 0 means success. An exception is swallowed, the head module shows its serial
        /// number invalid message, and false is returned because the return code still holds its
        /// initial 1.
        /// </summary>
        public bool ReadDataRecord(byte slotNumber, int index, out List<byte> out_dataRecord)
        {
            out_dataRecord = new List<byte>();
            if (!IsConnected)
            {
                return false;
            }
            if (DatasetReaderWriter == null)
            {
                return false;
            }

            IDataSet dataset = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>().CreateDataset(slotNumber, index, new byte[238]);

            int returnValueOfReadDataRecord = 1;
            try
            {
                returnValueOfReadDataRecord = DatasetReaderWriter.Read(ref dataset);
                if (returnValueOfReadDataRecord == 0)
                {
                    // Copies the whole returned dataset, whatever its length, instead of the
                    // initial buffer size.
                    var data = new byte[dataset.Dataset.Length];
                    Array.Copy(dataset.Dataset, 0, data, 0, dataset.Dataset.Length);
                    out_dataRecord.AddRange(data);
                }
            }
            catch
            {
                HeadModule.InvokeSerialNumberInvalidMessage();
            }
            return returnValueOfReadDataRecord == 0;
        }

        /// <summary>
        /// Returns true only for return code 0. Unlike ReadDataRecord, exceptions thrown by Write
        /// reach the caller.
        /// </summary>
        public bool WriteDataRecord(byte slotNumber, int index, List<byte> pDataRecord)
        {
            if (!IsConnected)
            {
                return false;
            }
            if (DatasetReaderWriter != null)
            {
                IDataSet dataset = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>().CreateDataset(slotNumber, index, pDataRecord.ToArray());

                int returnValueOfRead = DatasetReaderWriter.Write(ref dataset);
                return (returnValueOfRead == 0);
            }
            return false;
        }
        #endregion

        #region Disposable

        private bool m_IsDisposed;

        /// <summary>
        /// Disconnect runs only when disposing, but references are cleared either way. The flag
        /// makes later calls skip the cleanup, while base.Dispose is still called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    Disconnect();
                }
                Synchronizer = null;
                OnlineConnectionType = null;
                FAddressUtilities = null;
                Cpu = null;
                PlatformOnlineService = null;
                LegitimationService = null;
                m_SynchronizeInvoke = null;

                m_IsDisposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Checks its preconditions, disposes any previous context, adds online objects when the
        /// head module has an online partner type, and then fills the slot tables and the
        /// connection for the current type. An unknown type throws after the new context has
        /// already been created.
        /// </summary>
        private void CreateReaderWriterContext()
        {
            if (PlatformOnlineService == null)
            {
                throw new FailsafeNoDilOnlineException(string.Format(CultureInfo.InvariantCulture, "Error in OnlineProxy of {0}: OnlineService not loaded.", HeadModule.DeviceName));
            }

            if (PEOnlineCPUConnection == null)
            {
                throw new FailsafeNoDilOnlineException(string.Format(CultureInfo.InvariantCulture, "Error in OnlineProxy of {0}: OnlineConnection not loaded.", HeadModule.DeviceName));
            }

            var deviceOnline = HeadModule;
            if(deviceOnline == null)
            {
                throw new FailsafeNoDilOnlineException(string.Format(CultureInfo.InvariantCulture, "Error in OnlineProxy of {0}: Invalid Headmodule.", HeadModule.DeviceName));
            }

            // A context from an earlier Connect is disposed before it is replaced.
            if (ReaderWriterContext != null)
            {
                ReaderWriterContext.Dispose();
            }

            var factory = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>();
            ReaderWriterContext = factory.CreateEmptyReaderWriterContext();

            var deviceConfigObject = deviceOnline.DeviceConfigObject.CoreObject;
            ReaderWriterContext.PlatformOnlineService = PlatformOnlineService;
            
            // Without an online partner type, the online head module, online CPU, PISD flag and
            // online access stay unset in the new context.
            if (PlatformOnlineService.HasOnlinePartnerType(deviceOnline.DeviceConfigObject.CoreObject))
            {
                ReaderWriterContext.OnlineHeadmodule = PlatformOnlineService.GetOnlineObject(deviceConfigObject, false, OnlineCreateMode.PreferOffline);

                var failsafeFeatureSet = ((IFailsafeUtilityLoaderDlc)HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc")).Utilizer;
                // The CPU's online object is converted to a config base by the fail-safe utility
                // loader.
                ReaderWriterContext.OnlineCpu = failsafeFeatureSet.Base.ToConfigBase( PlatformOnlineService.GetOnlineObject(Cpu.CoreObject, false, OnlineCreateMode.PreferOffline));

                ReaderWriterContext.IsPisdConfiguration = failsafeFeatureSet.Base.IsPisdConfiguration(deviceConfigObject);

                if (ReaderWriterContext.OnlineHeadmodule != null)
                {
                    var headModuleConfigObject = HeadModule.DeviceConfigObject.HwcnBasicsFacade.GetConfigObject(ReaderWriterContext.OnlineHeadmodule);
                    // Looked up by name; "as" yields null when that ACF does not implement
                    // IOnlineAccess.
                    var onlineAccess = headModuleConfigObject.AcfManager.GetAcfByName("AcfSdal") as IOnlineAccess;
                    ReaderWriterContext.OnlineAccess = onlineAccess;

                    IOnlineAccessContext onlineAccessContext = null;
                    // Two-step service lookup where each step tolerates null, so the attribute can
                    // end up null.
                    if (SdalServiceProvider != null)
                    {
                        onlineAccessContext =
                            (IOnlineAccessContext)SdalServiceProvider.GetService(typeof(IOnlineAccessContext));
                    }
                    IOnlineAccessContextAttribute onlineAccessContextAttribute = null;
                    if (onlineAccessContext != null)
                    {
                        onlineAccessContextAttribute =
                            onlineAccessContext.GetService(typeof(IOnlineAccessContextAttribute)) as
                            IOnlineAccessContextAttribute;
                    }

                    ReaderWriterContext.OnlineAccessContextAttribute = onlineAccessContextAttribute;
                }
            }

            // "OMS" gets a client session adapter, but only if the CPU connection is an
            // IOMSConnection, plus a slot-to-RID table.
            if ("OMS".Equals(OnlineConnectionType))
            {
                if (PEOnlineCPUConnection is IOMSConnection)
                {
                    ReaderWriterContext.ClientSessionAdapter = new ClientSessionAdapter(((IOMSConnection)PEOnlineCPUConnection).ClientSession);
                }
                CreateReaderWriterConfigForPlusMaster(deviceOnline.ModulesBehindHeadModule);
                ReaderWriterContext.ConnectionType = OnlineConnectionType;
            }
            else if ("SPS7".Equals(OnlineConnectionType))
            {
                // "SPS7" gets the variable controller, but only from an ISPS7Connection, plus a
                // slot-to-logical-address table.
                if (PEOnlineCPUConnection is Siemens.Automation.OnlineAccess.OnlineInterface.ISPS7Connection)
                {
                    var variableController = ((Siemens.Automation.OnlineAccess.OnlineInterface.ISPS7Connection)PEOnlineCPUConnection).ControlAndMonitor.VariableController;
                    ReaderWriterContext.OamVariableControl = variableController;
                }
                CreateReaderWriterConfigForClassicMaster(deviceOnline.ModulesBehindHeadModule);
                ReaderWriterContext.ConnectionType = OnlineConnectionType;
            }
            else if ("Pnio".Equals(OnlineConnectionType))
            {
                // "Pnio" uses the head module connection instead of the CPU connection, the same
                // logical address table as "SPS7", and the head module itself.
                var pnioConnection = PEOnlineHeadModuleConnection as IPnioConnection;
                ReaderWriterContext.PnioConnection = pnioConnection;
                CreateReaderWriterConfigForClassicMaster(deviceOnline.ModulesBehindHeadModule);
                ReaderWriterContext.ConnectionType = OnlineConnectionType;
                ReaderWriterContext.FailsafeNoDilHeadModule = deviceOnline;
            }
            else
            {
                throw new FailsafeNoDilOnlineException(string.Format(CultureInfo.InvariantCulture, "Error in OnlineProxy of {0}: Invalid Connection Type.", HeadModule.DeviceName));
            }
        }

        /// <summary>
        /// Skips modules that are not fail-safe capable, have slot 0 or less, or do not implement
        /// the internal module interface. The fail-safe submodule is preferred over the module
        /// itself. Example: a module in slot 3 with a submodule maps the submodule's start address
        /// to slot 3.
        /// </summary>
        private void CreateReaderWriterConfigForClassicMaster(IEnumerable<IFailsafeNoDilModule> failsafeNoDilModules)
        {
            foreach (var module in failsafeNoDilModules)
            {
                if (!module.IsFailsafeCapableModule)
                {
                    continue;
                }
                int slot = module.SlotNumber;

                var offlineConfigObject = module.DeviceConfigObject;
                var moduleInternal = module as IFailsafeNoDilModuleInternal;
                if ((moduleInternal != null) && (slot > 0))
                {
                    var failsafeSubModule = moduleInternal.FailsafeSubModule;
                    AddLogicalAdressToReaderWriterConfig((failsafeSubModule ?? offlineConfigObject).ConfigObject, slot);
                }
            }
        }

        /// <summary>
        /// Same filtering and submodule choice as the classic variant, but records a RID per slot
        /// instead of a logical address.
        /// </summary>
        private void CreateReaderWriterConfigForPlusMaster(IEnumerable<IFailsafeNoDilModule> failsafeNoDilModules)
        {
            foreach (var module in failsafeNoDilModules)
            {
                if (!module.IsFailsafeCapableModule)
                {
                    continue;
                }
                int slot = module.SlotNumber;

                var offlineConfigObject = module.DeviceConfigObject;
                var moduleInternal = module as IFailsafeNoDilModuleInternal;
                if ((moduleInternal != null) && (slot > 0))
                {
                    var failsafeSubModule = moduleInternal.FailsafeSubModule;
                    AddRIDToReaderWriterConfig((failsafeSubModule ?? offlineConfigObject).ConfigObject, slot);
                }
            }
        }

        #region Readern/Writern
        /// <summary>
        /// A null result from the factory leaves DatasetReaderWriter unchanged, which is null after
        /// any Disconnect.
        /// </summary>
        private void CreateReaderWriter()
        {
            var datasetReaderWriter = FactoryProvider.GetFactory<INoDilOnlineServiceFactory>().CreateDatasetReaderWriter(ReaderWriterContext);
            if(datasetReaderWriter == null)
            {
                return;
            }
            DatasetReaderWriter = datasetReaderWriter;
        }
        #endregion

        #region eigene Methoden

        /// <summary>
        /// Continues only with a connection service, a target and target info, and only when the
        /// target is a CPU or a head module. It stops on a routing loop and continues only when the
        /// AlreadyAssigned bit is set. Example: a result with AlreadyAssigned set and
        /// RoutingLoopDetected clear asks the user. On consent it adds PG IP addresses and reports
        /// the first one; an OnlineException is reported, and other exceptions reach Connect.
        /// </summary>
        private void AssignNewIpAddressIfNecessary(ICoreObject connectionTargetCoreObject)
        {
            if (ConnectionServicePrivate == null)
            {
                return;
            }

            if (connectionTargetCoreObject == null || NoDilTargetInfo.TargetInfo == null)
            {
                return;
            }

            if (!DeviceItemType.IsCpu(connectionTargetCoreObject) && !DeviceItemType.IsHeadmodule(connectionTargetCoreObject))
            {
                //Only Cpu and Headmodule are considered
                return;
            }

            // Created before the connection check, so it is also built on paths that send no
            // message.
            var feedbackController = FactoryProvider.GetFactory<INoDilControllerFactory>()
                .CreateUtilityController<INoDilFeedbackController>(
                    HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext);

            var result = ConnectionServicePrivate.CanConnectOverIP(NoDilTargetInfo.TargetInfo.BoardConfiguration, connectionTargetCoreObject, false);
            if ((result & Siemens.Automation.DomainServices.CanConnectResult.RoutingLoopDetected) ==
                Siemens.Automation.DomainServices.CanConnectResult.RoutingLoopDetected)  
            {
                return;
            }

            if ((result & Siemens.Automation.DomainServices.CanConnectResult.AlreadyAssigned) != Siemens.Automation.DomainServices.CanConnectResult.AlreadyAssigned)
            {
                return;
            }

            // Holds only the target object; the using block disposes the collection on every
            // return path.
            using (var collection = connectionTargetCoreObject.Context.Persistence.CreateCoreObjectCollection())
            {
                collection.Add(connectionTargetCoreObject);

                IList<System.Net.IPAddress> ip;
                try
                {
                    if (!AskUserToAllowSettingNewPgAddress())
                    {
                        return;
                    }

                    // Adds addresses to the board configuration for the objects in the collection.
                    ip = ConnectionServicePrivate.AddPGIPAddresses(NoDilTargetInfo.TargetInfo.BoardConfiguration, collection);

                    if (ip == null || ip.Count <= 0)
                    {
                        //No addresses was assigned return
                        return;
                    }

                    if (Synchronizer == null)
                    {
                        return;
                    }
                    // The message is sent while a job barrier exclusion from the synchronizer is
                    // held.
                    using (var exclusionJob = Synchronizer.CreateJobBarrierExclusion())
                    {
                        feedbackController.SendMessageToMessageBoxContext(
                            string.Empty, "Welrator-Safety-Hwcn-BusinessLogic-Feedback", "AddPGIPSucceeded",
                            new string[] {ip[0].ToString(), NoDilTargetInfo.TargetBoardName});
                    }
                }
                catch (OnlineException ex)
                {
                    if (Synchronizer != null)
                    {
                        using (var exclusionJob = Synchronizer.CreateJobBarrierExclusion())
                        {
                            feedbackController.SendMessageToMessageBoxContext(
                                string.Empty, "Welrator-Safety-Hwcn-BusinessLogic-Feedback", "AddPGIPFailed",
                                new string[] {ex.Message});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without a board configuration; otherwise returns the answer to the dialog,
        /// shown while a job barrier exclusion is held.
        /// </summary>
        private bool AskUserToAllowSettingNewPgAddress()
        {
            if (NoDilTargetInfo.TargetInfo.BoardConfiguration == null)
            {
                return false;
            }

            var feedbackController = FactoryProvider.GetFactory<INoDilControllerFactory>()
                .CreateUtilityController<INoDilFeedbackController>(
                    HeadModule.DeviceConfigObject.HwcnBasicsFacade.WorkingContext);

            using (Synchronizer.CreateJobBarrierExclusion())
            {
                return feedbackController.SendMessageToMessageBoxContext("AddPGAddressHeadingDialog",
                    "Welrator-Safety-Hwcn-BusinessLogic-Feedback", "AskAddPGIP", null);
            }
        }

        /// <summary>
        /// Closes any old CPU connection first, so a failed attempt leaves no CPU connection
        /// behind. A missing NoDilTargetInfo leaves the connection null, and that makes the result
        /// false.
        /// </summary>
        private bool CreateLegitimatedCpuConnection()
        {
            CloseAlreadyExistingCPUConnection();

            if (LegitimationService == null || Cpu == null)
            {
                return false;
            }
            Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection = null;

            if (NoDilTargetInfo != null)
            {
                connection = PEConnectionService.ConnectToOnline(Cpu.CoreObject, OnlineConnectionType,
                    Siemens.Automation.DomainServices.OnlineConnectionModes.Legitimate, NoDilTargetInfo.TargetInfo);
            }

            return HandleCPUConnection(connection);
        }

        /// <summary>
        /// Only a connection in state Ok that also passes legitimation at fail-safe level is kept,
        /// together with the CPU id that Connect checks for reuse. Every rejected connection is
        /// closed and disposed here rather than kept.
        /// </summary>
        private bool HandleCPUConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection)
        {
            if (connection == null || OamConnectionState.Ok != connection.State)
            {
                if (connection != null)
                {
                    CloseConnection(connection);
                }
                return false;
            }

            if (LegitimationService.Legitimate(connection, Siemens.Automation.DomainServices.NeededProtectionLevel.FailSafe, true))
            {
                PEOnlineCPUConnection = connection;
                ConnectedCpuObjectId = Cpu.CoreObject.Id;
                return true;
            }
            CloseConnection(connection);
            return false;
        }

        /// <summary>
        /// Same acceptance rules as HandleCPUConnection; no id is stored, because reuse is decided
        /// by the CPU alone.
        /// </summary>
        private bool HandleHeadModuleConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection)
        {
            if (connection == null || OamConnectionState.Ok != connection.State)
            {
                if (connection != null)
                {
                    CloseConnection(connection);
                }
                return false;
            }

            if (LegitimationService.Legitimate(connection, Siemens.Automation.DomainServices.NeededProtectionLevel.FailSafe, true))
            {
                PEOnlineHeadModuleConnection = connection;
                return true;
            }
            CloseConnection(connection);
            return false;
        }

        private void CloseAlreadyExistingCPUConnection()
        {
            if (PEOnlineCPUConnection != null)
            {
                // Resetting the id keeps Connect's reuse check from matching a connection that no
                // longer exists.
                ConnectedCpuObjectId = new ObjectId();
                CloseConnection(PEOnlineCPUConnection);
                PEOnlineCPUConnection = null;
            }
       }

        private void CloseAlreadyExistingHeadModuleConenction()
        {
            if (PEOnlineHeadModuleConnection != null)
            {
                CloseConnection(PEOnlineHeadModuleConnection);
                PEOnlineHeadModuleConnection = null;
            }
        }

        /// <summary>
        /// Tries to close the connection first, then disposes it, both through the connection
        /// service.
        /// </summary>
        private void CloseConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection)
        {
            PEConnectionService.TryCloseConnection(connection);
            PEConnectionService.DisposeConnection(connection);
        }

        /// <summary>
        /// Returns null when the device has no online partner type; any exception is wrapped with
        /// the head module and device names.
        /// </summary>
        private ICoreObject GetOnlineObjectFromOnlineService(IFailsafeNoDilDeviceBase device)
        {
            ICoreObject onlineObject = null;
            try
            {
                if (PlatformOnlineService.HasOnlinePartnerType(device.DeviceConfigObject.CoreObject))
                {
                    onlineObject = PlatformOnlineService.GetOnlineObject(device.DeviceConfigObject.CoreObject, false,
                        OnlineCreateMode.PreferOffline);
                }
            }
            catch (Exception ex)
            {
                throw new FailsafeNoDilOnlineException(
                    $"Error in OnlineProxy of {HeadModule.DeviceName}: Cannot get or create online partner of {device.DeviceName}.", ex);
            }
            return onlineObject;
        }

        #region Private Methoden

        /// <summary>
        /// Wraps every exception from the attempt, and also throws when the attempt returns false
        /// or leaves no connection, so Connect continues only after success.
        /// </summary>
        private void TryConnectCpu()
        {
            bool isLegitimatedconnection;
            try
            {
                isLegitimatedconnection = CreateLegitimatedCpuConnection();
            }
            catch (Exception ex)
            {
                throw new FailsafeNoDilOnlineException(
                    string.Format(CultureInfo.InvariantCulture, 
                    "Error while trying to establish a connection with {0}", 
                    HeadModule.DeviceName), ex);
            }
            if (PEOnlineCPUConnection == null || !isLegitimatedconnection)
            {
                throw new FailsafeNoDilOnlineException(
                    string.Format(CultureInfo.InvariantCulture, "Cannot find or connect to {0}", HeadModule.DeviceName));
            }
        }

        private void TryConnectHeadModuleAfterLegitimization()
        {
            // Set before connecting, so the connection service is asked for a "Pnio" connection.
            OnlineConnectionType = "Pnio";
            bool isLegitimatedconnection;
            try
            {
                isLegitimatedconnection = CreateHeadModuleConnection();
            }
            catch (Exception ex)
            {
                throw new FailsafeNoDilOnlineException
                    (string.Format(CultureInfo.InvariantCulture, 
                    "Error while trying to establish a connection with {0}", 
                    HeadModule.DeviceName), ex);
              }
            if (PEOnlineHeadModuleConnection == null || !isLegitimatedconnection)
            {
                throw new FailsafeNoDilOnlineException(
                    string.Format(CultureInfo.InvariantCulture, 
                    "Cannot find or connect to {0}", 
                    HeadModule.DeviceName));
            }
        }

        /// <summary>
        /// Connects to the head module's online object, which may be null when it has no online
        /// partner type, and passes the "PnioEasySupervisor" parameter as true.
        /// </summary>
        private bool CreateHeadModuleConnection()
        {
            CloseAlreadyExistingHeadModuleConenction();
             if (LegitimationService == null)
            {
                return false;
            }

            Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection = null;

            if (NoDilTargetInfo != null)
            {
               var parameters = new NameObjectCollection();
               parameters.Add("PnioEasySupervisor", true);
               var connectionParameters = parameters;
               ICoreObject onlineObject = GetOnlineObjectFromOnlineService(HeadModule);
               connection = PEConnectionService.ConnectToOnline(onlineObject, OnlineConnectionType,
                   Siemens.Automation.DomainServices.OnlineConnectionModes.Legitimate, NoDilTargetInfo.TargetInfo,
                   connectionParameters);
            }

            return HandleHeadModuleConnection(connection);
       }
        #endregion

        #endregion
    }
}
