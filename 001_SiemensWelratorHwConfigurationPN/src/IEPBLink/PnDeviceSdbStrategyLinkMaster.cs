using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly;
using Siemens.Welrator.HwConfiguration.Basics.Basics.CoreObjectServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.PluginModel;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.DeviceAcfInterface;
using Siemens.Welrator.HwConfiguration.Model;

#region Naming conventions

// For naming conventions, abbreviations in devices, specific device inteface submodules ...
// please see Device.IeBasic.Interface.PN.LinkMasterStrategy.cs

#endregion Naming conventions

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>
    /// Sdb strategy for the interface submodule Link.IePb.Interface.PN / Basic parameter.
    /// </summary>
    internal class PnDeviceSdbStrategyLinkMaster : IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase
    {
        #region instance variables
        private IConfigObject m_itfDevice;
        private IConfigObject m_itfController = null;
        private IConfigObject m_dpSubmodule = null;
        private bool m_InitializeARDataForFrameLengthCalculationOnly = false;
        private bool m_IsControllerAsomBased = false;
        private bool m_IsControllerAsomBasedSetted = false;
        private readonly IAttributeAccess attributeAccess; // contains service functions to get and set attributes
        private UInt16 m_StationNumber = 0;
        private Welrator.HwConfiguration.PNFunctions.Common.ToolChangerConnection m_tcc;
        const int lengthIOCS = 1;
        const int lengthIOPS = 1;    //vga input
        private int offsetDSNr = 8;
        private IList<AddressTableEntryStruct> m_listAddresses = new List<AddressTableEntryStruct>();

        #endregion instance variables

        #region constructors and destructors

        /// <summary>
        /// Construktor for the interface submodule Link.IePb.Interface.PN / Basic parameter.
        /// </summary>
        /// <param name="ieSubmodule"></param>
        /// <param name="itfController">ieSubmodule container (CP, CPU) connected with the link (if available).</param>
        public PnDeviceSdbStrategyLinkMaster(IConfigBase ieSubmodule, IConfigObject itfController)
        {
            interfaceSubmodule = (IConfigObject)ieSubmodule;
            m_itfController = itfController;
            attributeAccess = interfaceSubmodule.AttributeAccess;
        }

        #endregion constructors and destructors

        #region methods/properties

        /*
         * Methods and properties are shared for (and the order is up to) the interface
         * IPnDeviceSdbStrategy, for the class PnDeviceSdbStrategy and extended classes in this case.
         */
        
        #region IPnDeviceSdbStrategy Members
        
        /// <summary>
        /// states whether the controller is asom based or not 
        /// (false, if the attribute is not available, because the CP/CPU below doesn't support this attribute).
        /// </summary>
        protected bool IsControllerAsomBased
        {
            get
            {
                // The flag is cached after the first read. Changing ControllerInterfaceSubmodule
                // afterwards does not refresh it.
                if (!m_IsControllerAsomBasedSetted)
                {
                    m_IsControllerAsomBased = GeneralUtilities.IsContainerAsomBased(
                                                    ControllerInterfaceSubmodule.ConfigObject.CoreObject);
                    m_IsControllerAsomBasedSetted = true;
                }
                return m_IsControllerAsomBased;
            }
        }

        /// <summary>
        /// Get/Set the interface submodule of the connected controller / the link.
        /// </summary>
        protected IConfigObject ControllerInterfaceSubmodule
        {
            get { return m_itfController; }
            set { m_itfController = value; }
        }

        internal bool InitializeARDataForFrameLengthCalculationOnly
        {
            get { return m_InitializeARDataForFrameLengthCalculationOnly; }
            set { m_InitializeARDataForFrameLengthCalculationOnly = value; }
        }
        #endregion IPnDeviceSdbStrategy Members

        #region IPnDeviceSdbStrategyBase Members

        /// <summary>
        /// Get/Set the interface submodule of the concerned device, 
        /// by which the current strategy was actived.
        /// </summary>
        protected IConfigObject interfaceSubmodule
        {
            get { return m_itfDevice; }
            set { m_itfDevice = value; }
        }

        /// <summary>
        /// Gets the linkModule (The IEPB-Link module)
        /// </summary>
        protected IConfigObject linkModule
        {
            get
            {
                return (IConfigObject)interfaceSubmodule.LinkAccess.ParentObject;
            }
        }

        /// <summary>
        /// Gets the dp Master Submodule below the dp-Master module [which is parent of the IE/PB-Link module]
        /// </summary>
        protected IConfigObject dpSubmodule
        {
            get
            {
                if (m_dpSubmodule == null)
                {
                    // get a reference to the sdb-SSC object [DP-Interface Submodule container within the dp Master module]
                    m_dpSubmodule = NavigationUtilities.GetDpMasterSubmodule(linkModule);
                }
                return m_dpSubmodule;
            }
        }

        protected IList<IConfigBase> Modules
        {
            get;
            set;
        }

        /// <summary>
        /// Fills the station number of this strategy.
        /// Is called by master strategies, after the Plausibility Rules are processed.
        /// </summary>
        /// <param name="stationNumber">Station number for this Device</param>        
        public void SetStationNr(UInt16 stationNumber)
        {
            m_StationNumber = stationNumber;
        }

        public bool IsAATSupported()
        {
            return false;
        }

        public bool IsParamSpeedupSupported()
        {
            return false;
        }

        public uint GetAlarmFilter()
        {
            return 0;
        }

        /// <summary>
        /// Get the Station Number for this Strategy.
        /// </summary>
        /// <returns></returns>
        public UInt16 GetStationNr()
        {
            return m_StationNumber;
        }

        public UInt16 GetIOSystemNr()
        {
            IConfigObject ioSys = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
            AttributeAccessCode code = new AttributeAccessCode();
            int position = 0;
            if (ioSys != null)
            {
                // Without an IO system the number is 0. The int position is truncated to 16 bits.
                position = ioSys.AttributeAccess.GetAnyAttribute<int>("PositionNumber", code, 0);
            }
            return (UInt16)position;
        }

        /// <summary>
        /// Gets the DeviceFunctionStatus for this Device.
        /// If the device is a docking station the value 1 is returned
        /// </summary>
        /// <returns>Device function status</returns>
        public uint GetDeviceFunctionStatus()
        {
            // only relevant if ToolChanger is set
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.ConfigObject.CoreObject))
            {
                // this device is a docking station, therefore it is ok
                return 1;
            }
            // The tool changer search result is cached in m_tcc. All tool changer getters share it
            // and search only once.
            if (m_tcc == null)
            {
                SearchToolChanger st = new SearchToolChanger();
                m_tcc = st.Search(interfaceSubmodule.ConfigObject.CoreObject);
            }
            // A device without a tool changer port reports status 1, the same value as a docking
            // station.
            return (uint)((m_tcc.ToolChangerPort == null) ? 1 : 0);           
        }
        /// <summary>
        /// Returns the device tpye of this device for SDB1048
        /// </summary>
        /// <returns>Device type for protocol PN</returns>
        public UInt16 GetDeviceType()
        {
            // IM158 can represent any IO system 
            if (m_itfController == null)
            {
                return 0;
            }

            bool attrLinkIsDeviceTypeProxySupported = m_itfController.AttributeAccess.GetAnyAttribute<bool>(
                "PnSupportsDeviceTypeProxy", new AttributeAccessCode(), false);

            // get the CPU containing the IX-Link interface submodule, if any
            IConfigObject cpu = NavigationUtilities.GetCpu(m_itfController);

            // DeviceTypeProxy supported if there is no CPU or DeviceTypeProxy is supported by this CPU
            bool supportsDeviceTypeProxy = true;
            // With no CPU, proxy support counts as given, so only the controller's attribute
            // decides. With both supported, the type is 3.
            if (cpu != null)
            {
                supportsDeviceTypeProxy = cpu.AttributeAccess.GetAnyAttribute<bool>("PnSupportsDeviceTypeProxy", new AttributeAccessCode(), true);
            }
            return (UInt16)(((attrLinkIsDeviceTypeProxySupported == true) && (supportsDeviceTypeProxy == true))
                ? 3
                : 0);
        }
        /// <summary>
        /// Gets the ToolChangerStationNumber of the ToolChanger if available.
        /// If not, the value 0 is returned.
        /// </summary>
        /// <returns>Returns ToolChangerStationNumber from ToolChangerPort</returns>
        public UInt16 GetToolChangerStationNumber()
        {
            // ToolChanger is set ?
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.ConfigObject.CoreObject))
            {
                return 0; // I'm a docking station
            }
            if (m_tcc == null)
            {
                SearchToolChanger st = new SearchToolChanger();
                m_tcc = st.Search(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolChangerStationNumber(
                interfaceSubmodule.ConfigObject.HwcnBasicsFacade);
        }
        /// <summary>
        /// Gets the ToolChangerPortSlotNumber of the ToolChanger.
        /// If not, the value 0 is returned.
        /// </summary>
        /// <returns>Returns ToolChangerPortSlotNumber from ToolChangerPort</returns>
        public UInt16 GetToolChangerPortSlotNumber()
        {
            // This getter has no docking station check, unlike the station number and tool ID
            // getters, so it searches even for a docking station.
            if (m_tcc == null)
            {
                SearchToolChanger st = new SearchToolChanger();
                m_tcc = st.Search(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolChangerPortSlotNumber(
                interfaceSubmodule.ConfigObject.HwcnBasicsFacade);
        }
        /// <summary>
        /// Gets the ToolChangerPortSubSlotNumber of the ToolChanger.
        /// If not, the value 0 is returned.
        /// </summary>
        /// <returns>Returns ToolChangerPortSubSlotNumber from ToolChangerPort</returns>
        public UInt16 GetToolChangerPortSubSlotNumber()
        {
            if (m_tcc == null)
            {
                SearchToolChanger st = new SearchToolChanger();
                m_tcc = st.Search(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolChangerPortSubSlotNumber(
                interfaceSubmodule.ConfigObject.HwcnBasicsFacade);
        }
        /// <summary>
        /// Gets the Tool Identification Number of the Tool
        /// </summary>
        /// <returns>Returns a UInt16 unique tool identification, if item exists, 0 otherwise</returns>
        public UInt16 GetToolId()
        {
            // ToolChanger is set ?
            if (ToolChangerUtility.IsDockingStationCore(interfaceSubmodule.ConfigObject.CoreObject))
            {
                // I'm a toolchanger module
                return 0;
            }
            if (m_tcc == null)
            {
                SearchToolChanger st = new SearchToolChanger();
                m_tcc = st.Search(interfaceSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolId(interfaceSubmodule.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Gets the DeviceId(Uint16 number which will be OR'ed with the
        /// SDB Type 0x418 to represent Link/Proxy device)
        /// </summary>
        /// <returns>Device Id for protocol DP</returns>
        public ushort GetDeviceId()
        {
            return (ushort)attributeAccess.GetAnyAttribute<int>("PnDeviceId", new AttributeAccessCode(), 769);
        }

        /// <summary>
        /// Check on the current device, whether device Id needs to be check.
        /// </summary>
        /// <returns></returns>
        public bool GetCheckDeviceId()
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the allow name of station overwrite is supported
        /// </summary>
        /// <param name="isAllowNameOfStationActive">Has been allow name of device overwrite functionality been enabled by the user</param>
        /// <returns>
        /// true is AllowNameOfStationOverwrite is supported
        /// </returns>
        /// 
        public virtual bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive)
        {
            isAllowNameOfStationActive = false;
            return false;
        }

        /// <summary>
        /// Returns the Vendor ID
        /// </summary>
        /// <returns></returns>
        public ushort GetVendorId()
        {
            return (ushort)attributeAccess.GetAnyAttribute<int>("PnVendorId", new AttributeAccessCode(), 42);
        }

        /// <summary>
        /// Returns the instance id of the device.
        /// </summary>
        /// <returns></returns>
        public ushort GetDeviceInstance()
        {
            return PnInstanceIdUtilities.GetInstanceIdForIePbLinkMaster();
        }

        internal static uint GetDeviceAddressModeStatic()
        {
            return 0;
        }

        public virtual uint GetDeviceAddressMode()
        {
            return GetDeviceAddressModeStatic();
        }


        /// <summary>
        /// Get the IP address as an integer value in network byte order.
        /// </summary>
        /// <returns>IP address in network byte order.</returns>
        public uint GetIPAdress()
        {
            IConfigObject pnNode = (IConfigObject)PnNavigationUtility.GetPNNode(interfaceSubmodule.ConfigObject);
            return (uint)pnNode.AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", new AttributeAccessCode(), 0L);
        }

        /// <summary>
        /// Gets the name of this station. In case of a DpPnGateway, it is 
        /// the NameOfStation of the ProfibusSubnet where the DP module is parent.
        /// </summary>
        /// <returns>Name of station for this device (klassic link)</returns>
        public string GetNameOfStation()
        {
            string nameOfStation;
            PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(
                interfaceSubmodule, out nameOfStation);
            return nameOfStation;
        }

        /// <summary>
        /// Get the maximum supported record size for IO operations. 
        /// Return value 0 segments Parameters (to the Controller). 
        /// </summary>
        /// <returns>Maximum supported record size of the IO controller</returns>
        public ushort GetMaxRecordSupported()
        {
            // A 32-bit value is truncated to 16 bits, so values above 65535 wrap around.
            return (ushort)attributeAccess.GetAnyAttribute<UInt32>("PnIoMaxRecordSupported", new AttributeAccessCode(), 0u);
        }

        /// <summary>
        /// States wether multiple write is supported or not
        /// </summary>
        /// <returns>true if supported</returns>
        public bool IsMultipleWriteSupported()
        {
            bool isSupported;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            isSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
               "PnIoMultipleWriteSupported", accessCode, false);
            // Multiple write requires support on both the link and the controller. The controller
            // is not read if the link lacks it.
            if (!isSupported)
            {
                return isSupported;
            }
            accessCode.Reset();
            isSupported = ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
              "PnIoMultipleWriteSupported", accessCode, false);
            return isSupported;
        }

        /// <summary>
        /// DPV1 parameters are not sent during Transition
        /// from WaitAppl to WaitDPM, hence Link cannot 
        /// handover its module status alarms to the dpv1 slave
        /// after the dpv1 parameter were sent, as they have to wait
        /// for the Transition from WaitDPM to PrmDPDataExchg to be 
        /// done. So this attribute will be used to decide
        /// whether the module status alarms are to be sent during 
        /// the first transition from WaitAppl->WaitDPM or
        /// the following transition from WaitDPM->PrmDPDatExchg.
        /// this is not relevant for PN devices.
        /// </summary>
        /// <returns></returns>
        public bool IsPullModuleAlarmAllowed()
        {
            return false;
        }

        /// <summary>
        /// Startup Mode of an Application Relation. 1 indicates enhanced startup mode.
        /// </summary>
        /// <returns>PnIoArStartupMode</returns>
        public int StartUpMode()
        {
            IDecentralInterfaceSystemRedundancy sysRed =
                interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(
                    typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            //Creating a new function  not to modify the behaviour of the IpnDeviceSdbStrategy StartupMode API
            // So as not to break the interface
            if (sysRed != null)
            {
                IConfigBase controllerContainer = ControllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                IConfigBase linkContainer = interfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                bool isControllerCirSupport = (controllerContainer != null) && controllerContainer.AttributeAccess.GetAnyAttribute<bool>(
                    "PnIoCIR_Supported", new AttributeAccessCode(), false);
                bool isLinkCirSupport = (linkContainer != null) && linkContainer.AttributeAccess.GetAnyAttribute<bool>(
                    "PnIoCIR_Supported", new AttributeAccessCode(), false);

                // H-System , SFU or ODLS
                // link provides R2Pair feature and therefore 
                // it will return an R2Pair capable ar type to controller
                // If controller does not support R2Pair feature , it will default to normal AR connection
                if ((int)sysRed.RedundancyLevel() > 4)
                    return (int)PnIoArStartupMode.enhanced_startup_mode;

                if (isControllerCirSupport && isLinkCirSupport)
                    return (int)PnIoArStartupMode.enhanced_startup_mode;
            }

            // Without CIR or high redundancy, enhanced startup is used only if both the link and
            // the controller list it among their startup modes.
            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return (int)PnIoArStartupMode.enhanced_startup_mode;
            }
            return (int)PnIoArStartupMode.connection_oriented;
        }
       

        /// <summary>
        /// Acknowledge Companion Application Relation. Used only for Shared Device, 
        /// which by definition does not exist for PNIO
        /// </summary>
        /// <returns>false</returns>
        public int AcknowledgeCompanionAR()
        {
            return 0;
        }

        /// <summary>
        /// Companion Application Relation. Used only for Shared Device, 
        /// which by definition does not exist for PNIO.
        /// </summary>
        /// <returns>false</returns>
        public int CompanionAR()
        {
            return 0; //for Link device
        }

        /// <summary>
        /// Device Access Bit. Only true for PROFIenergy devices.
        /// </summary>
        /// <returns>false</returns>
        public int DeviceAccess()
        {
            return 0;
        }

        /// <summary>
        /// Parameterization Server. This is true for IEPB-Link.
        /// </summary>
        /// <returns>true</returns>
        public int ParameterizationServer()
        {
            return 1; // true for link
        }

        /// <summary>
        /// 1 Indicates SupervisorTakeOverAllowed AR during startup
        /// </summary>
        /// <returns>not Allowed</returns>
        public bool SupervisorTakeoverAllowed()
        {
            return false;
        }

        /// <summary>
        /// Init State value as defined by InitState struct.
        /// </summary>
        /// <returns>Ready_For_Companion</returns>
        public int InitState()
        {
            return 1;
        }

        /// <summary>
        /// Device supports AssetManagement record data.
        /// </summary>
        /// <returns>false</returns>
        public bool IsAssetManagementDataSupported()
        {
            // IX-DP proxy doesn't have I&M data, MMC and firmware-data itself.
            return false;
        }

        /// <summary>
        /// Is the default router for this device not the global one?
        /// Only relevant for PNIO 2.0 or higher. Only relevant for 
        /// PNIO IODevices with ODC (Object Directory for configurated Communication) = true.
        /// </summary>
        /// <returns>true - CPU Individual, false - global</returns>
        public bool IsDeviceDefaultRouterIndividual()
        {
            // not applicable if no controller
            if (ControllerInterfaceSubmodule == null)
                return false;
   
            // not applicable if controller is not aSom-based
            if (!IsControllerAsomBased)
                return false;

            // check if controller is MCP
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A failed attribute read also returns false, through the access code check.
            if (!ControllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(
                "PnIoIODDefaultRouterSupported", accessCode.GetNew(), false) || !accessCode.IsOkay)
                return false;

            IConfigObject pnNode = (IConfigObject)PnNavigationUtility.GetPNNode(interfaceSubmodule.ConfigObject);
            bool bIsDefaultRouterIndividual = false;
            // if "IP address of default router for HMI" is used (if unused: default value is false)
            if (pnNode.AttributeAccess.GetAnyAttribute<bool>(
                "NodeIPDefaultRouterAddressUsed", accessCode.GetNew(), false))
            {
                // NodeIPDefaultRouterIODSync is true if the attribute NodeIPAddress should be used instead of NodeIPDefaultRouterAddress
                bIsDefaultRouterIndividual = !pnNode.AttributeAccess.GetAnyAttribute<bool>(
                    "NodeIPDefaultRouterIODSync", accessCode.GetNew(), true);
            }

            // in all other cases
            return bIsDefaultRouterIndividual && accessCode.IsOkay;
        }

        /// <summary>
        /// Does Startup Mode record data is supported.
        /// </summary>
        /// <param name="active"></param>
        /// <returns>false</returns>
        public virtual bool IsARRecordSupported(out bool active)
        {
            active = false;
            return false;
        }

        /// <summary>
        /// Extended startup mode parameters are not provided by the link.
        /// </summary>
        /// <returns>null</returns>
        public IStartupModeParams GetStartupModeEx()
        {
            return null;
        }

        public virtual UInt16 GetStartupMode()
        {
            return 0;
        }

        /// <summary>
        /// Gets the default Isochronous mode like IsoSync 
        /// which Link supports by default
        /// </summary>        
        public UInt16 GetIrtMode()
        {
            return (UInt16)SdbUtility.GetRtClassfromFrameDataList(interfaceSubmodule);
        }

        /// <summary>
        /// Returns the data for PN-IO isochronous transmission for this device
        /// </summary>
        /// <returns>IRData for PN</returns>
        public byte[] GetIRDataBlock() 
        {
            byte[] arrIRData = new byte[0];
            return arrIRData; //klassic case
        }

        /// <summary>
        /// Returns the data for PN-IO isochronous transmission for this module/submodule
        /// </summary>
        /// <param name="slotNumber">Slot Number</param>
        /// <param name="subSlotNumber">SubSlot Number</param>
        /// <returns>PDIRData for PN</returns>
        public byte[] GetPDIRData(int slotNumber, int subSlotNumber)
        {
            byte[] arrPDIRData = new byte[0];
            return arrPDIRData; //Link does not want to support PDIRData
        }

        public void InitializeArData(IConfigBase controllerInterfaceSubmodule)
        {
            var parentOfDevItf = NavigationUtilities.GetParent(interfaceSubmodule);
            var intfSubmodOfIPNDev = NavigationUtilities.GetInterfaceSubmodule((IConfigObject)parentOfDevItf);
            var sdbSSC = NavigationUtilities.GetDpMasterSubmodule((IConfigObject)parentOfDevItf);
            // A SortedList keyed 0 and 1 fixes the order: link interface submodule first, then the
            // DP master submodule. GetSlotNumber uses the index in Modules, so this order sets the
            // slot numbers 0 and 1.
            var orderedDict = new SortedList<int, IConfigBase>();
            if (intfSubmodOfIPNDev != null)
                orderedDict.Add(0, intfSubmodOfIPNDev);
            if (sdbSSC != null)
                orderedDict.Add(1, sdbSSC.ConfigObject);
            // Modules must be set before InitializeConfigData and before any GetSlotNumber call,
            // both of which read it.
            Modules = orderedDict.Values;
            // Both frame offsets restart at zero for each AR. The related-entry builders use them
            // as running counters, so a stale value would shift every frame offset.
            offsetIOCR = 0;
            offsetIOData = 0;
            // The config data is built before the parameter data, and the FSU UUID hash in
            // GetARRecordData reads this config data.
            InitializeConfigData();
            // When only frame lengths are needed, the parameter data step is skipped.
            if (!InitializeARDataForFrameLengthCalculationOnly)
            {
                InitializePrmData();
            }
        }

        public System.IDisposable CreateIoDeviceConnectionScope(ICoreObject ioDeviceConnector)
        {
            return DisposeAction.Create(() => { });
        }

        public virtual void InitializePrmData()
        {
            
        }

        public Guid GetArUuid()
        {
            Guid result;
            byte[] guid = new byte[16];
            byte[] empty = new byte[16];
            var code = new AttributeAccessCode();
            var ar_uuid = interfaceSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", code, null);
            if(code.IsOkay == false)
            {
                return new Guid(guid);
            }
            else
            {
                guid = ar_uuid.ReadToArray();
            }
            
            // An all-zero stored UUID is replaced by a new random GUID on every call, so repeated
            // calls differ. A failed attribute read instead returns the all-zero GUID.
            if (empty.SequenceEqual(guid))
            {
                result = Guid.NewGuid();
            }
            else
            {
                result = new Guid(guid);
            }
            return result;
        }

        /// <summary>
        /// Returns the AR type of the application relation.
        /// </summary>
        /// <returns></returns>
        public virtual UInt16 GetArType()
        {
            IDecentralInterfaceSystemRedundancy sysRed = interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(
                                typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
            //Creating a new function  not to modify the behaviour of the IpnDeviceSdbStrategy StartupMode API
            // So as not to break the interface
            if (sysRed != null)
            {
                // H-System , SFU or ODLS
                // link  supports R2Pair feature and therefore 
                // it will  calculate the new Ar type if the controller supports R2Pair
                // If controller does not support R2Pair feature , it will default to old method.
                var sysRedLevel =  sysRed.RedundancyLevel();
                // ODLS and SFU get AR type 0x20 directly. Other levels fall through to the CIR
                // check.
                if ((sysRedLevel == RedundancyLevel.ODLS) || (sysRedLevel == RedundancyLevel.SFU))
                {
                    return (ushort)0x20;
                }
            }
            IConfigObject container = NavigationUtilities.GetModule(ControllerInterfaceSubmodule);
            IConfigObject module = NavigationUtilities.GetModule(interfaceSubmodule);
            bool isControllerCirSupport = container.AttributeAccess.GetAnyAttribute<bool>(
                "PnIoCIR_Supported", new AttributeAccessCode(), false);
            bool isLinkCirSupport = module.AttributeAccess.GetAnyAttribute<bool>(
                "PnIoCIR_Supported", new AttributeAccessCode(), false);
            // Non-redundant CIR support defaults to true when the attribute is missing, while the
            // other two flags default to false.
            bool isLinkCIRNonRedundSupport = module.AttributeAccess.GetAnyAttribute<bool>(
                "PnIoCIRNonRedundant_Supported",new AttributeAccessCode(),true);
            if (isControllerCirSupport && isLinkCirSupport && isLinkCIRNonRedundSupport)
            {
                return (ushort)0x20; //for CIR
            }
            else
            {
                return (ushort)0x1; //default
            }
        }

        public uint GetArProperties()
        {
            IDecentralInterfaceSystemRedundancy sysRed =
                interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(
                    typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            //Creating a new function  not to modify the behaviour of the IpnDeviceSdbStrategy StartupMode API
            // So as not to break the interface
            if (sysRed != null)
            {
                IConfigBase controllerContainer = ControllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                IConfigBase linkContainer = interfaceSubmodule.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                bool isControllerCirSupport = (controllerContainer != null) && controllerContainer.AttributeAccess.GetAnyAttribute<bool>(
                    "PnIoCIR_Supported", new AttributeAccessCode(), false);
                bool isLinkCirSupport = (linkContainer != null) && linkContainer.AttributeAccess.GetAnyAttribute<bool>(
                    "PnIoCIR_Supported", new AttributeAccessCode(), false);

                // H-System , SFU or ODLS
                // link provides R2Pair feature and therefore it will
                // return ar-properties that has ack_state_diff set to true for H-Device
                // If controller does not support R2Pair feature , it will default to normal AR connection
                if ((int)sysRed.RedundancyLevel() > 4)
                    return 0x40000011;

                if (isControllerCirSupport && isLinkCirSupport)
                    return 0x40000011; //for CIR
            }
            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return 0x40000011;
            }
            return 0x11; //default
        }
        private bool ControllerAndDeviceSupportAdvancedStartup()
        {
            using (ITypedModelObjectPNInterface thisDevInf = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(this.interfaceSubmodule.ConfigObject.CoreObject, this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade))
            {
                //link supports ARvalid flag
                if (!thisDevInf.StartupModes.Contains(PnIoArStartupMode.enhanced_startup_mode))
                    return false;
                //controller supports ARvalid flag
                using (ITypedModelObjectPNInterface controllerInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(this.ControllerInterfaceSubmodule.ConfigObject.CoreObject, this.ControllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade))
                {
                    return controllerInterface.StartupModes.Contains(PnIoArStartupMode.enhanced_startup_mode);
                }
            }
        }
        public UInt16 GetCmiActivityTimeout()
        {
            RedundancyLevel sysRedundancyLevel = RedundancyLevel.NoSystemRedundancy;
            IDecentralInterfaceSystemRedundancy sysRed =
                interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(
                    typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            //Creating a new function  not to modify the behaviour of the IpnDeviceSdbStrategy StartupMode API
            // So as not to break the interface
            if (sysRed != null)
            {
                sysRedundancyLevel = sysRed.RedundancyLevel();
                // H-System , SFU or ODLS
                // link provides R2Pair feature and therefore 
                // it will lowest CMI activity timeout of 200 ms if it is an redundant device
                // If controller does not support R2Pair feature , PCT check will complain
                if ((int)sysRedundancyLevel > 0)
                    return (UInt16)200;
            }
            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return 200;
            }
            // ModuleAccessPoint Module of IM155-6DP HF device is connected to a PNIO switch
            // Other devices for non-H-Redun in addition to this IM have electrical/BusAdapter fail-safe connections
            // Best worst case scenario can be considered as the default until PN specifies 
            // any max attribute on the controller side for the redundancy reduction policy
            // Around 3-4 seconds after which the CMI is expected to abort due to redundant activity timeout 
            return 600;
        }

        public UInt16 GetBlockVersion(int blocktype)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            IConfigObject masterInterface = (IConfigObject)PnNavigationUtility.GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(interfaceSubmodule.ConfigObject);
            int sdbVersion = (int)PnSdbBlockVersion.SdbType2003_V1_0;
            // Without a master interface, version SdbType2003_V1_0 is assumed.
            if (masterInterface != null)
            {
                sdbVersion = masterInterface.AttributeAccess.GetAnyAttribute<int>("Sdb2003BlockVersion", code, (int)PnSdbBlockVersion.SdbType2003_V1_0);
            }
            return (UInt16)sdbVersion;
        }

        /// <summary>
        /// Gets the value for the attribute AttributeName from AttributeAccess. If not found, the default value is returned
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="defalutValue"></param>
        /// <returns></returns>
        public UInt16 GetAttributeValue(string attributeName, int defalutValue)
        {
            return (UInt16)attributeAccess.GetAnyAttribute<int>(attributeName, new AttributeAccessCode(), defalutValue);
        }

        /// <summary>
        /// Returns an array of 1 bits signalizing which APIs are supported by this device  
        /// </summary>
        /// <returns> 0 - supported APIs in bits </returns>
        public UInt32[] GetAPIs()
        {
            // A single zero word means no API bits are set.
            UInt32[] apis = new UInt32[1];
            // all bits are zero, because of IPN-functionality of IX-DP'
            return apis;
        }

        /// <summary>
        /// Converter from derived type T to base type U.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <returns></returns>
        private static Converter<T, U> DownCastConverter<T, U>() where T : class where U : class
        {
            // The reference is only cast, not copied, and a value that is not a U becomes null.
            return (T value) => (object)value as U;
        }
        /// <summary>
        /// Returns all Modules (InterfaceSubmodule container, sdb-SSC [potentially with additioal child modules])
        /// </summary>
        /// <returns></returns>
        public IList<object> GetModules()
        {
            List<IConfigBase> modules = new List<IConfigBase>(GetModulesInternal());
            // List<IConfigBase> cannot be returned as IList<object> directly, so each element is
            // converted.
            return modules.ConvertAll(DownCastConverter<IConfigBase, object>());
               // converter is required, because generic type are invariant in C#.
        }
        /// <summary>
        /// Determine InterfaceSubmodule container and sdb-SSC [potentially with additioal child modules] 
        /// in sorted order, and return the results.
        /// </summary>
        /// <returns></returns>
        private IList<IConfigBase> GetModulesInternal()
        {
            // get InterfaceSubmodule container, sdb-SSC [potentially with additioal child modules]
            var intfMod = NavigationUtilities.GetParent(interfaceSubmodule);
            // get associated device itfsubmod to interf mod to get ietf itf mod as parent
            var intfSubmodOfIEPBLinkDev = NavigationUtilities.GetInterfaceSubmodule((IConfigObject)intfMod);
            var sdbSSC = NavigationUtilities.GetDpMasterSubmodule((IConfigObject)intfMod);
            var orderedDict = new SortedList<int, IConfigBase>();
            if (intfSubmodOfIEPBLinkDev != null)
                orderedDict.Add(0, intfSubmodOfIEPBLinkDev);
            if (sdbSSC != null)
                orderedDict.Add(1, sdbSSC.ConfigObject);
            // Modules is overwritten here as well, so calling GetModules changes what later slot
            // lookups see.
            Modules = orderedDict.Values;
            return orderedDict.Values;
        }

        /// <summary>
        /// Returns all submodules of module (InterfaceSubmodule container, sdb-SSC [potentially with additioal child modules])
        /// </summary>
        /// <param name="module">container object
        ///                     - Either interfaceModule of IE-PB-Link Module or
        ///                     - Associated Module of Dp Master module (Module of sdb-SSC)</param>
        /// <returns>List of found submodules. First entry is parameter module.</returns>
        public virtual IList<object> GetSubmodules(object module)
        {
            List<object> submoduleList = new List<object>();
            submoduleList.Add(module);
            return submoduleList;
        }

        public UInt16 GetSlotNumber(object module)
        {
            IConfigBase modulebase = module as IConfigBase;
            if (modulebase != null)
            {
                // The slot number is the module's position in Modules. A module not in the list
                // gives IndexOf -1, which casts to 0xFFFF.
                return (UInt16)(Modules.IndexOf(modulebase));
            }
            return 0;
        }

        public void GetSlotCountAndMaxSlotNumber(out UInt16 slotCount, out UInt16 maxSlotNumber)
        {
            slotCount = 0;
            maxSlotNumber = 0;
            // GetModules rebuilds and replaces Modules as a side effect, so slot numbers come from
            // the fresh list.
            foreach (object module in GetModules())
            {
                slotCount++;
                UInt16 slotnumber = GetSlotNumber(module);
                if (slotnumber > maxSlotNumber)
                {
                    maxSlotNumber = slotnumber;
                }
            }
        }
        /// <summary>
        /// Returns the IdentNumber(Technological assignment) of module
        /// </summary>
        /// <param name="module">container object
        ///                     - Either interfaceModule of IE-PB-Link Module or
        ///                     - Associated Module of Dp Master module (Module of sdb-SSC)</param>
        /// <returns>IdentNumber for module. Link device module has an IdentNumber of 0. 
        ///             SDB-SSC module has IdentNumber of 495 (Master Sdb for IX-DP).</returns>
        public UInt32 GetIdentNumber(object module)
        {
            return (uint)((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", new AttributeAccessCode(), 0);
        }

        public UInt16 GetSubmoduleIdentNumber(object module)
        {
            return (ushort)((IConfigBase)module).AttributeAccess.GetAnyAttribute<UInt32>("PnSubmoduleIdentNumber", new AttributeAccessCode(), 0u);
        }

        /// <summary>
        /// Returns Retry value for RTA-transmission on Alarm level
        /// </summary>
        /// <returns>Retry value for RTA-transmission on Alarm-level</returns>
        public UInt16 GetRTARetries()
        {
            // Block versions below 258 take the retry count from the watchdog factor, clamped to
            // at most 15. Newer versions always use 3.
            if (GetBlockVersion((int)UserStructIdentification.Device) < 258)
            {
                // legacy behavior: get the value from the sdb element
                AttributeAccessCode code = new AttributeAccessCode();
                long watchDogFactor = NavigationUtilities.GetIODevice(m_itfDevice).AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", code, 0L);
                // If the watchdog factor cannot be read, the sdb alarm retry attribute is used
                // instead, with a default of 3.
                if (!code.IsOkay)
                {
                    return (UInt16)attributeAccess.GetAnyAttribute<int>("PnSdbAlarmRetries", code, 3);
                }

                // ensure valid data range
                return (UInt16)(watchDogFactor < 15 ? watchDogFactor : 15);
            }
            else
            {
                // otherwise set retries to 3
                return 3;
            }
        }

        /// <summary>
        /// Returns the timeout factor for RTA-transmission on Alarm level
        /// </summary>
        /// <returns>Timeout factor for RTA-transmission on Alarm-level</returns>
        public UInt16 GetRTATimeoutFactor()
        {
            // Block versions below 258 take the factor straight from the attribute. Only newer
            // versions derive it from the frame timing.
            if (GetBlockVersion((int)UserStructIdentification.Device) < 258)
            {
                return GetAttributeValue("RTATimeoutFactor", 1);
            }

            IConfigBase IODevice = NavigationUtilities.GetIODevice(m_itfDevice);

            AttributeAccessCode code = new AttributeAccessCode();
            List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(IODevice, false, null);
            bool hasFrameData = (frameDataList != null && frameDataList.Count != 0);
            // With no frame data, SCF defaults to 32 and RR to 1, so the formula still yields a
            // value.
            long SCF = hasFrameData ? (long)frameDataList[0].SendClockFactor : 32;
            long RR  = hasFrameData ? (long)frameDataList[0].DeviceLocalReductionRatio : 1;
            long WDF = IODevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", code.GetNew(), 3L);

            // A zero from any factor would make the product zero, so in that case the attribute
            // value (default 1) is used instead of the formula.
            if (SCF == 0 || RR == 0 || WDF == 0)
            {
                return GetAttributeValue("RTATimeoutFactor", 1);
            }

            // Worked example: SCF 32, RR 1, WDF 3 gives 32*1*3*0.03125 = 3, and 3/100 rounds up to
            // 1. The product is capped at 1920 before dividing, so the result never exceeds 20
            // (1920/100 = 19.2, rounded up).
            return (UInt16)Math.Ceiling(Math.Min(SCF * RR * WDF * 0.03125, 1920d) / 100d);
        }

        /// <summary>
        /// Please be aware, the I-DataRef = input only and Submodules with the same prefix like "I-Data.Y.X." 
        /// are not (!!!) referencing to IRTData, even though IRTData is located within the overlaying input. 
        /// In other words the IOXS spec is wrong:
        /// IRTData = output only Data related to a submodule without providing a logical address (virtual GSV signals or
        /// physical IO signals). IRTData is not part of I/O-Data
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public byte[] GetFrameRessource(bool input)
        {
            // legacy behavior: no IRT timer frame address is written to the SDB

            byte[] frameAddress = new byte[0];
            return frameAddress;
        }

        /// <summary>
        /// Returns the local send clock factor adaption entries of the frame data.
        /// </summary>
        /// <returns></returns>
        public IList<byte[]> GetLocalSCFAdaptionBlock()
        {
            byte[] localSCFAdaptionEntry = null;
            IList<byte[]> localSCFAdaptionBlock = new List<byte[]>(); 

            var deviceTopLevelContainer = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ControllerInterfaceSubmodule.ConfigObject.CoreObject);

            var frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(
                NavigationUtilities.GetIODevice(interfaceSubmodule, deviceTopLevelContainer), false);

            // Exactly two frame data objects are expected, one per direction. Any other count
            // throws.
            if (frameDataList == null || frameDataList.Count != 2)
            {
                throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
            }

            var methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetLocalSCFAdaptionEntry";
            foreach (IPnFrameData pnFrameData in frameDataList)
            {
                // The argument is overwritten on each loop pass, so the same methodData is reused
                // for both frame data objects.
                methodData.Arguments["PnFrameData"] = pnFrameData;
                interfaceSubmodule.BaseActions.CallMethod(methodData);
                 if ((bool)methodData.ReturnValue == false)
                {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                localSCFAdaptionEntry = methodData.Arguments["LocalSCFAdaptionEntry"] as byte[];
               
                // Empty entries are dropped, so the returned block may hold 0, 1 or 2 entries.
                if (((byte[])methodData.Arguments["LocalSCFAdaptionEntry"]).Length != 0)
                {
                    localSCFAdaptionBlock.Add(localSCFAdaptionEntry);
                }
            }

            return localSCFAdaptionBlock;
        }


        public IList<byte[]> GetARRecordData()
        {
            var arDataBlockList = new List<byte[]>();
            ParameterDatasetStruct parameterDataset
                = new ParameterDatasetStruct() { ParaDSNumber = 0xE050 };
            // This builds dataset 0xE050, which holds block 0x0609, which in turn holds FSU
            // parameter block 0x0601 with mode 1. The nesting order is fixed by the Add calls.
            ParameterDSStruct parameterDS = new ParameterDSStruct() {
                ParaBlockType = 0x0609,
                ParaBlockVersion = (int)PnSdbBlockVersion.SdbType1545_V1_0 };
            FSParameterBlockStruct fsuParameterBlock = new FSParameterBlockStruct() {
                ParaBlockType = 0x0601,
                FSParameterMode = 1u,
                FSParameterUUID = GetFSUParameterUUID()
            };
            parameterDS.AddSubblock(fsuParameterBlock.ToByteArray);
            parameterDataset.AddParaBlock(parameterDS.ToByteArray);
            arDataBlockList.Add(parameterDataset.ToByteArray);
            return arDataBlockList;
        }

        private byte[] GetFSUParameterUUID()
        {
            byte[] md5hashcode;
            // The FSU parameter UUID is the MD5 of the concatenated config subslot data, so it
            // changes whenever the module layout or ident numbers change. It relies on configData
            // having been filled.
            MD5Encryptor.Encrypt(GetConfigDataBlock(), out md5hashcode);
            return md5hashcode;
        }

        public bool IsIRInfoBlockRequired()
        {
            return false;
        }

        public byte[] GetIRInfoBlock()
        {
            return null;
        }

        public bool IsDcpReadOnlyEnabled()
        {
            DcpReadOnlyDto dcpReadOnly = new DcpReadOnlyDto(interfaceSubmodule);
            return dcpReadOnly.DcpEnableReadOnly;
        }

        public virtual bool IsExchangeWithoutMMCSupported()
        {
            return false;
        }
        #endregion

        public virtual IList<byte[]> GetStationNameAliases()
        {
            return null;
        }

        #region IPnDeviceSdbStrategy (Alarm data) Members
        
        public int offsetIOCR { get; set; }

        public int offsetIOData { get; set; }

        public void GetCREntry(out List<byte[]> inputCREntries, out List<byte[]> outputCREntries, bool withApi)
        {
            inputCREntries = new List<byte[]>();
            outputCREntries = new List<byte[]>();
            // The input CR is built before the output CR. Each build advances its own shared
            // offset counter, offsetIOData or offsetIOCR.
            inputCREntries.Add(CalculateIOCRBlock(PnSlcFrameDirection.PN_INPUT_TYPED, withApi).ToByteArray);
            outputCREntries.Add(CalculateIOCRBlock(PnSlcFrameDirection.PN_OUTPUT_TYPED, withApi).ToByteArray);
        }

        public void GetCREntries(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi)
        {
            throw new PNFunctionsException("N-IOCR is not supported for Link Master.");
        }

        /// <summary>
        /// The frame data list must hold exactly two entries, otherwise this throws. The entry
        /// whose direction matches is handed to the GetIOCREntry method.
        /// </summary>
        private IOCRStruct CalculateIOCRBlock(PnSlcFrameDirection frameDirection, bool withApi)
        {
            IOCRStruct iocrStruct = new IOCRStruct();
            byte[] iocrEntry = null;

            var deviceTopLevelContainer = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(ControllerInterfaceSubmodule.ConfigObject.CoreObject);

            var frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(
                NavigationUtilities.GetIODevice(interfaceSubmodule, deviceTopLevelContainer), false);

            if (frameDataList == null || frameDataList.Count != 2)
            {
                throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");                
            }

            var methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetIOCREntry";
            foreach (IPnFrameData pnFrameData in frameDataList)
            {
                if ((long)pnFrameData.FrameDirection == (int)frameDirection)
                {
                    // Add is used on a fresh methodData, one per call, so a duplicate key cannot
                    // occur here because the loop breaks after the first match.
                    methodData.Arguments.Add(PnFrameDataConstants.PnFrameDataAtttribute, pnFrameData);
                    interfaceSubmodule.BaseActions.CallMethod(methodData);
                    if ((bool)methodData.ReturnValue == false)
                    {
                        throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                    }
                    iocrEntry = methodData.Arguments[SdbGenerationAttributes.IOCREntry] as byte[];                    
                    break;
                }               
            }

            // If no frame data matched the direction, iocrEntry is still null when it is passed
            // in.
            iocrStruct.SetIOCREntry(iocrEntry);
            iocrStruct.Version = (int)IOCRStruct.IoCrBlockVersion.IOCRBlockVersion1_0;
            iocrStruct.IOCRReference = (frameDirection == PnSlcFrameDirection.PN_INPUT_TYPED) ?
                               (int)CrReference.Input : (int)CrReference.Output;
            iocrStruct.Ethertype = (int)IOCRStruct.EtherType.RT;
            iocrStruct.SetIOCRUserPriority(IOCRStruct.IOCRUserPriority);

            // The API variant wraps the related entries in a subblock with an API count of 1. The
            // variant without an API adds the related entries directly.
            if (withApi)
            {
                IOCRSubblockStruct iocrSubBlock = new IOCRSubblockStruct() { APICount = 1 };
                byte[] apiRelatedEntries = CreateRelatedIOEntries(frameDirection);
                iocrSubBlock.AddAPI(apiRelatedEntries);
                iocrStruct.AddSubblock(iocrSubBlock.ToByteArray);
            }
            else
            {
                byte[] apiRelatedEntries = CreateRelatedIOEntriesNoApi(frameDirection);
                iocrStruct.AddSubblock(apiRelatedEntries);
            }

            return iocrStruct;
        }

        public byte[] CreateRelatedIOEntries(PnSlcFrameDirection pnSlcFrameDirection)
        {
            IOCRAPISubblockStruct apiEntry = new IOCRAPISubblockStruct();
            foreach (IConfigBase module in Modules)
            {
                this.CreateRelatedEntries(module, GetSlotNumber(module), pnSlcFrameDirection, apiEntry);
            }
            return apiEntry.ToByteArray;
        }

        public byte[] CreateRelatedIOEntriesNoApi(PnSlcFrameDirection pnSlcFrameDirection)
        {
            IOCRRelatedSubblockStructV1_0 apiEntry = new IOCRRelatedSubblockStructV1_0();
            foreach (IConfigBase module in Modules)
            {
                this.CreateRelatedEntriesNoApi(module, GetSlotNumber(module), pnSlcFrameDirection, apiEntry);
            }
            return apiEntry.ToByteArray;
        }

        protected void CreateRelatedEntries(
            IConfigBase module,
            int SlotNumber,
            PnSlcFrameDirection pnSlcFrameDirection,
            IOCRRelatedSubblockStruct api)
        {
            foreach (IConfigBase submodule in GetSubmodulesInternal(module.ConfigObject))
            {
                List<IPropertyContainer> addressObjs = GetAddressObjects(submodule);

                foreach (IPropertyContainer addressObj in addressObjs)
                {
                    IoType ioType = addressObj.GetIoType();
                    RelatedIOBlockStruct relatedIoBlock = CreateRelatedIOEntry(addressObj, pnSlcFrameDirection, ioType);
                    relatedIoBlock.SetSlotNumber(SlotNumber);
                    relatedIoBlock.SetSubslotNumber(GetSubSlotNumber(submodule));
                    // ioFrameOffset is the starting address in the frame. logic here will minimize the effect of placing 
                    // input immediately followed by output in the same slot i.e. the same submodule.

                    if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                    {
                        // In the input CR, output submodules contribute only their consumer
                        // status, while inputs and others contribute data.
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                    }
                    else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                    {
                        // In the output CR, the roles are mirrored: outputs contribute data, and
                        // everything else contributes consumer status.
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                    }
                }

                // Dummy case for Device Modules, if it does not have any AddressObjs
                if ((addressObjs.Count == 0) && (IsControllerAsomBased == true))
                {
                    IoType ioType = (IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);

                    RelatedIOBlockStruct relatedIoBlock = CreateRelatedDummyIOEntry(pnSlcFrameDirection);
                    relatedIoBlock.SetSlotNumber(SlotNumber);
                    relatedIoBlock.SetSubslotNumber(GetSubSlotNumber(submodule));

                    if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                    {
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                    }
                    else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                    {
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                    }
                }
            }
        }

        protected void CreateRelatedEntriesNoApi(
            IConfigBase module,
            int SlotNumber,
            PnSlcFrameDirection pnSlcFrameDirection,
            IOCRRelatedSubblockStruct api)
        {
            foreach (IConfigBase submodule in GetSubmodulesInternal(module.ConfigObject))
            {
                // Unlike the API variant, submodules without addresses produce no dummy entry
                // here.
                foreach (IPropertyContainer addressObj in GetAddressObjects(submodule))
                {
                    IoType ioType = addressObj.GetIoType();
                    RelatedIOBlockStruct relatedIoBlock = CreateRelatedIOEntry(addressObj, pnSlcFrameDirection, ioType);
                    relatedIoBlock.SetSlotNumber(SlotNumber);
                    relatedIoBlock.SetSubslotNumber(GetSubSlotNumber(submodule));
                    if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                    {
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                    }
                    else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                    {
                        if (ioType == IoType.Output)
                        {
                            api.SetRelatedIOData(relatedIoBlock);
                        }
                        else
                        {
                            api.SetRelatedIOCS(relatedIoBlock);
                        }
                    }
                }
            }
        }

        protected RelatedIOBlockStruct CreateRelatedDummyIOEntry(PnSlcFrameDirection pnSlcFrameDirection)
        {
            RelatedIOBlockStruct relatedIoBlock = new RelatedIOBlockStruct();

            if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
            {
                // A dummy entry takes exactly one status byte in whichever frame is being built.
                relatedIoBlock.SetFrameOffset(this.offsetIOData++);
            }
            else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
            {
                relatedIoBlock.SetFrameOffset(this.offsetIOCR++);
            }

            return relatedIoBlock;
        }

        protected RelatedIOBlockStruct CreateRelatedIOEntry(
            IPropertyContainer addressObj,
            PnSlcFrameDirection pnSlcFrameDirection,
            IoType ioType)
        {

            // This access code is only reset here and is not passed to any read, so
            // GetLengthInByte falls back to its own default of 0.
            AttributeAccessCode code = new AttributeAccessCode();
            RelatedIOBlockStruct relatedBlockStruct = new RelatedIOBlockStruct();
            if (ioType == IoType.Output)
            {
                if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                {
                    // Output data seen from the input frame only needs a one-byte consumer status,
                    // so the offset advances by 1.
                    relatedBlockStruct.SetFrameOffset(this.offsetIOData++);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                {
                    code.Reset();
                    int length = addressObj.GetLengthInByte(0);
                    // The frame offset advances one byte past the entry, then by the data length
                    // as well. For example, offset 0 with a 4-byte output leaves offsetIOCR at 5
                    // for the next entry.
                    relatedBlockStruct.SetFrameOffset(this.offsetIOCR++);
                    this.offsetIOCR += length;
                }
            }
            else if (ioType == IoType.Input)
            {
                if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                {
                    code.Reset();
                    int length = addressObj.GetLengthInByte(0);
                    // Input data in the input frame takes one status byte plus its length. For
                    // example, offset 2 with a 2-byte input sets this entry to 2 and moves
                    // offsetIOData to 5.
                    relatedBlockStruct.SetFrameOffset(this.offsetIOData++);
                    this.offsetIOData += length;
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                {
                    // Input data seen from the output frame only needs a one-byte consumer status,
                    // so the offset advances by 1.
                    relatedBlockStruct.SetFrameOffset(this.offsetIOCR++);
                }
            }
            else if (ioType == IoType.Device)
            {
                // Device-type entries carry no data, so each direction advances its offset by one
                // status byte.
                if (pnSlcFrameDirection == PnSlcFrameDirection.PN_INPUT_TYPED)
                {
                    relatedBlockStruct.SetFrameOffset(this.offsetIOData++);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.PN_OUTPUT_TYPED)
                {
                    relatedBlockStruct.SetFrameOffset(this.offsetIOCR++);
                }
            }
            return relatedBlockStruct;
        }

        /// <summary>
        /// Gets/sets the configuration data GSDML part I.
        /// </summary>
        protected virtual IDictionary<IConfigObject, List<ARConfigSubslotStruct>> configData
        {
            get;
            set;
        }

        /// <summary>
        /// Creates the configuration data with one dummy submodule per module.
        /// </summary>
        protected virtual void InitializeConfigData()
        {
            // The dictionary is reused and cleared, so entries never accumulate across AR
            // initialisations.
            if (configData == null)
            {
                configData = new Dictionary<IConfigObject, List<ARConfigSubslotStruct>>();
            }
            else
            {
                configData.Clear();
            }

            foreach (IConfigBase module in Modules)
            {
                List<ARConfigSubslotStruct> submodules = new List<ARConfigSubslotStruct>();
                // Every module gets exactly one dummy subslot, number 1, with no data and zero
                // length.
                ARConfigSubslotStruct submodule = CreateDummySubmodule(GetSubmoduleIdentNumber(module));
                if (submodule != null)
                {
                    submodules.Add(submodule);
                }
                configData.Add((IConfigObject)module, submodules);
            }
        }

        /// <summary>
        /// Returns 1, 1 is the value to be added to IO address in ARConfig.
        /// Overridden for Link IeTF
        /// </summary>
        /// <param name="subModule"></param>
        /// <returns></returns>
        protected virtual int GetSubSlotNumber(IConfigBase subModule)
        {
            return 1;
        }

        /// <summary>
        /// returns the interface submodule and the associated device interface submodule
        /// as a list.
        /// Overridden for Link IeTF
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        protected virtual IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            List<IConfigBase> submoduleList = new List<IConfigBase>();
            submoduleList.Add(module);
            return submoduleList;
        }

        public byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber)
        {
            // The subslot number comes from GetSubSlotNumber, which is always 1 here, so it
            // matches the dummy subslot. An unknown module returns an empty array and subslot 0.
            if (configData.ContainsKey((IConfigObject)module))
            {
                subslotNumber = GetSubSlotNumber((IConfigBase)submodule);
                foreach (ARConfigSubslotStruct subslot in configData[(IConfigObject)module])
                {
                    if (subslot.SubslotNumber == subslotNumber)
                    {
                        return subslot.ToByteArray;
                    }
                }
            }
            subslotNumber = 0;
            return new byte[0];
        }
        
        public virtual byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api)
        {         
            return null;
        }

        public virtual bool IsSubmodulePropertiesRequired()
        {
            return false;
        }

        private byte[] GetConfigDataBlock()
        {
            // The byte order follows the dictionary's enumeration order of configData.Values, and
            // the MD5 UUID depends on that order.
            ICollection<List<ARConfigSubslotStruct>> arConfigSubslotsCollection = configData.Values;
            List<byte> configDataBlock = new List<byte>();

            foreach (List<ARConfigSubslotStruct> submoduleList in arConfigSubslotsCollection)
            {
                foreach (ARConfigSubslotStruct arSubslot in submoduleList)
                {
                    configDataBlock.AddRange(arSubslot.ToByteArray);
                }
            }
            return configDataBlock.ToArray();
        }

        protected static ARConfigSubslotStruct CreateDummySubmodule(UInt16 submoduleIdentNr)
        {
            // Subslot 1 matches the value that GetSubSlotNumber returns.
            ARConfigSubslotStruct arSubslot = new ARConfigSubslotStruct() { SubslotNumber = 1, SubmoduleIdentNr = submoduleIdentNr };
            ARConfigSubslotDataStruct arSubslotData = new ARConfigSubslotDataStruct();

            arSubslot.SubmoduleType = (ushort)SubmoduleType.NoData;
            arSubslotData.SetDataDescriptionType((int)DataType.Input);
            arSubslotData.SetDataLength(0);
            arSubslot.AddSubmoduleData(arSubslotData);
            return arSubslot;
        }

        #region LogicalAddress Info Block generation


        public IList<AddressTableEntryStruct> Addresses
        {
            get
            {
                return m_listAddresses;
            }
            set
            {
                m_listAddresses = value;
            }
        }


        public IList<byte[]> GetLogicalAddressBlocks(object module, 
                                                     ref int offsetVGAInput,
                                                     ref int offsetVGAOutput,
                                                     ref int inputDSNr,
                                                     ref int outputDSNr,
                                                     bool vgaGenerationForIOXSDisabled,
                                                     bool inputAddressIsTheFirstInAddressTable)
        {
            IList<byte[]> logicalAddressList = new List<byte[]>();

            // The shared address list is cleared per module, so each call returns only that
            // module's entries.
            Addresses.Clear();

            this.CreateAddressEntries((IConfigObject)module, ref offsetVGAInput, ref offsetVGAOutput, vgaGenerationForIOXSDisabled);
            // A module with no address entries gets neither a MAP entry nor a proxy entry.
            if (Addresses.Count == 0)
            {
                return logicalAddressList;
            }

            // The MAP entry is inserted at index 0. For slot 0, the station proxy entry is then
            // inserted at index 0 ahead of it, and it copies Addresses[1], which after the first
            // insert is the MAP entry again. The resulting order is proxy, MAP, then the submodule
            // entries.
            CreateMAPAddressEntry(Addresses[0]);
            if (GetSlotNumber(module) == 0)
            { 
                CreateStationProxyAddressEntry(Addresses[1], linkModule);
            }

            foreach (AddressTableEntryStruct entry in Addresses)
            {
                logicalAddressList.Add(entry.ToByteArray);
            }
            return logicalAddressList;
       
        }

        private static IPropertyContainer GetBaseAddress(IConfigBase module)
        {
            IPropertyContainer inputAddress;
            IPropertyContainer outputAddress;
            bool useInputAddressForIoCsAddressRange; // dummy

            // IM device does not return any addresses, hence Dp-Submodule present on the IM partners are 
            // consulted to get the base address.
            AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out inputAddress, out outputAddress, out useInputAddressForIoCsAddressRange);
            // For head modules, the addresses of the first submodule that is not an interface
            // submodule override those of the module itself.
            if (DeviceItemType.IsHeadmodule(module) == true)
            {
                var submodArr = PnNavigationUtility.GetSubmodulesSorted(module);
                foreach (var submod in submodArr) // it will not work if IOController Interface Submodule is the only available submodule
                {
                    if (DeviceItemType.Get(submod).InterfaceSubmodule == false) // not InterfaceSubmodule
                    {
                        AddressUtility.GetAddressObjectsOfModule(submod.ConfigObject.CoreObject, out inputAddress, out outputAddress, out useInputAddressForIoCsAddressRange);
                        break;
                    }
                }
            }
            // If both addresses are null, there is no base address, so no entry matches it and all
            // entries get data set number 254.
            if (inputAddress != null || outputAddress != null)
            {
                return AddressUtility.GetBaseAddressObject(inputAddress, outputAddress);
            }
            return null;
        }

        private void CreateStationProxyAddressEntry(AddressTableEntryStruct lowestAddress, IConfigObject module)
        {
            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            // The copy starts from the lowest address entry. It then masks out all virtual
            // addresses with 0xFFFF and length 0, and uses subslot 0xFFFF for the station proxy.
            lowestAddress.CopyData(addressBlock.ToByteArray);
            addressBlock.SubslotNumber = 0xFFFF;
            addressBlock.VirtualAddress = 0xFFFF;
            addressBlock.VirtualAddressLength = 0;
            addressBlock.VirtualAddressIOPS = 0xFFFF;
            addressBlock.VirtualAddressIOPSLength = 0;
            addressBlock.VirtualAddressIOCS = 0xFFFF;
            addressBlock.VirtualAddressIOCSLength = 0;
            addressBlock.ParameterDS = (int)UserStructIdentification.Device;
            addressBlock.SdbDistribution = 0;
            // The proxy entry's own logical address becomes the I&M proxy, and the first
            // APDU-sorted address of the parent replaces it. This happens only if the CPU requests
            // diagnostic addresses at decentral devices.
            SetAddressesFor4100CPU(module.ConfigObject.CoreObject, addressBlock);
            Addresses.Insert(0, addressBlock);
        }

        private void SetAddressesFor4100CPU(ICoreObject module, AddressTableEntryStruct addressBlock)
        {
            if (IsDiagnosticAddressRequiredFor4100CPU(module))
            {
                // If no APDU-sorted address has a value, the entry is left unchanged.
                int? iuMProxyAddress = 0; // returned address when no address sorted by "APDU" is available
                foreach (IPropertyContainer addressObject in SdbUtility.GetAddressObjectsSorted(
                              module.GetParent().GetConfigObject(), SortOrder.APDU, false))
                {
                    iuMProxyAddress = addressObject?.GetStartAddress(-1);
                    if (iuMProxyAddress.HasValue)
                    {   // 0 or -1 is not expected to be returned
                        addressBlock.IuMProxy = addressBlock.LogicalAddress;
                        addressBlock.LogicalAddress = iuMProxyAddress.Value;
                        addressBlock.IuMProxyAddressFlag = (int)AddressTableEntryStruct.IUMProxyFlag.NonIUMProxy; // instead of 0x00000000 of SdbType1051_V1_0
                        addressBlock.IOIdentifier = (int)AddressTableEntryStruct.IoIdentifier.APDU; // instead of 0x0000 of SdbType1051_V1_0
                        break; // if address set, first address sorted by "APDU" used, so end
                    }
                }
            }
        }

        private bool IsDiagnosticAddressRequiredFor4100CPU(ICoreObject module)
        {
            if (module == null)
            {
                return false;
            }
            ICoreObject controller = NavigationUtilities.GetCpu(module);
            if (controller == null)
            {
                return false;
            }
            bool isDiagnosticAddressRequiredFor4100CPU;
            CoreAttributeAccess.GetAttribute<bool>(controller, "IsDiagnosticsAddressAtDecentralDeviceRequired", typeof(IPersistentExpandoData).FullName, out isDiagnosticAddressRequiredFor4100CPU, false, true);
            return isDiagnosticAddressRequiredFor4100CPU;
        }

        /// <summary>
        /// CreateMAPAddressEntry to create Address entries for the device micIF submodule
        /// </summary>
        /// <param name="lowestAddress"></param>
        private void CreateMAPAddressEntry(AddressTableEntryStruct lowestAddress)
        {
            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            lowestAddress.CopyData(addressBlock.ToByteArray);            
            // The MAP entry uses subslot 0 and has no virtual addresses.
            addressBlock.SubslotNumber = 0;
            addressBlock.VirtualAddress = 0xFFFF;
            addressBlock.VirtualAddressLength = 0;
            addressBlock.VirtualAddressIOPS = 0xFFFF;
            addressBlock.VirtualAddressIOPSLength = 0;
            addressBlock.VirtualAddressIOCS = 0xFFFF;
            addressBlock.VirtualAddressIOCSLength = 0;
            addressBlock.ParameterDS = (int)UserStructIdentification.Device;
            Addresses.Insert(0, addressBlock);
        }

        protected void CreateAddressEntries(
            IConfigObject module,
            ref int offsetVGAInput,
            ref int offsetVGAOutput,
            bool vgaGenerationForIOXSDisabled)
        {
            foreach (IConfigBase submodule in GetSubmodulesInternal(module.ConfigObject))
            {
                List<IPropertyContainer> addressObjs = GetAddressObjects(submodule);
                // Entries are added lowest start address first, so Addresses[0] after this loop is
                // the lowest address and serves as the template for the MAP and proxy entries.
                addressObjs.Sort(new ascComparer()); // lowest address first
                

                foreach (IPropertyContainer addressObj in addressObjs)
                {

                    AddressTableEntryStruct addressBlock = CreateAddressEntry(submodule, addressObj, ref offsetVGAInput, ref offsetVGAOutput, 
                                                                vgaGenerationForIOXSDisabled);
                    addressBlock.SlotNumber = GetSlotNumber(module);
                    addressBlock.SubslotNumber = GetSubSlotNumber(submodule);

                    Addresses.Add(addressBlock);
                }

                // Dummy Address entries for ASOM Based controller with device modules, if it does not have any AddressObjs
                if ((addressObjs.Count == 0) && (IsControllerAsomBased == true))
                {
                    // This dummy entry is only for asom-based controllers and only when the
                    // submodule has no addresses. It uses logical address 0x7FFF and data set
                    // number 255.
                    AddressTableEntryStruct addressBlock = CreateDummyAddressEntry(submodule,                                                                                ref offsetVGAInput, ref offsetVGAOutput, vgaGenerationForIOXSDisabled);
                    addressBlock.SlotNumber = GetSlotNumber(module);
                    addressBlock.SubslotNumber = GetSubSlotNumber(submodule);

                    Addresses.Add(addressBlock);
                }
            }
        }

        /// <summary>
        /// Creates dummy Address entry - CreateDummyAddressEntry
        /// </summary>
        /// <param name="submodule"></param>
        /// <param name="offsetVGAInput"></param>
        /// <param name="offsetVGAOutput"></param>
        /// <param name="vgaGenerationForIOXSDisabled"></param>
        /// <returns></returns>
        protected AddressTableEntryStruct CreateDummyAddressEntry(IConfigBase submodule, 
                                                                  ref int offsetVGAInput, 
                                                                  ref int offsetVGAOutput,
                                                                  bool vgaGenerationForIOXSDisabled)
        {
            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();

            addressBlock.LogicalAddress = 0x7FFF;            
            addressBlock.DSNr = 255;
            addressBlock.VirtualAddress = 0xFFFF;
            addressBlock.VirtualAddressLength = 0;

            // ASOM's VGA generation is disabled for IOXS exports, hence the VGA data contains well known empty signals, to not destroy the VGA's count.
            // Neither in the VGA List nor the SharedDB's LA there is any entry referenced, because of this.
            // Optimization (VGA generation only necessary, if CP/CPU does not support IOXS). 
            // LA's used like before for CP/CPU's with PCT-Compiler version earlier than 7.
            int regLengthIn = 1; // 1 because dummy always have a length
            int regLengthOut = 1;
            // When VGA generation is enabled, the dummy takes one byte each of input and output
            // VGA space, and both running offsets advance by 1. When disabled, it is masked with
            // 0xFFFF and the offsets stay unchanged.
            addressBlock.VirtualAddressIOPS = vgaGenerationForIOXSDisabled ? 0xFFFF : offsetVGAInput;
            addressBlock.VirtualAddressIOPSLength = vgaGenerationForIOXSDisabled ? 0 : regLengthIn;
            offsetVGAInput = offsetVGAInput + (vgaGenerationForIOXSDisabled ? 0 : regLengthIn);
            addressBlock.VirtualAddressIOCS = vgaGenerationForIOXSDisabled ? 0xFFFF : offsetVGAOutput;
            addressBlock.VirtualAddressIOCSLength = vgaGenerationForIOXSDisabled ? 0 : regLengthOut;
            offsetVGAOutput = offsetVGAOutput + (vgaGenerationForIOXSDisabled ? 0 : regLengthOut);
            addressBlock.IODataReference = 1;

            // Only when PN-Version is 1.0
            if (GetBlockVersion((int)UserStructIdentification.Device) == (int)PnSdbBlockVersion.SdbType1048_V1_0)
            {
                addressBlock.SetIOCSReferenceV100(2);
            }

            // Only when PN-Version is 1.2 or higher
            // Other PN-Versions cannot pass this if
            if (GetBlockVersion((int)UserStructIdentification.Device) != (int)PnSdbBlockVersion.SdbType1048_V1_0)
            {
                addressBlock.SetIOCSReferenceV102(2);                
            }

            addressBlock.AlarmOBNr = 40;
            addressBlock.TPANr = 0;
            addressBlock.LogicalBaseAddress = 1;

            int paramSize = ParamDataLength(submodule);

            // The parameter data sets are numbered consecutively from 8. Each entry with
            // parameters takes offsetDSNr and advances it by the parameter size. Because
            // ParamDataLength here returns 0, this only takes effect in overrides.
            if (paramSize > 0)
            {
                addressBlock.ParameterDS = offsetDSNr;
                offsetDSNr += (paramSize);
            }
            return addressBlock;
        }

        public virtual int ParamDataLength(IConfigBase submodule)
        {
            return 0;
        }

        /// <summary>
        /// CreateAddressEntry to create Address entries for the device's submodules
        /// </summary>
        /// <param name="subModule"></param>
        /// <param name="addressObj"></param>
        /// <param name="offsetVGAInput"></param>
        /// <param name="offsetVGAOutput"></param>
        /// <param name="vgaGenerationForIOXSDisabled"></param>
        /// <returns></returns>
        protected virtual AddressTableEntryStruct CreateAddressEntry(IConfigBase subModule,
                                                                     IPropertyContainer addressObj,
                                                                     ref int offsetVGAInput,
                                                                     ref int offsetVGAOutput,
                                                                     bool vgaGenerationForIOXSDisabled )
        {
            if ((subModule == null) || (addressObj == null))
                return null;

            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            AttributeAccessCode code = new AttributeAccessCode();

            // Slot 0 is looked up in Modules, so the first module's entries are marked for SDB
            // distribution.
            if (GetSlotNumber(subModule) == 0) // set SdbDistribution to 1 for module PN-IO if IX-DP is the Dp master
            {
                addressBlock.SdbDistribution = 1;
            }

            code.Reset();
            addressBlock.LogicalAddress = addressObj.GetStartAddress(0);
            addressBlock.DSNr = 255;
            addressBlock.VirtualAddress = 0xFFFF;
            addressBlock.VirtualAddressLength = 0;

            // ASOM's VGA generation is disabled for IOXS exports, hence the VGA data contains well known empty signals, to not destroy the VGA's count.
            // Neither in the VGA List nor the SharedDB's LA there is any entry referenced, because of this.
            // Optimization (VGA generation only necessary, if CP/CPU does not support IOXS). 
            // LA's used like before for CP/CPU's with PCT-Compiler version earlier than 7.
            if (vgaGenerationForIOXSDisabled)
            {
                addressBlock.VirtualAddressIOPS = 0xFFFF;
                addressBlock.VirtualAddressIOPSLength = 0;
                addressBlock.VirtualAddressIOCS = 0xFFFF;
                addressBlock.VirtualAddressIOCSLength = 0;
            }
            else
            {
                // Each address entry takes one IOPS byte and one IOCS byte of VGA space, and the
                // shared offsets advance by 1 each.
                addressBlock.VirtualAddressIOPS = offsetVGAInput;
                addressBlock.VirtualAddressIOPSLength = lengthIOPS;
                offsetVGAInput = offsetVGAInput + lengthIOPS;
                addressBlock.VirtualAddressIOCS = offsetVGAOutput;
                addressBlock.VirtualAddressIOCSLength = lengthIOCS;
                offsetVGAOutput = offsetVGAOutput + lengthIOCS;
            }
            

            addressBlock.IODataReference = 1;

            // Only when PN-Version is 1.2 or higher
            // Other PN-Versions cannot pass this if
            if (GetBlockVersion((int)UserStructIdentification.Device) != (int)PnSdbBlockVersion.SdbType1048_V1_0)
            {
                addressBlock.SetIOCSReferenceV102(2);
            }
                        
            addressBlock.AlarmOBNr = (int)addressObj.GetAlarmObNumber(40);
            addressBlock.TPANr = addressObj.GetProcessImagePartNumber(0);
            IPropertyContainer baseAddress = GetBaseAddress(subModule);
            // if this is the base address, then the field backreads the 
            // baseaddress object
            if (addressObj.CompareTo(baseAddress) == true)
            {
                addressBlock.LogicalBaseAddress = 1;
            }
            // if not, then the field points is set to 0
            else
            {
                addressBlock.LogicalBaseAddress = 0;
                // update the DS number to point to NO base address reference
                // for the PN device st
                addressBlock.DSNr = 254; //= No Base Address Reference
            }

            int paramSize = ParamDataLength(subModule);

            if (paramSize > 0)
            {
                addressBlock.ParameterDS = offsetDSNr;
                offsetDSNr += (paramSize);
            }
            return addressBlock;
        }

        /// <summary>
        /// Returns the input and output address objects of the module.
        /// </summary>
        /// <returns></returns>
        protected static List<IPropertyContainer> GetAddressObjects(IConfigBase module)
        {
            IPropertyContainer inputAddress;
            IPropertyContainer outputAddress;
            bool useInputAddressForIoCsAddressRange; // dummy

            AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out inputAddress, out outputAddress, out useInputAddressForIoCsAddressRange);
            List<IPropertyContainer> addressObjs = new List<IPropertyContainer>();
            if (inputAddress != null)
            {
                addressObjs.Add(inputAddress);
            }

            // CPU-HW-port in IPnDev, where submodules are located
            if (outputAddress != null && !Subtype.Get(module).SubType.Equals("Link.IePb.Interface.PB"))
            {
                addressObjs.Add(outputAddress);
            }
            
            return addressObjs;
        }

        /// <summary>
        /// Gets the DPV1 Parameters. This API returns the full information as specified
        /// in the specification for DataDescription parameters, which is "all the Paramteres"
        /// </summary>
        /// <returns></returns>
        public virtual IList<byte[]> GetParamData()
        {
            return new List<byte[]>();
        }

        public IList<byte[]> GetConsistencyData() { 
            return new List<byte[]>();
        }

        #endregion LogicalAddress Info Block generation

        /// <summary>
        /// Release the caches in the strategy.
        /// </summary>
        public void ReleaseCaches()
        {
            if (configData != null)
            {
                configData.Clear();
            }
        }

        #endregion IPnDeviceSdbStrategy (Alarm data) Members

        #region IPnDeviceSdbStrategyProxy Members

        public byte[] GetDataRecords(object module)
        {
            return null;
        }


        #endregion

        #region IPnDeviceSdbStrategyProxy Members

        int IPnDeviceSdbStrategy.GetProxyStationNumber()
        {
            return m_StationNumber;
        }

        #endregion

        /// <summary>
        /// Sorts address objects ascending by their start address.
        /// </summary>
        protected class ascComparer : IComparer<IPropertyContainer>
        {
            public int Compare(IPropertyContainer objA, IPropertyContainer objB)
            {
                // A null on either side compares as equal.
                if (objA == null)
                {
                    return 0;
                }
                if (objB == null)
                {
                    return 0;
                }
                int startAddressA = objA.GetStartAddress(0);
                int startAddressB = objB.GetStartAddress(0);
                if (startAddressA == startAddressB)
                {
                    return 0;
                }
                // Equal addresses are already handled above, so this is effectively a strict
                // less-than.
                if (startAddressA <= startAddressB)
                {
                    return -1;
                }
                return 1;
            }
        }

        private enum CrReference
        {
            Input = 1,
            Output = 2,
        }

        protected enum DataType
        {
            Input = 1,
            Output = 0,
        }

        protected enum SubmoduleType
        {
            NoData = 0,
            InputData = 1,
            OutputData = 2,
            InputOutputData = 3,
        }
        #endregion methods/properties
    }
}
