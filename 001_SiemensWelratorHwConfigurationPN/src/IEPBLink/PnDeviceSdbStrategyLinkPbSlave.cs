/*
 * Answers the SDB strategy queries for one DP slave that sits behind an IE/PB link module:
 * station, device and tool changer data, AR and IOCR blocks, address table entries, configuration
 * subslots and parameter data sets. SetStationNr must run first; it finds the slave head under the
 * link module's DP master, picks the object that supplies slave data and reads the station
 * function status. InitializeArData then calls generic methods on that slave to fetch config data,
 * an SDB2000 address table, a TPANr table, parameterizable addresses and parameter blocks, and
 * builds Modules from the parsed table. Later calls such as GetCREntry, GetLogicalAddressBlocks
 * and GetConfigurationSubslotData read this shared state and advance running counters (IOCR and IO
 * data offsets, VGA offsets, DS numbers), so the order of calls shapes the bytes produced. Dispose
 * releases the config data parser and its enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>
    /// Implementation of strategy for generating sdb data for devices connected with the link pb slave technology
    /// </summary>
    internal class PnDeviceSdbStrategyLinkPbSlave : IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Tool changer connection, found by SearchToolChanger on the first tool changer query or
        /// GetDeviceFunctionStatus call that needs it, then reused by every later one.
        /// </summary>
        private ToolChangerConnection m_tcc;
        /// <summary>
        /// Set by SetStationNr; GetStationNr returns it and GetArUuid adds it to the counter in the
        /// first four bytes of the stored AR UUID.
        /// </summary>
        private ushort m_StationNumber;

        /// <summary>
        /// station function status
        /// </summary>
        private int m_StationFunctionStatus;

        /// <summary>
        /// Reset and then possibly set by CallGenericMethodSDB2000RelevantData when byte 29 of the
        /// slave's user data has bit 0x04; GetIdentNumber reads it to choose per-slot ident numbers
        /// from the input and output lengths of the cfg data.
        /// </summary>
        private bool m_S7SlaveButUseAkf;

        /// <summary>
        /// Controller interface submodule; controllerInterfaceSubmodule reads and writes this same
        /// field. GetDeviceType returns 0 while it is null.
        /// </summary>
        private IConfigBase m_itfController;

        private const int lengthIOCS = 1;
        private const int lengthIOPS = 1;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PnDeviceSdbStrategyLinkPbSlave"/> class.
        /// </summary>
        /// <param name="ieSubmodule">The ie submodule.</param>
        /// <param name="itfController">The ITF controller.</param>
        public PnDeviceSdbStrategyLinkPbSlave(IConfigBase ieSubmodule, IConfigObject itfController)
        {
            // The first argument must implement IConfigObject, or this cast throws
            // InvalidCastException.
            this.IePbLinkIeSubmodule = (IConfigObject)ieSubmodule;
            // Only the controller's ConfigObject is kept, so itfController itself must not be null
            // here.
            this.m_itfController = itfController.ConfigObject;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Ie Pb link IE submodule 
        /// </summary>

        private IConfigObject IePbLinkIeSubmodule
        { get; set; }

        /// <summary>
        /// Link Module
        /// </summary>
        private IConfigObject LinkModule
        {
            // Recomputed on every access from the IE submodule's parent link; the SDB2000 version,
            // the baudrate node and the parametrizable-bit attribute are all read from this
            // module.
            get { return IePbLinkIeSubmodule.LinkAccess.ParentObject; }
        }

        /// <summary>
        /// the device slave head
        /// </summary>
        private IConfigObject deviceSlaveHead
        {
            // Set only by SetStationNr to the DP slave whose station number matches, or to null
            // when none does. The IOCR, frame data, startup and 4100 address code dereference it,
            // so SetStationNr must run before them.
            get;
            set;
        }

        /// <summary>
        /// the device slave adapter
        /// </summary>
        private IConfigObject deviceSlaveInfoProvider
        {
            // Either the slave head itself or the single different slave object reported by
            // GetSlaveInterfaces; it supplies the station function status, the device id and the
            // SDB2000 data fetched in InitializeArData.
            get;
            set;
        }

        /// <summary>
        /// the slave node 
        /// </summary>
        private IConfigObject SlaveNode
        { get; set; }

        /// <summary>
        /// Gets or sets the modules.
        /// </summary>
        /// <value>The modules.</value>
        private IList<object> Modules
        {
            // Null until InitializeArData assigns GetModulesInternal's result; GetMaxSlotNumber
            // and CreateRelatedIOEntries skip a null list, while GetSlotCountAndMaxSlotNumber and
            // GetLogicalAddressBlocks need it set.
            get;
            set;
        }

        /// <summary>
        /// True when bit 0x10 of the station function status is set: a status of 0x13 gives 0x13
        /// &amp; 0x10 = 0x10, so true; 0x0F gives 0, so false.
        /// </summary>
        private bool IsS7Slave
        {
            get { return (m_StationFunctionStatus & 0x10) == 0x10; }
        }

        /// <summary>
        /// Null means the link module attribute has not been read yet; after the first read the
        /// cached value is reused.
        /// </summary>
        private bool? m_EvaluateParametrizableBitOfAddressTable = null;

        private bool EvaluateParametrizableBitOfAddressTable
        {
            get
            {
                // Reads LinkEvaluateParametrizableBitOfAddressTable once, defaulting to false; a
                // later change to the link module is not picked up by this instance.
                if (m_EvaluateParametrizableBitOfAddressTable == null)
                {
                    m_EvaluateParametrizableBitOfAddressTable = LinkModule.AttributeAccess.GetAnyAttribute<bool>("LinkEvaluateParametrizableBitOfAddressTable", new AttributeAccessCode(), false);
                }
                return m_EvaluateParametrizableBitOfAddressTable.Value;
            }
        }
        #endregion

        #region public interface

        /// <summary>
        /// Sets station number to the object
        /// </summary>
        /// <param name="stationNumber">the station number</param>
        /// <returns></returns>
        public void SetStationNr(ushort stationNumber)
        {
            // Stored before the slave search so GetStationNr and GetArUuid see the requested
            // number even when no slave matches.
            m_StationNumber = stationNumber;
            // Slaves are searched among the head modules under the link module's DP master
            // submodule.
            IConfigObject ieSubmoduleBaseMaster = NavigationUtilities.GetDpMasterSubmodule(LinkModule);
            // GetDpSlave returns null when no head module carries this station number.
            deviceSlaveHead = GetDpSlave(ieSubmoduleBaseMaster, stationNumber);
            // The generic method GetSlaveInterfaces fills the two lists created here; the master
            // is passed so the callee can find the slave's interfaces toward it.
            IMethodData methodData = deviceSlaveHead.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSlaveInterfaces";
            methodData.Arguments["Slaves"] = new List<IConfigObject>();
            methodData.Arguments["Nodes"] = new List<IConfigObject>();
            methodData.Arguments["Master"] = ieSubmoduleBaseMaster;
            deviceSlaveHead.BaseActions.CallMethod(methodData);
            // The head is the default provider; only the exactly-one-slave case below may replace
            // it.
            deviceSlaveInfoProvider = deviceSlaveHead;
            IList<IConfigObject> slaves = methodData.Arguments["Slaves"] as IList<IConfigObject>;
            // With zero or several reported slaves, the head stays the provider and SlaveNode
            // keeps its earlier value.
            if (slaves != null && slaves.Count == 1)
            {
                // A reported slave that is not the head object becomes the provider, and the first
                // reported node, if any, becomes SlaveNode for GetDeviceInstance.
                if (!object.ReferenceEquals(slaves[0], deviceSlaveHead))
                {
                    deviceSlaveInfoProvider = slaves[0];
                    IList<IConfigObject> nodes = methodData.Arguments["Nodes"] as IList<IConfigObject>;
                    if (nodes != null && nodes.Count > 0)
                    {
                        SlaveNode = nodes[0];
                    }
                }
                else
                {
                    deviceSlaveInfoProvider = deviceSlaveHead;
                    // When the head reports itself, its node 1 is taken as SlaveNode.
                    SlaveNode = NavigationUtilities.GetNode(deviceSlaveHead.ConfigObject, 1);
                }
            }

            // Read from the chosen provider, so IsS7Slave depends on which object the branch above
            // selected.
            m_StationFunctionStatus = AttributeUtilities.GetStationFunctionStatusOfDpSlave(deviceSlaveInfoProvider);
        }

        /// <summary>
        /// Check all requirement to support diagnostic repeater - "Advanced Address Table".
        /// </summary>
        /// <returns>true - the I device is connected to the controller under AAT requirements</returns>
        public bool IsAATSupported()
        {
            // This strategy never reports AAT support.
            return false;
        }

        /// <summary>
        /// Is speed-up allowed?
        /// </summary>
        /// <returns>true is speed-up allowed else false</returns>
        public bool IsParamSpeedupSupported()
        {
            // Speed-up is never reported as supported here; IsARRecordSupported reads its own
            // speed-up attribute instead.
            return false;
        }

        /// <summary>
        /// gets the Alarm Filter
        /// </summary>
        /// <returns>the Alarm Filter</returns>
        public uint GetAlarmFilter()
        {
            // No alarm filter bits are set for this device type.
            return 0;
        }

        /// <summary>
        /// gets the Station Number
        /// </summary>
        /// <returns>the Station Number</returns>
        public ushort GetStationNr()
        {
            return m_StationNumber;
        }

        /// <summary>
        /// gets the io system number
        /// </summary>
        /// <returns>the io system number</returns>
        public ushort GetIOSystemNr()
        {
            // The IO system reached from the IE submodule supplies its PositionNumber; without an
            // IO system the number is 0.
            IConfigObject variable = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(IePbLinkIeSubmodule);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            int value = 0;
            if (variable != null)
            {
                value = variable.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode, 0);
            }
            // The int is truncated to 16 bits, so only values up to 65535 come through unchanged.
            return (ushort)value;
        }

        /// <summary>
        /// gets the Device Function Status
        /// </summary>
        /// <returns>the Device Function Status.</returns>
        public uint GetDeviceFunctionStatus()
        {
            // A docking station core reports status 1 without searching for a tool changer.
            if (ToolChangerUtility.IsDockingStationCore(IePbLinkIeSubmodule.ConfigObject.CoreObject))
            {
                return ((uint)1);
            }

            if (m_tcc == null)
            {
                SearchToolChanger search = new SearchToolChanger();
                m_tcc = search.Search(IePbLinkIeSubmodule.ConfigObject.CoreObject);
            }
            // 1 when the found connection has no tool changer port, 0 when it has one.
            return (uint)(m_tcc.ToolChangerPort == null ? 1 : 0);
        }

        /// <summary>
        /// Gets the device type of the device.
        /// </summary>
        /// <returns>The device type.</returns>
        public ushort GetDeviceType()
        {
            // Without a controller interface no device type can be negotiated, so 0 is returned.
            if (m_itfController == null)
            {
                return 0;
            }

            // Device type 3 needs both the controller interface and its CPU to support the proxy;
            // the CPU attribute defaults to true and a missing CPU counts as supporting. Example:
            // interface true, no CPU, gives 3; interface false gives 0 whatever the CPU says.
            bool isPnDeviceTypeSupported = m_itfController.AttributeAccess.GetAnyAttribute<bool>("PnSupportsDeviceTypeProxy", new AttributeAccessCode(), false);
            IConfigObject cpu = NavigationUtilities.GetCpu(m_itfController);
            bool isCpuDeviceTypeSupported = true;
            if (cpu != null)
            {
                isCpuDeviceTypeSupported = cpu.AttributeAccess.GetAnyAttribute<bool>("PnSupportsDeviceTypeProxy", new AttributeAccessCode(), true);
            }

            return (ushort)(isPnDeviceTypeSupported && isCpuDeviceTypeSupported ? 3 : 0);
        }

        /// <summary>
        /// Gets the tool changer station number for IO device.
        /// </summary>
        /// <returns>Number of tool changer station</returns>
        public ushort GetToolChangerStationNumber()
        {
            // Docking station cores report station number 0 and skip the search.
            if (ToolChangerUtility.IsDockingStationCore(IePbLinkIeSubmodule.ConfigObject.CoreObject))
            {
                return 0;
            }

            if (m_tcc == null)
            {
                SearchToolChanger search = new SearchToolChanger();
                m_tcc = search.Search(IePbLinkIeSubmodule.ConfigObject.CoreObject);
            }
            // The connection computes the number through the IE submodule's facade.
            return m_tcc.GetToolChangerStationNumber(IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Gets the tool changer slot number.
        /// </summary>
        /// <returns>Slot number of tool holding module in tool changer.</returns>
        public ushort GetToolChangerPortSlotNumber()
        {
            // Unlike the station number and tool id queries, the port slot and subslot queries
            // search even for a docking station core.
            if (m_tcc == null)
            {
                SearchToolChanger search = new SearchToolChanger();
                m_tcc = search.Search(IePbLinkIeSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolChangerPortSlotNumber(IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Gets the subslot number of a tool changer port.
        /// </summary>
        /// <returns>Subslot number of tool changer port.</returns>
        public ushort GetToolChangerPortSubSlotNumber()
        {
            if (m_tcc == null)
            {
                SearchToolChanger search = new SearchToolChanger();
                m_tcc = search.Search(IePbLinkIeSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolChangerPortSubSlotNumber(IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Gets the tool identification number for IO device.
        /// </summary>
        /// <returns>Tool ID.</returns>
        public ushort GetToolId()
        {
            // Docking station cores report tool id 0.
            if (ToolChangerUtility.IsDockingStationCore(IePbLinkIeSubmodule.ConfigObject.CoreObject))
            {
                return 0;
            }

            if (m_tcc == null)
            {
                SearchToolChanger search = new SearchToolChanger();
                m_tcc = search.Search(IePbLinkIeSubmodule.ConfigObject.CoreObject);
            }
            return m_tcc.GetToolId(IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Gets the device Id.
        /// </summary>
        /// <returns>The device Id.</returns>
        public ushort GetDeviceId()
        {
            if (deviceSlaveInfoProvider != null)
            {
                // Only the low 16 bits of the ident number attribute are used: 0x12345 becomes
                // 0x2345. Before SetStationNr sets a provider, the id is 0.
                return (ushort)(deviceSlaveInfoProvider.AttributeAccess.GetAnyAttribute<int>("TORVORAIdentNumberSlave", new AttributeAccessCode(), 0) & 0xFFFF);
            }
            return 0;
        }

        /// <summary>
        /// GetCheckDeviceId
        /// </summary>
        public bool GetCheckDeviceId()
        {
            // The device id check is not requested for this device type.
            return false;
        }

        /// <summary>
        /// Return, if AllowNameOfStation_V3 can be overwritten
        /// </summary>
        /// <param name="isAllowNameOfStationActive"></param>
        /// <returns></returns>
        public bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive)
        {
            // The out flag is set on every path, as the out parameter requires.
            isAllowNameOfStationActive = false;
            return false;
        }

        /// <summary>
        /// Gets the vendor Id.
        /// </summary>
        /// <returns>The vendor Id.</returns>
        public ushort GetVendorId()
        {
            // Fixed vendor id for every slave handled by this strategy.
            return (ushort)0xFF00;
        }

        /// <summary>
        /// GetDeviceInstance
        /// </summary>
        /// <returns>the device instance</returns>
        public ushort GetDeviceInstance() => PnInstanceIdUtilities.GetInstanceIdForIePbLinkSlave(this.SlaveNode);

        /// <summary>
        /// Static form of the address mode so code without an instance gets the same value that
        /// GetDeviceAddressMode returns.
        /// </summary>
        internal static uint GetDeviceAddressModeStatic()
        {
            return 5;
        }

        /// <summary>
        /// Gets the name of station for a IO device 
        /// </summary>
        /// <returns>The device address mode.</returns>
        public uint GetDeviceAddressMode()
        {
            return GetDeviceAddressModeStatic();
        }

        public uint GetIPAdress()
        {
            // The node's IP address attribute is read as a long and cast to uint, keeping its low
            // 32 bits.
            return (uint)PnNavigationUtility.GetPNNode(this.IePbLinkIeSubmodule.ConfigObject).AttributeAccess.GetAnyAttribute<long>("NodeIPAddress", new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// Gets the name of station.
        /// </summary>
        /// <returns>The name of station.</returns>
        public string GetNameOfStation()
        {
            string nameAliasWithFillCharacter;
	        // The encoded name comes back through the out parameter; the call's own return value
	        // is not used.
	        PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(this.IePbLinkIeSubmodule, out nameAliasWithFillCharacter);
            return nameAliasWithFillCharacter;
        }

        /// <summary>
        /// Gets the max slot number.
        /// </summary>
        /// <returns>The max slot number.</returns>
        public ushort GetMaxSlotNumber()
        {
            // Scans Modules for the largest slot number; a null or empty list gives 0. Each
            // element must be a ModuleForCfgData, or the foreach cast throws.
            int maxSlotNumber = 0;
            if (this.Modules != null)
            {
                foreach (ModuleForCfgData item in this.Modules)
                {
                    int currentSlotNumber = item.SlotNr;
                    if (currentSlotNumber > maxSlotNumber)
                    {
                        maxSlotNumber = currentSlotNumber;
                    }
                }
            }
            return (ushort)maxSlotNumber;
        }

        /// <summary>
        /// Gets the max record supported.
        /// </summary>
        /// <returns>The max record supported.</returns>
        public ushort GetMaxRecordSupported()
        {
            // The uint attribute is truncated to 16 bits.
            return (ushort)(this.IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxRecordSupported", new AttributeAccessCode(), 0));
        }

        /// <summary>
        /// Determines whether multiple write is supported.
        /// </summary>
        /// <returns><c>true</c> if mulitple write is supported; otherwise, <c>false</c>.</returns>

        public bool IsMultipleWriteSupported()
        {
            // Three checks in order: the link must allow multiple write for DP slaves, the
            // controller must support it, and the bus baudrate must reach any configured minimum.
            AttributeAccessCode ac = new AttributeAccessCode();
            if (!IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoMultipleWriteSupportedDpSlaves", ac, false))
            {
                return false;
            }

            // Reset clears the access code so each attribute read reports its own status.
            ac.Reset();
            if (!this.controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoMultipleWriteSupported", ac, false))
            {
                return false;
            }

            ac.Reset();
            int minBaudrate = IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMultipleWriteBaudrateDependant", ac, -1);
            // A missing or non-positive minimum (default -1) means no baudrate dependency, so
            // multiple write is allowed.
            if (minBaudrate <= 0)
            {
                return true;
            }

            // Example: a minimum of 500 with a current baudrate of 1500 returns true; a minimum of
            // 3000 returns false.
            return GetBaudrate() >= minBaudrate;
        }

        /// <summary>
        /// determines the current baudrate
        /// </summary>
        /// <returns>The current baudrate</returns>
        private int GetBaudrate()
        {
            // The baud index stored on node 1 of the link module is converted to a baudrate; a
            // missing attribute gives index 0.
            return LinkModule.ConfigObject.GetNode(1).AttributeAccess.GetAnyAttribute<byte>("NodeBaudrateVirtual", new AttributeAccessCode(), 0).GetBaudrateFromBaudIndex();
        }

        /// <summary>
        /// determines if the ARPullModuleAlarm r is allowed to send
        /// </summary>
        /// <returns>true if alarm is allowed to send, false if the alarm is not allowed to send</returns>
        public bool IsPullModuleAlarmAllowed()
        {
            // Pull module alarms are never allowed for this device type.
            return false;
        }

        /// <summary>
        /// Type of start up.
        /// </summary>
        /// <returns>Type of start up.</returns>
        public int StartUpMode()
        {
            // Returns 1 under the same three conditions that make GetArProperties add 0x40000000,
            // and 0 otherwise.
            IDecentralInterfaceSystemRedundancy systemRedundancy = IePbLinkIeSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            if (systemRedundancy != null)
            {
                // The controller's and the device's Container links give the objects whose
                // PnIoCIR_Supported flags are compared below; a missing link counts as
                // unsupported.
                IConfigBase controllerSystemRedundancyPartner = this.controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);

                IConfigBase ioDeviceSystemRedundancyPartner = this.IePbLinkIeSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);

                bool systemRedundancyAvailable = controllerSystemRedundancyPartner != null ? controllerSystemRedundancyPartner.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) : false;

                bool ioDeviceSystemRedundancyAvailable = ioDeviceSystemRedundancyPartner != null ? ioDeviceSystemRedundancyPartner.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) : false;

                // A redundancy level whose numeric value exceeds 4 selects mode 1 without looking
                // at the partners.
                if (((int)systemRedundancy.RedundancyLevel()) > 4)
                {
                    return 1;
                }

                if (systemRedundancyAvailable && ioDeviceSystemRedundancyAvailable)
                {
                    return 1;
                }
            }

            // Checked even when no system redundancy ACF exists, so advanced startup alone also
            // gives 1.
            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Gets the acknowledgement information for the companion ARs.
        /// </summary>
        /// <returns>Information about acknowledgement.</returns>
        public int AcknowledgeCompanionAR()
        {
            return 0;
        }

        /// <summary>
        /// Gets the companion AR supported value.
        /// </summary>
        /// <returns>Companion can be supported or not.</returns>
        public int CompanionAR()
        {
            return 0;
        }

        /// <summary>
        /// Gets the value for device access point.
        /// </summary>
        /// <returns>Device access information.</returns>
        public int DeviceAccess()
        {
            return 0;
        }

        /// <summary>
        /// Gets information about the support of parameter server.
        /// </summary>
        /// <returns>Parameter server support.</returns>
        public int ParameterizationServer()
        {
            // Parameter server support is always reported as 1.
            return 1;
        }

        /// <summary>
        /// Gets the takeover information for the Supervisor.
        /// </summary>
        /// <returns>Information about takeover</returns>
        public bool SupervisorTakeoverAllowed()
        {
            return false;
        }

        /// <summary>
        /// Gets the initial state value.
        /// </summary>
        /// <returns>The initial state value.</returns>
        public int InitState()
        {
            // The initial state is fixed at 1.
            return 1;
        }

        /// <summary>
        /// Gets if asset management data is supported.
        /// </summary>
        /// <returns>Support for Asset Management data.</returns>
        public bool IsAssetManagementDataSupported()
        {
            return false;
        }

        /// <summary>
        /// Gets if actual device has assigned a individual default router address.
        /// </summary>
        /// <returns>Support for device default router individual.</returns>
        public bool IsDeviceDefaultRouterIndividual()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Same storage as m_itfController; setting it changes the controller used by every later
        /// query, including the DS limit and startup mode checks.
        /// </summary>
        protected IConfigBase controllerInterfaceSubmodule
        {
            get { return this.m_itfController; }
            set { this.m_itfController = value; }
        }

        /// <summary>
        /// Gets if parameter server is supported. 
        /// </summary>
        /// <param name="active"> defines if it is speed up</param>
        /// <returns>Support for Parameter Server.</returns>
        public virtual bool IsARRecordSupported(out bool active)
        {
            // Set to false first so every return path leaves it defined.
            active = false;

            // Only PDEV devices, or devices with modules or submodules in more than one API, can
            // have AR records; all others return false.
            if (!GeneralUtilities.IsPDEVDevice(IePbLinkIeSubmodule) && !Utility.HasDeviceModuleOrSubmoduleWithMoreAPIs(IePbLinkIeSubmodule))
            {
                return false;
            }


            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool paramSpeedup = IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoParameterizationSpeedupSupported", accessCode, false);
            accessCode.Reset();
            // The master interface's AR record support defaults to true when the attribute is
            // missing.
            bool arRecordOfController = PnNavigationUtility.GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(IePbLinkIeSubmodule.ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIoArRecordSupported", accessCode, true); 
            // Speed-up plus controller support gives true with active set; controller support
            // alone gives true with active false; without controller support the result is false.
            if (paramSpeedup && arRecordOfController)
            {
                active = true;
                return true;

            }

            if (arRecordOfController)
            {
                return true;
            }
            return false;
        }

        public IStartupModeParams GetStartupModeEx()
        {
            // The fast startup priority is read from the slave head, so SetStationNr must have
            // found one.
            bool isFSActivated = deviceSlaveHead.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);

            if (isFSActivated && this.m_itfController != null)
            {
                // A controller that lists no startup modes (value 0) cancels the priority; with no
                // controller the slave's setting stands.
                if (this.m_itfController.AttributeAccess.GetAnyAttribute<UInt32>("PnIoSuppStartupModes", new AttributeAccessCode(), 0) == 0)
                {
                    isFSActivated = false;
                }
            }

            // Only the two fields set here carry values; FastStartupProcedure and IpSuiteRemanenze
            // keep their defaults of false.
            return new StartupModeParamsLink
            {
                AcceleratedStartupProcedure = isFSActivated,
                HighPrioScanCycleIn10ms = isFSActivated ? 50 : 0
            };
        }

        /// <summary>
        /// Gets the startup mode.
        /// </summary>
        /// <returns>Startup mode.</returns>
        public ushort GetStartupMode()
        {
            // The plain startup mode is always 0; GetStartupModeEx carries the real settings.
            return 0;
        }

        /// <summary>
        /// Gets the isochronous RT output CR block for the interface module.
        /// </summary>
        /// <returns>Data of isochronous real time class.</returns>
        public ushort GetIrtMode()
        {
            // The RT class found from the IE submodule's frame data is returned as a 16-bit value.
            return (ushort)SdbUtility.GetRtClassfromFrameDataList(this.IePbLinkIeSubmodule);
        }

        /// <summary>
        /// Gets the IRData block.
        /// </summary>
        /// <returns>The IRData block.</returns>
        public byte[] GetIRDataBlock()
        {
            // No IRData block is produced, so callers get an empty array instead of null.
            return new byte[0];
        }

        public byte[] GetPDIRData(int slotNumber, int subSlotNumber)
        {
            return new byte[0];
        }

        public bool IsDcpReadOnlyEnabled()
        {
            // The read-only flag comes from a DTO built over the IE submodule.
            DcpReadOnlyDto dto = new DcpReadOnlyDto(this.IePbLinkIeSubmodule);
            return dto.DcpEnableReadOnly;
        }

        /// <summary>
        /// Initializes the AR data of device.
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">Interface submodule of controller.</param>
        public void InitializeArData(IConfigBase controllerInterfaceSubmodule)
        {
            // The IOCR and IO data offsets restart at 0 and both DS counters at 2, because
            // CreateRelatedIOEntry and CalculateDSNumber advance them from here on.
            this.offsetIOCR = 0;
            this.offsetIOData = 0;
            this.InputDSNr = 2;
            this.OutputDSNr = 2;

            // Parameters and ParameterizableAddresses are emptied before refilling; the address
            // array must be read before the parameter array below, because FillParameterEntry
            // returns early while ParameterizableAddresses is empty.
            InitializePrmData();
            // Returns null when the slave has no IE master or no provider; in that case the config
            // data and the address table stay as they were.
            IMethodData methodData = CallGenericMethodSDB2000RelevantData(deviceSlaveInfoProvider, out byte[] configData, out byte[] addressTableData);

            if (methodData != null)
            {
                if (configData != null)
                {
                    // The enumerator over this parser is what GetCfgDataModuleByIndex walks for
                    // slot lookups.
                    m_ConfigDataParser = new CfgDataParser(configData, 2);
                    m_ConfigDataEnumerator = new CfgDataParserCfgDataEnumerator(m_ConfigDataParser);
                }
                if (addressTableData != null)
                {
                    // Replaces m_LogicalAddresses and m_LogicalAddressesCPU with the freshly
                    // parsed slot and CPU address tables.
                    SetLogicalAddressesFromSDB2000AddressBlock(addressTableData);
                }
                if (methodData.Arguments["AddressArray"] is CoreBlob AAData)
                {
                    var readData = AAData.ReadToArray();
                    // Reads big-endian 16-bit pairs: bytes 0x01 0x02 0x80 0x10 give 0x0102 and
                    // 0x8010. An odd final byte is dropped because the loop stops before Length -
                    // 1.
                    for (int i = 0; i < readData.Length - 1; i = i + 2)
                    {
                        this.ParameterizableAddresses.Add((ushort)((readData[i] << 8) + readData[i + 1]));
                    }
                }
                if (methodData.Arguments["ParameterArray"] is CoreBlob parameterData)
                {
                    var readParameterData = parameterData.ReadToArray();
                    // Parameter blocks are parsed into Parameters only after the addresses above
                    // exist.
                    FillParameterEntry(deviceSlaveInfoProvider, readParameterData);
                }
            }
            // Built whether or not the generic calls ran, from whatever m_LogicalAddresses holds
            // now; an empty table gives an empty list.
            Modules = GetModulesInternal();
        }


        /// <summary>
        /// Creates a new scope for <see cref="ICoreObject"/> that will restore the current scope when disposed.
        /// </summary>
        /// <param name="ioDeviceConnector">The io device connector.</param>
        /// <returns>Disposable object</returns>
        public IDisposable CreateIoDeviceConnectionScope(ICoreObject ioDeviceConnector)
        {
            // The returned scope does nothing when disposed; no connector state is switched for
            // this device type.
            return DisposeAction.Create(() => { });
        }

        /// <summary>
        /// Gets the AR UUID
        /// </summary>
        /// <returns>the AR UUID of I-Device</returns>
        public Guid GetArUuid()
        {
            Guid guid;
            byte[] guidData = new byte[16];
            byte[] nil = new byte[16];
            AttributeAccessCode codeAr = new AttributeAccessCode();
            CoreBlob blobAr = this.IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", codeAr, null);
            // A failed read of PnIoArUuid returns a Guid built from sixteen zero bytes.
            if (!codeAr.IsOkay)
            {
                return new Guid(guidData);
            }

            guidData = blobAr.ReadToArray();
            // A stored UUID of all zero bytes leads to a new random Guid, so repeated calls give
            // different values.
            if (nil.SequenceEqual(guidData))
            {
                guid = Guid.NewGuid();
            }
            else
            {
                // The first four bytes form a little-endian counter to which the station number is
                // added, and the sum is written back byte by byte. Example: bytes 0xFE 0xFF 0x00
                // 0x00 (0xFFFE) plus station 3 give 0x10001, stored as 0x01 0x00 0x01 0x00, so the
                // carry reaches byte 2.
                int uuidCounter = (int)guidData[0] | ((int)guidData[1] << 8) | ((int)guidData[2] << 16) | ((int)(guidData[3] << 24));
                uuidCounter += m_StationNumber;
                guidData[0] = (byte)(uuidCounter & 0xFF);
                uuidCounter >>= 8;
                guidData[1] = (byte)(uuidCounter & 0xFF);
                uuidCounter >>= 8;
                guidData[2] = (byte)(uuidCounter & 0xFF);
                uuidCounter >>= 8;
                guidData[3] = (byte)(uuidCounter & 0xFF);
                guid = new Guid(guidData);
            }

            return guid;
        }

        /// <summary>
        /// Gets the AR type of IO device.
        /// </summary>
        /// <returns>AR type</returns>
        public virtual ushort GetArType()
        {

            // AR type 0x20 is returned for redundancy level S2 or S2Fault, or when both modules
            // are CIR capable and the device also allows non-redundant CIR; otherwise 1.
            IDecentralInterfaceSystemRedundancy systemRedundancy = IePbLinkIeSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            if (systemRedundancy != null)
            {
                RedundancyLevel level = systemRedundancy.RedundancyLevel();
                if (level == RedundancyLevel.S2 || level == RedundancyLevel.S2Fault)
                {
                    return 0x20;
                }
            }

            IConfigObject controllerModule = NavigationUtilities.GetModule(controllerInterfaceSubmodule);
            IConfigObject ioDeviceModule = NavigationUtilities.GetModule(this.IePbLinkIeSubmodule);
            bool controllerIsCIRCapable = controllerModule.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
            bool iDeviceIsCirCapable = ioDeviceModule.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
            // Non-redundant CIR defaults to true, so a device module without this attribute counts
            // as allowing it.
            bool iDeviceIsCirNonRedundantCapable = ioDeviceModule.AttributeAccess.GetAnyAttribute<bool>("PnIoCIRNonRedundant_Supported", new AttributeAccessCode(), true);

            if (controllerIsCIRCapable && iDeviceIsCirCapable && iDeviceIsCirNonRedundantCapable)
            {
                return 0x20;
            }

            return 1;
        }

        /// <summary>
        /// Gets the Properties for Ar.
        /// </summary>
        /// <returns>The properties for Ar.</returns>
        public uint GetArProperties()
        {
            // The conditions match StartUpMode: each case that makes StartUpMode return 1 adds bit
            // 0x40000000 to the base 0x11, giving 0x40000011.
            IDecentralInterfaceSystemRedundancy systemRedundancy = IePbLinkIeSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            if (systemRedundancy != null)
            {

                IConfigBase controllerSystemRedundancyPartner = this.controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);

                IConfigBase ioDeviceSystemRedundancyPartner = this.IePbLinkIeSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);

                bool systemRedundancyAvailable = controllerSystemRedundancyPartner != null ? controllerSystemRedundancyPartner.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) : false;

                bool ioDeviceSystemRedundancyAvailable = ioDeviceSystemRedundancyPartner != null ? ioDeviceSystemRedundancyPartner.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false) : false;

                if (((int)systemRedundancy.RedundancyLevel()) > 4)
                {
                    return 0x40000011;
                }

                if (systemRedundancyAvailable && ioDeviceSystemRedundancyAvailable)
                {
                    return 0x40000011;
                }
            }

            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return 0x40000011;
            }

            return 0x11;
        }

        /// <summary>
        /// Determines whether the controller and device support advanced startup are both capable of.
        /// </summary>
        private bool ControllerAndDeviceSupportAdvancedStartup()
        {
            // The first typed object is built from the IE submodule and the second from the
            // controller interface submodule; both are disposed by the using blocks.
            ITypedModelObjectPNInterface controllerTMO = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(IePbLinkIeSubmodule.ConfigObject.CoreObject, IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade);
            using (controllerTMO)
            {
                // Without AdvancedConnection on the IE submodule side the controller is not asked
                // at all.
                if (!controllerTMO.StartupModes.Contains(PnIoArStartupMode.AdvancedConnection))
                {
                    return false;
                }

                ITypedModelObjectPNInterface ioDeviceTMO = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(this.controllerInterfaceSubmodule.ConfigObject.CoreObject, this.controllerInterfaceSubmodule.ConfigObject.HwcnBasicsFacade);
                using (ioDeviceTMO)
                {
                    return ioDeviceTMO.StartupModes.Contains(PnIoArStartupMode.AdvancedConnection);
                }
            }
        }

        /// <summary>
        /// Gets the time value after THCN-C on IO-device. Timeout is valid for all ARs at the IO device.
        /// </summary>
        /// <returns>Timer value. Tens of ms</returns>
        public ushort GetCmiActivityTimeout()
        {
            // Any redundancy level above None, or advanced startup on both sides, gives 200; the
            // default timeout is 600.
            IDecentralInterfaceSystemRedundancy systemRedundancy = IePbLinkIeSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            if (systemRedundancy != null && systemRedundancy.RedundancyLevel() > RedundancyLevel.None)
            {
                return 200;
            }

            if (ControllerAndDeviceSupportAdvancedStartup())
            {
                return 200;
            }

            return 600;
        }

        /// <summary>
        /// Gets the version of a block. In current implementation this block is the SDB2003.
        /// </summary>
        /// <param name="blocktyp">Type of block.</param>
        /// <returns>Version of block.</returns>
        public ushort GetBlockVersion(int blocktyp)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // The block version comes from the master interface reached from the IE submodule;
            // with no controller or no attribute it stays 0x0100.
            IConfigObject controller = (IConfigObject)PnNavigationUtility.GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(this.IePbLinkIeSubmodule.ConfigObject);
            int version = 0x0100;
            if (controller != null)
            {
                version = controller.AttributeAccess.GetAnyAttribute<int>("Sdb2003BlockVersion", accessCode, 0x0100);
            }

            return (ushort)version;
        }

        /// <summary>
        /// gets a attribute value
        /// </summary>
        /// <param name="attributeName">the name of the attribute</param>
        /// <param name="defaultValue">the default value</param>
        /// <returns>the attribute value</returns>
        public ushort GetAttributeValue(string attributeName, int defaultValue)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // The int attribute is truncated to 16 bits, so a default above 65535 also loses its
            // high bits.
            return (ushort)IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<int>(attributeName, accessCode, defaultValue);
        }

        /// <summary>
        /// Gets the APIs.
        /// </summary>
        /// <returns>The APIs.</returns>
        public uint[] GetAPIs()
        {
            return new uint[1]; // only API_NULL = 0
        }

        /// <summary>
        /// Gets the modules.
        /// </summary>
        /// <returns>The modules.</returns>
        public IList<object> GetModules()
        {
            return this.Modules;
        }

        /// <summary>
        /// Gets the submodules.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>The submodules.</returns>
        public IList<object> GetSubmodules(object module)
        {
            // Each module is its own single submodule, so GetConfigurationSubslotData receives the
            // same ModuleForCfgData as both arguments.
            return new List<object>() { module };
        }

        /// <summary>
        /// gets the SlotNumber
        /// </summary>
        /// <param name="_module">the module</param>
        /// <returns>the SlotNumber</returns>
        public ushort GetSlotNumber(object _module)
        {
            // Any object other than a ModuleForCfgData, null included, maps to slot 0.
            if (_module != null && _module is ModuleForCfgData)
            {
                return (ushort)((ModuleForCfgData)_module).SlotNr;
            }
            return 0;
        }

        /// <summary>
        /// gets the SlotCount and MaxSlotNumber
        /// </summary>
        /// <param name="slotCount">the SlotCount</param>
        /// <param name="maxSlotNumber">the MaxSlotNumber</param>
        public void GetSlotCountAndMaxSlotNumber(out ushort slotCount, out ushort maxSlotNumber)
        {
            slotCount = 0;
            maxSlotNumber = 0;
            // GetModules returns Modules as is, so InitializeArData must have run; a null list
            // makes the foreach throw.
            IList<object> modules = GetModules();

            foreach (var item in modules)
            {
                // Count slot
                slotCount++;

                // Search for MaxSlotNumber
                ushort slotNumber = GetSlotNumber(item);
                if (slotNumber > maxSlotNumber)
                {
                    maxSlotNumber = slotNumber;
                }
            }
        }

        /// <summary>
        /// Gets the ident number.
        /// </summary>
        /// <param name="_module">The module.</param>
        /// <returns>The specific ident number.</returns>
        public uint GetIdentNumber(object _module)
        {
            if (_module != null && _module is ModuleForCfgData)
            {
                // Bit 0x8000 is cleared from the ident number when the link evaluates the
                // parametrizable bit and the address table marks the slot's Reserve flag; the slot
                // must be present in m_LogicalAddresses for this lookup.
                uint parameterbit = 0;
                ModuleForCfgData l_module = _module as ModuleForCfgData;
                if (l_module.SlotNr == 0x0)
                {
                    if (IsS7Slave)
                    {
                        if (this.EvaluateParametrizableBitOfAddressTable)
                            parameterbit = this.m_LogicalAddresses[0x00].Reserve ? (uint)0x8000 : (uint)0x0000;
                        // Example: with Reserve set, 0x002AB340 & ~0x8000 gives 0x002A3340;
                        // without it the constant stays unchanged.
                        return (uint)(0x002AB340u & ~(parameterbit));
                    }

                    // Slot 0 of a slave that is not an S7 slave, and every slot of such a slave
                    // below, gets 0xFF000000.
                    return 0xFF000000;
                }

                if (IsS7Slave)
                {
                    if (this.EvaluateParametrizableBitOfAddressTable)
                        parameterbit = this.m_LogicalAddresses[l_module.SlotNr].Reserve ? (uint)0x8000 : (uint)0x0000;

                    // In AKF mode the ident constant is chosen by which directions the slot's cfg
                    // data carries: input and output, input only, output only, or neither (also
                    // when no cfg module is found).
                    if (m_S7SlaveButUseAkf)
                    {
                        CfgDataParserCfgDataModule module = GetCfgDataModuleByIndex(l_module.SlotNr);
                        if (module != null && module.InLength > 0)
                        {
                            if (module.OutLength > 0)
                            {
                                return (uint)(0x002AA340u & ~(parameterbit));
                            }
                            else
                            {
                                return (uint)(0x002A8340u & ~(parameterbit));
                            }
                        }
                        else
                        {
                            if (module != null && module.OutLength > 0)
                            {
                                return (uint)(0x002A9340u & ~(parameterbit));
                            }
                            else
                            {
                                return (uint)(0x002AF340u & ~(parameterbit));
                            }
                        }
                    }
                    else
                    {
                        // Without AKF, the low word starts from 0xB340 with the parameter bit
                        // removed and may be replaced by bytes from the cfg module's user-specific
                        // data.
                        uint identNumberForPnioSlaveModule = (uint)(0xB340u & ~(parameterbit));
                        if (l_module.SlotNr > 0)
                        {
                            CfgDataParserCfgDataModule module = GetCfgDataModuleByIndex(l_module.SlotNr);
                            if (module != null && module.UserSpecificDataLength >= 2)
                            {
                                //some cp can use 3 bytes in the user specific area e.g. ASIConfiguration, we only use the first two bytes of the area.
                                int offsetOfCIdent = module.UserSpecificDataLength - 1;
                                byte[] userSpecificData = module.GetUserSpecificData();
                                // The last two user-specific bytes form the low word. Example:
                                // user data 0x11 0x22 0x33 gives offset 2, so (0x22 << 8) + 0x33 =
                                // 0x2233, and the result is 0x002A2233; in this case the parameter
                                // bit is not applied.
                                identNumberForPnioSlaveModule = ((uint)userSpecificData[offsetOfCIdent - 1] << 8) + userSpecificData[offsetOfCIdent];
                            }
                        }

                        return 0x002A0000 + identNumberForPnioSlaveModule;
                    }
                }

                return 0xFF000000;
            }
            return 0;
        }

        /// <summary>
        /// Gets the submodule ident number.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>The specific submodule ident number.</returns>
        public int GetSubmoduleIdentNumber(object module)
        {
            // The result starts at 0xF0000000; only IConfigBase arguments with a positive
            // PositionNumber and a matching cfg module add layout bits.
            int identNumber = unchecked((int)0xF0000000);

            if (module is IConfigBase)
            {
                int slot = ((module as IConfigBase).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0));
                if (slot > 0)
                {
                    CfgDataParserCfgDataModule obj = GetCfgDataModuleByIndex(slot);
                    if (obj != null)
                    {
                        // Example: output word structure on, input off, OutLengthRaw 3,
                        // InLengthRaw 5 gives 0xF0000000 + 0x40000 + 0x300 + 5 = 0xF0040305.
                        identNumber += ((obj.OutWordStructure ? 1 : 0) << 18) + //Bit 18 = SS_4_Out_words
                                       ((obj.InWordStructure ? 1 : 0) << 16) + //Bit 16 = SS_4_In_words
                                       (obj.OutLengthRaw << 8) + //Bit 15-8 = DU_block_O_bytes
                                       obj.InLengthRaw; // Bit 7-0 = DU_block_I_bytes
                    }
                }
            }

            return identNumber;
        }

        /// <summary>
        /// gets the  RTA Retries
        /// </summary>
        /// <returns>the RTA Retries</returns>
        public ushort GetRTARetries()
        {
            // Below block version 0x102 the retries follow the IO device's watchdog factor, capped
            // at 15; from 0x102 on they are fixed at 3.
            if (GetBlockVersion(0) < 0x102)
            {
                AttributeAccessCode accessCodeRetries = new AttributeAccessCode();
                long value = NavigationUtilities.GetIODevice(this.IePbLinkIeSubmodule, null).AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", accessCodeRetries, 0);
                if (!accessCodeRetries.IsOkay)
                {
                    // When the watchdog factor cannot be read, the IE submodule's
                    // PnSdbAlarmRetries attribute (default 3) is used instead.
                    return (ushort)IePbLinkIeSubmodule.AttributeAccess.GetAnyAttribute<int>("PnSdbAlarmRetries", accessCodeRetries, 3);
                }

                // Example: a watchdog factor of 20 gives 15, and a factor of 7 gives 7.
                return (ushort)(value < 15 ? value : 15);
            }

            return 3;
        }

        /// <summary>
        /// gets the RTATimeoutFactor
        /// </summary>
        /// <returns>the RTATimeoutFactor</returns>
        public ushort GetRTATimeoutFactor()
        {
            if (GetBlockVersion(0) < 0x102)
            {
                // Older block versions take the factor directly from the IE submodule attribute,
                // defaulting to 1.
                return GetAttributeValue("RTATimeoutFactor", 1);
            }
            else
            {
                IConfigBase ioDevice = NavigationUtilities.GetIODevice(this.IePbLinkIeSubmodule, null);
                AttributeAccessCode accessCode = new AttributeAccessCode();
                // Frame data are looked up by the hash of the slave head's core object id, so
                // SetStationNr must have found a head.
                int headModuleHash = deviceSlaveHead.ConfigObject.CoreObject.Id.GetHashCode();
                List<IPnFrameData> frameDataList = ioDevice.ConfigObject.GetPnFrameDataListOfIODevice(headModuleHash, false);
                long sendClockFactor;
                long deviceLocalReductionRatio;
                if ((frameDataList == null) || (frameDataList.Count == 0))
                {
                    // Without frame data the reduction ratio is 0, so the check below falls back
                    // to the attribute value.
                    sendClockFactor = 32;
                    deviceLocalReductionRatio = 0;
                }
                else
                {
                    sendClockFactor = frameDataList[0].SendClockFactor;
                    deviceLocalReductionRatio = frameDataList[0].DeviceLocalReductionRatio;
                }

                long watchdogFactor = ioDevice.AttributeAccess.GetAnyAttribute<long>("PnIoWatchdogFactor", accessCode.GetNew(), 3);
                // Any zero among the three factors makes the product meaningless, so the attribute
                // fallback is used.
                if ((sendClockFactor == 0) || (deviceLocalReductionRatio == 0) || (watchdogFactor == 0))
                {
                    return GetAttributeValue("RTATimeoutFactor", 1);
                }

                // AP9838629: formula correction, (sendClockFactor * deviceLocalReductionRatio * watchdogFactor/32)/(512/4) * 0.03125ms
                return (ushort)Math.Ceiling(Math.Min(sendClockFactor * deviceLocalReductionRatio * watchdogFactor * 0.03125, 1920) / 100.0d);
            }
        }

        /// <summary>
        /// gets the FrameRessource
        /// </summary>
        /// <param name="input">input flag</param>
        /// <returns>the FrameRessource</returns>
        public byte[] GetFrameRessource(bool input)
        {
            // No frame resource bytes are produced for either direction.
            return new byte[0];
        }

        /// <summary>
        /// GetLocalSCFAdaptionBlock
        /// </summary>
        public IList<byte[]> GetLocalSCFAdaptionBlock()
        {
            byte[] localSCFAdaptionEntry = null;
            IList<byte[]> frameBlocks = new List<byte[]>();
            IConfigBase ioDevice = NavigationUtilities.GetIODevice(this.IePbLinkIeSubmodule, null);
            int headModuleHash = deviceSlaveHead.ConfigObject.CoreObject.Id.GetHashCode();
            List<IPnFrameData> frameDataList = ioDevice.ConfigObject.GetPnFrameDataListOfIODevice(headModuleHash, false);
            // One method data object is reused for every frame, with only the PnFrameData argument
            // replaced each time.
            IMethodData methodData = this.IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetLocalSCFAdaptionEntry";

            // A null frame data list is treated as empty, so the result is an empty list.
            foreach (IPnFrameData frameData in frameDataList ?? new List<IPnFrameData>())
            {
                methodData.Arguments["PnFrameData"] = frameData;
                this.IePbLinkIeSubmodule.BaseActions.CallMethod(methodData);
                // A false return for any frame aborts the whole block with PNFunctionsException.
                if (!(bool)methodData.ReturnValue)
                {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                localSCFAdaptionEntry = methodData.Arguments["LocalSCFAdaptionEntry"] as byte[];
                // Empty entries are left out, so the result may hold fewer arrays than there are
                // frames.
                if (((byte[])methodData.Arguments["LocalSCFAdaptionEntry"]).Length != 0)
                {
                    frameBlocks.Add(localSCFAdaptionEntry);
                }
            }

            return frameBlocks;
        }

        /// <summary>
        /// return ARRecordData of I-Device
        /// </summary>
        /// <returns></returns>
        public IList<byte[]> GetARRecordData()
        {
            var arRecordData = new List<byte[]>();
            // Builds one AR record: data set 0xE050 holding a 0x0609 block, which in turn holds a
            // 0x0601 subblock with mode 1 and the FSU parameter UUID.
            var ParameterDatasetStructure = new ParameterDatasetStruct { ParaDSNumber = 0xE050 };

            var ParameterDSStructure = new ParameterDSStruct { ParaBlockType = 0x0609, ParaBlockVersion = 0x0100 };

            var FSParameterBlockStructure = new FSParameterBlockStruct { ParaBlockType = 0x0601, FSParameterMode = 0x1, FSParameterUUID = this.GetFSUParameterUUID() };
            // Each inner structure is serialized and added to its parent before the parent itself
            // is serialized, so the nesting is fixed from the inside out.
            ParameterDSStructure.AddSubblock(FSParameterBlockStructure.ToByteArray);

            ParameterDatasetStructure.AddParaBlock(ParameterDSStructure.ToByteArray);
            arRecordData.Add(ParameterDatasetStructure.ToByteArray);

            return arRecordData;
        }

        private byte[] GetFSUParameterUUID()
        {
            List<byte> buf = new List<byte>();

            // The UUID covers the concatenated bytes of all parameter blocks, so it changes
            // whenever Parameters changes and depends on InitializeArData having filled them.
            buf.AddRange(this.GetPrmDataBlock());

            byte[] prmDataHash;
            // The digest of those bytes is used directly as the UUID bytes.
            MD5Encryptor.Encrypt(buf.ToArray(), out prmDataHash);

            return prmDataHash;
        }

        /// <summary>
        /// Determines whether IRInfo block is required.
        /// </summary>
        public bool IsIRInfoBlockRequired()
        {
            return false;
        }

        /// <summary>
        /// gets the IRInfoBlock
        /// </summary>
        public byte[] GetIRInfoBlock()
        {
            // Returns null rather than an empty array, in line with IsIRInfoBlockRequired
            // returning false.
            return null;
        }

        public bool IsExchangeWithoutMMCSupported()
        {
            return false;
        }

        public IList<byte[]> GetStationNameAliases()
        {
            // No station name aliases exist for this device type, so null is returned.
            return null;
        }

        /// <summary>
        /// the device slave
        /// </summary>
        /// <param name="dpMaster">the dp master</param>
        /// <param name="stationNumber">the station number</param>
        /// <returns>he device slave</returns>
        protected IConfigObject GetDpSlave(IConfigObject dpMaster, int stationNumber)
        {
            if (dpMaster != null)
            {
                // Linear search through the master's head modules; the first one whose PN station
                // number matches wins.
                IConfigObjectCollection slaves = NavigationUtilities.GetHeadModules(dpMaster);
                if (slaves != null)
                {
                    foreach (IConfigObject slave in slaves)
                    {
                        int c_stationNumber = AttributeUtilities.GetPnStationNumberOfDpSlave(slave);
                        if (c_stationNumber == stationNumber)
                        {
                            return slave;
                        }
                    }
                }
            }

            // Null when the master is null, has no head modules, or none match.
            return null;
        }

        protected virtual IList<object> GetModulesInternal()
        {
            // Groups the address table slot structures into one ModuleForCfgData per slot number,
            // in the order the dictionary enumerates them; Modules[0] is the first group produced.
            IList<object> list = new List<object>();

            foreach (Sdb2xxxAddressTableSlotStruct presentStruct in this.m_LogicalAddresses.Values)
            {
                int slotNumber = presentStruct.SlotNumber;
                bool isAdded = false;
                // Finds an existing module for the same slot; when the table is keyed by slot
                // number, as the SDB2000 parser fills it, each module ends up with exactly one
                // structure.
                foreach (ModuleForCfgData item in list)
                {
                    if (item.SlotNr == slotNumber)
                    {
                        item.AddressTableStructList.Add(presentStruct);
                        isAdded = true;
                        break;
                    }
                }
                if (!isAdded)
                {
                    ModuleForCfgData module = new ModuleForCfgData();
                    module.SlotNr = presentStruct.SlotNumber;
                    module.AddressTableStructList = new List<Sdb2xxxAddressTableSlotStruct> { presentStruct };
                    list.Add(module);
                }
            }
            return list;
        }

        /// <summary>Gets or sets the off set IOCR.</summary>
        /// <value>The off set IOCR.</value>
        public int offsetIOCR
        {
            // Running frame offset for the Receive direction, advanced by CreateRelatedIOEntry and
            // reset to 0 only in InitializeArData.
            get;
            set;
        }

        /// <summary>Gets or sets the off set IO data.</summary>
        /// <value>The off set IO data.</value>
        public int offsetIOData
        {
            // Running frame offset for the Send direction, advanced the same way and reset at the
            // same time.
            get;
            set;
        }

        /// <summary>
        /// Gets the CR entries
        /// </summary>
        /// <param name="inputCREntries">The input CR entries.</param>
        /// <param name="outputCREntries">The output CR entries.</param>
        /// <param name="withApi">The with API.</param>
        public void GetCREntry(out List<byte[]> inputCREntries, out List<byte[]> outputCREntries, bool withApi)
        {
            inputCREntries = new List<byte[]>();
            outputCREntries = new List<byte[]>();

            // The input entry is built from the Send frame and the output entry from the Receive
            // frame; each call continues the offset counters from the previous one.
            inputCREntries.Add(this.CalculateIOCRBlock(PnSlcFrameDirection.Send, withApi).ToByteArray);
            outputCREntries.Add(this.CalculateIOCRBlock(PnSlcFrameDirection.Receive, withApi).ToByteArray);
        }


        /// <summary>
        /// Gets the N IOCR entries are not supported
        /// </summary>
        /// <param name="inputCREntry">The input CR entry.</param>
        /// <param name="outputCREntry">The output CR entry.</param>
        /// <param name="withApi">The with API.</param>
        /// <exception cref="PNFunctionsException">N-IOCR is not supported for Link Pb Slave.</exception>
        public void GetCREntries(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi)
        {
            // This device type supports one IOCR per direction only, so this variant always
            // throws.
            throw new PNFunctionsException("N-IOCR is not supported for Link Pb Slave.");
        }

        /// <summary>
        /// Calculates the IOCR block.
        /// </summary>
        /// <param name="frameDirection">The frame section.</param>
        /// <returns>IOCR Block.</returns>
        private IOCRStruct CalculateIOCRBlock(PnSlcFrameDirection frameDirection, bool withApi)
        {
            IOCRStruct device_IOCR = new IOCRStruct();

            #region fill iocr entry

            byte[] iocrEntry = null;
            IConfigBase ioDevice = NavigationUtilities.GetIODevice(IePbLinkIeSubmodule, null);
            int headModuleHash = deviceSlaveHead.ConfigObject.CoreObject.Id.GetHashCode();
            List<IPnFrameData> frameDataList = ioDevice.ConfigObject.GetPnFrameDataListOfIODevice(headModuleHash, false);
            // Exactly two frame data objects, one per direction, are required; any other count
            // throws.
            if (frameDataList == null || frameDataList.Count != 2)
            {
                throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
            }
            IMethodData methodData = IePbLinkIeSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = MethodNameConstants.GetCRUnit.GetIOCREntry.Name;
            foreach (var frameData in frameDataList)
            {
                if ((uint)frameData.FrameDirection == (uint)frameDirection)
                {
                    // Add is used on a fresh method data object, which is safe to call once
                    // because the loop breaks after the first matching frame.
                    methodData.Arguments.Add(Constants.MethodGroupPnFrameData.GetPnFrameDataList.PnFrameData, frameData);
                    this.IePbLinkIeSubmodule.BaseActions.CallMethod(methodData);
                    if (!(bool)methodData.ReturnValue)
                    {
                        throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                    }

                    iocrEntry = methodData.Arguments[Constants.MethodGroupPnSdbStrategyFactory.GetIOCRunit.IOCREntry] as byte[];
                    break;
                }
            }
            // When no frame matches the direction, a null entry is passed on.
            device_IOCR.SetIOCREntry(iocrEntry);

            #endregion
            
            device_IOCR.Version = 0x0100;
            // The Send frame becomes the input CR reference and the Receive frame the output
            // reference.
            device_IOCR.IOCRReference = frameDirection == PnSlcFrameDirection.Send ? (int)CrReference.Input : (int)CrReference.Output;
            device_IOCR.Ethertype = (int)PnIoCrBlockExtent.Ethertype_RTC_HP;
            device_IOCR.SetIOCRUserPriority((int)UserPriority.RTClass1);
            if (withApi)
            {
                #region withApi

                // With API support the related entries are wrapped in a subblock that declares one
                // API; otherwise the V1.0 entries are added directly.
                IOCRSubblockStruct subblockStruct = new IOCRSubblockStruct();
                subblockStruct.APICount = 1;
                byte[] relatedEntries = CreateRelatedIOEntries(frameDirection);
                subblockStruct.AddAPI(relatedEntries);
                device_IOCR.AddSubblock(subblockStruct.ToByteArray);

                #endregion
            }
            else
            {
                #region withoutApiNDevice
                byte[] relatedEntries = CreateRelatedIOEntriesNoApi(frameDirection);
                device_IOCR.AddSubblock(relatedEntries);
                #endregion
            }

            return device_IOCR;
        }

        /// <summary>
        /// Create related IO entries for standard device.
        /// </summary>
        /// <param name="frameDirection">Direction of frame (input/output).</param>
        /// <returns>List of <c>RelatedIOBlockStruct</c></returns>
        public byte[] CreateRelatedIOEntries(PnSlcFrameDirection pnSlcFrameDirection)
        {
            // Without a slave head there is nothing to describe, so an empty array is returned.
            IOCRAPISubblockStruct api = new IOCRAPISubblockStruct();
            if (this.deviceSlaveHead == null)
            {
                return new byte[0];
            }

            // iterate all modules
            if (this.Modules != null)
            {
                // Each non-null module adds its related entries to the same API subblock in module
                // order, which also fixes the frame offsets.
                foreach (ModuleForCfgData module in this.Modules)
                {
                    if (module != null)
                    {
                        // create IO entries for CfgData module
                        this.CreateRelatedEntries(module, pnSlcFrameDirection, api);
                    }
                }
            }

            return api.ToByteArray;
        }

        /// <summary>
        /// Create related IO entries for standard device.
        /// </summary>
        /// <param name="frameDirection">Direction of frame (input/output).</param>
        /// <returns>List of <c>RelatedIOBlockStruct</c></returns>
        public byte[] CreateRelatedIOEntriesNoApi(PnSlcFrameDirection pnSlcFrameDirection)
        {
            // Same walk over Modules as CreateRelatedIOEntries, but it fills a V1.0 related
            // subblock used when no API level is written.
            IOCRRelatedSubblockStructV1_0 api = new IOCRRelatedSubblockStructV1_0();
            if (this.deviceSlaveHead == null)
            {
                return new byte[0];
            }

            // iterate all modules
            if (this.Modules != null)
            {
                foreach (ModuleForCfgData module in this.Modules)
                {
                    if (module != null)
                    {
                        // create IO entries for CfgData module
                        this.CreateRelatedEntriesNoApi(module, pnSlcFrameDirection, api);
                    }
                }
            }

            return api.ToByteArray;
        }

        /// <summary>
        /// Creates the related IO entries.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="frameDirection">The frame direction.</param>
        /// <returns></returns>
        private void CreateRelatedEntries(ModuleForCfgData module, PnSlcFrameDirection pnSlcFrameDirection, IOCRRelatedSubblockStruct api)
        {
            if (module == null)
            {
                return;
            }

            // Slot 0, and slots with no cfg module, keep both lengths at 0.
            int length_I = 0;
            int length_O = 0;

            // get lengths
            if (module.SlotNr > 0)
            {
                CfgDataParserCfgDataModule cfgModule = this.GetCfgDataModuleByIndex(module.SlotNr);
                if (cfgModule != null)
                {
                    length_I = cfgModule.InLength;
                    length_O = cfgModule.OutLength;
                }
            }

            IoType type = IoType.IOMRelation;

            // Input slots, and slots without any data, get an entry here; a slot with no data gets
            // an IOM entry.
            if (length_I > 0 || length_O == 0)
            {
                if (length_I > 0)
                {
                    type = IoType.InputRelation;
                }

                // create one entry for input module
                RelatedIOBlockStruct relatedIOInEntry = this.CreateRelatedIOEntry(length_I, pnSlcFrameDirection, type);
                relatedIOInEntry.SetSlotNumber(module.SlotNr);

                // create related IO entries for output module
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    api.SetRelatedIOData(relatedIOInEntry);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    api.SetRelatedIOCS(relatedIOInEntry);
                }
            }

            // A slot with both input and output gets two entries, input first; an output-only slot
            // gets only this one.
            if (length_O > 0)
            {
                type = IoType.OutputRelation;

                // create one entry for input module
                RelatedIOBlockStruct relatedIOOutEntry = this.CreateRelatedIOEntry(length_O, pnSlcFrameDirection, type);
                relatedIOOutEntry.SetSlotNumber(module.SlotNr);

                // create related IO entries for output module
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    // The roles swap for output: on Send it is an IOCS entry, on Receive an IO
                    // data entry.
                    api.SetRelatedIOCS(relatedIOOutEntry);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    api.SetRelatedIOData(relatedIOOutEntry);
                }
            }

        }

        /// <summary>
        /// Creates the related IO entries.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="frameDirection">The frame direction.</param>
        /// <returns></returns>
        private void CreateRelatedEntriesNoApi(ModuleForCfgData module, PnSlcFrameDirection pnSlcFrameDirection, IOCRRelatedSubblockStruct api)
        {
            if (module == null)
            {
                return;
            }

            // Uses the same case split and offset rules as CreateRelatedEntries, so both bodies
            // must change together.
            int length_I = 0;
            int length_O = 0;

            // get lengths
            if (module.SlotNr > 0)
            {
                CfgDataParserCfgDataModule cfgModule = this.GetCfgDataModuleByIndex(module.SlotNr);
                if (cfgModule != null)
                {
                    length_I = cfgModule.InLength;
                    length_O = cfgModule.OutLength;
                }
            }

            IoType type = IoType.IOMRelation;

            // Input and no-data slots produce the first entry; its role depends on the direction
            // below.
            if (length_I > 0 || length_O == 0)
            {
                if (length_I > 0)
                {
                    type = IoType.InputRelation;
                }

                // create one entry for input module
                RelatedIOBlockStruct relatedIOInEntry = this.CreateRelatedIOEntry(length_I, pnSlcFrameDirection, type);
                relatedIOInEntry.SetSlotNumber(module.SlotNr);

                // create related IO entries for output module
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    api.SetRelatedIOData(relatedIOInEntry);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    api.SetRelatedIOCS(relatedIOInEntry);
                }
            }

            // Output slots add the second entry with the roles swapped, as in
            // CreateRelatedEntries.
            if (length_O > 0)
            {
                type = IoType.OutputRelation;

                // create one entry for input module
                RelatedIOBlockStruct relatedIOOutEntry = this.CreateRelatedIOEntry(length_O, pnSlcFrameDirection, type);
                relatedIOOutEntry.SetSlotNumber(module.SlotNr);

                // create related IO entries for output module
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    api.SetRelatedIOCS(relatedIOOutEntry);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    api.SetRelatedIOData(relatedIOOutEntry);
                }
            }
        }

        /// <summary>
        /// Creates the related IO entry.
        /// </summary>
        /// <param name="moduleLength">Length of the module.</param>
        /// <param name="frameType">Type of the frame.</param>
        /// <param name="ioType">Type of the io.</param>
        /// <returns>Related IO entry.</returns>
        private RelatedIOBlockStruct CreateRelatedIOEntry(int moduleLength, PnSlcFrameDirection pnSlcFrameDirection, IoType ioType)
        {
            RelatedIOBlockStruct relatedIOEntry = new RelatedIOBlockStruct();
            // Every related entry uses subslot 1, matching the single subslot written by
            // GetConfigurationSubslotData.
            relatedIOEntry.SetSubslotNumber(1);
            // Each entry takes the current counter value, and the counter grows by 1 plus the data
            // length for data entries or by 1 alone for status entries. Example, Send with
            // offsetIOData 0, input length 4 and output length 2: the input entry gets 0 and the
            // counter becomes 5; the output entry gets 5 and it becomes 6.
            if (ioType == IoType.OutputRelation)
            {
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    // SDB 2008 expects Input before Output. whatever.
                    relatedIOEntry.SetFrameOffset(this.offsetIOData++);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    // Example, Receive with offsetIOCR 0 for the same slot: the input entry takes
                    // 0 (counter 1), then the output entry takes 1 and the counter becomes 1 + 1 +
                    // 2 = 4.
                    relatedIOEntry.SetFrameOffset(this.offsetIOCR++);
                    this.offsetIOCR += moduleLength;
                }
            }
            else if (ioType == IoType.InputRelation)
            {
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    relatedIOEntry.SetFrameOffset(this.offsetIOData++);
                    this.offsetIOData += moduleLength;
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    relatedIOEntry.SetFrameOffset(this.offsetIOCR++);
                }
            }
            else if (ioType == IoType.IOMRelation)
            {
                // IOM entries take one position in whichever counter their direction uses.
                if (pnSlcFrameDirection == PnSlcFrameDirection.Send)
                {
                    relatedIOEntry.SetFrameOffset(this.offsetIOData++);
                }
                else if (pnSlcFrameDirection == PnSlcFrameDirection.Receive)
                {
                    relatedIOEntry.SetFrameOffset(this.offsetIOCR++);
                }
            }

            return relatedIOEntry;
        }

        /// <summary>
        /// Gets the kkf.
        /// </summary>
        /// <param name="cfgModule">The CFG module.</param>
        /// <returns></returns>
        private uint GetKKF(CfgDataParserCfgDataModule cfgModule)
        {
            if (cfgModule == null)
            {
                // A missing cfg module gives the bare 0xF0000000 ident.
                return 0xF0000000;
            }

            uint IONCInput = 0;
            // Each direction's field adds 2 for consistency and 1 for word structure, so it ranges
            // from 0 to 3.
            uint IONCInputConsistent = cfgModule.InConsistency ? (uint)2 : 0;


            uint IONCOutput = 0;
            uint IONCOutputConsistent = cfgModule.OutConsistency ? (uint)2 : 0;

            IONCOutput += (uint)(cfgModule.OutWordStructure ? 1 : 0);
            IONCInput += (uint)(cfgModule.InWordStructure ? 1 : 0);

            //Sonderfall, wenn kompression aktiv ist, wird nicht das eigentliche l‰nge ¸bertragen, sondern die logische l‰nge
            //Bsp L1 I 15 Bytes, O 15 Bytes LCompress sind 8 Bytes, RCompress sind 7 Bytes
            //Die Fremdl‰ngen 9 Bytes Input und 8 Bytes Output
            byte inputLength = (byte)cfgModule.InLengthRaw;
            // The raw lengths are cast to bytes, so only their low 8 bits reach the ident number.
            byte outputLength = (byte)cfgModule.OutLengthRaw;

            //internal Format KGABCDEE
            //K 1=S72xx-Modul
            //G 1001=Eigenschaften des Moduls
            //A0
            //B IOnc 00=Input und Output sind nicht konsistent zªhlt als EA Modul
            //C Inkonsistent =00,
            //D IOnc=01 SS4 Bit ist fÅr I und O gesetzt
            //E Laenge Bytes Input Bit 7-0
            return 0xF0000000 + (uint)((int)(IONCOutputConsistent + IONCOutput) << 18) + (uint)((int)(IONCInputConsistent + IONCInput) << 16) + ((uint)outputLength << 8) + inputLength;
        }

        /// <summary>
        /// Gets the configuration subslot data.
        /// </summary>
        /// <param name="_module">The module.</param>
        /// <param name="submodule">The submodule.</param>
        /// <param name="api">The api.</param>
        /// <param name="subslotNumber">The subslot number.</param>
        /// <returns>Submodule data.</returns>
        public byte[] GetConfigurationSubslotData(object _module, object submodule, long api, out int subslotNumber)
        {
            // The subslot number is 1 on every path, including the empty-array return.
            subslotNumber = 1;

            if (_module != null && submodule != null && _module is ModuleForCfgData && submodule is ModuleForCfgData)
            {
                ARConfigSubslotStruct subslot = new ARConfigSubslotStruct();
                ARConfigSubslotDataStruct data = new ARConfigSubslotDataStruct();
                ModuleForCfgData module = _module as ModuleForCfgData;
                subslot.SubslotNumber = 1;
                // Slot 0 is written as a no-data submodule with ident 0xF0000000 and one input
                // description of length 0.
                if (module.SlotNr == 0)
                {
                    subslot.SubmoduleType = (int)SubmoduleType.NoData;
                    subslot.SubmoduleIdentNr = 0xF0000000;
                    data.SetDataDescriptionType((int)DataType.Input);
                    data.SetDataLength(0);
                    subslot.AddSubmoduleData(data);
                }
                else
                {
                    CfgDataParserCfgDataModule module2 = GetCfgDataModuleByIndex(module.SlotNr);
                    // When no cfg module exists for the slot, the subslot is serialized without
                    // type, ident or data descriptions.
                    if (module2 != null)
                    {
                        // The submodule ident comes from GetKKF, so it follows the same layout as
                        // the ident computed from the cfg data.
                        subslot.SubmoduleIdentNr = GetKKF(module2);

                        if (module2.InLength > 0)
                        {
                            if (module2.OutLength > 0)
                            {
                                // Input and Output
                                subslot.SubmoduleType = (int)SubmoduleType.InputOutputData;
                                // For input and output, the input description is added before the
                                // output one, each with its own length.
                                data.SetDataDescriptionType((int)DataType.Input);
                                data.SetDataLength(module2.InLength);
                                subslot.AddSubmoduleData(data);

                                data = new ARConfigSubslotDataStruct();
                                data.SetDataDescriptionType((int)DataType.Output);
                                data.SetDataLength(module2.OutLength);
                                subslot.AddSubmoduleData(data);
                            }
                            else
                            {
                                // Only Input
                                subslot.SubmoduleType = (int)SubmoduleType.InputData;
                                data.SetDataDescriptionType((int)DataType.Input);
                                data.SetDataLength(module2.InLength);
                                subslot.AddSubmoduleData(data);
                            }
                        }
                        else
                        {
                            if (module2.OutLength > 0)
                            {
                                // Only Output
                                subslot.SubmoduleType = (int)SubmoduleType.OutputData;
                                data.SetDataDescriptionType((int)DataType.Output);
                                data.SetDataLength(module2.OutLength);
                                subslot.AddSubmoduleData(data);
                            }
                            else
                            {
                                // Input and Output without data
                                subslot.SubmoduleType = (int)SubmoduleType.NoData;
                                // A slot with no data in either direction still gets one input
                                // description of length 0.
                                data.SetDataDescriptionType((int)DataType.Input);
                                data.SetDataLength(0);
                                subslot.AddSubmoduleData(data);
                            }
                        }
                    }
                }

                return subslot.ToByteArray;
            }

            // Objects other than ModuleForCfgData, or nulls, produce no subslot data.
            return new byte[0];
        }

        /// <summary>
        /// Gets the submodule properties subslot data.
        /// </summary>
        /// <param name="module">Containing module.</param>
        /// <param name="submodule">Submodule for subslot data.</param>
        /// <param name="api">API number.</param>
        /// <returns>Data of submodule properties subslot.</returns>
        public virtual byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api)
        {
            return null;
        }

        /// <summary>
        /// Determines whether submodule PDIR properties are required
        /// </summary>
        /// <returns>True is submodul PDIR properties block is required, otherwise False</returns>
        public virtual bool IsSubmodulePropertiesRequired()
        {
            return false;
        }

        /// <summary>Gets or sets the addresses.</summary>
        /// <value>The addresses.</value>
        public IList<AddressTableEntryStruct> Addresses
        {
            // Backing list for the address table entries; GetLogicalAddressBlocks clears it on
            // each call before adding new entries.
            get { return this.m_listAddresses; }
            set { this.m_listAddresses = value; }
        }

        /// <summary>Gets or sets the off set VGA input.</summary>
        /// <value>The off set VGA input.</value>
        public int offsetVGAInput
        {
            // Running VGA input offset, copied in from the caller at the start of
            // GetLogicalAddressBlocks and advanced by GetVgaAddress.
            get;
            set;
        }

        /// <summary>Gets or sets the off set VGA output.</summary>
        /// <value>The off set VGA output.</value>
        public int offsetVGAOutput
        {
            // Running VGA output offset, handled the same way as the input offset.
            get;
            set;
        }

        /// <summary>Gets or sets the logical addresses.</summary>
        /// <value>The logical addresses.</value>
        public Dictionary<int, Sdb2xxxAddressTableSlotStruct> LogicalAddresses
        {
            // Replacing this dictionary changes what GetModulesInternal, GetIdentNumber and
            // GetLogAddrData see.
            get { return this.m_LogicalAddresses; }
            set { m_LogicalAddresses = value; }
        }

        /// <summary>
        /// Generates the IODataRecord address for long addresses.
        /// </summary>
        public int CalculateDSNumber(int addressLength, bool isOutput, bool useConsistencyEvenFor0124)
        {
            // Lengths 1, 2 and 4 get DS number 0xFF unless the caller forces consistency handling.
            if (addressLength == 1 || addressLength == 2 || addressLength == 4)
            {
                if (!useConsistencyEvenFor0124)
                {
                    return 0xFF;
                }
            }
            // The limit starts at 0xFF and drops to the CPU's MaxConsistencyDataRange when that
            // attribute exists, then to the master interface's PnIoMaxConsistencyDataRange when
            // that one is smaller.
            int dsLimit = 0xFF;
            IConfigBase interfaceSubmodule = PnNavigationUtility.GetInterfaceOfMasterFromIODeviceInterfaceSubmodule(IePbLinkIeSubmodule.ConfigObject);
            IConfigObject cpu = NavigationUtilities.GetCpu(interfaceSubmodule);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            if (cpu != null)
            {
                int cpuMaxConsistencyData = cpu.AttributeAccess.GetAnyAttribute<int>("MaxConsistencyDataRange", accessCode, 0);
                if (accessCode.IsOkay)
                {
                    dsLimit = cpuMaxConsistencyData;
                }
            }

            accessCode = new AttributeAccessCode();
            int ioDeviceMaxConsistencyRange = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxConsistencyDataRange", accessCode, 0);
            if (accessCode.IsOkay && ioDeviceMaxConsistencyRange < dsLimit)
            {
                dsLimit = ioDeviceMaxConsistencyRange;
            }

            // Longer data go to the next data record number, taken from OutputDSNr or InputDSNr
            // and then incremented. Example: length 64 with a limit of 32 returns InputDSNr, say
            // 2, and leaves it at 3.
            if (addressLength > dsLimit)
            {
                int dsNumber = 0;
                if (isOutput)
                {
                    dsNumber = OutputDSNr++;
                }
                else
                {
                    dsNumber = InputDSNr++;
                }
                return dsNumber;
            }

            // Data within the limit get 0xFE. Example: length 16 with a limit of 32.
            return 0xFE;
        }


        /// <summary>
        /// Get logical addresses of a device.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="inputDataStrideAfterUpdate">The input data stride after update.</param>
        /// <param name="outputDataStrideAfterUpdate">The output data stride after update.</param>
        /// <param name="inputDSNr">The input DS nr.</param>
        /// <param name="outputDSNr">The output DS nr.</param>
        /// <returns>List of address table entries in byte[] format.</returns>
        public IList<byte[]> GetLogicalAddressBlocks(object module, ref int _offsetVGAInput, ref int _offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable)
        {
            // The DS and VGA counters continue from the caller's values, so numbering runs on
            // across devices.
            InputDSNr = inputDSNr;
            OutputDSNr = outputDSNr;
            IList<byte[]> list = new List<byte[]>();
            this.offsetVGAInput = _offsetVGAInput;
            this.offsetVGAOutput = _offsetVGAOutput;
            // The existing comment covers why; note that entries for all slots are collected here
            // before serializing.
            this.Addresses.Clear(); // If old strategy object is used, this member still contains last version of addresses

            if (module is ModuleForCfgData)
            {
                ModuleForCfgData cfgDataModule = module as ModuleForCfgData;

                // Only the first module triggers output, and it writes entries for every slot;
                // other modules return an empty list and leave the ref values as passed.
                if (cfgDataModule != this.Modules[0])
                {
                    return list;
                }

                // Index into m_LogicalAddressesCPU, which the parser filled slot by slot; it
                // advances by each slot's address count as the slots are visited.
                int processIdentifier = 0;

                // iterate all modules
                if ((this.LogicalAddresses != null) && (this.m_ConfigDataEnumerator != null))
                {
                    foreach (Sdb2xxxAddressTableSlotStruct moduleAddr in this.LogicalAddresses.Values)
                    {
                        // get minimal logical address for AddressTable2x entry
                        var logAddrCount = moduleAddr.LogInAddrCount + moduleAddr.LogOutAddrCount;
                        var logBaseAddrR = moduleAddr.LogAdrRaw;
                        //AddressTypeI bit should not be taken into account regarding calculating Input/output basic address
                        if (logAddrCount > 0)
                        {
                            // The smallest CPU address of the slot becomes the base, with 0x8000
                            // added when it is not an in address. Example: input 256 then output
                            // 128 give 256 first, then 128 + 0x8000 = 0x8080. A slot without
                            // addresses keeps its raw slot address.
                            logBaseAddrR = 0x7FFF;
                            for (int i = 0; i < logAddrCount; i++)
                            {
                                var curAddr = m_LogicalAddressesCPU[processIdentifier + i].LogAdr;
                                if (curAddr < (logBaseAddrR & 0x7FFF))
                                {
                                    logBaseAddrR = curAddr + (m_LogicalAddressesCPU[processIdentifier + i].InAddress ? 0 : 0x8000); //add AddressTypeI as 0x8000 if logical address is output address
                                }
                            }
                        }

                        AddressTableEntryStruct logicalAddress4100CPU = new AddressTableEntryStruct();
                        // Slot 0 gets an extra entry (index -2, subslot 65535), which may then
                        // take the diagnostics address.
                        if (moduleAddr.SlotNumber == 0)
                        {
                            // a 0x4100 entry is needed for the 1st slot, channel Null
                            GetLogAddrData(0, -2, logicalAddress4100CPU, processIdentifier, vgaGenerationForIOXSDisabled, (ushort)logBaseAddrR);
                            SetAddressesFor4100CPU(this.deviceSlaveHead.ConfigObject.CoreObject, logicalAddress4100CPU);
                            this.Addresses.Add(logicalAddress4100CPU);
                        }

                        // first a 956x entry is needed for a module
                        AddressTableEntryStruct logicalAddress = new AddressTableEntryStruct();
                        // Every slot gets a module entry (index -1, subslot 0) before its subslot
                        // entries.
                        GetLogAddrData(moduleAddr.SlotNumber, -1, logicalAddress, processIdentifier, vgaGenerationForIOXSDisabled, (ushort)logBaseAddrR);
                        this.Addresses.Add(logicalAddress);

                        // At least one subslot entry is written even for a slot without addresses;
                        // every pass gives the address count as the index, which GetLogAddrData
                        // only tests for -1 and -2.
                        for (short j = 0; j < Math.Max(1, moduleAddr.LogInAddrCount + moduleAddr.LogOutAddrCount); j++)
                        {
                            logicalAddress = new AddressTableEntryStruct();
                            GetLogAddrData(moduleAddr.SlotNumber, (short)(moduleAddr.LogInAddrCount + moduleAddr.LogOutAddrCount), logicalAddress, processIdentifier, vgaGenerationForIOXSDisabled, (ushort)logBaseAddrR);
                            this.Addresses.Add(logicalAddress);
                            if ((moduleAddr.LogInAddrCount + moduleAddr.LogOutAddrCount) > 0)
                            {
                                // The CPU index advances only for slots that have addresses, so a
                                // slot without any does not consume a CPU address.
                                processIdentifier++;
                            }

                            // For a DP/PA link slave head, slot 0 subslot 1 entries are marked for
                            // SDB distribution.
                            if ((logicalAddress.SlotNumber == 0) && (logicalAddress.SubslotNumber == 1) && IsDpPaLink())
                            {
                                logicalAddress.SdbDistribution = 1;
                            }
                        }
                    }
                }
            }

            // Entries are serialized only after all of them are complete.
            foreach (AddressTableEntryStruct entry in this.Addresses)
            {
                list.Add(entry.ToByteArray);
            }

            // The advanced counters are handed back so the next device continues from them.
            _offsetVGAInput = this.offsetVGAInput;
            _offsetVGAOutput = this.offsetVGAOutput;  
            inputDSNr = this.InputDSNr;
            outputDSNr = this.OutputDSNr;

            return list;
        }

        private void SetAddressesFor4100CPU(ICoreObject dpSlaveHeadmodule, AddressTableEntryStruct addressBlock)
        {
            // Only CPUs that require a diagnostics address at the decentral device change the 4100
            // entry.
            if (this.IsDiagnosticAddressRequiredFor4100CPU(dpSlaveHeadmodule))
            {
                int? diagnosticsAddress = 0;
                // The first address object of the slave head's parent, in APDU order, that has a
                // start address supplies the diagnostics address; the loop stops there.
                foreach (var address in SdbUtility.GetAddressObjectsSorted(dpSlaveHeadmodule.GetParent().GetConfigObject(), SortOrder.APDU, false))
                {
                    diagnosticsAddress = address?.GetStartAddress(-1);
                    if (diagnosticsAddress.HasValue)
                    {
                        // The original logical address moves to IuMProxy, the diagnostics address
                        // replaces it, the proxy flag is set to 1 and IOIdentifier is set to 0.
                        addressBlock.IuMProxy = addressBlock.LogicalAddress;
                        addressBlock.LogicalAddress = diagnosticsAddress.Value;
                        addressBlock.IuMProxyAddressFlag = 1;
                        addressBlock.IOIdentifier = 0;
                        break;
                    }
                }
            }
        }

        private bool IsDiagnosticAddressRequiredFor4100CPU(ICoreObject module)
        {
            // False when there is no module or no CPU; otherwise the CPU's expando attribute
            // decides, defaulting to false.
            if (module == null)
                return false;
            var cpu = NavigationUtilities.GetCpu(module);
            if (cpu == null)
                return false;

            // GetAttribute for Linked device connection
            CoreAttributeAccess.GetAttribute<bool>(cpu, "IsDiagnosticsAddressAtDecentralDeviceRequired", typeof(IPersistentExpandoData).FullName, out bool diagne, false, true);
            return diagne;
        }

        private bool IsDpPaLink()
        {
            // The DP/PA link flag comes from the slave head's subtype.
            return Subtype.Get(this.deviceSlaveHead).DpPaLink;
        }

        /// <summary>
        /// Gets a logical address data structure with Sdb2xxxAddressTableLogAdrStruct and Sdb2xxxAddressTableSlotStruct data
        /// </summary>
        /// <param name="slotNr">slotNr</param>
        /// <param name="index">subslotNumber</param>
        /// <param name="addressTableEntry">The AddressTableEntryStruct that will be filled with correct data</param>
        /// <param name="logicalAddressCPUIterator"></param>
        /// <param name="logBaseAddrRaw"></param>
        private void GetLogAddrData(int slotNr, short index, AddressTableEntryStruct addressTableEntry, int logicalAddressCPUIterator, bool vgaGenerationForIOXSDisabled, int logBaseAddrRaw)
        {
            // An entry for a slot missing from the table is left untouched.
            if (addressTableEntry == null || !m_LogicalAddresses.ContainsKey(slotNr))
            {
                return;
            }

            // Index -1 marks the module entry and -2 with slot 0 the user interface entry; any
            // other index produces a subslot entry.
            bool isModuleAddress = (index == -1);
            bool isUserInterfaceModule = slotNr == 0 && index == -2;
            bool isValid = false;

            Sdb2xxxAddressTableSlotStruct moduleAddr = this.m_LogicalAddresses[slotNr];
            if (moduleAddr == null)
            {
                return;
            }
            Sdb2xxxAddressTableLogAdrStruct logicalAddress = null;

            // The initial direction flag comes from the slot's IoIdentifier (bit 0x80 of the first
            // table byte); for subslot entries it is replaced from the CPU address below.
            bool isInput = moduleAddr.IoIdentifier > 0;
            if (moduleAddr.LogInAddrCount + moduleAddr.LogOutAddrCount > 0)
            {
                // The CPU address is used only when the slot has addresses, and the index must
                // then be within m_LogicalAddressesCPU.
                logicalAddress = m_LogicalAddressesCPU[logicalAddressCPUIterator];
            }

            addressTableEntry.AlarmOBNr = moduleAddr.AlarmOBNr;
            addressTableEntry.SlotNumber = moduleAddr.SlotNumber;
            addressTableEntry.TPANr = (byte)0;
            // Defaults: DS number 255, no parameter offset, no distribution, and all VGA addresses
            // 0xFFFF with length 0.
            addressTableEntry.DSNr = (byte)255;
            addressTableEntry.ParameterDS = (byte)0;
            addressTableEntry.SdbDistribution = (byte)0;
            addressTableEntry.VirtualAddress = 0xFFFF;
            addressTableEntry.VirtualAddressIOPSLength = (byte)0;
            addressTableEntry.VirtualAddressIOPS = 0xFFFF;
            addressTableEntry.VirtualAddressIOCSLength = (byte)0;
            addressTableEntry.VirtualAddressIOCS = 0xFFFF;
            addressTableEntry.LogicalAddress = (ushort)moduleAddr.LogAdr;
            addressTableEntry.IOIdentifier = moduleAddr.IoIdentifier;

            if (isModuleAddress || isUserInterfaceModule)
            {
                // Module and user interface entries are always marked as base addresses and get no
                // VGA addresses.
                addressTableEntry.LogicalBaseAddress = 1;

                if (isUserInterfaceModule)
                {
                    addressTableEntry.SubslotNumber = 65535;
                }
                else
                {
                    addressTableEntry.SubslotNumber = 0;
                }
            }
            else
            {
                addressTableEntry.SubslotNumber = 1;
                // Subslot entries get one-byte IOCS and IOPS VGA areas unless VGA generation for
                // them is disabled.
                addressTableEntry.VirtualAddressIOCSLength = (byte)(vgaGenerationForIOXSDisabled ? 0 : 1);
                addressTableEntry.VirtualAddressIOPSLength = (byte)(vgaGenerationForIOXSDisabled ? 0 : 1);

                if (logicalAddress != null)
                {
                    addressTableEntry.LogicalAddress = logicalAddress.LogAdr;
                    addressTableEntry.IOIdentifier = logicalAddress.InAddress ? 0 : 1; // AATE_input : AddressLengthByte & 0x1
                    addressTableEntry.VirtualAddressLength = (byte)logicalAddress.AddressLength;
                    // The TPANr key is the address for in addresses and the address plus 0x8000
                    // for the others, to match the raw 16-bit keys ParseAddressTable2x stores.
                    // Example: out address 0x0100 gives key 0x8100.
                    int offsetListKeyVal = logicalAddress.InAddress ? logicalAddress.LogAdr : logicalAddress.LogAdr + 0x8000;
                    int tpanr;
                    if (m_LogAddrToTpaNr.TryGetValue(offsetListKeyVal, out tpanr))
                    {
                        addressTableEntry.TPANr = (byte)tpanr;
                    }

                    // From here the flag is true exactly when the CPU address is not an in
                    // address.
                    isInput = !logicalAddress.InAddress;
                }


                // in 95B_X the log addresses will be output instead of log base addresses
                addressTableEntry.LogicalBaseAddress = (logBaseAddrRaw == addressTableEntry.LogicalAddressRaw) ? 1 : 0;

                if (logicalAddress != null)
                {
                    // The data area is taken from the side chosen by the flag, IOPS from the same
                    // side and IOCS from the opposite one. Example: flag true, length 4, output
                    // offset 10 and input offset 20 give data 10, IOPS 14 and IOCS 20, leaving the
                    // offsets at 15 and 21.
                    addressTableEntry.VirtualAddress = GetVgaAddress(isInput, addressTableEntry.VirtualAddressLength);
                }

                if (addressTableEntry.VirtualAddressIOPSLength > 0)
                {
                    addressTableEntry.VirtualAddressIOPS = GetVgaAddress(isInput, addressTableEntry.VirtualAddressIOPSLength);
                }

                if (addressTableEntry.VirtualAddressIOCSLength > 0)
                {
                    addressTableEntry.VirtualAddressIOCS = GetVgaAddress(!isInput, addressTableEntry.VirtualAddressIOCSLength);
                }
            }

            var isRecordData = false;
            if (isInput)
            {
                // The IOCS reference is written only when the block version is not 256 (0x0100).
                addressTableEntry.IODataReference = (byte)CrReference.Output;

                if ((GetBlockVersion(0) != 256))
                {
                    addressTableEntry.SetIOCSReferenceV102((int)CrReference.Input);
                }
                // A write DS number between 2 and 254 marks the entry as record data, which forces
                // DS number calculation below.
                if (moduleAddr.WriteDSNumber >= 2 && moduleAddr.WriteDSNumber <= 254)
                {
                    isRecordData = true;
                }
            }
            else
            {
                addressTableEntry.IODataReference = (byte)CrReference.Input;

                if ((GetBlockVersion(0) != 256))
                {
                    addressTableEntry.SetIOCSReferenceV102((int)CrReference.Output);
                }
                if (moduleAddr.ReadDSNumber >= 2 && moduleAddr.ReadDSNumber <= 254)
                {
                    isRecordData = true;
                }
            }

            // Base subslot entries whose slot address is parameterizable get the byte offset of
            // their parameter block in the data set.
            if (addressTableEntry.LogicalBaseAddress > 0
                && addressTableEntry.SubslotNumber == 1
                && this.ParameterizableAddresses.Contains((ushort)moduleAddr.LogAdrRaw))
            {
                // The offset starts at 8 and adds the lengths of all blocks before this address's
                // position. Example: position 2 with block lengths 20, 12 and 16 gives 8 + 20 + 12
                // = 40; the byte cast truncates offsets above 255.
                int index2 = this.ParameterizableAddresses.IndexOf((ushort)moduleAddr.LogAdrRaw);
                int ParamDSStart = 8; // Header and Toc
                foreach (ParameterDataBlockStruct paramBlock in this.Parameters)
                {
                    index2--;
                    if (index2 < 0)
                    {
                        break;
                    }

                    ParamDSStart += paramBlock.BlockLength;
                }

                addressTableEntry.ParameterDS = (byte)ParamDSStart;
            }

            // Subslot entries longer than one byte take their consistency unit from the cfg module
            // side that the flag selects.
            if (!isUserInterfaceModule && !isModuleAddress && slotNr > 0 && addressTableEntry.VirtualAddressLength > 1)
            {
                CfgDataParserCfgDataModule cfgModule = this.GetCfgDataModuleByIndex(slotNr);
                if (cfgModule != null)
                {
                    if (isInput)
                    {
                        if (cfgModule.IsOutput && !cfgModule.OutConsistency)
                        {
                            // A non-consistent side gets unit 2 with word structure and 1 without;
                            // a consistent side leaves the unit at 0.
                            addressTableEntry.ConsistencyUnit = (byte)(cfgModule.OutWordStructure ? 2 : 1);
                        }
                    }
                    else
                    {
                        if (cfgModule.IsInput && !cfgModule.InConsistency)
                        {
                            addressTableEntry.ConsistencyUnit = (byte)(cfgModule.InWordStructure ? 2 : 1);
                        }
                    }
                }
            }

            // A DS number is computed only for data without a consistency unit, or for record
            // data; otherwise it stays 255.
            if ((addressTableEntry.VirtualAddressLength > 0 && addressTableEntry.ConsistencyUnit == 0) || isRecordData)
            {
                addressTableEntry.DSNr = (byte)CalculateDSNumber(addressTableEntry.VirtualAddressLength, isInput, isRecordData);
            }

        }

        /// <summary>
        /// Gets the off set VGA.
        /// </summary>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        private int GetVgaAddress(bool isOutput, int length)
        {
            // Returns the current offset of the chosen side and then advances it by the length.
            // Example: input offset 0 and length 2 return 0 and leave the offset at 2.
            int result;
            if (isOutput)
            {
                result = offsetVGAOutput;
                offsetVGAOutput += length;
            }
            else
            {
                result = offsetVGAInput;
                offsetVGAInput += length;
            }
            return result;
        }

        /// <summary>
        /// Gets the CFG data module by index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private CfgDataParserCfgDataModule GetCfgDataModuleByIndex(int index)
        {
            if (this.m_ConfigDataEnumerator != null)
            {
                // Restarts the enumeration on every lookup and moves index times, so slot n
                // returns the nth cfg module; the cost grows with the slot number.
                this.m_ConfigDataEnumerator.Reset();
                int i = 1;
                while (i <= index)
                {
                    if (this.m_ConfigDataEnumerator.MoveNext())
                    {
                        i++;
                    }
                    else
                    {
                        // A slot beyond the last cfg module gives null, as does a missing
                        // enumerator.
                        return null;
                    }
                }
                return this.m_ConfigDataEnumerator.Current;
            }
            return null;
        }

        /// <summary>
        /// Parse address table for logical addresses in 2x format.
        /// </summary>
        /// <param name="addressTable2x">The address table2x.</param>
        private void ParseAddressTable2x(byte[] addressTable2x)
        {
            // The map is cleared even when no table follows, so old TPANr values never survive a
            // new read.
            this.m_LogAddrToTpaNr.Clear();

            if (addressTable2x == null)
            {
                return;
            }

            BlobCreator blobCreator = new BlobCreator(addressTable2x);
            blobCreator.BigEndian = true;

            // Each entry is seven 16-bit words (14 bytes); a trailing partial entry is ignored.
            // Example: 30 bytes give 2 entries.
            int count = addressTable2x.Length / (7 * sizeof(short));

            for (int i = 0; i < count; i++)
            {
                int logAddr = (ushort)blobCreator.DeSerializeShort();
                blobCreator.DeSerializeShort();
                blobCreator.DeSerializeShort();

                // The low byte of the fourth word, shifted right by 3, is the TPANr. Example:
                // 0x0028 gives 0x28 >> 3 = 5. A TPANr of 0 is not stored.
                int tpNumber = ((((ushort)blobCreator.DeSerializeShort()) & 0xFF) >> 3); // Get TPANr
                if (tpNumber != 0)
                {
                    m_LogAddrToTpaNr[logAddr] = tpNumber; // Add TPANr to logical address
                }

                blobCreator.DeSerializeShort();
                blobCreator.DeSerializeShort();
                blobCreator.DeSerializeShort();
            }
        }

        /// <summary>
        /// Set to 2 in InitializeArData, replaced by the caller's values in GetLogicalAddressBlocks
        /// and advanced by CalculateDSNumber.
        /// </summary>
        public int InputDSNr { get; set; }
        public int OutputDSNr { get; set; }

        /// <summary>
        /// Filled by ParseAddressTable2x and read by GetLogAddrData to set each entry's TPANr.
        /// </summary>
        private Dictionary<int, int> m_LogAddrToTpaNr = new Dictionary<int, int>();

        private IList<AddressTableEntryStruct> m_listAddresses = new List<AddressTableEntryStruct>();

        /// <summary>Holds the logical addresses for this strategy object.</summary>
        private Dictionary<int, Sdb2xxxAddressTableSlotStruct> m_LogicalAddresses = new Dictionary<int, Sdb2xxxAddressTableSlotStruct>();

        /// <summary>Holds the logical CPU addresses for this strategy object.</summary>
        private IList<Sdb2xxxAddressTableLogAdrStruct> m_LogicalAddressesCPU = new List<Sdb2xxxAddressTableLogAdrStruct>();

        /// <summary>
        /// Created in InitializeArData when config data arrive and released in Dispose; the
        /// enumerator serves GetCfgDataModuleByIndex.
        /// </summary>
        private CfgDataParser m_ConfigDataParser;
        private CfgDataParserCfgDataEnumerator m_ConfigDataEnumerator;

        /// <summary>
        /// processData
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">the controllerInterfaceSubmodule.</param>
        /// <param name="addressTableData">the addressTableData.</param>
        /// <param name="configData">the configData</param>
        /// <returns></returns>
        private IMethodData CallGenericMethodSDB2000RelevantData(IConfigObject configObject, out byte[] _configData, out byte[] addressTableData)
        {
            // The IE master is the master of the master system the slave head belongs to.
            IConfigObject ieMaster = NavigationUtilities.GetMasterOfMasterSystem(NavigationUtilities.GetSlaveMasterSystem(deviceSlaveHead));

            if (ieMaster != null && configObject != null)
            {
                IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                // Node 1 of the master is preferred and node 2 is the fallback; the subnet is
                // taken from that node.
                IConfigBase nodeZero = NavigationUtilities.GetExternalNode(ieMaster, 1) ?? NavigationUtilities.GetExternalNode(ieMaster, 2);

                // Without either node the calls below still run, but without these arguments.
                if (nodeZero != null)
                {
                    methodData.Arguments["Cpu"] = ieMaster;
                    methodData.Arguments["Master"] = ieMaster;
                    methodData.Arguments["Net"] = NavigationUtilities.GetSubnet(nodeZero);

                    int versionSDB = 0;
                    ICompositeAttribute systemdataList = this.LinkModule.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("SystemDataList", new AttributeAccessCode(), null);
                    if (systemdataList != null)
                    {
                        foreach (ICompositeAttribute systemdata in systemdataList.Children)
                        {
                            // The SDB version is the value of the system data child named after
                            // the SDB2000 type number; without a match it stays 0.
                            if ((((Siemens.Welrator.HwConfiguration.Basics.Meta.ITypeAttributeInfo)systemdata).Name.Equals(((int)IOType.SDB2000).ToString())) && (((Siemens.Welrator.HwConfiguration.Basics.Meta.ITypeAttributeInfo)systemdata).GetValueAsInt32(out versionSDB)))
                            {
                                break;
                            }
                        }
                    }

                    methodData.Arguments["SdbVersion"] = versionSDB;
                    methodData.Arguments["ReadDSNr"] = 2;
                    methodData.Arguments["WriteDSNr"] = 2;

                    methodData.Arguments["VirtualStartAddressIn"] = 0;
                    methodData.Arguments["VirtualStartAddressOut"] = 0;

                    int factor1_1ms = 0, factor2_1ms = 0, factor1_10ms = 0, factor2_10ms = 0;
                    int watchdogFactorMultip = 8;
                    long watchdogFactorTime = 385879; //in us

                    // Watchdog factors for 1 ms and 10 ms bases are derived from the fixed
                    // multiplier and time and passed to the slave.
                    AttributeUtilities.GetDPWatchdogFactors((byte)watchdogFactorMultip, watchdogFactorTime, ref factor1_1ms, ref factor2_1ms, ref factor1_10ms, ref factor2_10ms);
                    methodData.Arguments["WatchdogFaktor1_1ms"] = factor1_1ms;
                    methodData.Arguments["WatchdogFaktor2_1ms"] = factor2_1ms;
                    methodData.Arguments["WatchdogFaktor1_10ms"] = factor1_10ms;
                    methodData.Arguments["WatchdogFaktor2_10ms"] = factor2_10ms;

                    methodData.Arguments["CalculateLength"] = 0;
                }

                // The target object is set on every path, even when the arguments above were
                // skipped.
                methodData.ConfigObject = configObject.ConfigObject;
                // Cleared on each run so a previous slave's AKF setting does not carry over.
                m_S7SlaveButUseAkf = false;
                if (IsS7Slave)
                {
                    // read the user specific data to find out whether the AKF format is requested
                    methodData.Name = "GetSdb2xxxUserData";
                    configObject.BaseActions.CallMethod(methodData);
                    var userSpecificData = methodData.ReturnValue as byte[];
                    // Byte 29 can only be read when at least 30 bytes came back.
                    if (
                        userSpecificData != null && userSpecificData.GetLength(0) >= 30 && // at least we need both data bytes
                        (userSpecificData[29] & 0x04) == 0x04 // AKFByte must be set to 1
                    )
                    {
                        m_S7SlaveButUseAkf = true;
                    }
                }

                // One method data object serves every call; each ReturnValue is read right after
                // its call because the next call replaces it.
                methodData.Name = "GetSdb2xxxConfigData";
                configObject.BaseActions.CallMethod(methodData);
                _configData = methodData.ReturnValue as byte[];

                methodData.Name = "GetSdb2xxxAddressTable";
                configObject.BaseActions.CallMethod(methodData);
                addressTableData = methodData.ReturnValue as byte[];

                // This call's table goes to ParseAddressTable2x for the TPANr map, not into
                // m_LogicalAddresses.
                methodData.Name = "GetSdb22AddressTable";
                // go back to default dsnr's and virtual addresses
                methodData.Arguments["VirtualStartAddressIn"] = 0;
                methodData.Arguments["VirtualStartAddressOut"] = 0;
                methodData.Arguments["ReadDSNr"] = 2;
                methodData.Arguments["WriteDSNr"] = 2;
                // we need the info if the parameter is used or not
                methodData.Arguments["SdbVersion"] = 3;
                configObject.BaseActions.CallMethod(methodData);
                CoreBlob addressBlock = methodData.Arguments["AddressBlock"] as CoreBlob;
                // Only blocks longer than 2 bytes are parsed; otherwise the map stays empty after
                // the clear in ParseAddressTable2x.
                if (addressBlock != null && addressBlock.Length > 2)
                {
                    this.ParseAddressTable2x(addressBlock.ReadToArray());
                }

                methodData.Name = "GetSdb122ParameterBlocks";
                configObject.BaseActions.CallMethod(methodData);

                // InitializeArData reads AddressArray and ParameterArray from the arguments this
                // object carries after the last call.
                return methodData;
            }

            // With no master or no object both outputs are null, which InitializeArData treats as
            // no data.
            _configData = null;
            addressTableData = null;

            return null;
        }

        /// <summary>
        /// sets the LogicalAddresses from the SDB2000 address table
        /// </summary>
        /// <param name="sdb2000AddressBlock">the SDB2000 address table</param>
        /// <returns></returns>
        private void SetLogicalAddressesFromSDB2000AddressBlock(byte[] sdb2000AddressBlock)
        {
            // A null block leaves both tables as they were; otherwise both are replaced by the
            // parser's results.
            if (sdb2000AddressBlock != null)
            {
                Sdb2xxxAddressTableHeadStruct headerdata = new Sdb2xxxAddressTableHeadStruct();
                m_LogicalAddresses = new Dictionary<int, Sdb2xxxAddressTableSlotStruct>();
                m_LogicalAddressesCPU = new List<Sdb2xxxAddressTableLogAdrStruct>();
                this.GetSDB2000AddressTableFromByteArray(sdb2000AddressBlock, out headerdata, out m_LogicalAddresses, out m_LogicalAddressesCPU);
            }
        }


        /// <summary>
        /// Parses the SDB2000 address table.
        /// </summary>
        /// <param name="sdb2000AddressBlock">the SDB2000 address table</param>
        /// <param name="header">the address table head structure</param>
        /// <param name="logicalAddresses">the logical addresses</param>
        /// <param name="logicalAddressesCPU">the logical CPU addresses</param>

        private void GetSDB2000AddressTableFromByteArray(byte[] sdb2000AddressBlock, out Sdb2xxxAddressTableHeadStruct header, out Dictionary<int, Sdb2xxxAddressTableSlotStruct> logicalAddresses, out IList<Sdb2xxxAddressTableLogAdrStruct> logicalAddressesCPU)
        {
            header = new Sdb2xxxAddressTableHeadStruct();
            logicalAddresses = new Dictionary<int, Sdb2xxxAddressTableSlotStruct>();
            logicalAddressesCPU = new List<Sdb2xxxAddressTableLogAdrStruct>();

            // Header: bytes 0 and 1 give the big-endian table length, byte 2 the largest slot
            // number and byte 3 the number of slot records that follow.
            header.AddressTableLength = (Int32)((sdb2000AddressBlock[0] << 8) + sdb2000AddressBlock[1]);
            header.MaxSlotNumber = (Int32)((sdb2000AddressBlock[2]));
            header.CountSlots = (Int32)((sdb2000AddressBlock[3]));

            int counter = 4;

            for (int i = 0; i < header.CountSlots; i++)
            {
                Sdb2xxxAddressTableSlotStruct moduleStruct = new Sdb2xxxAddressTableSlotStruct();
                // Each slot record is 12 bytes followed by 4 bytes per CPU address; bit 7 of its
                // first byte sets IoIdentifier.
                moduleStruct.IoIdentifier = (sdb2000AddressBlock[counter] & 0x80) > 0 ? 1 : 0;
                // The two post-increments run left to right, so the high byte is read at counter
                // and the low byte at counter + 1. Example: 0x81 0x00 gives LogAdr 0x0100 (256)
                // and IoIdentifier 1.
                moduleStruct.LogAdr = ((sdb2000AddressBlock[counter++] & 0x7F) << 8) + sdb2000AddressBlock[counter++];
                moduleStruct.SlotNumber = (Int32)(sdb2000AddressBlock[counter++]);
                moduleStruct.ReadDSNumber = sdb2000AddressBlock[counter++];
                // One byte holds three fields: bits 6 to 4 are AreaID, bit 3 Reserve and bits 2 to
                // 0 ModuleWidth.
                moduleStruct.AreaID = (sdb2000AddressBlock[counter] & 0x70) >> 4;
                moduleStruct.Reserve = (sdb2000AddressBlock[counter] & 0x08) != 0;
                moduleStruct.ModuleWidth = (sdb2000AddressBlock[counter++] & 0x07);
                moduleStruct.WriteDSNumber = (Int32)(sdb2000AddressBlock[counter++]);
                moduleStruct.AlarmOBNr = sdb2000AddressBlock[counter++];
                moduleStruct.CpuNumber = sdb2000AddressBlock[counter++];
                moduleStruct.LogInAddrCount = (Int32)(sdb2000AddressBlock[counter++]);
                moduleStruct.LogOutAddrCount = (Int32)(sdb2000AddressBlock[counter++]);

                // One CPU address follows per input and output address, and the counter moves past
                // them before the next slot.
                Sdb2xxxAddressTableLogAdrStruct[] logAdrStructsTemp = new Sdb2xxxAddressTableLogAdrStruct[moduleStruct.LogInAddrCount + moduleStruct.LogOutAddrCount];
                this.fillLogicalCPUAddresses(logAdrStructsTemp, ref counter, sdb2000AddressBlock);

                foreach (Sdb2xxxAddressTableLogAdrStruct item in logAdrStructsTemp)
                {
                    logicalAddressesCPU.Add(item);
                }

                // A repeated slot number overwrites the earlier record while its CPU addresses
                // stay in the list.
                logicalAddresses[moduleStruct.SlotNumber] = moduleStruct;
            }
        }

        private void fillLogicalCPUAddresses(Sdb2xxxAddressTableLogAdrStruct[] logAddr, ref int blockCounter, byte[] sysData)
        {
            for (int i = 0; i < logAddr.Length; i++)
            {
                logAddr[i] = new Sdb2xxxAddressTableLogAdrStruct();
                // Bit 7 clear marks an in address; the remaining 15 bits with the next byte form
                // the address. Example: 0x80 0x10 0x00 0x02 gives an out address 0x0010 with
                // length 2.
                logAddr[i].InAddress = ((sysData[blockCounter] & 0x80) == 0);
                logAddr[i].LogAdr = ((sysData[blockCounter] & 0x7F) << 8) + sysData[blockCounter + 1];
                logAddr[i].CpuNumber = (Int32)(sysData[blockCounter + 2]);
                logAddr[i].AddressLength = (Int32)(sysData[blockCounter + 3]);
                blockCounter = blockCounter + 4;
            }
        }

        /// <summary>
        /// Parameter blocks built by FillParameterEntry; GetLogAddrData sums their lengths for
        /// parameter offsets, and GetFSUParameterUUID hashes them.
        /// </summary>
        protected virtual IList<ParameterDataBlockStruct> Parameters { get; set; }

        /// <summary>
        /// Logical addresses read from the AddressArray; an address's position here selects its
        /// parameter block.
        /// </summary>
        private IList<UInt16> ParameterizableAddresses { get; set; }

        /// <summary>
        /// prepare PrmData for SDB2002
        /// </summary>
        public IList<byte[]> GetParamData()
        {
            IList<byte[]> result = new List<byte[]>();
            // Parameters must have been created by InitializePrmData; a null list makes this loop
            // throw.
            foreach (ParameterDataBlockStruct paramBlock in Parameters)
            {
                result.Add(paramBlock.ToByteArray);
            }
            return result;
        }

        /// <summary>
        /// initialize prm data
        /// </summary>
        public void InitializePrmData()
        {
            // Creates the lists on first use and empties them afterwards, so a reused strategy
            // starts without stale data.
            if (this.Parameters == null)
            {
                this.Parameters = new List<ParameterDataBlockStruct>();
            }
            else
            {
                this.Parameters.Clear();
            }
            if (this.ParameterizableAddresses == null)
            {
                ParameterizableAddresses = new List<UInt16>();
            }
            else
            {
                ParameterizableAddresses.Clear();
            }
        }

        /// <summary>
        /// Get parameter block for FMU, director and (call of) PrmID
        /// </summary>
        /// <returns>result</returns>
        private byte[] GetPrmDataBlock()
        {
            // Concatenates all parameter blocks in list order; this is the input to the FSU
            // parameter UUID.
            List<byte> result = new List<byte>();
            foreach (ParameterDataBlockStruct paramBlock in Parameters)
            {
                result.AddRange(paramBlock.ToByteArray);
            }
            return result.ToArray();
        }

        /// <summary>
        /// parse the data, sort in input and output section
        /// </summary>
        /// <param name="baseObject">the baseObject to the module</param>
        /// <param name="data">the binary representation for the supporting parameter blocks</param>
        private void FillParameterEntry(IConfigObject baseObject, byte[] data)
        {
            //if no data for update prmData block -> exit
            if (baseObject == null || ParameterizableAddresses.Count == 0)
            {
                return;
            }

            // V1.1 blocks are requested only when a controller exists and asks for them; they also
            // get a PrmID below.
            bool generateSDB2003BlocksV1_1 = (controllerInterfaceSubmodule != null) && (this.controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", new AttributeAccessCode(), false));

            IConfigObject rack = NavigationUtilities.GetRack(baseObject);
            IConfigObjectCollection modules = NavigationUtilities.GetModulesOfRack(rack);

            int i = 0;
            // Each block starts with a big-endian length that includes its own 2 bytes; the loop
            // needs at least two bytes at each block start.
            while (i < data.Length)
            {
                //lenght of block
                short ParameterBlockLength = (short)(((data[i] << 8) + data[i + 1]) - 2);
                i += 2;

                ParameterDataBlockStruct prmBlock = new ParameterDataBlockStruct(generateSDB2003BlocksV1_1);
                ParameterDatasetStruct paramDataSet = new ParameterDatasetStruct();

                // A length of 2 (body 0) produces a placeholder data set 0xFA holding a single
                // byte, aligned to 4. Example: bytes 0x00 0x02 advance i by 2 only.
                if (ParameterBlockLength == 0x00)
                {
                    paramDataSet.ParaDSIdentifier = 0x0;
                    paramDataSet.ParaDSNumber = 0xFA;
                    byte[] block_0 = new byte[] { 0x02 };
                    paramDataSet.AddParaBlock(block_0);
                    paramDataSet.AlignDS(4);
                    prmBlock.AddParamDSBlock(paramDataSet);
                }
                else
                {
                    // A non-empty block is decoded from the body start and then skipped by its
                    // body length. Example: 0x00 0x10 decodes 14 bytes of body and moves i past
                    // them.
                    decodeParameterBlock(i, data, prmBlock);

                    //goto next parameter block
                    i += ParameterBlockLength;
                }
                //calculate the prm ID
                if (generateSDB2003BlocksV1_1 && prmBlock.ParamBlockCount != 0)
                {
                    Crc64 hashAlgo = new Crc64();
                    prmBlock.PrmID = hashAlgo.ComputeHash(prmBlock.ToByteArrayNetto);
                }
                Parameters.Add(prmBlock);
            }
        }

        private void decodeParameterBlock(int i, byte[] data, ParameterDataBlockStruct prmBlock)
        {
            //decode start position of data
            int start = i;
            // Byte 3 of the body gives the entry count; entries start 6 bytes in and are 6 bytes
            // each.
            int badaLength = data[start + 3];
            start += 6;
            for (int j = 0; j < badaLength; j++)
            {
                ParameterDatasetStruct paramDataSet = new ParameterDatasetStruct();
                // Each entry holds a 15-bit data offset counted from the body start, a data set
                // number and a data length.
                int offset = ((data[start] << 8) + data[start + 1]) & 0x7FFF;
                paramDataSet.ParaDSIdentifier = 0x0;
                paramDataSet.ParaDSNumber = (data[start + 2]);

                int gsdmlTnsLength = data[start + 3];
                byte[] result = new byte[gsdmlTnsLength];

                // The copy is cut at the end of data; the result array keeps its full length, so
                // any bytes not copied stay zero. Example: body start 2, offset 12, length 4
                // copies data[14] to data[17].
                if (gsdmlTnsLength > data.Length - offset - i)
                {
                    gsdmlTnsLength = data.Length - offset - i;
                }

                if (gsdmlTnsLength > 0)
                {
                    Array.Copy(data, offset + i, result, 0, gsdmlTnsLength);
                }

                paramDataSet.AddParaBlock(result);
                paramDataSet.AlignDS(4);
                prmBlock.AddParamDSBlock(paramDataSet);
                start += 6;
            }
        }

        /// <summary>
        /// Gets the consistency data.
        /// </summary>
        /// <returns>
        /// consistency data
        /// </returns>
        public IList<byte[]> GetConsistencyData()
        {
            // No consistency data are produced; an empty list is returned.
            return new List<byte[]>();
        }

        /// <summary>
        /// Releases the caches.
        /// </summary>
        public void ReleaseCaches()
        {
            // Only the parameter blocks are dropped; the address tables, Modules and counters
            // stay.
            if (Parameters != null)
            {
                Parameters.Clear();
            }
        }

        /// <summary>
        /// Gets the readback information
        /// </summary>
        /// <param name="module">Container for readback informations</param>
        /// <returns>Readback informations</returns>
        public byte[] GetDataRecords(object module)
        {
            return null;
        }


        /// <summary>
        /// Internal method of the class device SDB strategy.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The enumerator is released before the parser it walks; either may be null if
            // InitializeArData never received config data.
            this.m_ConfigDataEnumerator?.Dispose();
            this.m_ConfigDataParser?.Dispose();
        }

        /// <summary>
        /// Gets the proxy station number.
        /// </summary>
        /// <returns>Station number.</returns>
        int IPnDeviceSdbStrategy.GetProxyStationNumber()
        {
            // Returns 0 when there is no IO controller, no master system, or no IO device for the
            // IE submodule under that master; otherwise it returns the device's PnStationNumber.
            ICoreObject ioController = NavigationUtilities.GetIOController(this.controllerInterfaceSubmodule.CoreObject);

            if (ioController == null)
            {
                return 0;
            }

            ICoreObject masterSystem = ioController != null ? NavigationUtilities.GetMasterSystem(ioController) : null;
            if (masterSystem == null)
            {
                return 0;
            }

            IConfigObject linkModule = NavigationUtilities.GetIODevice(IePbLinkIeSubmodule, masterSystem);

            if (linkModule == null)
            {
                return 0;
            }
            
            return linkModule.AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// One per slot number, built by GetModulesInternal; it is both the module and its only
        /// submodule in the module, subslot and address queries.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "<Pending>")]
        internal class ModuleForCfgData
        {
            public int SlotNr { get; set; }
            public IList<Sdb2xxxAddressTableSlotStruct> AddressTableStructList { get; set; }
        }

        /// <summary>
        /// Returned by GetStartupModeEx, which sets only AcceleratedStartupProcedure and
        /// HighPrioScanCycleIn10ms.
        /// </summary>
        private class StartupModeParamsLink : IStartupModeParams
        {
            public bool AcceleratedStartupProcedure
            {
                get;
                set;
            }

            public bool FastStartupProcedure
            {
                get;
                set;
            }

            public int HighPrioScanCycleIn10ms
            {
                get;
                set;
            }

            public bool IpSuiteRemanenze
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Send frames use Input (1) and Receive frames Output (2) as IOCR references;
        /// GetLogAddrData uses the same values for IO data and IOCS references.
        /// </summary>
        private enum CrReference
        {
            Input = 1,
            Output = 2,
        }

        /// <summary>
        /// Data description types written by GetConfigurationSubslotData; slots without data still
        /// use Input with length 0.
        /// </summary>
        private enum DataType
        {
            Output = 0,
            Input = 1
        };

        /// <summary>
        /// Chosen in GetConfigurationSubslotData from the cfg module's input and output lengths;
        /// slot 0 is always NoData.
        /// </summary>
        private enum SubmoduleType
        {
            NoData = 0,
            InputData = 1,
            OutputData = 2,
            InputOutputData = 3,
        };
    }
}
