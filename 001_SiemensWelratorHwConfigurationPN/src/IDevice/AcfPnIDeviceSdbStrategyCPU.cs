/*
 * Builds the download data that an integrated I-device CPU interface reports about itself as an IO
 * device. That data covers identity values, AR configuration subslot blocks, logical address
 * tables, frame resource blocks and isochronous parameter records. Values are read from the
 * interface submodule held by the ACF manager, and from the virtual I-device with its virtual
 * modules and submodules found through navigation helpers. InitializeArData must run first: it
 * fills the per-module subslot cache and the Parameters map that later calls read.
 * GetLogicalAddressBlocks and GetFrameRessource share the running VGA input and output offsets
 * kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Relations;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Exceptions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.NameOfStationAlias;
using Dpt = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnSuppControllerStartupMode;
using Ssm = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnStartupMode;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.LogicalAddressBlock;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    [Acf("AcfPnIDeviceSdbStrategyCPU", 10, 5)]
    internal class AcfPnIDeviceSdbStrategyCPU : AcfBase, IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase
    {
        #region members

        /// <summary>
        /// Cache of AR configuration subslot structures, keyed by each virtual module's core
        /// object. InitializeConfigData rebuilds it, GetConfigurationSubslotData reads and patches
        /// it, and ReleaseCaches empties it.
        /// </summary>
        private IDictionary<ICoreObject, List<ARConfigSubslotStruct>> m_ConfigData;
        private const bool iDeviceLocation = true;

        /// <summary>
        /// Working list of address table entries for the module currently being processed.
        /// GetLogicalAddressBlocks clears and refills it on every call, so its contents are only
        /// valid until the next call.
        /// </summary>
        private IList<iDeviceAddressTableEntryStruct> m_listAddresses = new List<iDeviceAddressTableEntryStruct>();
        #region constants

        /// <summary>
        /// Offset of the DS number in the address table entry
        /// </summary>
        private int m_offsetDSNr = 8;

        /// <summary>
        /// Running byte offsets into the input and output VGA. CreateAddressEntry advances them by
        /// each address object's length, and GetLogicalAddressBlocks and GetFrameRessource load
        /// them from and write them back to their callers.
        /// </summary>
        private int m_offsetVGAInput = 0;
        private int m_offsetVGAOutput = 0;
        /// <summary>
        /// Stays null until InitializePrmData creates it, so GetParamData depends on
        /// InitializeArData having run. Keys are the clock-synchronised virtual submodules, each
        /// mapped to its isochronous parameter block.
        /// </summary>
        private IDictionary<IConfigObject, ParameterDataBlockStruct> m_Parameters = null;

        ///
        /// Procedure loop length when CPU is the IR controller or if there is an APDU Controller in the parent device at the same time, the IOCS and IOPS.  
        ///
        private const int lengthIOCS = 0;

        /// <summary>
        /// Number of bytes by which the VGA offsets are shifted. When a device APDU controller
        /// exists, it is subtracted before address and frame generation and added back afterwards.
        /// When the interface is itself an APDU controller, CreateAddressEntry adds it as an
        /// alignment to every virtual address.
        /// </summary>
        protected const int lengtAPDU = 4;

        private const int lengthIOPS = 0;

        #endregion

        #endregion

        #region construction and destruction
        public AcfPnIDeviceSdbStrategyCPU(IAcfInfo acfInfo) :
            base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
        }

        public override void PrepareRemove()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the ACF manager's config object on each read. Every attribute query in this
        /// class starts from this object, so results follow whichever interface submodule the
        /// manager currently holds.
        /// </summary>
        protected IConfigBase interfaceSubmodule
        {
            get
            {
                IConfigBase controllerInterfaceSubmodule = AcfManager.ConfigObject;
                return controllerInterfaceSubmodule;
            }
        }

        #region Singleton

        /// <summary>
        /// Lazily creates the dictionary on first read, so callers never see null even before
        /// InitializeArData has run. Assigning null only resets it; the next read creates a fresh
        /// empty dictionary.
        /// </summary>
        private IDictionary<ICoreObject, List<ARConfigSubslotStruct>> configData
        {
            get
            {
                if (null == m_ConfigData)
                {
                    m_ConfigData = new Dictionary<ICoreObject, List<ARConfigSubslotStruct>>();
                }
                return m_ConfigData;
            }
            set
            {
                m_ConfigData = value;
            }
        }
       


        /// <summary>
        /// Thin wrapper over m_listAddresses, which CreateAddressEntries, CreateMAPAddressEntry and
        /// CreateStationProxyAddressEntry all append to or insert into.
        /// </summary>
        private IList<iDeviceAddressTableEntryStruct> Addresses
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

        /// <summary>
        /// Public access to the running VGA offsets, also used internally by CreateAddressEntry to
        /// place each entry. Setting these between calls changes where the next address entry
        /// starts.
        /// </summary>
        public int offsetVGAInput
        {
            get { return m_offsetVGAInput; }
            set { m_offsetVGAInput = value; }
        }

        public int offsetVGAOutput
        {
            get { return m_offsetVGAOutput; }
            set { m_offsetVGAOutput = value; }
        }

        /// <summary>
        /// Next parameter data record offset handed out by CreateAddressEntry. It grows by each
        /// assigned parameter block's length and is not reset by ReleaseCaches or InitializeArData,
        /// so it keeps accumulating on this instance unless set through this property.
        /// </summary>
        public int offsetDSNr
        {
            get { return m_offsetDSNr; }
            set { m_offsetDSNr = value; }
        }

        /// <summary>
        /// Virtual so derived strategies can supply their own parameter map; InitializePrmData
        /// replaces or clears whatever this returns.
        /// </summary>
        protected virtual IDictionary<IConfigObject, ParameterDataBlockStruct> Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        #endregion

        #endregion

        #region methods

        #region public methods
        public ushort GetStationNr()
        {
            //since version 10, we use a special stationNumber, so the iDevice will be the only visible device in the device list
            return 0x5DC;
        }

        /// <summary>An I-device is no proxy (device type 2): its proxy station number is its own.</summary>
        public int GetProxyStationNumber()
        {
            return GetStationNr();
        }

        /// <summary>
        /// Uses the PositionNumber of the IO system attached to the interface. When no IO system is
        /// found, it asks for the lowest IO system number still free in the station. A failed
        /// attribute read yields 0.
        /// </summary>
        public ushort GetIOSystemNr()
        {
            IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
            AttributeAccessCode getAA = new AttributeAccessCode();
            int positionNumber = 0;
            if (ioSystem != null)
            {
                positionNumber = ioSystem.AttributeAccess.GetAnyAttribute<int>("PositionNumber", getAA, 0);
            }
            else
            {
                // Reached only when the interface has no IO system, so the result is a number not
                // yet taken by the station rather than a configured one.
                positionNumber = GeneralUtilities.GetLowestAvailableIOSystemNumberForStation(interfaceSubmodule.ConfigObject);
            }
            return (ushort)positionNumber;
        }

        public uint GetDeviceFunctionStatus()
        {
            return 0;
        }

        public ushort GetDeviceType()
        {
            return 2; //Device type for Standard Devices  
        }

        public ushort GetToolChangerStationNumber()
        {
            return 0;
        }

        public ushort GetToolChangerPortSlotNumber()
        {
            return 0;
        }
        public ushort GetToolChangerPortSubSlotNumber()
        {
            return 0;
        }
        public ushort GetToolId()
        {
            return 0;
        }
        /// <summary>
        /// When customization is enabled on the interface, returns the customized device ID.
        /// Otherwise it reads PnDeviceId with 0x301 as the default. Both values are truncated to 16
        /// bits.
        /// </summary>
        public ushort GetDeviceId()
        {
            //First need to check if there is customization applied
            if (AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnCustomizationEnabled", "CKPnCustEnab", false))
            {
                return (ushort)AttributeUtilities.GetPnCustomizeAttributeFromIF(interfaceSubmodule, "PnDeviceIdCustomized", "CKPnDevIdCust", 0);
            }
            else
            {
                AttributeAccessCode getAA = new AttributeAccessCode();
                return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnDeviceId", getAA, 0x301);
            }
        }

        public bool GetCheckDeviceId()
        {
            return false;
        }

        /// <summary>
        /// Check whether the proxy supports POLP mode of iController. 
        /// if supported, we also need to know the Polp mode is active or not.
        /// </summary>
        /// <returns></returns>
        /// 
        public bool IsAllowNameOfStationOverwriteSupported(out bool isAllowNameOfStationActive)
        {
            // Set before anything else so the out value is defined even when the feature is
            // unsupported; the active flag is only read when support is reported.
            isAllowNameOfStationActive = false;

            AttributeAccessCode getAA = new AttributeAccessCode();
            bool isPOLPModeSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAllowOverwriteNoISupported", getAA, false);
            if (isPOLPModeSupported)
            {
                isAllowNameOfStationActive = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAllowOverwriteNoIActive", new AttributeAccessCode(), false);
            }
            return isPOLPModeSupported;
        }


        public ushort GetVendorId()
        {
            return new SdbStrategyHelper().GetVendorId(interfaceSubmodule); 
        }

        /// <summary>
        /// Gets the device instance id.
        /// </summary>
        /// <returns>The found instance id.</returns>
        public ushort GetDeviceInstance()
        {
            return PnInstanceIdUtilities.GetInstanceIdForIntegratedIDevice(interfaceSubmodule);
        }

        public UInt32 GetDeviceAddressMode()
        {
            //first set, that the mode will always use configured values (and offers additional runtime modifications)
            //0 = FixedAddress, 1 = ByDHCP, 2 = BootP, 3 = ByIAR
            return 0;
        }

        public UInt32 GetIPAdress()
        {
            //at the moment, we use the configured addresses of the iDevice\iController, so there is no reason for an IP address
            //because it is configured at the master-side
            return 0;
        }

        /// <summary>
        /// Returns the Name attribute of the virtual I-device owning the interface, or an empty
        /// string when there is no such device.
        /// </summary>
        public string GetNameOfStation()
        {
            string nameOfStation = string.Empty;
            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (virtualIDevice != null)
            {
                AttributeAccessCode getAA = new AttributeAccessCode();
                nameOfStation = virtualIDevice.AttributeAccess.GetAnyAttribute("Name", getAA, "");
            }
            return nameOfStation;
        }

        /// <summary>
        /// Check the option Enable Parameter Write to the constant mode of IO Device
        /// </summary>
        public bool IsMultipleWriteSupported()
        {
            return false;
        }

        /// <summary>
        /// Check the option Expect Identification to the constant mode of IO Device
        /// </summary>
        public bool IsPullModuleAlarmAllowed()
        {
            return false;
        }



        /// <summary>
        /// Check the option Leave in Retained state to the constant mode of IO Device
        /// </summary>
        public int StartUpMode()
        {
            return 0;
        }

        public int AcknowledgeCompanionAR()
        {
            return 0;
        }

        public int CompanionAR()
        {
            return 0;
        }



        public int DeviceAccess()
        {
            return 0;
        }

        public int ParameterizationServer()
        {
            return 0;
        }

        /// <summary>
        /// Check the Qmbol where the Supervisor Takeover supported
        /// </summary>
        public bool SupervisorTakeoverAllowed()
        {
            return false;
        }

        public int InitState()
        {
            return 0;
        }

        /// <summary>
        /// Reports the interface's PnAssetManagementActive attribute, defaulting to false when it
        /// is missing.
        /// </summary>
        public bool IsAssetManagementDataSupported()
        {
            AttributeAccessCode getAA = new AttributeAccessCode();
            bool plugAlarms = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnAssetManagementActive", getAA, false);
            return plugAlarms;
        }

        /// <summary>
        /// Gets whether the proxy (proxy application) supports device specific default router.
        /// </summary>
        /// <returns>Returns <c>true</c> if device specific routers supported by proxy, otherwise false.</returns>
        public bool IsDeviceDefaultRouterIndividual()
        {
            return false;
        }
        /// <summary>
        /// Gets the proxy startup mode.
        /// </summary>
        /// <returns>The proxy startup mode.</returns>
        /// <remarks>Note that this value is also used as the component state if the device access value is enabled.</remarks>
        public UInt16 GetStartupMode()
        {
            // Starts as legacy and becomes advanced only when three conditions hold. The interface
            // must set PnIoDeviceFSUPriority, the controller's supported modes must equal
            // AdvancedStartup exactly, and the interface must support DCP Hello. With no
            // controller found, the supported modes stay legacy, so the result is legacy.
            PnStartupMode startupMode = PnStartupMode.LegacyStartup;

            AttributeAccessCode getCode = new AttributeAccessCode();
            var controllerObject = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            PnSuppControllerStartupMode supportedStartupModes = PnSuppControllerStartupMode.LegacyStartup;
            if (controllerObject != null)
            {
                supportedStartupModes = (PnSuppControllerStartupMode)(controllerObject.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppStartupModes", getCode, 0));
            }

            // The access code is reset between reads so that a failed read of one attribute does
            // not leave its state on the next read.
            getCode.Reset();
            bool hello = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDCPHelloSupported", getCode, false);
            getCode.Reset();
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", getCode, false))
            {
                // This is an equality test, so a supported-modes value that is anything other than
                // exactly AdvancedStartup selects legacy startup. For example, AdvancedStartup
                // with hello support gives advanced, while the same mode with hello unsupported
                // gives legacy.
                if ((supportedStartupModes == PnSuppControllerStartupMode.AdvancedStartup) && hello)
                {
                    startupMode = PnStartupMode.AdvancedStartup;
                }
                else
                {
                    startupMode = PnStartupMode.LegacyStartup;
                }
            }
            return (UInt16)startupMode;
        }

        public IStartupModeParams GetStartupModeEx()
        {
            return null;
        }

        public bool IsDcpReadOnlyEnabled()
        {
            // Builds a new DcpReadOnlyDto from the interface on every call, so the answer reflects
            // the current attribute state.
            var dcpReadOnlyDto = new DcpReadOnlyDto(interfaceSubmodule);
            return dcpReadOnlyDto.DcpEnableReadOnly;
        }

        /// <summary>
        /// Order matters here: the subslot cache is built first and the parameter map second. Both
        /// are read later by GetConfigurationSubslotData, GetParamData and CreateAddressEntry. The
        /// interface is taken from interfaceSubmodule in both steps.
        /// </summary>
        public void InitializeArData(IConfigBase controllerInterfaceSubmodule)
        {
            InitializeConfigData();
            InitializePrmData();
        }

        /// <summary>
        /// Returns a scope whose disposal does nothing, so callers can wrap device connection work
        /// in a using block the same way for every strategy.
        /// </summary>
        public IDisposable CreateIoDeviceConnectionScope(ICoreObject ioDeviceConnector)
        {
            return DisposeAction.Create(() => { });
        }

        public Guid GetArUuid()
        {
            return new Guid();
        }

        public ushort GetArType()
        {
            return 0;
        }

        public UInt32 GetArProperties()
        {
            return 0;
        }

        /// <summary>
        /// Normally the ActivityTimeoutFactor should be 600 to ensure  
        /// that the AR data can be written into the memory of the device
        /// Especially important for the submodules with large records and 
        /// with slow backplane bus
        /// This value will be saved in CMDEV_StationAddressEntry
        /// This method generate for this common attribute a general entry now.
        /// </summary>
        /// <returns></returns>
        public ushort GetCmiActivityTimeout()
        {
            //Note: Since CPU IR has a too large value (20) for gsd, used the ET200S value.
            return 600; 
        }

        /// <summary>
        /// Block type 1 and any unknown type get version 0x0102; only type 2 gets 0x0100.
        /// </summary>
        public ushort GetBlockVersion(int blocktype)
        {
            switch (blocktype)
            {
                case 1:
                    return 0x0102;
                case 2:
                    return 0x0100;
                default:
                    return 0x0102;
            }
        }

        public ushort GetAttributeValue(string attributeName, int defalutValue)
        {
            return 0;
        }

        /// <summary>
        /// A one-element array whose only entry is 0, so every submodule is reported under API 0.
        /// </summary>
        public UInt32[] GetAPIs()
        {
            return new uint[1];
        }

        /// <summary>
        /// The list is built from the virtual modules of the owning I-device and is empty when the
        /// interface has no virtual I-device. The converter only widens each item to object.
        /// </summary>
        public IList<object> GetModules()
        {
            List<IConfigBase> modules = new List<IConfigBase>(GetModulesInternal());
            return modules.ConvertAll<object>(DownCastConverter<IConfigBase, object>()); 
        }

        public IList<object> GetSubmodules(object module)
        {
            List<IConfigBase> submodules = new List<IConfigBase>(GetSubmodulesInternal((IConfigObject)module)); 
            return submodules.ConvertAll<object>(DownCastConverter<IConfigBase, object>()); 
        }


        /// <summary>
        /// The interface submodule itself is slot 0. A virtual module takes the real slot of the
        /// container holding the interface, and any other module takes its own real slot. Both of
        /// the last two cases go through GetRealSlotNumber.
        /// </summary>
        public UInt16 GetSlotNumber(object module)
        {
            if (module == interfaceSubmodule)
            {
                return 0; //Controller is always 0 in an IDevice frame
            }
            else
            {
                int realSlotNumber;

                // Find the real slot, because HW always set 
                // the module slot as 1 in PN configuration    
                if (VirtualObjectsUtility.IsVirtualModule((IConfigObject)module))
                {
                    // For virtual modules the slot comes from the container of the interface, not
                    // from the module, because the virtual module's own position is not the real
                    // one.
                    IConfigBase container = NavigationUtilities.GetContainer(interfaceSubmodule);
                    realSlotNumber = GetRealSlotNumber(container.ConfigObject);
                }
                else
                {
                    realSlotNumber = GetRealSlotNumber(module as IConfigObject);
                }

                return (ushort)realSlotNumber;
            }
        }

        /// <summary>
        /// Counts the modules and keeps the highest slot number. For example, modules in slots 2
        /// and 5 give a count of 2 and a maximum of 5, and no modules gives 0 and 0.
        /// </summary>
        public void GetSlotCountAndMaxSlotNumber(out UInt16 slotCount, out UInt16 maxSlotNumber)
        {
            UInt16 foundSlotCount = 0;
            UInt16 foundMaxSlotNumber = 0;
            foreach (var module in GetModules())
            {
                foundSlotCount++;

                UInt16 slotNumber = GetSlotNumber(module);
                if (slotNumber > foundMaxSlotNumber)
                {
                    foundMaxSlotNumber = slotNumber;
                }
            }
            slotCount = foundSlotCount;
            maxSlotNumber = foundMaxSlotNumber;
        }

        /// <summary>
        /// Only virtual modules get a number; any other module returns 0.
        /// </summary>
        public UInt32 GetIdentNumber(object module)
        {
            AttributeAccessCode getAA = new AttributeAccessCode();
            uint identNumber = 0;
            if (VirtualObjectsUtility.IsVirtualModule((IConfigObject)module))
            {
                // Follows the virtual module's parent to its linked ISlave object, then reads from
                // that object's container.
                IConfigObject linkedModule = ((IConfigObject)((IConfigObject)module).LinkAccess.ParentObject).LinkAccess.GetLinkedObject((int)DeviceItemData.ISlave);
                IConfigBase container = NavigationUtilities.GetContainer(linkedModule);

                getAA.Reset();
                identNumber = (UInt32)container.AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", getAA, 0);
                // There is a fallback chain: the container's PnModuleIdentNumber comes first, then
                // the linked module's S7TypeCode, then its PnSubmoduleIdentNumber. Each step is
                // taken when the previous read failed or returned 0.
                if (getAA.IsOkay == false || identNumber == 0)
                {
                    getAA.Reset();
                    identNumber = (UInt32)linkedModule.AttributeAccess.GetAnyAttribute<int>("S7TypeCode", getAA, 0);

                    if (getAA.IsOkay == false || identNumber == 0)
                    {
                        identNumber = linkedModule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", getAA, 0);
                    }
                }
            }
            return identNumber;
        }

        /// <summary>
        /// In projects whose compatibility major version is 12 or higher, the submodule's
        /// PnSubmoduleIdentNumber attribute is always used.
        /// </summary>
        public uint GetPnSubmoduleIdentNumber(IConfigBase submodule)
        {
            if (AcfManager.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major >= 12)
            {
                return submodule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", new AttributeAccessCode(), 0U);
            }
            // In older projects, the ident number depends on the kind of item. Interface
            // submodules get 0x8002 and port submodules get 0xC010 for fiber-optic media or 0xC000
            // otherwise. Anything else falls back to the PnSubmoduleIdentNumber attribute.
            DeviceItemType identNumberDeviceItemType = DeviceItemType.Get(submodule);
#pragma warning disable CS0618 // Type or member is obsolete
            return identNumberDeviceItemType.InterfaceSubmodule ? 0x8002U : identNumberDeviceItemType.PortSubmodule ? (PortUtility.GetMedium(submodule) != "PnFiberOptic" ? 0xC000U : 0xC010U) : submodule.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", new AttributeAccessCode(), 0U);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        /// <summary>
        /// Gets the subslot-configuration-data of a submodule as byte array.
        /// </summary>
        /// <param name="module">The module the submodule associated with.</param>
        /// <param name="submodule">The submodule to create the byte array from.</param>
        /// <param name="api">The application process identifier the submodule is used with.</param>
        /// <param name="subslotNumber">The subslot number of the submodule.</param>
        /// <returns></returns>
        public byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber)
        {
            // Stays 0 when the module is neither the interface submodule nor a virtual module, so
            // only a cached entry with subslot 0 can match in that case.
            subslotNumber = 0;
            var moduleCO = ((IConfigBase) module).CoreObject;

            // Modules missing from the cache, for example before InitializeArData has run, fall
            // straight through to the empty array at the end.
            if (configData.ContainsKey(moduleCO))
            {
                if (module == interfaceSubmodule)
                {
                    // To make sure that the subslot starts with 1
                    // Would lead to a constistency error if the CPU is slotted somewhere else
                    subslotNumber = 1;
                }
                else if (VirtualObjectsUtility.IsVirtualModule((IConfigObject)module))
                {
                    // The same split is used as in CreateSubslotData. Virtual submodules are
                    // matched by PnAddressMappingNumber and others by PnSubslotNumber, so the
                    // looked-up number lines up with the one stored in the cache. Both reads
                    // default to 1.
                    DeviceItemType type = DeviceItemType.Get((IConfigObject)submodule);

                    if (type != null && type.Virtual)
                    {
                        subslotNumber = ((IConfigObject)submodule).AttributeAccess.GetAnyAttribute<int>("PnAddressMappingNumber", new AttributeAccessCode(), 1);
                    }
                    else
                    {
                        subslotNumber = ((IConfigObject)submodule).AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), 1);
                    }
                }

                var submoduleConfigObject = (IConfigObject)submodule;
                // Read once per call. The submodule property value is only rewritten when the
                // interface reports energy-saving support.
                var isEnergySavingSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIDevicePROFIEnergySupported", new AttributeAccessCode(), false);
                // A linear search takes the first cached entry whose subslot number matches. If
                // two entries share a number, only the first can ever be returned.
                for (int i = 0; i < configData[moduleCO].Count; i++)
                {
                    if (configData[moduleCO][i].SubslotNumber == subslotNumber)
                    {
                        if (isEnergySavingSupported)
                        {
                            bool pEnergyActive = false;
                            pEnergyActive = submoduleConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnPROFIEnergyUse", new AttributeAccessCode(), false);
                            // Stores 1 when the submodule does not use energy saving and 0 when it
                            // does. The change is made on the cached entry itself, so it stays in
                            // place for later reads until the cache is rebuilt.
                            configData[moduleCO][i].SubmoduleProperties = Convert.ToInt32(!pEnergyActive);
                        }
                        return configData[moduleCO][i].ToByteArray;
                    }
                }
            }

            // An empty array, rather than null, signals that no cached subslot matched.
            return new byte[0];
        }

        /// <summary>
        /// Gets the DONT_CARE or DO_CARE submodule param data.
        /// </summary>
        /// <param name="module">The module the submodule associated with.</param>
        /// <returns>The requested byte data or null if not used with this submodule.</returns>
        public virtual byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api)
        {
            return null;
        }

        /// <summary>
        /// Gets whether the submodule properties block is needed for this submodule.
        /// </summary>
        /// <returns><c>True</c> when the block is required, otherwise <c>false</c>.</returns>
        public bool IsSubmodulePropertiesRequired()
        {
            return false;
        }

        /// <summary>
        /// Gets the logical address blocks to be generated for provided module.
        /// </summary>
        /// <param name="module">The module to get data from.</param>
        /// <param name="offsetVGAIn">[IN] the current start-offset of input-vga <br/>
        /// [OUT] the next start-offset of input-vga</param>
        /// <param name="offsetVGAOut">[IN] the current start-offset of output-vga <br/>
        /// [OUT] the next start-offset of output-vga</param>
        /// <param name="inputDSNr">The input parameter data record number.</param>
        /// <param name="outputDSNr">The output parameter data record number.</param>
        /// <param name="vgaGenerationForIOXSDisabled"><code>true</code> if generation is turned off, otherwise <code>false</code></param>
        /// <param name="inputAddressIsTheFirstInAddressTable">when <code>false</code> output address is the first in address table</param>
        /// <returns>The byte data.</returns>
        public IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAIn, ref int offsetVGAOut, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable)
        {
            // Returns an empty list, without writing back the ref offsets, when the module yields
            // no address entries.
            IList<byte[]> addressTable = new List<byte[]>();

            // Load the caller's offsets into the shared fields, because CreateAddressEntry
            // advances the fields rather than the ref parameters.
            offsetVGAInput = offsetVGAIn;
            offsetVGAOutput = offsetVGAOut;

            // When a device APDU controller exists, the offsets are lowered by the APDU length for
            // the duration of entry creation and raised again below. For example, incoming offsets
            // of 10 and 20 become 6 and 16. One 8-byte input entry then moves the input offset to
            // 14, and 18 is handed back to the caller.
            bool hasDeviceAPDUController = AttributeUtilities.HasDeviceAPDUController(interfaceSubmodule.ConfigObject);

            if (hasDeviceAPDUController)
            {
                offsetVGAInput -= lengtAPDU;
                offsetVGAOutput -= lengtAPDU;
            }

            // The list is shared per instance, so it has to be cleared before each module is
            // processed or entries from the previous call would remain.
            Addresses.Clear();

            // Fills Addresses in submodule order, with input entries before output entries within
            // each submodule, and advances the VGA offsets as it goes.
            CreateAddressEntries((IConfigObject)module);

            if (Addresses.Count == 0)
            {
                return addressTable;
            }

            // Create dummy Address entry 
            CreateMAPAddressEntry(Addresses[0]);

            // The MAP entry was just inserted at index 0, so Addresses[1] is now the original
            // first entry. For virtual modules, the station proxy entry is then inserted ahead of
            // everything. The final order is station proxy, MAP entry, then the real entries.
            if (VirtualObjectsUtility.IsVirtualModule((IConfigObject)module))
            {
                CreateStationProxyAddressEntry(Addresses[1]);
            }

            // Each entry is serialised in list order, so the position in the address table follows
            // the insertion order built above.
            foreach (var entry in Addresses)
            {
                addressTable.Add(entry.ToByteArray);
            }

            if (hasDeviceAPDUController)
            {
                offsetVGAInput += lengtAPDU;
                offsetVGAOutput += lengtAPDU;
            }

            // Hand the advanced offsets back so the next module continues where this one ended.
            offsetVGAIn = offsetVGAInput;
            offsetVGAOut = offsetVGAOutput;

            return addressTable;
        }

        /// <summary>
        /// Builds one frame resource block for the input or output direction. It uses the frame
        /// data objects of the owning IO device or controller when exactly two non-process-data
        /// objects exist. With none, it falls back to default constants, and with any other count
        /// it throws.
        /// </summary>
        public virtual byte[] GetFrameRessource(bool input)
        {
            // Lowered here and raised again before each return, so the VGA offsets are unchanged
            // after a successful call.
            bool hasDeviceAPDUController = AttributeUtilities.HasDeviceAPDUController(interfaceSubmodule.ConfigObject.ConfigObject);

            if (hasDeviceAPDUController)
            {
                offsetVGAInput -= lengtAPDU;
                offsetVGAOutput -= lengtAPDU;
            }

            // An input frame is the one sent toward the controller, so input selects ToController
            // and output selects ToDevice when matching frame data below.
            PnSlcFrameDirection netFrameDirection = input ? PnSlcFrameDirection.ToController : PnSlcFrameDirection.ToDevice;

            FrameRessourceStruct frameRes = new FrameRessourceStruct();

            // Get the frame length 
            ParamObjectRefreshSlcInput paramObject = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true, interfaceSubmodule.HwcnBasicsFacade);

            //For PN frame ressource, we don't need to differ between "input" (received on the controller) and "output" (received on the device)
            //If the controller relates to a virtual iDevice, then we need to switch the directions when reading directions and net frame lengths.
            var containingIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            // With a virtual I-device, frame lengths come from that device. Otherwise they are the
            // current VGA offsets, already reduced by the APDU length. For example, an input
            // offset of 20 with a device APDU controller gives an input net frame length of 16.
            if (containingIDevice != null)
            {
                Utility.GetFrameLengthsOfVirtualIDevice(containingIDevice, paramObject, false);
            }
            else
            {
                paramObject.InputNetFrameLength = (uint)offsetVGAInput;
                paramObject.OutputNetFrameLength = (uint)offsetVGAOutput;
            }

            // Frame data is looked up on the owning IO device first; if none is found there, the
            // controller's frame data list is used instead.
            var owningRemoteApplication = NavigationUtilities.GetIODevice(interfaceSubmodule.ConfigObject.ConfigObject.CoreObject, null);
            List<IPnFrameData> frameDatas = null;
            if (owningRemoteApplication != null)
            {
                frameDatas = NavigationUtilities.GetPnFrameDataListOfIODevice(owningRemoteApplication.GetConfigObject(), false, null);
            }
            if (frameDatas == null)
            {
                frameDatas = NavigationUtilities.GetPnFrameDataListOfController(interfaceSubmodule);
            }

            if (frameDatas != null)
            {
                // Process data frames are excluded; only the remaining frame data objects describe
                // the frame resources used here.
                var usableFrameData = frameDatas.Where(a => a.FrameType != (uint) PnSlcFrameData.FrameType.ProcessData).ToList();

                if (usableFrameData.Count > 0) //there are no frame data objects, we need to fallback to a default value
                {
                    // Exactly one frame data object per direction is expected. Any count other
                    // than 2, including 1 or 3, raises an exception instead of guessing.
                    if (usableFrameData.Count != 2)
                    {
                        throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
                    }

                    foreach (var frameData in usableFrameData)
                    {
                        // Takes the first frame data object whose encoded direction matches the
                        // requested one. If neither matches, the block is returned with whatever
                        // defaults FrameRessourceStruct starts with.
                        if (frameData.FrameDirection == ((PnSlcFrameData.PnSlcFrameDirection)netFrameDirection).Encode())
                        {
                            frameRes.SetIOCRReference(input ? (int)Constrains.IoCrType.InputIoCr : (int)Constrains.IoCrType.OutputIoCr);
                            frameRes.SetSendClockFactor((int)frameData.SendClockFactor);
                            frameRes.SetReductionRatio(1);
                            frameRes.SetPhase(1);
                            frameRes.SetSequence((int)frameData.Sequence);
                            // This path sends a fixed reduction ratio of 1, phase 1, a frame send
                            // offset of 0xFFFFFFFF and frame resource 1. Only the send clock
                            // factor and sequence come from the frame data.
                            frameRes.SetFrameSendOffset(0xFFFFFFFF);
                            frameRes.SetDataLength(input ? (int)paramObject.InputNetFrameLength : (int)paramObject.OutputNetFrameLength);
                            frameRes.SetFrameResource(1);
                            frameRes.BlockLength = (int)DataBlockLength.IOFR_BLOCK;
                            break;
                        }
                    }

                    // Restore the offsets lowered on entry before returning.
                    if (hasDeviceAPDUController)
                    {
                        offsetVGAInput += lengtAPDU;
                        offsetVGAOutput += lengtAPDU;
                    }
                    return frameRes.ToByteArray;
                }
            }
            {
                //This is fallback for older projects, when there is no AR data set and no FrameData attributes initially set on the controller.
                //There is no reason to configure a different value here, since the AR Data will always send a higer priority AR set.
                frameRes.SetIOCRReference(input ? (int)Constrains.IoCrType.InputIoCr : (int)Constrains.IoCrType.OutputIoCr);
                // Reached when no frame data list was found or it held only process data frames,
                // so every timing value comes from the default block constants.
                frameRes.SetSendClockFactor((int)Constrains.SlotConfigDefaultBlock.SEND_CLOCK_FACTOR);
                frameRes.SetReductionRatio((int)Constrains.SlotConfigDefaultBlock.REDUCTION_RATIO);
                frameRes.SetPhase((int)Constrains.SlotConfigDefaultBlock.PHASE);
                frameRes.SetSequence((int)Constrains.SlotConfigDefaultBlock.SEQUENCE);
                frameRes.SetFrameSendOffset((int)DataBlockConstants.FRAME_RESOURCE_ENDOFLIST);
                frameRes.SetDataLength(input ? (int)paramObject.InputNetFrameLength : (int)paramObject.OutputNetFrameLength);
                frameRes.SetFrameResource((int)Constrains.FrameResourceConstant.FRAME_USED);
                frameRes.BlockLength = (int)DataBlockLength.IOFR_BLOCK;
                // Restore the offsets on the fallback path as well, so both return paths leave
                // them as they were.
                if (hasDeviceAPDUController)
                {
                    offsetVGAInput += lengtAPDU;
                    offsetVGAOutput += lengtAPDU;
                }
                return frameRes.ToByteArray;
            }
        }

        /// <summary>
        /// Parameters is null until InitializeArData has run, so this must be called after it. The
        /// helper serialises one entry per clock-synchronised submodule.
        /// </summary>
        public IList<byte[]> GetParamData()
        {
            ISdbStrategyParameterTableHelper parTableHelper = new SdbStrategyParameterTableHelper();
            return parTableHelper.GetParamData(Parameters.Values);
        }

        public IList<byte[]> GetConsistencyData()
        {
            return new List<byte[]>();
        }

        /// <summary>
        /// Both lists come back as null. The N-IOCR variant below throws instead.
        /// </summary>
        public void GetCREntry(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi)
        {
            inputCREntry = null;
            outputCREntry = null;
        }

        public void GetCREntries(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi)
        {
            throw new PNFunctionsException("N-IOCR is not supported for IDevices right now");
        }

        #region RTA monitoring

        /// <summary>
        /// Gets the retry count of the  before an error is notified.
        /// </summary>
        public UInt16 GetRTARetries()
        {
            return 0;
        }

        public UInt16 GetRTATimeoutFactor()
        {
            return GetAttributeValue("RTATimeoutFactor", 1); // default is 1 // In the GSD it is  1
        }

        #endregion

        #region LocalSCF

        public IList<byte[]> GetLocalSCFAdaptionBlock()
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Gets the IsAATSupported attribute from the device
        /// </summary>
        public bool IsAATSupported()
        {
            return false;
        }

        public uint GetAlarmFilter()
        {
            return 0;
        }

        public IList<byte[]> GetARRecordData()
        {
            return null;
        }
        public virtual ushort GetIrtMode()
        {
            return 0; //normal
        }

        public bool IsARRecordSupported(out bool active)
        {
            active = false;
            return false;
        }

        /// <summary>
        /// Checks, if the ParamSpeedup of the current device is supported
        /// according to its GSDML
        /// <remarks>as of v5.2, there is no support for ParamSpeedUp</remarks>
        /// </summary>
        public bool IsParamSpeedupSupported()
        {
            return false;
        }

        public virtual byte[] GetIRDataBlock()
        {
            return null;
        }


        public virtual Byte[] GetPDIRData(int slotNumber, int subSlotNumber)
        {
            return null;
        }
        /// <summary>
        /// Used to check whether the exchange MMC is supported
        /// </summary>
        public bool IsExchangeWithoutMMCSupported()
        {
            return false;
        }

        public IList<byte[]> GetStationNameAliases()
        {
            return null;
        }

        public bool IsIRInfoBlockRequired()
        {
            return false;
        }

        public byte[] GetIRInfoBlock()
        {
            return null;
        }

        #endregion // public methods

        #region Caching

        /// <summary>
        /// Clears only the address list and the subslot cache. Parameters is left as is, and
        /// InitializePrmData clears it on its next run.
        /// </summary>
        public void ReleaseCaches()
        {
            if (m_listAddresses != null)
            {
                m_listAddresses.Clear();
            }
            configData.Clear();
        }

        #endregion

        /// <summary>
        /// Not used for IDevice. Used only in the CPU 410 case.
        /// </summary>
        public byte[] GetDataRecords(object module)
        {
            return null;
        }

        #endregion // methods

        #region private methods

        /// <summary>
        /// Prefers CpuRtSlotNumber and falls back to PositionNumber only when the first read fails.
        /// A successful read of 0 is kept as 0.
        /// </summary>
        private int GetRealSlotNumber(IConfigObject subModule)
        {
            // Throws for null, which also covers a module or container that is not an
            // IConfigObject when it is passed through an "as" cast.
            if (subModule == null)
            {
                throw new ArgumentNullException("subModule", "This parameter should not be null");
            }

            // Find the real slot, because HW always  
            // set the module slot as 1 in PN configuration  
            AttributeAccessCode getAA = new AttributeAccessCode();
            var slotNumber = subModule.AttributeAccess.GetAnyAttribute<int>("CpuRtSlotNumber", getAA, 0);

            if (getAA.IsOkay == false)
            {
                slotNumber = subModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", null, 0);
            }

            return slotNumber;
        }

        /// <summary>
        /// Returns the virtual modules of the virtual I-device owning the interface, in the order
        /// the navigation helper yields them. With no virtual I-device, the list is empty.
        /// </summary>
        private IList<IConfigBase> GetModulesInternal()
        {
            IList<IConfigBase> modules = new List<IConfigBase>();

            IConfigBase owningIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (null != owningIDevice)
            {
                // add other Modules                   
                foreach (IConfigObject module in (NavigationUtilities.GetVirtualModules(owningIDevice)))
                {
                    modules.Add((IConfigBase)module);
                }
            }
            return modules;
        }

        /// <summary>
        /// Only virtual modules have submodules here, and any other module gives an empty list. The
        /// sorted virtual submodules of the I-device come first, followed by the PDEV submodules of
        /// the I-device module when the interface has a container.
        /// </summary>
        private IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            List<IConfigBase> submodules = new List<IConfigBase>();

            if (VirtualObjectsUtility.IsVirtualModule(module))
            {
                var owningIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);

                if (null != owningIDevice)
                {
                    submodules.AddRange(VirtualObjectsUtility.GetVirtualSubmodulesSorted(owningIDevice, "PositionNumber"));
                }

                if (null != NavigationUtilities.GetContainer(interfaceSubmodule))
                {
                    var submodulesVirtual = IDeviceUtility.GetPnPDEVSubmodulesSortedOfIDeviceModule(interfaceSubmodule);
                    submodules.AddRange(submodulesVirtual);
                }
            }

            return submodules;
        }

        /// <summary>
        /// Rebuilds the cache from scratch, one list of subslot structures per virtual module.
        /// Dictionary.Add throws if two modules share a core object.
        /// </summary>
        private void InitializeConfigData()
        {
            configData.Clear();
            foreach (var module in GetModulesInternal())
            {
                List<ARConfigSubslotStruct> subslotStructs = new List<ARConfigSubslotStruct>();

                IList<IConfigBase> submodules = GetSubmodulesInternal(module);
                // A module whose only submodule is itself is treated as an empty station. Its
                // single structure is forced to subslot 1 so that the station is still detected.
                if (submodules.Count == 1 && submodules[0] == module)
                {
                    // To make sure that the complete station is detected
                    // Replace data, if station has no submodules ( P# for empty stations is 1)
                    var subslotStruct = CreateSubslotData(module);
                    subslotStruct.SubslotNumber = 1;
                    subslotStructs.Add(subslotStruct);
                }
                else
                {
                    foreach (var submodule in submodules)
                    {
                        var subslotData = CreateSubslotData(submodule);

                        // CreateSubslotData returns null for IO types it does not handle, and such
                        // submodules are left out of the module's list.
                        if (null != subslotData) // now maybe null if device he has no addresses
                        {
                            subslotStructs.Add(subslotData);
                        }
                    }
                }
                // The key is the module's core object, matching the lookup in
                // GetConfigurationSubslotData.
                configData.Add(module.CoreObject, subslotStructs);
            }
        }

        /// <summary>
        /// Builds one configuration subslot from a submodule. The subslot number and lock flag come
        /// from the submodule's virtual status, and the data descriptions come from its IO type.
        /// Unhandled IO types return null.
        /// </summary>
        private ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule)
        {
            ARConfigSubslotStruct subslotData = new ARConfigSubslotStruct();
            AttributeAccessCode getAA = new AttributeAccessCode();

            // Virtual submodules take their subslot from PnAddressMappingNumber and get no lock
            // flag set.
            if (DeviceItemType.Get(submodule).Virtual)
            {
                // Find the real slot, because HW always  
                // set the module slot as 1 in PN configuration  
                subslotData.SubslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnAddressMappingNumber", getAA, 0);
            }
            else
            {
                subslotData.SubslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", getAA, 0);
                // The superordinated lock is set to 1 when decentral PDEV parametrisation is off
                // (0) and to 0 for any non-zero value.
                uint locked = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", getAA.GetNew(), 0);

                if (locked == 0)
                {
                    subslotData.SetSuperordinatedLocked(1);
                }
                else
                {
                    subslotData.SetSuperordinatedLocked(0);
                }
            }

            // Uses the version-dependent rules of GetPnSubmoduleIdentNumber, so the same submodule
            // can report different ident numbers in older and newer projects.
            subslotData.SubmoduleIdentNr = GetPnSubmoduleIdentNumber(submodule);

            ARConfigSubslotDataStruct subslotDataStruct = new ARConfigSubslotDataStruct();
            // Get Input and Output data
            getAA.Reset();

            // The IO type decides how many data descriptions are added. Input, output and no-data
            // types get one each, while InAndOut gets one per address object.
            IoType iotype = (IoType)submodule.AttributeAccess.GetAnyAttribute<int>("IoType", getAA, 0);

            switch (iotype)
            {
                case IoType.Output:
                    subslotData.SubmoduleType = (UInt16)SubmoduleType.OutputData; // output data

                    subslotDataStruct.SetDataDescriptionType((int)DataType.Output); //DataDescriptionType: output data
                    getAA.Reset();
                    subslotDataStruct.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", getAA, 0));
                    subslotData.AddSubmoduleData(subslotDataStruct);
                    break;
                case IoType.Input:
                    subslotData.SubmoduleType = (UInt16)SubmoduleType.InputData;// import data

                    subslotDataStruct.SetDataDescriptionType((int)DataType.Input);
                    getAA.Reset();
                    subslotDataStruct.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", getAA, 0));
                    subslotData.AddSubmoduleData(subslotDataStruct);
                    break;
                // Submodules without data still get one input description with length 0.
                case IoType.NotVisible:
                    subslotData.SubmoduleType = (UInt16)SubmoduleType.NoData;// no data

                    subslotDataStruct.SetDataDescriptionType((int)DataType.Input);
                    subslotDataStruct.SetDataLength(0);
                    subslotData.AddSubmoduleData(subslotDataStruct);
                    break;

                case IoType.InAndOut:
                    subslotData.SubmoduleType = (UInt16)SubmoduleType.InputOutputData;// input/output data
                    SortOrder sortOrder = SortOrder.APDU;// sort the address type
                    // Address objects are sorted in APDU order, so the data descriptions follow
                    // that order. Each description takes its length from the submodule's
                    // InAddressRange or OutAddressRange.
                    var addressObjects = SdbUtility.GetAddressObjectsSorted((IConfigObject)submodule, sortOrder, false);         
                    // A new description structure is created per address object; reusing one would
                    // make every added entry share the last values.
                    foreach (var obj in addressObjects)
                    {
                        subslotDataStruct = new ARConfigSubslotDataStruct();
                        IoType type = obj.GetIoType();

                        if (type == IoType.Input)
                        {
                            subslotDataStruct.SetDataDescriptionType((int)DataType.Input);
                            subslotDataStruct.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange"));
                        }
                        else if (type == IoType.Output)
                        {
                            subslotDataStruct.SetDataDescriptionType((int)DataType.Output);
                            subslotDataStruct.SetDataLength(submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange"));
                        }
                        subslotData.AddSubmoduleData(subslotDataStruct);
                    }
                    break;

                // Any other IO type yields null, which InitializeConfigData skips.
                default:                    
                    return null;
            }

            return subslotData;
        }

        /// <summary>
        /// Because ARDevicePropertyCard is not aggregated on the submodules of the Virtual-CPU
        /// we need to get through this data on another way.
        /// This method should be safe as long as the GSDML specification stays consistent.
        /// </summary>
        private void InitializePrmData()
        {
            // The map is reused when it already exists, so a reference obtained earlier stays the
            // same object across calls.
            if (Parameters == null)
            {
                Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
            }
            else
            {
                Parameters.Clear();
            }

            AttributeAccessCode getAA = new AttributeAccessCode();

            // Records are only produced when decentral PDEV parametrisation is non-zero and the
            // interface is isochronous; otherwise the map stays empty.
            var isDecentralParamEnabled = Convert.ToBoolean(interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", getAA, 0));
            var isIsochronous = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", getAA.GetNew(), false);

            if (isDecentralParamEnabled && isIsochronous)
            {
                // Only virtual submodules of the owning I-device with ClockSyncMode set receive an
                // isochronous parameter block.
                List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true));
                foreach (var submodule in virtualSubmodules)
                {
                    if (submodule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", getAA.GetNew(), false))
                    {
                        int slotNumber = 0;
                        // The slot is the parent's PositionNumber, or 0 when the submodule has no
                        // parent.
                        if (submodule.LinkAccess.ParentObject != null)
                        {
                            slotNumber = ((IConfigObject)submodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>("PositionNumber", getAA.GetNew(), 0);
                        }
                        int subSlotNumber = 1;

                        // The subslot defaults to 1 when PnSubslotNumber cannot be read.
                        subSlotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", getAA.GetNew(), 1);

                        // The block carries fixed header values and all timing fields at zero, so
                        // only the slot and subslot differ between submodules.
                        IsochronModeDataBlockStruct isochronStruct = new IsochronModeDataBlockStruct();
                        isochronStruct.BlockLength = 28;
                        isochronStruct.BlockType = 0x0204;
                        isochronStruct.BlockVersionHigh = 1; isochronStruct.BlockVersionLow = 0;
                        isochronStruct.SlotNumber = slotNumber;
                        isochronStruct.SubSlotNumber = subSlotNumber;
                        isochronStruct.CACF = 0;
                        isochronStruct.TDC = 0;
                        isochronStruct.TI = (uint)0;
                        isochronStruct.TO = (uint)0;
                        isochronStruct.T_InputValid = (uint)0;
                        isochronStruct.T_OutputValid = (uint)0;

                        // Each isochronous block is wrapped in its own data record, and that
                        // record in a parameter block.
                        ParameterDatasetStruct datSetStruct = new ParameterDatasetStruct();
                        datSetStruct.ParaDSNumber = 0x8030;
                        datSetStruct.ParaDSIdentifier = 0;
                        datSetStruct.AddParaBlock(isochronStruct.ToByteArray());

                        ParameterDataBlockStruct blockStruct = new ParameterDataBlockStruct();
                        blockStruct.AddParamDSBlock(datSetStruct);
                        // Dictionary.Add throws if the same submodule appears twice in the virtual
                        // submodule list.
                        Parameters.Add(submodule, blockStruct);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one address entry per input or output address object of each submodule of the
        /// module. Entries for which CreateAddressEntry returns null are skipped.
        /// </summary>
        private void CreateAddressEntries(IConfigObject module)
        {
            AttributeAccessCode getAA = new AttributeAccessCode();
            foreach (IConfigBase submodule in GetSubmodulesInternal(module))
            {
                List<IPropertyContainer> addressObjects = GetAddressObjectsPC(submodule);

                foreach (var addressObj in addressObjects)
                {
                    var entry = CreateAddressEntry(submodule, addressObj);

                    if (null != entry)
                    {
                        // Entries for the interface submodule are pinned to slot 0 and subslot 1,
                        // matching GetSlotNumber and GetConfigurationSubslotData.
                        if (module == interfaceSubmodule)
                        {
                            entry.SlotNumber = (ushort)0;
                            entry.SubslotNumber = (ushort)1;
                        }
                        else
                        {
                            // For other modules, the slot is the PositionNumber of the container
                            // holding the interface, not the module's own position. The subslot is
                            // the submodule's PnSubslotNumber.
                            IConfigBase container = NavigationUtilities.GetContainer(interfaceSubmodule);
                            entry.SlotNumber = ((IConfigObject)container).AttributeAccess.GetAnyAttribute<int>("PositionNumber", getAA.GetNew(), 0);
                            entry.SubslotNumber = ((IConfigObject)submodule).AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", getAA.GetNew(), 0);
                        }
                        // Overrides the consistency length of 0 that CreateAddressEntry sets.
                        entry.SetConsistencyLength(4);
                        Addresses.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one address entry and advances the matching VGA offset by the object's length in
        /// bytes. For example, an input object of 4 bytes at an input offset of 12, with no
        /// alignment, gets virtual address 12 and moves the offset to 16.
        /// </summary>
        private iDeviceAddressTableEntryStruct CreateAddressEntry(IConfigBase submodule, IPropertyContainer addressObj)
        {
            // A null submodule or address object gives no entry and leaves the offsets unchanged.
            if (submodule == null || addressObj == null)
                return null;

            // Alignment applies only when the interface itself is an APDU controller. In that case
            // every virtual address is shifted by the APDU length without changing the running
            // offset.
            bool nonMultipleUsage = AttributeUtilities.IsAPDUController(interfaceSubmodule.ConfigObject);
            int addressAlignment = 0;
            if (nonMultipleUsage)
            {
                addressAlignment = lengtAPDU;
            }
        
            iDeviceAddressTableEntryStruct entry = new iDeviceAddressTableEntryStruct();

            entry.SetLogicalAddress(addressObj.GetStartAddress());

            //Type
            IoType iotype = addressObj.GetIoType();
            // Input and output entries get a virtual address and length. Not-visible entries get
            // 0xFFFF with length 0. Any other IO type leaves the IO identifier and virtual address
            // unset.
            if (iotype == IoType.Output)
            {
                entry.SetIOIdentifier((int)IoIdentifier.Output);
                int length = addressObj.GetLengthInByte(0);
                entry.SetVirtualAddress(offsetVGAOutput + addressAlignment);
                entry.SetVirtualAddressLength(length);
                offsetVGAOutput += length;
                offsetVGAInput = offsetVGAInput;
            }
            else if (iotype == IoType.Input)
            {
                entry.SetIOIdentifier((int)IoIdentifier.Input);
                int length = addressObj.GetLengthInByte(0);
                entry.SetVirtualAddress(offsetVGAInput + addressAlignment);
                entry.SetVirtualAddressLength(length);
                offsetVGAInput += length;
                offsetVGAOutput = offsetVGAOutput;
            }
            else if (iotype == IoType.NotVisible)
            {
                entry.SetVirtualAddress(0xFFFF);
                entry.SetVirtualAddressLength(0);
                offsetVGAInput = offsetVGAInput;
                offsetVGAOutput = offsetVGAOutput;
            }


            //ConsistencyLength - will be set from callers

            //0 will be set as Default value.
            entry.SetAlarmOBNr((int)addressObj.GetAlarmObNumber(0x28));
            entry.SetTPANr(addressObj.GetProcessImagePartNumber(0));



            // Returns null when the module has no base address interface. The VGA offset has
            // already been advanced at this point.
            var basicAddress = AddressUtility.GetBaseAddressInterfaceOfModule(submodule.ConfigObject.CoreObject);
            if (basicAddress == null)
            {
                return null;
            }
            // Check whether it is the Address where the Parameter should point to
            if (addressObj.CompareTo(basicAddress))
            {
                // Only the address object that matches the module's base address is flagged as the
                // base address and can carry a parameter data record.
                entry.SetLogicalBaseAddress(1);
                if (Parameters != null && Parameters.ContainsKey((IConfigObject)submodule))
                {
                    entry.SetParameterDS(offsetDSNr);
                    // Parameter records are laid out one after another. Starting at 8, a submodule
                    // with a 40-byte block gets record offset 8 and moves the next offset to 48.
                    offsetDSNr += Parameters[(IConfigObject)submodule].BlockLength;
                }
            }
            entry.SetConsistencyLength(0);
            entry.SetConsistencyUnit(0);

            return entry;
        }

        /// <summary>
        /// Collects the module's input address object before its output address object, so
        /// CreateAddressEntries emits input entries first. Missing objects are simply left out.
        /// </summary>
        private static List<IPropertyContainer> GetAddressObjectsPC(IConfigBase module)
        {
            AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out var inAddressObj, out var outAddressObj, out var virtualAddressObject);
            var addressObjects = new List<IPropertyContainer>();

            if (inAddressObj != null)
            {
                addressObjects.Add(inAddressObj);
            }

            if (outAddressObj != null)
            {
                addressObjects.Add(outAddressObj);
            }
            return addressObjects;
        }

        /// <summary>
        /// CreateStationProxyAddressEntry
        /// </summary>
        /// <param name="lowestAddress"></param>
        /// 
        //iDev StationProxy is a result of lastIoController XMLs
        //This information was removed from xml file generation
        private void CreateStationProxyAddressEntry(iDeviceAddressTableEntryStruct lowestAddress)
        {
            // CopyData is given the new entry's byte array. The fields below are then overwritten
            // so the entry stands for the station as a whole rather than a single subslot.
            iDeviceAddressTableEntryStruct entry = new iDeviceAddressTableEntryStruct();

            lowestAddress.CopyData(entry.ToByteArray);

            entry.SlotNumber = 0;
            entry.SubslotNumber = 0xFFFF;
            entry.SetVirtualAddress(0xFFFF);
            entry.SetVirtualAddressLength(0);
            entry.SetParameterDS(0);

            // Inserted at index 0, ahead of the MAP entry inserted earlier.
            Addresses.Insert(0, entry);
        }

        /// <summary>
        /// Adds the entry for subslot 0, which is based on the first real entry but has no virtual
        /// address and no parameter record. It is inserted at the front of the address list.
        /// </summary>
        private void CreateMAPAddressEntry(iDeviceAddressTableEntryStruct lowestAddress)
        {
            iDeviceAddressTableEntryStruct entry = new iDeviceAddressTableEntryStruct();

            lowestAddress.CopyData(entry.ToByteArray);

            entry.SubslotNumber = 0;
            entry.SetVirtualAddress(0xFFFF);
            entry.SetVirtualAddressLength(0);
            entry.SetParameterDS(0);

            Addresses.Insert(0, entry);
        }

        #endregion

        #region private enums

        /// <summary>
        /// Numeric codes written as the submodule type into configuration subslot structures.
        /// </summary>
        private enum SubmoduleType : ushort
        {
            NoData = 0, InputData = 1, OutputData = 2, InputOutputData = 3,
        }

        /// <summary>
        /// The encodings are opposite in the two enums: a data description uses Input 1 and Output
        /// 0, while an address table IO identifier uses Input 0 and Output 1. Swapping the enums
        /// would invert every direction.
        /// </summary>
        private enum DataType
        {
            Input = 1, Output = 0,
        }

        private enum IoIdentifier
        {
            Input = 0, Output = 1,
        }

        #endregion

        /// <summary>
        /// Returns a delegate that casts each item with "as", so an item that is not a U becomes
        /// null instead of throwing. For object targets every non-null item passes through
        /// unchanged.
        /// </summary>
        private static Converter<T, U> DownCastConverter<T, U>()
            where T : class
            where U : class
        {
            return delegate(T value)
            {
                return value as U;
            };
        }
    }
}
