namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
	using System;
	using System.Text;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Collections.Generic;
	using System.Collections;
	using Siemens.Welrator.HwConfiguration.Basics.Basics;
	using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities;
	using Siemens.Welrator.HwConfiguration.Basics.Acf;
	using Siemens.Welrator.HwConfiguration.Basics.Meta;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
	using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
	using Siemens.Welrator.HwConfiguration.Model;
	using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
	using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
	using Siemens.Welrator.HwConfiguration.PNFunctions;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
	using System.Diagnostics.CodeAnalysis;


	[Acf("AcfPnDxSdbStrategyDevice", 12, 0, 0, 0)]
	internal class AcfPnDxSdbStrategyDevice : AcfBase, IAcfPnDxSdbStrategyDevice, IPnDeviceSdbStrategyBase
	{
	    #region members

	    /// <summary>
	    /// The m_ list addresses 
	    /// </summary>
	    private IList<AddressTableEntryStruct> m_ListAddresses = new List<AddressTableEntryStruct>();

	    /// <summary>
	    /// The peripherals interface submodule sender  m_ interface submodule sender
	    /// </summary>
	    private IConfigBase m_InterfaceSubmoduleSender;

	    /// <summary>
	    /// The _modules 
	    /// </summary>
	    private IList<ICoreObject> m_Modules;

	    /// <summary>
	    /// The _ api 
	    /// </summary>
	    private List<uint> m_APIs;

	    /// <summary>
	    /// The m_ station number 
	    /// </summary>
	    private int m_StationNumber;

	    /// <summary>
	    /// The m_ offset vga input 
	    /// </summary>
	    private int m_OffsetVGAInput;

	    /// <summary>
	    /// The m_ offset vga output 
	    /// </summary>
	    private int m_OffsetVGAOutput;

	    /// <summary>
	    /// M local offset vga output
	    /// </summary>
	    private int m_LocalOffsetVGAOutput;

	    /// <summary>
	    /// M frame offset vga output
	    /// HSP0179645, I-Pullup, acc to design specification1.9 Feature 2.2.1 Enhancement to MULTICAST DATA (partially affected)
	    /// Frame offset calculation.
	    /// </summary>
	    private int m_FrameOffsetVGAOutput;

	    /// <summary>
	    /// The m_ NO ds mapping
	    /// </summary>
	    private const int m_NoDSMapping = 255;

	    /// <summary>
	    /// M_ extended consistency
	    /// </summary>
	    private const int m_ExtendedConsistency = 254;

	    /// <summary>
	    /// The M_ length i oc s
	    /// </summary>
	    public const int m_LengthIOCS = 1;

	    /// <summary>
	    /// The M_ length i ops
	    /// </summary>
	    public const int m_LengthIOPS = 1;

	    /// <summary>
	    /// The _config data
	    /// </summary>
	    private IDictionary<ObjectId, List<ARConfigSubslotStruct>> m_ConfigData;

	    /// <summary>
	    /// The parameter data blocks per module.
	    /// </summary>
	    private IDictionary<IConfigBase, ParameterDataBlockStruct> m_Parameters;

	    /// <summary>
	    /// The current IO data reference.
	    /// </summary>
	    private int m_IODataReference = 1;

	    #endregion

	    #region Constructor

	    /// <summary>
	    /// Initializes a new instance of the <see cref="AcfPnDxSdbStrategyDevice"/> class.
	    /// </summary>
	    /// <param name="acfInfo">The acf info.</param>
	    public AcfPnDxSdbStrategyDevice(IAcfInfo acfInfo) : base(acfInfo)
	    {
	        this.OffsetDSNr = 8;
	        this.InputDSNr = 2;
	        this.OutputDSNr = 2;

	        this.OffsetIOData = 0;
	        this.OffsetIOCR = 0;
	    }

	    #endregion

	    #region IAcfPnDxSdbStrategyDevice Members

	    /// <summary>
	    /// Prepares the remove.
	    /// </summary>
	    public override void PrepareRemove()
	    {
	    }

	    /// <summary>
	    /// Gets the interface submodule.
	    /// </summary>
	    /// <value>
	    /// The interface submodule.
	    /// </value>
	    protected IConfigBase InterfaceSubmodule
	    {
	        get { return ((IConfigObject)this.AcfManager).ConfigObject; }
	    }

	    /// <summary>
	    /// Gets or sets the interface submodule sender.
	    /// </summary>
	    /// <value>
	    /// The interface submodule sender.
	    /// </value>
	    protected IConfigBase InterfaceSubmoduleSender
	    {
	        get { return m_InterfaceSubmoduleSender; }
	        set { m_InterfaceSubmoduleSender = value; }
	    }

	    /// <summary>
	    /// Gets or sets the modules.
	    /// </summary>
	    /// <value>
	    /// The modules.
	    /// </value>
	    protected IList<ICoreObject> Modules
	    {
	        get
	        {
	            if (m_Modules == null)
	            {
	                m_Modules = this.GetModulesInternalCore();
	            }
	            return m_Modules;
	        }
	        set { m_Modules = value; }
	    }

	    /// <summary>
	    /// Gets or sets the API s.
	    /// </summary>
	    /// <value>
	    /// The API s.
	    /// </value>
	    protected List<uint> APIs
	    {
	        get { return m_APIs; }
	        set { m_APIs = value; }
	    }

	    /// <summary>
	    /// Gets the docking stations.
	    /// </summary>
	    /// <value>The docking stations.</value>
	    protected IList<ICoreObject> DockingStations
	    {
	        get { return ToolChangerUtility.GetDockingStationOfInterfaceCore(this.InterfaceSubmodule); }
	    }

	    /// <summary>
	    /// Gets or sets the station number.
	    /// </summary>
	    /// <value>
	    /// The station number.
	    /// </value>
	    protected int StationNumber
	    {
	        get { return m_StationNumber; }
	        set { m_StationNumber = value; }
	    }

	    /// <summary>
	    /// Gets the current station number.
	    /// </summary>
	    /// <returns>
	    /// The station number.
	    /// </returns>
	    public ushort GetStationNr()
	    {
	        return (ushort)PnDxUtility.GetPnStationNumber(this.InterfaceSubmodule);
	    }

	    /// <summary>
	    /// Gets the IO system number.
	    /// </summary>
	    /// <returns>
	    /// The IO System number.
	    /// </returns>
	    public ushort GetIOSystemNr()
	    {
	        int iOSystemId = 0;
	        IConfigBase masterSystem = PnDxUtility.GetIOController(this.InterfaceSubmodule).LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
	    
	        AttributeAccessCode accessCode = new AttributeAccessCode();
	    
	        if (masterSystem != null)
	        {
	            iOSystemId = masterSystem.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode, 0);
	        }
	    
	        return ((ushort)iOSystemId);
	    }

	    /// <summary>
	    /// Gets the device function status.
	    /// </summary>
	    /// <returns>
	    /// The device function status
	    /// </returns>
	    public uint GetDeviceFunctionStatus()
	    {
	        // A device that belongs to a docking station but is not the first one reports function
	        // status 0.
	        if (this.DockingStations != null && DockingStations.Count > 0 && !this.InterfaceSubmodule.CoreObject.Equals(this.DockingStations[0]))
	        {
	            return 0u;
	        }

	        return 1u;
	    }

	    /// <summary>
	    /// Gets the type of the device.
	    /// </summary>
	    /// <returns>
	    /// The DeviceType
	    /// </returns>
	    public ushort GetDeviceType()
	    {
	        return 1;
	    }

	    /// <summary>
	    /// Gets the tool changer station number.
	    /// </summary>
	    /// <returns>
	    /// The station number.
	    /// </returns>
	    public ushort GetToolChangerStationNumber()
	    {
	        if (this.DockingStations != null && DockingStations.Count > 0 && !this.InterfaceSubmodule.CoreObject.Equals(this.DockingStations[0]))
	        {
	            return (ushort)PnDxUtility.GetPnStationNumber(this.InterfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(DockingStations[0]));
	        }

	        return (ushort)0;
	    }

	    /// <summary>
	    /// Gets the tool changer port slot number.
	    /// </summary>
	    /// <returns>
	    /// The slotNumber
	    /// </returns>
	    public ushort GetToolChangerPortSlotNumber()
	    {
	        ushort slotNumber = 0;
	        if (this.DockingStations != null && DockingStations.Count > 0)
	        {
	            IConfigBase configObject = ToolChangerUtility.GetDockingPort(this.InterfaceSubmodule, this.DockingStations);
	            if (configObject != null)
	            {
	                IConfigBase deviceItem = NavigationUtilities.GetParent(configObject);
	                if (deviceItem != null && !DeviceItemType.IsInterfaceSubmodule(deviceItem))
	                {
	                    slotNumber = (ushort)deviceItem.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
	                }
	            }
	        }

	        return slotNumber;
	    }

	    /// <summary>
	    /// Gets the tool changer port sub slot number.
	    /// </summary>
	    public ushort GetToolChangerPortSubSlotNumber()
	    {
	        if (this.DockingStations != null && DockingStations.Count > 0 && !this.InterfaceSubmodule.CoreObject.Equals(this.DockingStations[0]))
	        {
	            IConfigBase port = ToolChangerUtility.GetDockingPort(this.InterfaceSubmodule, this.DockingStations);
	            if (port != null)
	            {
	                return (ushort)port.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), 0);
	            }
	        }

	        return (ushort)0;
	    }

	    /// <summary>
	    /// Gets the tool id.
	    /// </summary>
	    /// <returns>
	    /// The tool id
	    /// </returns>
	    public ushort GetToolId()
	    {
	        if (ToolChangerUtility.IsDockingDevice(this.InterfaceSubmodule))
	        {
	            return this.GetStationNr();
	        }

	        if (this.DockingStations != null && DockingStations.Count > 0 && !this.InterfaceSubmodule.CoreObject.Equals(this.DockingStations[0]))
	        {
	            IList<IConfigBase> configObjects = ToolChangerUtility.GetDockingDeviceOfInterface(this.InterfaceSubmodule);

	            if (configObjects != null)
	            {
	                return (ushort)PnDxUtility.GetPnStationNumber(configObjects[0]);
	            }
	        }

	        return (ushort)0;
	    }

	    /// <summary>
	    /// Gets the device id.
	    /// </summary>
	    /// <returns>
	    /// The device Id
	    /// </returns>
	    public ushort GetDeviceId()
	    {
	        return (ushort)this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnDeviceId", new AttributeAccessCode(), 769);
	    }

	    /// <summary>
	    /// Gets the vendor id.
	    /// </summary>
	    /// <returns>
	    /// The VendorId
	    /// </returns>
	    public ushort GetVendorId()
	    {
	        return (ushort) this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVendorId", new AttributeAccessCode(), 42);
	    }

	    /// <summary>
	    /// Gets the device address mode.
	    /// </summary>
	    /// <returns>
	    /// The address mode.
	    /// </returns>
	    public virtual uint GetDeviceAddressMode()
	    {
	        AttributeAccessCode accessCode = new AttributeAccessCode();
	        // The address mode sums two flags: 5 when the IP suite comes by another path, and 16
	        // for prioritized startup.
	        int deviceAddressMode = PnNavigationUtility.GetPNNode(this.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIoIpSuiteViaOtherPath", accessCode, false) ? 5 : 0;
	        accessCode.Reset();
	        uint prioritizedStartup = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", accessCode, false) ? 16u : 0;
	        return (uint)deviceAddressMode + prioritizedStartup;
	    }

	    /// <summary>
	    /// Gets the role name of the virtual device with the given station number.
	    /// </summary>
	    /// <param name="stationNumber">The station number.</param>
	    /// <returns>"Provider" for a sender, otherwise "Consumer".</returns>
	    public string GetNameOfStation(int stationNumber)
	    {
	        string nameOfStation = default(String);
	        string deviceItemType = (PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, this.InterfaceSubmodule.CoreObject).GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData).ConfigObjectTypeName;
	        if (deviceItemType.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0"))
	        {
	            nameOfStation = "Provider";
	        }
	        else
	        {
	            nameOfStation = "Consumer";
	        }
	        return nameOfStation;
	    }

	    /// <summary>
	    /// Determines whether this instance is API DU controller.
	    /// </summary>
	    /// <returns>
	    /// True if IsAPDUController.
	    /// </returns>
	    public bool IsAPDUController()
	    {
	        AttributeAccessCode accessCode = new AttributeAccessCode();

	        return ((this.InterfaceSubmoduleSender != null) && (this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<bool>("PnIncludeAPDU", accessCode, false)));
	    }

	    /// <summary>
	    /// Gets the startup mode ex.
	    /// </summary>
	    /// <returns>The startup mode ex.</returns>
	    public IStartupModeParams GetStartupModeEx()
	    {
	        return null;
	    }

	    /// <summary>
	    /// Gets the startup mode.
	    /// </summary>
	    /// <returns>
	    /// The startup mode.
	    /// </returns>
	    public ushort GetStartupMode()
	    {
	        PnStartupMode startupMode = PnStartupMode.Flat;

	        AttributeAccessCode accessCode = new AttributeAccessCode();

	        PnSuppControllerStartupMode suppoControllerStartupMode = 0;

	        if (this.InterfaceSubmoduleSender != null)
	        {
	            suppoControllerStartupMode = (PnSuppControllerStartupMode)this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<uint>("PnIoSuppStartupModes", accessCode, 0);
	        }

	        bool deviceHelloSupportedDevice = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDCPHelloSupported", accessCode.GetNew(), false);
	        bool deviceFSUPriority = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", accessCode.GetNew(), false);

	        if (deviceFSUPriority)
	        {
	            switch (suppoControllerStartupMode)
	            {
	                case PnSuppControllerStartupMode.Advanced:
	                    startupMode = PnStartupMode.the_advanced;
	                    break;
	                case PnSuppControllerStartupMode.AdvancedHandshake:
	                    if (deviceHelloSupportedDevice)
	                    {
	                        startupMode = PnStartupMode.the_advanced_with_hand_shake;
	                    }
	                    else
	                    {
	                        PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(this.InterfaceSubmodule);
	                        if (operatingMode == PnIoOperatingMode.Cbr || operatingMode == PnIoOperatingMode.IPSuite)
	                        {
	                            startupMode = PnStartupMode.the_advanced;
	                        }
	                    }

	                    break;
	                default:
	                    startupMode = PnStartupMode.Flat;
	                    break;
	            }
	        }

	        return (ushort)startupMode;
	    }

	    /// <summary>
	    /// Gets the type of the irt.
	    /// </summary>
	    /// <returns>
	    /// The irt type.
	    /// </returns>
	    public ushort GetIrtMode()
	    {
	        return (ushort) PnDxUtility.GetRtClass(this.InterfaceSubmodule, PnInterfaceType.ARProvider);
	    }

	    /// <summary>
	    /// Gets the index data block.
	    /// </summary>
	    /// <returns>
	    /// The Index Data Block
	    /// </returns>
	    public byte[] GetIRDataBlock()
	    {
	        // Only when PDEV is required for SDB 2003 is an IR data block produced; otherwise the
	        // result is null.
	        int dbIndex = SdbUtility.IsPdevRequiredForSDB2003(this.InterfaceSubmodule) ? 256 : 257;
	        if (dbIndex == 256)
	        {
	            return GenerateIRDataV100().ToByteArray;
	        }

	        return null;
	    }

	    /// <summary>
	    /// Gets PDIR (physical device ident record) data.
	    /// </summary>
	    /// <param name="slotNumber">
	    /// The slot number.
	    /// </param>
	    /// <param name="subSlotNumber">
	    /// The sub slot number.
	    /// </param>
	    /// <returns>
	    /// PDIR data
	    /// </returns>
	    public byte[] GetPDIRData(int slotNumber, int subSlotNumber)
	    {
	        PDIRData record = new PDIRData {SlotNumber = slotNumber, SubSlotNumber = subSlotNumber};
	        AttributeAccessCode code = new AttributeAccessCode();

	        bool forwardingMode = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode", code, 0) != (uint)0;
	        if (!forwardingMode)
	        {
	            forwardingMode = Utility.GetSupportedIrtArStartupModes(this.InterfaceSubmodule).Contains(PnIrtArStartupMode.OnlineUpdateMode);
	        }

	        // PDIR_Global_Data
	        const int globalDataVersion = 0x0101;
	        // Forwarding mode, which an online-update IRT startup also sets, raises both record
	        // versions by one.
	        int globalDataDSNumber = forwardingMode ? 0x0102 : globalDataVersion;
	        PDIRGlobalData pdirGlobalData = SdbUtility.GeneratePDIRGlobalData(this.InterfaceSubmodule, globalDataDSNumber);
	        record.AddRecordData(pdirGlobalData.ToByteArray);

	        // PDIR_FrameData
	        int frameDataDSNumber = forwardingMode ? 0x0101 : 0x0100;
	        ParameterDSStruct pdirFrameData = SdbUtility.GeneratePDIRFrameData(this.InterfaceSubmodule, frameDataDSNumber);
	        if (pdirFrameData == null)
	        {
	            throw new ArgumentException("pdirFrameData is null");
	        }
	        record.AddRecordData(pdirFrameData.ToByteArray);

	        // PDIR_BeginEndData
	        PDIRBeginEndData pdIRBeginEndData = SdbUtility.GeneratePDIRBeginEndData(this.InterfaceSubmodule); // HSP0145655
	        record.AddRecordData(pdIRBeginEndData.ToByteArray);

	        return record.ToByteArray;
	    }

	    /// <summary>
	    /// Initializes the arrays needed for IDataRecord object.
	    /// </summary>
	    /// <param name="stationNumber">The station number.</param>
	    public void InitializeArData(int stationNumber)
	    {
	        // Need to store station number because station number is not real position number in multimode devices.
	        this.StationNumber = stationNumber;
	        ICoreObject interfaceSubmoduleMasterSender = PnDxUtility.GetSenderInterfaceSubmodule(this.InterfaceSubmodule.CoreObject);
	        this.InterfaceSubmoduleSender = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(interfaceSubmoduleMasterSender);

	        // Modules are reloaded after the station number has been set, because module lookup
	        // depends on it.
	        this.Modules = this.GetModulesInternalCore();

	        this.OffsetDSNr = 8; // Not valid for DX. Here, data records numbers start from 0x8000. 16th bit of record number should be set to 1 on backend code
	        this.InputDSNr = 2; // 2, 3 for input data records for V1.1
	        this.OutputDSNr = 2; // 2, 3 for output data records for V1.1

	        this.InitializeIOEntries();

	        this.InitializeConfigData(this.StationNumber);

	        this.InitializePrmData(this.StationNumber);
	    }

	    /// <summary>
	    /// Returns GSD data version
	    /// </summary>
	    /// <param name="blocktyp">The 0 for slot blck block type, 1 parameter block type.</param>
	    /// <returns>GSD data version</returns>
	    public ushort GetBlockVersion(int blocktyp)
	    {
	        int gsdVersion = 258;
	        if (this.InterfaceSubmoduleSender != null)
	        {
	            AttributeAccessCode accessCode = new AttributeAccessCode();
	            gsdVersion = this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<int>("Sdb2003BlockVersion", accessCode, 258);
	        }

	        return (ushort)gsdVersion;
	    }

	    /// <summary>
	    /// Gets the attribute value.
	    /// </summary>
	    /// <param name="attributeName">Name of the attribute.</param>
	    /// <param name="defalutValue">Value of the attribute.</param>
	    /// <returns>Attribute value.</returns>
	    public virtual ushort GetAttributeValue(string attributeName, int defalutValue)
	    {
	        return (ushort)this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(attributeName, new AttributeAccessCode(), defalutValue);
	    }

	    /// <summary>
	    /// Gets the APIs.
	    /// </summary>
	    /// <returns>
	    /// The APIs.
	    /// </returns>
	    public uint[] GetAPIs()
	    {
	        this.APIs = new List<uint>();

	        foreach (ICoreObject coreObject in this.Modules)
	        {
	            IConfigBase module = this.InterfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject);
	            IList<IConfigBase> submodules = this.GetSubmodulesInternal(module);
	            foreach (IConfigBase submodule in submodules)
	            {
	                uint api = submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
	                if (!this.APIs.Contains(api))
	                {
	                    this.APIs.Add(api);
	                }
	            }

	            // A module without submodules adds its own API only if that attribute could be
	            // read.
	            if (submodules.Count == 0)
	            {
	                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
	                uint api = ((IConfigObject) module).AttributeAccess.GetAnyAttribute<uint>("PnAPI", attributeAccessCode, 0);
	                if (attributeAccessCode.IsOkay && !this.APIs.Contains(api))
	                {
	                    this.APIs.Add(api);
	                }
	            }
	        }

	        return this.APIs.ToArray();
	    }

	    /// <summary>
	    /// Gets the modules.
	    /// </summary>
	    /// <returns>
	    /// The Modules
	    /// </returns>
	    public IList<object> GetModules()
	    {
	        List<IConfigBase> iconfiObj = PnDxUtility.GetModules(this.InterfaceSubmodule, this.StationNumber);
	        return iconfiObj.ConvertAll(DownCastConverter<IConfigBase, object>());
	    }

	    /// <summary>
	    /// Gets the submodules.
	    /// </summary>
	    /// <param name="module"> The module.</param>
	    /// <exception cref="System.ArgumentNullException">If module is null.</exception>
	    /// <returns>
	    /// The submodule.
	    /// </returns>
	    public IList<object> GetSubmodules(object module)
	    {
	        if (module == null)
	        {
	            throw new ArgumentNullException("module");
	        }

	        var castedModule = (IConfigBase)module;
	        var submodules = new List<IConfigBase>(this.GetSubmodulesInternal(castedModule));
            
	        // A module without submodules stands in as its own single submodule.
	        if (submodules.Count == 0)
	        {
	            submodules.Add(castedModule);
	        }

	        return submodules.ConvertAll(DownCastConverter<IConfigBase, object>());
	    }

	    /// <summary>
	    /// Gets the slot number.
	    /// </summary>
	    /// <param name="module"> The module.</param>
	    /// <returns>
	    /// The slot number.
	    /// </returns>
	    public ushort GetSlotNumber(object module)
	    {
	        return (ushort)((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0); // slot number, 0 - device; 1, 2, 3, ... - module
	    }

	    /// <summary>
	    /// Gets the ident number.
	    /// </summary>
	    /// <param name="module"> The module.</param>
	    /// <returns>
	    /// The ModuleIdendNumber
	    /// Ident Number of the slot element
	    /// </returns>
	    ushort IAcfPnDxSdbStrategyDevice.GetIdentNumber(object module)
	    {
	        return (ushort)this.GetIdentNumber(module);
	    }
	    public uint GetIdentNumber(object module)
	    {
	        return (uint)((IConfigBase)module).AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", new AttributeAccessCode(), 0); // Module Ident Number
	    }

	    /// <summary>
	    /// Determines whether [is exchange without MMC supported].
	    /// </summary>
	    /// <returns>
	    ///   <c>true</c> if [is exchange without MMC supported]; otherwise, <c>false</c>.
	    /// </returns>
	    public bool IsExchangeWithoutMMCSupported()
	    {
	        AttributeAccessCode accessCode = new AttributeAccessCode();

	        if (this.InterfaceSubmoduleSender != null)
	        {
	            bool pnIoExchangeWithoutMmcSupported = this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<bool>("PnExchangeWithoutMmcSupported", accessCode, false);
	            // Exchange is refused if the sender explicitly lacks support or has the option
	            // turned off. It is also refused for a CP in operating mode 1 or 3 with a PDEV
	            // model. Otherwise, at least one port with a linked partner port is required.
	            if (accessCode.IsOkay && !pnIoExchangeWithoutMmcSupported)
	            {
	                return false;
	            }

	            if (!Convert.ToBoolean(this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<uint>("PnIoExchangeWithoutMMC", new AttributeAccessCode(), 0)))
	            {
	                return false;
	            }
	        }

	        IConfigBase container = NavigationUtilities.GetContainer(this.InterfaceSubmodule);
	        if (container != null && DeviceItemType.IsCp(container))
	        {
	            PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(this.InterfaceSubmodule);
	            if ((int)operatingMode == 1 || (int)operatingMode == 3)
	            {
	                if (this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevSupportedModel", new AttributeAccessCode(), 0) != (uint)0)
	                {
	                    return false;
	                }
	            }
	        }

	        IConfigObjectCollection portSubModules = NavigationUtilities.GetPortModules(this.InterfaceSubmodule);
	        if (portSubModules.Count != 0)
	        {
	            foreach (object portModule in portSubModules)
	            {
	                IConfigObjectCollection collection = ((IConfigObject)portModule).LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts, null);
	                if (collection != null && collection.Count != 0)
	                {
	                    return true;
	                }
	            }
	        }

	        return false;
	    }

	    /// <summary>
	    /// Gets the Station Name Aliases for the interface submodule
	    /// </summary>
	    /// <returns>The station name Aliases</returns>
	    public IList<byte[]> GetStationNameAliases()
	    {
	        IList<byte[]> aliasStationNames = new List<byte[]>();

	        IConfigObjectCollection portSubModules = NavigationUtilities.GetPortModules(this.InterfaceSubmodule);
	        if (portSubModules.Count != 0)
	        {
	            IList<IConfigBase> dockingPortSubModule = ToolChangerUtility.GetDockingPorts(this.InterfaceSubmodule);

	            foreach (object portModule in portSubModules)
	            {
	                // Docking ports are skipped; every partner of every other port adds one alias.
	                if (!dockingPortSubModule.Contains((IConfigBase)portModule))
	                {
	                    // Get the Linked Ports and the name for PN_Query station name
	                    IConfigObjectCollection collection = ((IConfigObject)portModule).LinkAccess.GetLinkedObjects((int)DeviceItemData.PortToPorts, null);
	                    if (collection != null && collection.Count != 0)
	                    {
	                        foreach (IConfigBase port in collection)
	                        {
	                            StationNameAliasEntryStruct stationAlias = new StationNameAliasEntryStruct();
	                            stationAlias.AliasName = SdbUtility.GetPortName((IConfigBase)portModule, port);
	                            aliasStationNames.Add(stationAlias.ByteArray);
	                        }
	                    }
	                }
	            }
	        }

	        return aliasStationNames;
	    }

	    #endregion
    
        #region protected member functions

	    /// <summary>
        ///  Get Internal Modules
        /// </summary>
        /// <returns>List of ICoreObject</returns>
        protected virtual IList<ICoreObject> GetModulesInternalCore()
        {
            return PnDxUtility.GetModules(this.InterfaceSubmodule.CoreObject, this.StationNumber);
        }


        /// <summary>
        ///  GetSub Modules Internal
        /// </summary>
        /// <param name="virtualModule">virtual Module</param>
        /// <returns>IConfigBase</returns>
        protected virtual IList<IConfigBase> GetSubmodulesInternal(IConfigBase virtualModule)
        {
            IList<IConfigBase> submodules = new List<IConfigBase>();

            if (DeviceItemType.IsHeadmodule(virtualModule))
            {
                submodules = PnNavigationUtility.GetHeadSubmodulesSorted(virtualModule);
            }
            else
            {
                ICoreObject virtualSubmodule = PnDxUtility.GetVirtualSubmodule(virtualModule.CoreObject);
                if (virtualSubmodule != null)
                {
                    submodules.Add(virtualModule.HwcnBasicsFacade.GetConfigObject(virtualSubmodule));     
                }
            }

            return submodules;
        }
        #endregion

        #region private member functions

        /// <summary>
        /// Returns the typewise lowered version of type information.
        /// </summary>
        /// <typeparam name="T">The reference type.</typeparam>
        /// <typeparam name="TU">The reference or value type.</typeparam>
        /// <returns>The lowered type converter.</returns>
        private static Converter<T, TU> DownCastConverter<T, TU>()
            where T : class
            where TU : class
        {
            Converter<T, TU> converter = delegate(T value) { return value as TU; };

            return converter;
        }

        /// <summary>
        /// Generates the Index Data Block - V100
        /// </summary>
		/// <returns>IR data.</returns>
        private IRData GenerateIRDataV100()
        {
            int slotNumber = 0;
	        IConfigBase ownerInterface = NavigationUtilities.GetOwnerOfInterface(this.InterfaceSubmodule);
	        AttributeAccessCode accessCode = new AttributeAccessCode();
	        if (ownerInterface != null)
	        {
	            slotNumber = ((IConfigObject)ownerInterface.AcfManager).AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode, 0);
	        }

            int subSlotNumber = this.InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode.GetNew(), 0);
            IRData record = new IRData { SlotNumber = slotNumber, SubSlotNumber = subSlotNumber, DSNumber = 0x802C };

            byte[] rdData = this.GetPDIRData(slotNumber, subSlotNumber);
            record.AddRecordData(rdData);

            return record;
        }

        /// <summary>
        ///     Gets or sets the addresses.
        /// </summary>
        /// <value>
        ///     The addresses.
        /// </value>
        public IList<AddressTableEntryStruct> Addresses
        {
            get { return m_ListAddresses; }

            set { m_ListAddresses = value; }
        }

        /// <summary>
        ///     Gets or sets the offset vga input.
        /// </summary>
        /// <value>
        ///     The offset vga input.
        /// </value>
        public int OffsetVGAInput
        {
            get { return m_OffsetVGAInput; }

            set { m_OffsetVGAInput = value; }
        }

        /// <summary>
        ///     Gets or sets the offset vga output.
        /// </summary>
        /// <value>
        ///     The offset vga output.
        /// </value>
        public int OffsetVGAOutput
        {
            get { return m_OffsetVGAOutput; }

            set { m_OffsetVGAOutput = value; }
        }

        /// <summary>
        ///     Gets or sets the offset DS number.
        /// </summary>
        /// <value>
        ///     The offset DS number.
        /// </value>
        public int OffsetDSNr { get; set; }

        /// <summary>
        ///     Gets or sets the input DS number.
        /// </summary>
        /// <value>
        ///     The input DS nr.
        /// </value>
        public int InputDSNr { get; set; }

        /// <summary>
        ///     Gets or sets the output DS number.
        /// </summary>
        /// <value>
        ///     The output DS nr.
        /// </value>
        public int OutputDSNr { get; set; }

        /// <summary>
        ///     Returns the logical address blocks (IDataSetAddressBlock) for a module.
        /// </summary>
        /// <param name="module">IConfigBase Object for which Logical Address of the Module has to be generated.</param>
        /// <param name="offsetVGAIn">Offset of the Logical VGA.</param>
        /// <param name="offsetVGAOut">Offset of the Logical VGA where Output data has be pointed.</param>
        /// <param name="inputDSNr">Input record set number</param>
        /// <param name="outputDSNr">Output record set number</param>
        /// <param name="vgaGenerationForIOXSDisabled">Variable if need to create VGA.</param>
        /// <param name="stationNumber">The station number.</param>
        /// <returns>
        /// The logical address blocks (IDataSetAddressBlock) for a module.
        /// </returns>
        public virtual IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAIn, ref int offsetVGAOut, ref int inputDSNr, ref int outputDSNr, bool vgaGenerationForIOXSDisabled, int stationNumber)
        {
            IList<byte[]> logicalAddressBlocks = new List<byte[]>();

            this.OffsetVGAInput = offsetVGAIn;
            this.OffsetVGAOutput = offsetVGAOut;
            this.InputDSNr = inputDSNr;
            this.OutputDSNr = outputDSNr;

            // create address entries for given element (module or submodule)
            this.Addresses.Clear();

            IConfigBase moduleInterfaceSubModule = (IConfigBase)module;
            this.CreateAddressEntries(moduleInterfaceSubModule, vgaGenerationForIOXSDisabled, stationNumber);

            // An element without address entries gets no MAP entry and leaves the ref offsets
            // unchanged.
            if (this.Addresses.Count == 0)
            {
                return logicalAddressBlocks;
            }

            this.CreateMAPAddressEntry(moduleInterfaceSubModule, false);

            foreach (AddressTableEntryStruct addressEntry in this.Addresses)
            {
                logicalAddressBlocks.Add(addressEntry.ByteArray);
            }

            // The VGA offsets and record counters are handed back so the caller can continue
            // numbering with the next module.
            offsetVGAIn = this.OffsetVGAInput;
            offsetVGAOut = this.OffsetVGAOutput;
            inputDSNr = this.InputDSNr;
            outputDSNr = this.OutputDSNr;

            return logicalAddressBlocks;
        }

        /// <summary>
        /// Gets the base address of the given module.
        /// If modules report PROFIenergy functionality, the parameter
        /// inputAddressIsTheFirstInAddressTable is evaluated.
        /// </summary>
        /// <param name="module">
        /// The module for which the base address is requested.
        /// </param>
        /// <param name="interfaceSubmodule">Interface submodule</param>
        /// <param name="inputAddressIsTheFirstInAddressTable">
        /// A boolean value indicating wether or not the input address
        /// is the first entry within the address table of a module.
        /// </param>
        /// <returns>The base address object of the given module.</returns>
        private static IPropertyContainer GetBaseAddressCore(IConfigBase module, IConfigBase interfaceSubmodule, bool inputAddressIsTheFirstInAddressTable)
        {
            // get modules input or output data address        
            bool isVirtualDevice;
            IPropertyContainer moduleInput;
            IPropertyContainer moduleOutput;

            AddressUtility.GetAddressObjectsOfModule(module.CoreObject, out moduleInput, out moduleOutput, out isVirtualDevice);

            // return given input address
            if (inputAddressIsTheFirstInAddressTable)
            {
                return moduleInput;
            }

            // return input address from virtual submodule or headmodule
            int slotNumber = PnDxUtility.GetVirtualDevicePnStationNumber(module.LinkAccess.ParentObject);
            if (DeviceItemType.IsHeadmodule(module))
            {
                // get first virtual submodule i.e. DDI or DDXConnectedNotTerminated
                foreach (ICoreObject virtualSubmodule in PnDxUtility.GetVirtualSubmodules(interfaceSubmodule.CoreObject, slotNumber))
                {
                    // A non-interface virtual submodule supplies the address objects instead.
                    if (DeviceItemType.Get((IConfigBase) virtualSubmodule).InterfaceSubmodule == false)
                    {
                        AddressUtility.GetAddressObjectsOfModule(virtualSubmodule, out moduleInput, out moduleOutput, out isVirtualDevice);
                        break;
                    }
                }
            }

            if (moduleInput != null || moduleOutput != null)
            {
                return AddressUtility.GetBaseAddressObject(moduleInput, moduleOutput);
            }

            return null;
        }

        /// <summary>
        /// Creates the MAP address entry.
        /// Mapping of a slot on VGA_Input and on VGA_Output. Mandatory for each slot (also for those slot that do not have any
        /// submodule that carries lower slots).
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="preConditionForInputAddressIsTheFirstInAddressTable">
        /// The pre Condition for the input address is the first in address table.
        /// </param>
        private void CreateMAPAddressEntry(IConfigBase module, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            if (module == null)
            {
                return;
            }

            // get virtual submodules
            int stationNumber = PnDxUtility.GetVirtualDevicePnStationNumber(module.LinkAccess.ParentObject);
            IList<ICoreObject> virtualSubmodules = PnDxUtility.GetVirtualSubmodules(module.CoreObject.GetParent().GetParent(), stationNumber);
            if (virtualSubmodules == null)
            {
                return;
            }

            //get io type
            int ioType = ((IConfigObject)module.AttributeAccess).AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            IConfigBase headmodule = null;
            // A module with no IO type of its own and exactly one virtual submodule takes its IO
            // type, and later its API when the module's API is 0, from that submodule.
            if (virtualSubmodules.Count == 1 && ioType == 0)
            {
                headmodule = module.HwcnBasicsFacade.GetConfigObject(virtualSubmodules[0]);
                ioType = ((IConfigObject)headmodule.AttributeAccess).AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            }

            uint api = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
            //HSP0125146
            // expect that the devices only expose their input data
            bool inputAddressIsTheFirstInAddressTable = preConditionForInputAddressIsTheFirstInAddressTable && api == 0 && ioType == (int)(0x1 | 0x2);

            //Finding the Lowest Entry Information
            AddressTableEntryStruct addressEntry = this.FindLowestSubslotAddressEntry(this.Addresses, this.IsAPDUController(), ioType, inputAddressIsTheFirstInAddressTable);

            // The MAP entry copies the lowest subslot's entry and then clears everything that
            // belongs to a subslot: subslot 0, no VGA, no record mapping, no IOXS, and no IO data
            // reference. It is inserted at the front, so it always leads the address table of the
            // slot.
            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            addressEntry.CopyData(addressEntry.ByteArray, addressBlock.ByteArray);

            addressBlock.SubslotNumber = 0;

            addressBlock.VirtualAddress = 0xFFFF;
            addressBlock.VirtualAddressLength = 0;
            addressBlock.DSNr = m_NoDSMapping;

            addressBlock.VirtualAddressIOPS = 0xFFFF;
            addressBlock.VirtualAddressIOPSLength = 0;
            addressBlock.VirtualAddressIOCS = 0xFFFF;
            addressBlock.VirtualAddressIOCSLength = 0;

            addressBlock.ParameterDS = 0;
            addressBlock.ConsistencyUnit = 0;
            addressBlock.LogicalBaseAddress = 1;

            // init new HSP0127973 fields in SDB
            if (inputAddressIsTheFirstInAddressTable)
            {
                addressBlock.AlarmOBNr = 40;
                addressBlock.TPANr = 0;
            }

            if (headmodule != null && api == 0)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                api = ((IConfigObject)headmodule).AttributeAccess.GetAnyAttribute<uint>("PnAPI", accessCode, 0);
            }

            // Block version 256 stores the API in the V1.00 field; any other version uses the
            // V1.02 field.
            if (((IPnDeviceSdbStrategyBase)this).GetBlockVersion(0) == 256)
            {
                addressBlock.APIV100 = api;
            }
            else
            {
                addressBlock.APIV102 = api;
            }

            addressBlock.IODataReference = 0;

            this.Addresses.Insert(0, addressBlock);
        }

        /// <summary>
        /// Find the Lowest SubSlot number to Insert a MAP block for APDU supported devices
        /// </summary>
        /// <param name="addresses">Address objects</param>
        /// <param name="bAPDU">If it is an APDU device</param>
        /// <param name="ioType">IOType of the device</param>
        /// <param name="inputAddressIsTheFirstInAddressTable">Input address is first i AddressTable</param>
        /// <returns>The lowest subslot number</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        protected virtual AddressTableEntryStruct FindLowestSubslotAddressEntry(IList<AddressTableEntryStruct> addresses, bool bAPDU, int ioType, bool inputAddressIsTheFirstInAddressTable)
        {
            if (addresses != null && addresses.Count > 0)
            {
                // Without APDU, the first entry is used as it is. With APDU, the entry with the
                // smallest subslot number is used. An empty or null list gives null.
                if (bAPDU == false)
                {
                    return addresses[0];
                }

                //Precondition is true only when we have multiple addresses & is an APDU device
                // need to stay as the section or connectivity with devices like UR1
                if (inputAddressIsTheFirstInAddressTable)
                {
                    return addresses[0];
                }

                AddressTableEntryStruct addressEntry = addresses[0];
                foreach (AddressTableEntryStruct addressBlock in addresses)
                {
                    if (addressBlock.SubslotNumber < addressEntry.SubslotNumber)
                    {
                        addressEntry = addressBlock;
                    }
                }

                // For an input/output device with exactly two entries, the entry with the lower
                // logical address is chosen when the first entry's address is higher.
                if ((ioType & 3) == 3 &&
                    addresses.Count == 2 && addresses[0].LogicalAddress > addresses[1].LogicalAddress)
                {
                    return addresses[1];
                }

                return addressEntry;
            }

            return null;
        }

        /// <summary>Creates the address entries.</summary>
        /// <param name="module">The module this instance.</param>
        /// <param name="vgaGenerationForIOXSDisabled">if set to <c>true</c> [vga generation for I OXS disabled].</param>
        /// <param name="stationNumber">The station number.</param>
        private void CreateAddressEntries(IConfigBase module, bool vgaGenerationForIOXSDisabled, int stationNumber)
        {
            // module in or out address
            bool isInOutOrDiag = SdbUtility.HasModuleInOutOrDiagAddress(module);
            if (isInOutOrDiag && !DeviceItemType.IsVirtual(module))
            {
                this.CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, false, stationNumber);
            }

            IList<IConfigBase> submodules = this.GetSubmodulesInternal(module);
            foreach (IConfigBase submodule in submodules)
            {
                this.CreateModuleSubmoduleAddressEntries(module, submodule, vgaGenerationForIOXSDisabled, false, stationNumber);
            }

            if (submodules.Count == 0 && !isInOutOrDiag)
            {
                this.CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, false, stationNumber);
            }
        }

        /// <summary>
        ///     Creates the address entries for the module or submodule.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="submodule">The submodule.</param>
        /// <param name="vgaGenerationForIOXSDisabled">if set to <c>true</c> [vga generation for I OXS disabled].</param>
        /// <param name="preConditionForInputAddressIsTheFirstInAddressTable">if set to <c>true</c> [pre condition for input address is the first in address table].</param>
        /// <param name="stationNumber">The station number.</param>
        public virtual void CreateModuleSubmoduleAddressEntries(IConfigBase module, IConfigBase submodule, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable, int stationNumber)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            SortOrder sortOrder = GetSortOrder();

            bool busIsolation = PnDxUtility.IsDecentralPDEV(this.InterfaceSubmodule);
            accessCode.Reset();
            uint api = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
            accessCode.Reset();
            IoType ioType = (IoType)(submodule == null ? 0 : submodule.AttributeAccess.GetAnyAttribute<int>("IoType", accessCode, 0));

            //HSP0125146
            //expect that the devices only expose their input data
            bool inputAddressIsTheFirstInAddressTable = preConditionForInputAddressIsTheFirstInAddressTable && api == 0 && ioType == IoType.InputOutput;

            IList<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted(submodule ?? module, sortOrder, busIsolation);
            AddressTableEntryStruct addressInInputDirection = null;
            int index = 1;
            foreach (IPropertyContainer addressObj in addressObjects)
            {
                AddressTableEntryStruct addressBlock = this.CreateAddressEntry(submodule ?? module, addressObj, vgaGenerationForIOXSDisabled, inputAddressIsTheFirstInAddressTable, stationNumber);

                if (addressBlock != null)
                {
                    // Only the first block of this element is flagged with address flag 1. The
                    // index counts blocks that have been added, starting at 1.
                    if (index <= 1)
                    {
                        addressBlock.AddressFlags = 1u;
                    }
                    else
                    {
                        addressBlock.AddressFlags = 0u;
                    }

                    // Get APIV100 or APIV102 for the Address Block
                    this.GetPnAPIForAddressBlock(submodule ?? module, addressBlock);

                    // When a submodule exposes exactly two address objects in APDU order, the
                    // first block is held back until the second has been created. The pair is then
                    // appended with the input-direction block in a fixed position relative to the
                    // output block, and only one of the two keeps the logical-base flag.
                    if (addressObjects.Count == 2 && sortOrder == SortOrder.APDU)
                    {
                        if (AddressDataExtension.GetIoType(addressObj) == IoType.Output && inputAddressIsTheFirstInAddressTable)
                        {
                            addressBlock.LogicalBaseAddress = 0;
                        }

                        if (addressInInputDirection == null)
                        {
                            addressInInputDirection = addressBlock;
                        }
                        else
                        {
                            if (!inputAddressIsTheFirstInAddressTable)
                            {
                                addressBlock.LogicalBaseAddress = 0;
                            }

                            if (AddressDataExtension.GetIoType(addressObj) == IoType.Input)
                            {
                                this.Addresses.Add(addressBlock);
                                index++;
                                this.Addresses.Add(addressInInputDirection);
                                index++;
                            }
                            else
                            {
                                this.Addresses.Add(addressInInputDirection);
                                index++;
                                this.Addresses.Add(addressBlock);
                                index++;
                            }

                            addressInInputDirection = null;
                        }
                    }
                    else
                    {
                     this.Addresses.Add(addressBlock);
                     index++;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the sort order of the addresses.
        /// </summary>
        /// <returns>The sort order.</returns>
        private SortOrder GetSortOrder()
        {
            if (this.IsAPDUController())
            {
                return SortOrder.APDU;
            }

            return SortOrder.IO;
        }

        /// <summary>
        /// Gets the pn API for address block.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="addressBlock">The address block.</param>
        protected virtual void GetPnAPIForAddressBlock(IConfigBase module, AddressTableEntryStruct addressBlock)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();

            if (((IPnDeviceSdbStrategyBase)this).GetBlockVersion(0) == 256)
            {
                addressBlock.APIV100 = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", accessCode.GetNew(), 0);
            }
            else
            {
                addressBlock.APIV102 = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", accessCode.GetNew(), 0);
            }
        }

        /// <summary>
        /// Creates the address entry.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="addressObj">The address object from address service.</param>
        /// <param name="vgaGenerationForIOXSDisabled">if set to <c>true</c> [VGA generation for IOXS disabled].</param>
        /// <param name="inputAddressIsTheFirstInAddressTable">If input address is the first occurrence in address table.</param>
        /// <param name="stationNumber">The station number.</param>
        /// <returns>Address Table entry</returns>
        protected virtual AddressTableEntryStruct CreateAddressEntry(IConfigBase submodule, IPropertyContainer addressObj, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable, int stationNumber)
        {
            if (submodule == null)
            {
                return null;
            }

            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            addressBlock.SlotNumber = submodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0);
            addressBlock.SubslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), 1);
            addressBlock.LogicalAddress = addressObj.GetStartAddress(0);
            addressBlock.DSNr = m_NoDSMapping;

            IoType ioType = AddressDataExtension.GetIoType(addressObj);
            // The default setter serves input blocks. It places the IOPS byte right after the
            // input data in the input VGA and the IOCS byte at the current output VGA offset, and
            // moves each offset by one. Because SetAddressBlockParameters runs before the input
            // offset is advanced by the data length, the IOPS address is the data start plus the
            // length.
            AddressSetter currentAddressSetter = (ref AddressTableEntryStruct currentAddressBlock, int lenght) =>
            {
                currentAddressBlock.VirtualAddressIOPS = this.OffsetVGAInput + lenght;
                currentAddressBlock.VirtualAddressIOPSLength = 1;
                ++this.OffsetVGAInput;
                currentAddressBlock.VirtualAddressIOCS = this.OffsetVGAOutput;
                currentAddressBlock.VirtualAddressIOCSLength = 1;
                ++this.OffsetVGAOutput;
            };

            PnDxHelper helper = new PnDxHelper();
            switch (ioType)
            {
                case IoType.Output:
                    addressBlock.IOIdentifier = (int)IoIdentifier.Output;
                    int lengthOut = helper.GetAddressLength(submodule.CoreObject, false);
                    // For output blocks, the IOPS byte follows the output data in the output VGA.
                    // The IOCS byte is taken from the input VGA only if the block is an input
                    // block, so output blocks get no IOCS (0xFFFF, length 0).
                    currentAddressSetter = (ref AddressTableEntryStruct currentAddressBlock, int lenght) =>
                    {
                        currentAddressBlock.VirtualAddressIOPS = this.OffsetVGAOutput + lenght;
                        currentAddressBlock.VirtualAddressIOPSLength = 1;
                        ++this.OffsetVGAOutput;
                        if(addressBlock.IOIdentifier == (int)IoIdentifier.Input)
                        {
                            currentAddressBlock.VirtualAddressIOCS = this.OffsetVGAInput;
                            currentAddressBlock.VirtualAddressIOCSLength = 1;
                            ++this.OffsetVGAInput;
                        }
                        else
                        {
                            currentAddressBlock.VirtualAddressIOCS = 0xFFFF;
                            currentAddressBlock.VirtualAddressIOCSLength = 0;
                        }
                   };

                    this.m_LocalOffsetVGAOutput += lengthOut + 1;
                    this.SetAddressBlockParameters(ref addressBlock, currentAddressSetter, this.OffsetVGAOutput, lengthOut, vgaGenerationForIOXSDisabled, IoIdentifier.Output);
                    // The output offset advances by the data length after the setter has already
                    // added the IOPS byte. Example: offset 10 and length 4 give data at 10..13,
                    // IOPS at 14, and next offset 15.
                    this.OffsetVGAOutput += lengthOut;
                    break;

                case IoType.Input:
                    addressBlock.IOIdentifier = (int)IoIdentifier.Input;
                    int lengthIn = helper.GetAddressLength(submodule.CoreObject, false);
                    this.SetAddressBlockParameters(ref addressBlock, currentAddressSetter, this.OffsetVGAInput, lengthIn, vgaGenerationForIOXSDisabled, IoIdentifier.Input);
                    if(lengthIn == 0)
                    {
                        addressBlock.VirtualAddress = 0xFFFF;
                    }
                    this.OffsetVGAInput += lengthIn;
                    break;

                case IoType.Diagnosis:
                    // For diagnosis entries, an IOPS byte is reserved in the input VGA only when
                    // the block's IO identifier is Output. The IOCS byte always takes the next
                    // output VGA byte. The virtual address itself is 0xFFFF, so no data bytes are
                    // mapped.
                    currentAddressSetter = (ref AddressTableEntryStruct currentAddressBlock, int lenght) =>
                    {
                        currentAddressBlock.VirtualAddressIOPSLength = currentAddressBlock.IOIdentifier == (int)IoIdentifier.Output ? m_LengthIOPS : 0;
                        if (currentAddressBlock.VirtualAddressIOPSLength == 1)
                        {
                            currentAddressBlock.VirtualAddressIOPS = this.OffsetVGAInput + lenght;
                            ++this.OffsetVGAInput;
                        }
                        else
                        {
                            currentAddressBlock.VirtualAddressIOPS = 0xFFFF;
                        }

                        currentAddressBlock.VirtualAddressIOCSLength = m_LengthIOCS;
                        currentAddressBlock.VirtualAddressIOCS = this.OffsetVGAOutput;
                        ++this.OffsetVGAOutput;
                    };
                    this.m_LocalOffsetVGAOutput = 0;
                    this.SetAddressBlockParameters(ref addressBlock, currentAddressSetter, 0xFFFF, AddressUtility.GetAllAddressesChecked(submodule.CoreObject).FirstOrDefault().GetLength(0), vgaGenerationForIOXSDisabled, IoIdentifier.Input);
                    break;

                default:
                    return null;
            }

            addressBlock.AlarmOBNr = (int)AddressUtility.GetAllAddressesChecked(submodule.CoreObject).FirstOrDefault().GetAlarmObNumber(40);
            addressBlock.TPANr = AddressUtility.GetAllAddressesChecked(submodule.CoreObject).FirstOrDefault().GetProcessImagePartNumber(0);

            if (addressBlock.VirtualAddressLength > 0)
            {
                addressBlock.DSNr = this.CalculateDSNumber(addressBlock.VirtualAddressLength, ioType);
            }

            // Only the address object that matches the base address gets the logical-base flag and
            // a parameter record range. The range is OffsetDSNr, which then advances by the length
            // of the parameter block.
            IPropertyContainer baseAddressObject = GetBaseAddressCore(submodule, this.InterfaceSubmodule, inputAddressIsTheFirstInAddressTable);
            if (addressObj == baseAddressObject)
            {
                addressBlock.LogicalBaseAddress = 1;
                int length = this.GetParamDataLength(submodule);
                if (length > 0)
                {
                    addressBlock.ParameterDS = this.OffsetDSNr;
                    this.OffsetDSNr += length;
                }
            }
            
            // When a consistency unit is known for multi-byte data, the record mapping is dropped
            // again in favour of that unit.
            if (addressBlock.VirtualAddressLength > 1)
            {
                addressBlock.ConsistencyUnit = this.GetConsistencyUnit(submodule, ioType);
                if (addressBlock.ConsistencyUnit > 0)
                {
                    addressBlock.DSNr = m_NoDSMapping;
                }
            }

            return addressBlock;
        }

        private void SetAddressBlockParameters(ref AddressTableEntryStruct addressBlock, AddressSetter currentAddressSetter, int virtualAddress, int length, bool vgaGenerationForIOXSDisabled, IoIdentifier dataReference)
        {
            addressBlock.VirtualAddress = virtualAddress;
            addressBlock.VirtualAddressLength = length;
            addressBlock.VirtualAddressIOPS = 0xFFFF;
            addressBlock.VirtualAddressIOCS = 0xFFFF;
            if(!vgaGenerationForIOXSDisabled)
            {
                currentAddressSetter(ref addressBlock, length);
            }

            this.SetIODataReference(ref addressBlock, virtualAddress, dataReference);

            if (this.GetBlockVersion(0) == 256)
            {
                addressBlock.IOCSReferenceV100 = 0;
            }
            else
            {
                addressBlock.IOCSReferenceV102 = 0;
            }
        }

        /// <summary>
        /// Sets the data reference.
        /// </summary>
        /// <param name="addressBlock">The address block.</param>
        /// <param name="virtualAddress">The virtual address.</param>
        /// <param name="dataReference">The data reference.</param>
        private void SetIODataReference(ref AddressTableEntryStruct addressBlock, int virtualAddress, IoIdentifier dataReference)
        {
            // HSP0151171  S120 DP V1.0 - temporary skip of additional inputs fix for "further cleanup on SDB"
            if (addressBlock.SlotNumber == 0)
            {
                this.m_IODataReference = 1;
                this.m_FrameOffsetVGAOutput = 0;
            }

            // 0xFFFF means no virtual address was given, and such a block never gets an IO data
            // reference.
            if (virtualAddress == 0xFFFF)
            {
                addressBlock.IODataReference = 0;
                return;
            }

            if (virtualAddress != 0xFFFF && dataReference == IoIdentifier.Output)
            {
                int multicastMaxOutputLength = ((IConfigObject)this.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);
                
                // The running frame fill includes each block's data length plus its IOPS byte.
                // When adding the next output block would push the fill past
                // PnMulticastMaxOutputLength (768 bytes if unset), a new IO data reference starts
                // and the fill restarts at this block. Example: with 768, a fill of 760 followed
                // by 8 data bytes and 1 IOPS byte gives 769, so the reference goes from 1 to 2 and
                // the fill becomes 9.
                if (m_FrameOffsetVGAOutput +
                    addressBlock.VirtualAddressLength +
                    addressBlock.VirtualAddressIOPSLength <= multicastMaxOutputLength)
                {
                    m_FrameOffsetVGAOutput += addressBlock.VirtualAddressLength;
                    m_FrameOffsetVGAOutput += addressBlock.VirtualAddressIOPSLength;
                }
                else
                {
                    this.m_IODataReference++;
                    m_FrameOffsetVGAOutput = addressBlock.VirtualAddressLength;
                    m_FrameOffsetVGAOutput += addressBlock.VirtualAddressIOPSLength;
                }
                addressBlock.IODataReference = this.m_IODataReference;
                return;
            }

            // Every mapped input block shares IO data reference 1; only output blocks are spread
            // over several frames.
            if (virtualAddress != 0xFFFF && dataReference == IoIdentifier.Input)
            {
                addressBlock.IODataReference = 1;
                return;
            }

            addressBlock.IODataReference = 0;
        }

        /// <summary>
        /// Calculates the DS number.
        /// </summary>
        /// <param name="addressLength">Length of the address.</param>
        /// <param name="ioType">Type of the io.</param>
        /// <returns>DS number</returns>
        public int CalculateDSNumber(int addressLength, IoType ioType)
        {
            // Lengths of 1, 2 or 4 bytes never get a record mapping.
            if (addressLength == 1 || addressLength == 2 || addressLength == 4)
            {
                return m_NoDSMapping;
            }

            int cpuConsistencyDataRange;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            int maxConsistencyDataRange = 0;
            if (this.InterfaceSubmoduleSender != null)
            {
                maxConsistencyDataRange = this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<int>("PnIoMaxConsistencyDataRange", accessCode, 0);
                if (!accessCode.IsOkay)
                {
                    maxConsistencyDataRange = m_NoDSMapping;
                }
            }

            IConfigObject commandSubmodule = NavigationUtilities.GetCpu(this.InterfaceSubmoduleSender);
            if (commandSubmodule == null)
            {
                cpuConsistencyDataRange = m_NoDSMapping;
            }
            else
            {
                cpuConsistencyDataRange = commandSubmodule.AttributeAccess.GetAnyAttribute<int>("MaxConsistencyDataRange", accessCode.GetNew(), 0);
                if (!accessCode.IsOkay)
                {
                    cpuConsistencyDataRange = m_NoDSMapping;
                }
            }

            // Data longer than the smaller of the sender's and the CPU's consistency ranges is
            // mapped to the next input or output record number, and that counter is then
            // incremented. Shorter data is marked as extended consistency (254). A range attribute
            // that cannot be read counts as 255. If there is no sender, the sender range stays 0,
            // so every length other than 1, 2 or 4 takes a record number.
            if (addressLength > Math.Min(cpuConsistencyDataRange, maxConsistencyDataRange))
            {
                int dsNr = 0;
                if (ioType == IoType.Input)
                {
                    dsNr = this.InputDSNr++;
                }
                else if (ioType == IoType.Output)
                {
                    // Any type other than Input or Output returns record number 0 and advances no
                    // counter.
                    dsNr = this.OutputDSNr++;
                }
                return dsNr;
            }

            return m_ExtendedConsistency;
        }

        /// <summary>
        /// Gets the consistency unit.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="ioType">Type of the io.</param>
        /// <returns>The consistency unit.</returns>
        public int GetConsistencyUnit(IConfigBase submodule, IoType ioType)
        {
            DataItemTypes attribValue = DataItemTypes.Overall;

            AttributeAccessCode accessCode = new AttributeAccessCode();
            string attributeName = ioType == IoType.Input ? "PnSubmoduleInputDataItemTypes" : "PnSubmoduleOutputDataItemTypes";
            string allDataItems = submodule.AttributeAccess.GetAnyAttribute<string>(attributeName, accessCode, string.Empty);
            if (accessCode.IsOkay)
            {
                // Only the first non-empty item of the semicolon list decides the consistency
                // unit. Unknown codes keep Overall (0).
                string[] arrFields = allDataItems.Split(new[] { ';' });
                string dataItemType = String.Empty;

                foreach (string attrVal in arrFields)
                {
                    if (string.IsNullOrEmpty(dataItemType))
                    {
                        dataItemType = attrVal;
                    }
                }

                switch (dataItemType)
                {
                    case "2":
                    case "5":
                        attribValue = DataItemTypes.DIT8;
                        break;
                    case "3":
                    case "6":
                        attribValue = DataItemTypes.DIT16;
                        break;
                    case "4":
                    case "7":
                        attribValue = DataItemTypes.DIT32;
                        break;
                    case "55":
                    case "56":
                        attribValue = DataItemTypes.DIT64; // Other SDV 64bit  HSP0155655; IEEE Floating,Float64; 
                        break;
                }
            }

            // Virtual submodules on a SystemHMI interface always use an 8-bit unit.
            if (VirtualObjectsUtility.IsVirtualSubmodule(submodule.ConfigObject) && Subtype.IsSystemHMI(InterfaceSubmodule))
            {
                attribValue = DataItemTypes.DIT8;
            }

            return (int)attribValue;
        }

        /// <summary>
        /// Generates the dap block.
        /// </summary>
        /// <param name="addressBlock">The address block.</param>
        /// <returns>DAP block</returns>
        public byte[] GenerateDapBlock(byte[] addressBlock)
        {
            AddressTableEntryStruct tempAddressBlock = new AddressTableEntryStruct();
            tempAddressBlock.CopyData(addressBlock, tempAddressBlock.ByteArray);

            // A DAP block copies an address entry with subslot 0xFFFF and with all references
            // cleared.
            tempAddressBlock.SubslotNumber = 0xFFFF;

            tempAddressBlock.IODataReference = 0;
            tempAddressBlock.IOCSReferenceV102 = 0;
            tempAddressBlock.IOCSReferenceV100 = 0;

            return tempAddressBlock.ByteArray;
        }

        #endregion

        #region IO Assignment
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        protected virtual IDictionary<ObjectId, List<ARConfigSubslotStruct>> ConfigData
        {
            get { return m_ConfigData; }
            set { m_ConfigData = value; }
        }

        /// <summary>
        /// Initialize sub slot config data
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        private void InitializeConfigData(int stationNumber)
        {
            if(this.ConfigData == null)
            {
                this.ConfigData = new Dictionary<ObjectId, List<ARConfigSubslotStruct>>();
            }
            else
            {
                this.ConfigData.Clear();
            }

            bool bAPDU = this.IsAPDUController();

            foreach (ICoreObject moduleCore in PnDxUtility.GetVirtualModules(PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, this.InterfaceSubmodule.CoreObject)))
            {
                List<ARConfigSubslotStruct> subslotConfigData = new List<ARConfigSubslotStruct>();
                IConfigBase virtualModule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(moduleCore);

                bool isInOutOrDiag = SdbUtility.HasModuleInOutOrDiagAddress(virtualModule);
                if (isInOutOrDiag && !DeviceItemType.IsVirtual(virtualModule))
                {
                    ARConfigSubslotStruct subslotData = this.CreateSubslotData(virtualModule, false, bAPDU);
                    if (subslotData != null)
                    {
                        subslotConfigData.Add(subslotData);
                    }
                }

                IList<IConfigBase> subModules = this.GetSubmodulesInternal(virtualModule);
                

                ////add Dummy submodule if no submodules are present in module and no slot based diagnostic
                if((subModules.Count == 0) && (!isInOutOrDiag))
                {
                    ARConfigSubslotStruct subslotData = this.CreateSubslotData(virtualModule, true, bAPDU);
                    if (subslotData != null)
                    {
                        subslotConfigData.Add(subslotData);
                    }
                }
                else
                {
                    foreach (IConfigBase submoduleConfigObj in subModules)
                    {
                        ARConfigSubslotStruct subslotData = this.CreateSubslotData(submoduleConfigObj, false, bAPDU);
                        if (subslotData != null)
                        {
                            subslotConfigData.Add(subslotData);
                        }
                    }
                }

                this.ConfigData.Add(moduleCore.Id, subslotConfigData);
            }
        }

        /// <summary>
        /// Gets the configuration subslot data.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="submodule">The submodule.</param>
        /// <param name="api">The api.</param>
        /// <param name="subslotNumber">The subslot number.</param>
        /// <returns>The by array.</returns>
        public virtual byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber)
        {
            subslotNumber = ((IConfigBase)submodule).AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", new AttributeAccessCode(), 1);
            IConfigBase m = (IConfigBase)module;
            // If no subslot matches both the number and the API, an empty array is returned.
            if (this.ConfigData.ContainsKey(m.CoreObject.Id))
            {
                foreach (ARConfigSubslotStruct data in this.ConfigData[m.CoreObject.Id])
                {
                    if (data.SubslotNumber == subslotNumber && data.API == api)
                    {
                        return data.ByteArray;
                    }
                }
            }

            return new byte[] { };
        }

        /// <summary>
        /// Creates the name of the subslot data.
        /// </summary>
        /// <param name="submodule">The submodule.</param>
        /// <param name="isDummySubmodule">Dummy Flag to insert dummy submodule if faulty</param>
        /// <param name="isAPDUController">APDU flag from controller</param>
        /// <returns>ARConfigSubslotStruct</returns>
        protected virtual ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool isDummySubmodule, bool isAPDUController)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ARConfigSubslotStruct subslotData = new ARConfigSubslotStruct();
            subslotData.DiscardIOXS = 1;                            // Discard IO - bit 0: Consumer: discard alls IO.PS and IO.CS of CR elements provided in this AR, but not indicated in this config        
            subslotData.SubslotNumber = isDummySubmodule ? 1 : submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode, 1);      // subslot number, 1..n
            subslotData.SubmoduleIdentNr = 0;
            subslotData.API = submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", accessCode.GetNew(), 0);

            ARConfigSubslotDataStruct dataInfo = new ARConfigSubslotDataStruct();

            dataInfo.IOPSLength = 0;    // IO.PS Length -  Set to 0 if not Supported"
            dataInfo.IOCSLength = 0;    // IO.CS Length -  Set to 0 if not Supported "

            IoType ioType = (IoType) submodule.AttributeAccess.GetAnyAttribute<int>("IoType", accessCode.GetNew(), 0);

            switch (ioType)
            {
                case IoType.Output:
                    subslotData.SubmoduleType = (int)SubmoduleType.OutputData;           // Output data only
                    dataInfo.DataDescriptionType = (int)DataType.Output;                        // 0: Output data
                    dataInfo.DataLength = submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", accessCode.GetNew(), 0); // Data Length and Descriptor of IO data, word count of the data provided by Command
                    dataInfo.IOPSLength = 1;               // IO.PS Length - 1: IO.PS used
                    subslotData.DiscardIOXS = 0;               // 0: IOXS not discarded by Consumer
                    subslotData.AddSubmoduleData(dataInfo);
                    break;
                case IoType.Input:
                    subslotData.SubmoduleType = (int)SubmoduleType.InputData;            // Input data only
                    dataInfo.DataDescriptionType = (int)DataType.Input;                         // 1: Input data
                    // An input submodule with an input range of 0 is reported as carrying no data
                    // but keeps its IOPS.
                    int inAddressRange = submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", accessCode.GetNew(), 0); // Data Length and Descriptor of IO data, word count of the data provided by Command
                    dataInfo.DataLength = inAddressRange;

                    if (inAddressRange == 0)
                    {
                        subslotData.SubmoduleType = (int)SubmoduleType.NoData;
                    }

                    dataInfo.IOPSLength = 1;               // IO.PS Length - 1: IO.PS used
                    subslotData.DiscardIOXS = 0;               // 0: IOXS not discarded by Consumer
                    subslotData.AddSubmoduleData(dataInfo);
                    
                    break;
                case IoType.InputOutput:
                    {
                        subslotData.SubmoduleType = (int)SubmoduleType.InputOutputData;      // Input and output data
                        SortOrder sortOrder = isAPDUController ? SortOrder.APDU : SortOrder.IO;
                        foreach (IPropertyContainer addressObj in SdbUtility.GetAddressObjectsSorted(submodule, sortOrder, false/*busIsolation*/))
                        {
                            dataInfo = new ARConfigSubslotDataStruct();
                            dataInfo.IOPSLength = 0;    // IO.PS Length -  Set to 0 if not Supported"
                            dataInfo.IOCSLength = 0;    // IO.CS Length -  Set to 0 if not Supported "                       
                            IoType ioTypes = AddressDataExtension.GetIoType(addressObj);
                            if (ioTypes == IoType.Input)
                            {
                                dataInfo.DataDescriptionType = (int)DataType.Input;
                                dataInfo.DataLength = submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", accessCode.GetNew(), 0);
                            }
                            else if (ioTypes == IoType.Output)
                            {
                                dataInfo.DataDescriptionType = (int)DataType.Output;
                                dataInfo.DataLength = submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", accessCode.GetNew(), 0);
                            }

                            subslotData.AddSubmoduleData(dataInfo);
                        }

                        break;
                    }
                default:
                    {
                        if (ioType == IoType.Diagnosis)
                        {
                            subslotData.SubmoduleType = (int)SubmoduleType.NoData;   //No  Data - Pseudo                            
                            dataInfo.DataDescriptionType = (int)DataType.Input;                 //Input - Data                          
                            dataInfo.DataLength = 0;

                            subslotData.AddSubmoduleData(dataInfo);
                        }
                    }

                    break;
            }

            return subslotData;
        }

        #endregion

        #region IO Communication Relation
        /// <summary>
        /// Gets or sets the Previous Slot Number.
        /// </summary>
        private int PreviousSlotNumber { get; set; }

        /// <summary>
        /// Gets or sets the IOCR Offset.
        /// </summary>
        /// <value>
        /// The offset for the IOCR.
        /// </value>
        protected int OffsetIOCR { get; set; }

        /// <summary>
        /// Gets or sets the IOData Offset.
        /// </summary>
        /// <value>
        /// The offset for the IOData.
        /// </value>
        protected int OffsetIOData { get; set; }

        /// <summary>
        /// To initialize before start IO Configuration.
        /// </summary>
        private void InitializeIOEntries()
        {
            // These offsets and the first-module flag must be reset before the IOCR entries of a
            // new station are built.
            this.OffsetIOCR = 0;
            this.OffsetIOData = 0;
            this.isFirstModuleOfDevice = false;
        }

        /// <summary>
        /// Gets the IOCR Entry.
        /// </summary>
        /// <param name="input">A boolean value indicating wether or not Input or Ouput has to be configured.</param>
        /// <param name="withAPI">if set to <c>true</c> [with API].</param>
        /// <returns>Byte Array.</returns>
        public IList<byte[]> GetCREntry(bool input, bool withAPI)
        {
            IList<IOCRStruct> cRCRBlockList = this.CalculateIOCRBlock(input, withAPI);
            IList<byte[]> cRCRBlockBytesList = new List<byte[]>();
            foreach (IOCRStruct cRCRBlock in cRCRBlockList)
            {
                cRCRBlockBytesList.Add(cRCRBlock.ByteArray);
            }

            return cRCRBlockBytesList;
        }

        /// <summary>
        /// Gets the CR Multicast Entry
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        /// <returns>Byte Array.</returns>
        public IList<byte[]> GetCRMulticastEntry(int stationNumber)
        {
            IList<IOCRMCStruct> cRMCBlockList = this.CalculateCRMulticastBlock(stationNumber);
            IList<byte[]> cRMCBlockByteList = new List<byte[]>();
            foreach (IOCRMCStruct cRMCBlock in cRMCBlockList)
            {
                cRMCBlockByteList.Add(cRMCBlock.ByteArray);
            }

            return cRMCBlockByteList;
        }

        /// <summary>
        /// Calculate the IOCR Block.
        /// </summary>
        /// <param name="isProvider">A boolean value indicating wether or not Input or Output has to be configured.</param>
        /// <param name="withAPI">if set to <c>true</c> [with API].</param>
        /// <returns>IOCR Block List</returns>
        /// <exception cref="PNFunctionsException">Thrown when no frame data is found or
        /// when the IOCR entry could not be read from the frame data.</exception>
        private IList<IOCRStruct> CalculateIOCRBlock(bool isProvider, bool withAPI)
        {
            IList<IPnFrameData> pnFrameDataList = new List<IPnFrameData>();
            bool calculateFrom2ndConnector = false;

            ICoreObject virtualDevice = null;
            ICoreObject theVirtualDevice = null;
            ICoreObject moduleOfVirtualDevice = null;

            IList<IOCRStruct> calculatedCR = new List<IOCRStruct>();

            virtualDevice = PnDxUtility.GetVirtualDeviceFromStationNumber(this.StationNumber, this.InterfaceSubmodule.CoreObject);
            if (virtualDevice != null)
            {
                IConfigBaseData configBaseData = virtualDevice.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;
                bool deviceItemType = configBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0");
                if (isProvider && deviceItemType)
                {
                    pnFrameDataList = PnDxUtility.GetPnFrameDataList(this.InterfaceSubmodule.ConfigObject, null, true, false);
                }
                else
                {
                    calculateFrom2ndConnector = true;
                }
            }

            IConfigBase theVirtualModule = null;
            IConfigBase theInterfaceSubmodule = null;

            if (calculateFrom2ndConnector)
            {
                // 1 port station:
                theVirtualDevice = PnDxUtility.GetPartnerVirtualDevice(virtualDevice);
                if (theVirtualDevice != null)
                {
                    moduleOfVirtualDevice = theVirtualDevice.GetParent();

                    if (moduleOfVirtualDevice != null)
                    {
                        bool useLowerSlot = true; 
                        theVirtualModule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(moduleOfVirtualDevice);
                        theInterfaceSubmodule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDevice);
                        pnFrameDataList = PnDxUtility.GetPnFrameDataList(theVirtualModule, theInterfaceSubmodule, true, useLowerSlot);
                    }
                }
            }

            if (pnFrameDataList == null || pnFrameDataList.Count == 0)
            {
                string message = "Could not find any PnFrameData objects aggregated on the device interface submodule.";
                string details1 = isProvider ? "isProvider is TRUE" : "isProvider is false";
                string details2 = theInterfaceSubmodule == null ? "virtualDevice is NULL" : "virtualDevice exists";
                string details3 = theVirtualDevice == null ? "theVirtualDevice is NULL" : "theVirtualDevice exists";
                string details4 = theVirtualModule == null ? "theSenderInterface is NULL" : "theSenderInterface exists";
                string details5 = pnFrameDataList == null ? "pnFrameDataList is NULL" : "pnFrameDataList.Count == 0";
                throw new PNFunctionsException(string.Format("{0}; {1}; {2}; {3}; {4}; {5}", message, details5, details1, details2, details3, details4));
            }

            int lIOCR_Reference = 0;
            IPnFrameData pnFrameData = null;

            foreach (IPnFrameData aPNFrameDataObject in pnFrameDataList)
            {
                // Only frames with direction 1 produce an IOCR. The IOCR reference counts these
                // frames from 1 and doubles as the frame number for module selection.
                if (aPNFrameDataObject.FrameDirection == 1ul)
                {
                    pnFrameData = aPNFrameDataObject;
                    if (pnFrameData == null)
                    {
                        throw new PNFunctionsException("Could not find the PnFrameData object with the given frame direction.");
                    }

                lIOCR_Reference++;
                IMethodData actionData = this.InterfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                actionData.Name = "GetDxIOCREntry";
                actionData.Arguments.Add("PnFrameData", pnFrameData);
                actionData.Arguments.Add("PnFrameData2", isProvider.ToString());
                ((IConfigObject)this.InterfaceSubmodule).BaseActions.CallMethod(actionData);
                if (!((bool)actionData.ReturnValue))
                {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                // The update time is the local reduction ratio multiplied by the send clock
                // factor, for example 4 × 32 = 128. It is stored on the first IO device connector,
                // if one exists.
                long UpdateTime = pnFrameData.DeviceLocalReductionRatio * pnFrameData.SendClockFactor;
                ////go to ioDeviceConnector to update IODeviceConnectorSD to keep a track of SdbUpdatetime defined by frame Data
                var ioCon = InterfaceSubmodule.HwcnBasicsFacade.LinkNavigator.GetObjects(this.InterfaceSubmodule.CoreObject, Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetIODeviceConnector");
                if ((ioCon != null) && (ioCon.Count > 0))
                {
                    ((IConfigObject)this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(ioCon[0])).AttributeAccess.SetAnyAttribute<long>("PnIoSdbUpdateTime", UpdateTime);
                }

                IOCRStruct iOCRBlockObject = new IOCRStruct();
                iOCRBlockObject.SetIOCREntry(actionData.Arguments["IOCREntry"] as byte[]);
                iOCRBlockObject.Version = 0x0100;
                iOCRBlockObject.IOCRReference = lIOCR_Reference;
                iOCRBlockObject.Ethertype = 0x8892;
                iOCRBlockObject.IOCRUserPriority = 6;
                
                if (withAPI)
                {
                    IOCRSubblockStruct iOCRSubBlockObject = new IOCRSubblockStruct();
                    if (this.APIs == null)
                    {
                        // The APIs are collected on first use if none have been gathered yet.
                        this.GetAPIs();
                    }

                    iOCRSubBlockObject.APICount = this.APIs.Count;
                    bool isAPDUController = this.IsAPDUController();
                    foreach (uint api in this.APIs)
                    {
                        byte[] relatedIOEntries = this.CreateRelatedIOEntries(pnFrameData, lIOCR_Reference, api, isAPDUController);
                        iOCRSubBlockObject.AddAPI(relatedIOEntries);
                    }

                    iOCRBlockObject.AddSubblock(iOCRSubBlockObject.ByteArray);
                }

                    calculatedCR.Add(iOCRBlockObject);
                }
            }

            return calculatedCR;
        }

        /// <summary>
        /// Gets the appropriate IO modules, converts the identifier in an address and sets it
        /// in the particular IOBlock.
        /// </summary>
        /// <param name="modules">A list of modules.</param>
        /// <param name="frameNumber">Frame number.</param>
        /// <param name="frameDataLength">Length of the frame data.</param>
        /// <returns>The appropriate modules.</returns>
        protected virtual IList<IConfigBase> GetAppropriateModules(IList<IConfigBase> modules, int frameNumber, long frameDataLength)
        {
            List<IConfigBase> appropriateModules = new List<IConfigBase>();
            if (modules == null)
            {
                return appropriateModules;
            }

            PnDxHelper cHelper = new PnDxHelper();
            int multicastMaxOutputLength = ((IConfigObject)this.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);

            int minimalIOBorder;
            // Frame 0 starts at border 0. Each later frame starts at the accumulated
            // length of the previous frames. A module is selected when its running IO+IOPS total
            // falls inside (min, min + frame length]. Example: with frame lengths 40 and 40, frame
            // 1 takes totals from 41 to 80. Diagnostic modules go only to frame 0.
            if (frameNumber == 0)
            {
                minimalIOBorder = multicastMaxOutputLength * frameNumber;
                this.previousFrameOffset = (int)frameDataLength;
            }
            else
            {
                minimalIOBorder = this.previousFrameOffset;
                this.previousFrameOffset = this.previousFrameOffset + (int)frameDataLength;
            }
            int maximalIOBorder = minimalIOBorder + (int)frameDataLength;
            int actualIOLength = 0;

            foreach (IConfigBase module in modules)
            {
                ICoreObject virtualSubmodule = PnDxUtility.GetVirtualSubmodule(module.CoreObject);

                if (PnDxUtility.IsDiagnostic(virtualSubmodule))
                {
                    if (frameNumber == 0)
                    {
                        appropriateModules.Add(module);
                    }
                }
                else
                {
                    actualIOLength = actualIOLength + cHelper.GetAddressLength(virtualSubmodule, false) + 1;//IO+IOPS
                    
                    if(actualIOLength > minimalIOBorder && actualIOLength <= maximalIOBorder)
                    {
                        appropriateModules.Add(module);
                    }
                }
            }

            return appropriateModules;
        }

        /// <summary>
        /// Calculates the CR Multicast Block.
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        /// <returns>List of multicast blocks</returns>
        /// <exception cref="PNFunctionsException">Thrown when no frame data is found for the virtual device.</exception>
        private IList<IOCRMCStruct> CalculateCRMulticastBlock(int stationNumber)
        {
            IList<IPnFrameData> pnFrameDataList = new List<IPnFrameData>();

            IList<IOCRMCStruct> calculatedCR = new List<IOCRMCStruct>();
            ICoreObject parentInterface = null;
            ICoreObject theVirtualDevice = null;
            ICoreObject theParentInterface = null;
            IConfigBase theSenderModule = null;

            ICoreObject virtualDevice = PnDxUtility.GetVirtualDeviceFromStationNumber(stationNumber, this.InterfaceSubmodule.CoreObject);
            if (virtualDevice != null)
            {
                IConfigBaseData configBaseData = virtualDevice.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;
                IConfigBase theInterfaceSubmodule = null;
                if (configBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceReceiver_1.0"))
                {
                    // the next provider has to be found via "partner".
                    theVirtualDevice = PnDxUtility.GetPartnerVirtualDevice(virtualDevice);
                    if (theVirtualDevice != null)
                    {
                        theParentInterface = theVirtualDevice.GetParent();

                        if (theParentInterface != null)
                        {
                            bool useLowerSlot = true;
                            IConfigBase partnerSenderModule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(theParentInterface);
                            theInterfaceSubmodule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDevice);
                            pnFrameDataList = PnDxUtility.GetPnFrameDataList(partnerSenderModule, theInterfaceSubmodule, true, useLowerSlot);
                        }
                    }
                }
                else
                {
                    parentInterface = virtualDevice.GetParent();
                    if (parentInterface != null)
                    {
                        bool useLowerSlot = true;
                        theSenderModule = this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(parentInterface);
                        pnFrameDataList = PnDxUtility.GetPnFrameDataList(theSenderModule.ConfigObject, null, true, useLowerSlot);
                    }
                }

                if (pnFrameDataList == null || pnFrameDataList.Count == 0)
                {
                    string message = "Could not find any PnFrameData objects aggregated on the device interface submodule.";
                    string details1 = (virtualDevice == null) ? "virtualDevice is NULL" : "virtualDevice exists";
                    string details2 = (theSenderModule == null) ? "theInterface is NULL" : "theInterface exists";
                    string details3 = (pnFrameDataList == null) ? "pnFrameDataList is NULL" : "pnFrameDataList.Count == 0";
                    throw new PNFunctionsException(string.Format("{0}; {1}; {2}; {3}", message, details3, details1, details2));
                }

                int lIOCR_Reference = 0;
                foreach (IPnFrameData pnFrameData in pnFrameDataList)
                {
                    if (pnFrameData.FrameDirection == 1ul)
                    {
                        if (pnFrameData == null)
                        {
                            throw new PNFunctionsException("Could not find the PnFrameData object with the given frame direction.");
                        }

                        lIOCR_Reference++;

                        IOCRMCStruct mCBlockObject;

                        if (configBaseData.ConfigObjectTypeName.Equals("DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0"))
                        {
                            mCBlockObject = new IOCRMCStruct(24);
                            mCBlockObject.MIOCR_Reference = lIOCR_Reference;
                            mCBlockObject.IOCRMulticastAddress = this.GetIOCRMulticastAddress();
                            mCBlockObject.MProviderAddressResolutionPropertiesProtocol = 0;
                            mCBlockObject.MProviderAddressResolutionPropertiesFactor = 0;
                            mCBlockObject.MCITimeoutFactor = 0u;
                            mCBlockObject.MProviderStationNameLength = 0; // if it is a sender        
                        }
                        else
                        {
                            string nameOfStationa = string.Empty;
                            ICoreObject aCoreObj = PnDxUtility.GetPartnerVirtualDevice(virtualDevice).GetParent();
                            if (aCoreObj != null)
                            {
                                PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(this.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(aCoreObj), out nameOfStationa);
                            }

                            byte[] mProviderStationName = this.CalculateProviderStationName(nameOfStationa);
                            // Block size is 21 fixed bytes plus the name, rounded up to a multiple
                            // of 4. Example: a 10-byte name gives (21+10+3+1)/4*4 = 32.
                            mCBlockObject = new IOCRMCStruct((21 + mProviderStationName.Length + 3 + 1) / 4 * 4); // -> multiple of 4 byte long
                            mCBlockObject.MIOCR_Reference = lIOCR_Reference;
                            mCBlockObject.IOCRMulticastAddress = this.GetIOCRMulticastAddress();
                            mCBlockObject.MProviderAddressResolutionPropertiesProtocol = 2;
                            mCBlockObject.MProviderAddressResolutionPropertiesFactor = 1;
                            mCBlockObject.MCITimeoutFactor = 3u;
                            this.SetMProviderStationName(ref mCBlockObject, mProviderStationName);
                        }

                        calculatedCR.Add(mCBlockObject);
                    }
                }
            }

            return calculatedCR;
        }

        /// <summary>
        /// Calculate Provider Station name
        /// </summary>
        /// <param name="mProviderStationName">station name</param>
        /// <returns>byte array</returns>
        private byte[] CalculateProviderStationName(string mProviderStationName)
        {
            byte[] tempMProviderStationName = Encoding.ASCII.GetBytes(mProviderStationName);
            // Names longer than 127 ASCII bytes are cut to 127.
            if (tempMProviderStationName.Length > 127)
            {
                byte[] truncatedMProviderStationName = new byte[127];
                for (int index = 0; index < 127; index++)
                {
                    truncatedMProviderStationName[index] = tempMProviderStationName[index];
                }

                return truncatedMProviderStationName;
            }

            return tempMProviderStationName;
        }

        /// <summary>
        /// Sets the MProvider StationName.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="mProviderStationName">The MProvider StationName.</param>
        private void SetMProviderStationName(ref IOCRMCStruct block, byte[] mProviderStationName)
        {
            block.MProviderStationNameLength = mProviderStationName.Length;
            for (int i = 0; i < mProviderStationName.Length; i++)
            {
                // The name bytes start at offset 22, right after the name-length field.
                block.ByteArray[21 + i + 1] = mProviderStationName[i];
            }
        }

        /// <summary>
        /// Gets IOCR Multicast Address
        /// </summary>
        /// <returns>Byte array</returns>
        private byte[] GetIOCRMulticastAddress()
        {
            byte[] iOCRMulticastAddress = new byte[] { 0x01, 0x0e, 0xcf, 0x00, 0x01, 0x01 };
            return iOCRMulticastAddress;
        }

        /// <summary>
        /// Create Related IO Entries
        /// </summary>
        /// <param name="frameData">Frame ID.</param>
        /// <param name="frameNumber">Frame Number.</param>
        /// <param name="api">AP Index</param>
        /// <param name="isAPDU">Is APDU</param>
        /// <returns>Create Related IO Entries</returns>
        protected virtual byte[] CreateRelatedIOEntries(IPnFrameData frameData, int frameNumber, uint api, bool isAPDU)
        {
            IOCRAPISubblockStruct iOCRRelatedSubBlockObject = new IOCRAPISubblockStruct();

            iOCRRelatedSubBlockObject.API = api;

            IList<IConfigBase> configMOdules = PnNavigationUtility.GetModulesFromCoreObjectsSorted(this.Modules, this.InterfaceSubmodule);
            IList<IConfigBase> modules = GetAppropriateModules(configMOdules, frameNumber - 1, frameData.DataLength);

            foreach (IConfigBase module in modules)
            {
                AttributeAccessCode moduleAttribAccessCode = new AttributeAccessCode();

                int slotNumber = ((IConfigObject)module).AttributeAccess.GetAnyAttribute<int>("PositionNumber", moduleAttribAccessCode, 0);

                bool isInOutOrDiag = SdbUtility.HasModuleInOutOrDiagAddress(module);
                if (isInOutOrDiag && !DeviceItemType.IsVirtual(module))
                {
                    uint moduleAPI = ((IConfigObject)module).AttributeAccess.GetAnyAttribute<uint>("PnAPI", moduleAttribAccessCode.GetNew(), 0);
                    if (moduleAPI == api)
                    {
                        this.CreateRelatedEntries(module, slotNumber, 1, frameData, iOCRRelatedSubBlockObject, isAPDU);
                    }
                }

                IList<IConfigBase> subModules = this.GetSubmodulesInternal(module);
                ////if no submodules present and if no slot based diagnostic present then add default dummy submodule
                if((subModules.Count == 0) && (!isInOutOrDiag))
                {
                    uint moduleAPI = ((IConfigObject)module).AttributeAccess.GetAnyAttribute<uint>("PnAPI", moduleAttribAccessCode.GetNew(), 0);
                    if (moduleAPI == api)
                    {
                        this.CreateRelatedEntries(module, slotNumber, 1, frameData, iOCRRelatedSubBlockObject, isAPDU);
                    }
                }
                else
                {
                    foreach (IConfigBase submodule in subModules)
                    {
                        int subslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", moduleAttribAccessCode.GetNew(), 1);

                        uint moduleAPI = ((IConfigObject)submodule).AttributeAccess.GetAnyAttribute<uint>("PnAPI", moduleAttribAccessCode.GetNew(), 0);
                        if (moduleAPI == api)
                        {
                            if (!PnDxUtility.IsDiagnostic(submodule) && !PnDxUtility.IsOutput(submodule))
                            {
                                ICoreObject partnerSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(submodule.CoreObject);
                                IConfigBase partnerSubmoduleConfigObj = submodule.HwcnBasicsFacade.GetConfigObject(partnerSubmodule);
                                
                                int previousLength = -1;

                                ////CR Multicast Consumer Support (CRMC)
                                previousLength = PnDxUtility.GetPreviousPartnersLength(partnerSubmoduleConfigObj, submodule, ref this.isFirstModuleOfDevice);

                                this.CreateRelatedEntries(submodule, slotNumber, subslotNumber, frameData, iOCRRelatedSubBlockObject, isAPDU, previousLength);
                            }
                            else
                            {
                                this.CreateRelatedEntries(submodule, slotNumber, subslotNumber, frameData, iOCRRelatedSubBlockObject, isAPDU);
                            }
                            
                        }
                    }
                }
            }

            return iOCRRelatedSubBlockObject.ByteArray;
        }

        /// <summary>
        /// Creates the related entries.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="subslotNumber">The sub slot number.</param>
        /// <param name="frameData">The frame data.</param>
        /// <param name="api">The API.</param>
        /// <param name="bAPDUController">if set to <c>true</c> [b API DU controller].</param>
        /// <param name="length">The Length value.</param>
        public virtual void CreateRelatedEntries(IConfigBase module, int slotNumber, int subslotNumber, IPnFrameData frameData, IOCRAPISubblockStruct api, bool bAPDUController, int length = -1)
        {
            SortOrder sortOrder = bAPDUController ? SortOrder.APDU : SortOrder.IO;
            PnSlcFrameDirection frameDirection = (PnSlcFrameDirection)frameData.FrameDirection;
            bool busIsolation = PnDxUtility.IsDecentralPDEV(this.InterfaceSubmodule);
            IList<IPropertyContainer> addressObjects = SdbUtility.GetAddressObjectsSorted(module, sortOrder, busIsolation);

            foreach (IPropertyContainer addressObj in addressObjects)
            {
                IoType ioType = AddressDataExtension.GetIoType(addressObj);

                // A length passed in, or the one taken from the first address object, is kept for
                // all the following address objects of this element.
                if(length == -1)
                {
                    length = AddressDataExtension.GetLengthInByte(addressObj);
                }
                
                // Input and diagnosis entries occupy their data plus one status byte; output
                // entries occupy only the one status byte.
                if (frameDirection == PnSlcFrameDirection.IoFrameData_FrameToDevice)
                {
                    if (ioType == IoType.Diagnosis || ioType == IoType.Input)
                    {
                        this.CreateRelatedIOEntry(slotNumber, subslotNumber, length + 1, api, ioType, frameData);
                    }
                    else if (ioType == IoType.Output)
                    {
                        this.CreateRelatedIOEntry(slotNumber, subslotNumber, 1, api, ioType, frameData);
                    }
                }
                else if (frameDirection == PnSlcFrameDirection.IoFrameData_FrameToController)
                {
                    if (ioType == IoType.Output)
                    {
                        this.CreateRelatedIOEntry(slotNumber, subslotNumber, 1, api, ioType, frameData);
                    }
                    else if (ioType == IoType.Diagnosis || ioType == IoType.Input)
                    {
                        this.CreateRelatedIOEntry(slotNumber, subslotNumber, length +1, api, ioType, frameData);
                    }
                }
            }

            //// this has to be in place for Backward compatibility for PN Library 1.0
            if (addressObjects.Count == 0)
            {
                if (GeneralUtilities.IsContainerAsomBased(this.InterfaceSubmoduleSender != null ? this.InterfaceSubmoduleSender.CoreObject : null))
                {
                    this.CreateRelatedIOEntry(slotNumber, subslotNumber, 1, api, IoType.Input, frameData);
                }
            }
        }

        /// <summary>
        /// Creates a related IO entry and assigns it to the given subblock.
        /// </summary>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="subslotNumber">The sub slot number.</param>
        /// <param name="length">The length of the entry.</param>
        /// <param name="api">The subblock receiving the entry.</param>
        /// <param name="ioType">The IO type.</param>
        /// <param name="pnFrameData">The frame data.</param>
        protected virtual void CreateRelatedIOEntry(int slotNumber, int subslotNumber, int length, IOCRRelatedSubblockStruct api, IoType ioType, IPnFrameData pnFrameData)
        {
            RelatedIOBlockStruct relatedIOBlock = new RelatedIOBlockStruct();
            relatedIOBlock.SetSlotNumber(slotNumber);
            relatedIOBlock.SetSubslotNumber(subslotNumber);
            PnSlcFrameDirection frameDirection = (PnSlcFrameDirection)pnFrameData.FrameDirection;

            if (frameDirection == PnSlcFrameDirection.IoFrameData_FrameToDevice)
            {
                // Toward the device, every entry is placed at frame offset 0, and the IO data
                // offset only accumulates the length.
                relatedIOBlock.SetFrameOffset(0);
                this.OffsetIOData += length;
                if (ioType == IoType.Output || ioType == IoType.Diagnosis)
                {
                    api.RelatedIOCS = relatedIOBlock;
                }
                else
                {
                    api.RelatedIOData = relatedIOBlock;
                }
            }
            else if (frameDirection == PnSlcFrameDirection.IoFrameData_FrameToController)
            {
                // Toward the controller, slots 0 and 1 start at frame offset 0. Later slots
                // continue at the running IOCR offset unless the slot numbers jump. The running
                // offset returns to 0 when it reaches the multicast maximum or the frame's data
                // length.
                if (slotNumber > 1)
                {
                    if (slotNumber != this.PreviousSlotNumber + 1 && this.OffsetIOCR != 0)
                    {
                        if (ioType == IoType.Input)
                        {
                            relatedIOBlock.SetFrameOffset(length);
                        }

                        if (ioType == IoType.Output)
                        {
                            relatedIOBlock.SetFrameOffset(this.OffsetIOCR);
                        }
                    }
                    else
                    {
                        relatedIOBlock.SetFrameOffset(this.OffsetIOCR);
                    }
                }
                else
                {
                    relatedIOBlock.SetFrameOffset(0);
                }

                if (slotNumber > 0)
                {
                    this.OffsetIOCR += length;
                    int multicastMaxOutputLength = ((IConfigObject)this.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), 768);
                    if (this.OffsetIOCR >= multicastMaxOutputLength || this.OffsetIOCR == pnFrameData.DataLength)
                    {
                        this.OffsetIOCR = 0;
                    }

                    if (ioType == IoType.Input && slotNumber > 1)
                    {
                        if (!this.isFirstModuleOfDevice)
                        {
                            relatedIOBlock.SetFrameOffset(length);
                        }

                        this.isFirstModuleOfDevice = false;
                    }
                }

                if (ioType == IoType.Output || ioType == IoType.Input || ioType == IoType.Diagnosis)
                {
                    api.RelatedIOData = relatedIOBlock;
                }
            }

            this.PreviousSlotNumber = slotNumber;
        }

        #endregion

        #region IPnDeviceSdbStrategyBase members
        /// <summary>
        /// Gets or sets parameter structure.
        /// </summary>
        /// <value>
        /// The generic parameter data.
        /// </value>
        protected virtual IDictionary<IConfigBase, ParameterDataBlockStruct> Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        /// <summary>
        /// Gets the Prm Data.
        /// </summary>
        /// <returns>
        /// Param data
        /// </returns>
        public virtual IList<byte[]> GetParamData()
        {
            return ((ISdbStrategyParameterTableHelper)new SdbStrategyParameterTableHelper()).GetParamData(this.Parameters.Values);
        }

        /// <summary>
        /// To initialize PRM Data for Ient map.
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        public virtual void InitializePrmData(int stationNumber)
        {
            if (this.Parameters == null)
            {
                this.Parameters = new Dictionary<IConfigBase, ParameterDataBlockStruct>();
            }
            else
            {
                this.Parameters.Clear();
            }

            foreach (ICoreObject coreElement in this.Modules)
            {
                if (coreElement != null)
                {
                    IConfigBase theModule = this.InterfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreElement);
                    this.GetParamSlotBlock(theModule);
                    foreach (IConfigBase submodule in this.GetSubmodulesInternal(theModule))
                    {
                        ParameterDatasetStruct isochronousModePrmDataset = null;
                        if (((IConfigObject)this.InterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIsochron", new AttributeAccessCode(), false))
                        {
                            IMethodData isochronousModeData = ((IConfigObject)this.InterfaceSubmodule).ConfigObject.HwcnBasicsFacade.CreateMethodData();
                            isochronousModeData.Name = "GetIsochronousModeData";

                            ((IConfigObject)this.InterfaceSubmodule).BaseActions.CallMethod(isochronousModeData);
                            if (!(bool)isochronousModeData.ReturnValue)
                            {
                                throw new PNFunctionsException("GenericMethod: GetIsochronousModeDatafailed.");
                            }

                            isochronousModePrmDataset = isochronousModeData.Arguments["IsochronousModeDataBlockEntry"] as ParameterDatasetStruct;
                        }

                        this.GetParamSlotBlock(submodule);
                        if (isochronousModePrmDataset != null)
                        {
                            ParameterDataBlockStruct parameterStruct;
                            // The isochronous record is placed first, ahead of any generic records
                            // already collected for the submodule.
                            if (this.Parameters.ContainsKey(submodule))
                            {
                                // Move the generic parameters to the front
                                ParameterDataBlockStruct tempParameterStruct = this.Parameters[submodule];
                                parameterStruct = new ParameterDataBlockStruct(tempParameterStruct.PrmID != null);
                                parameterStruct.AddParamDSBlock(isochronousModePrmDataset);
                                for (int i = 0; i < tempParameterStruct.ParamBlockCount; i++)
                                {
                                    parameterStruct.AddParamDSBlock(tempParameterStruct.GetParamDataset(i));
                                }
                            }
                            else
                            {
                                parameterStruct = new ParameterDataBlockStruct();
                                parameterStruct.AddParamDSBlock(isochronousModePrmDataset);
                            }

                            this.Parameters[submodule] = parameterStruct;

                            // HSP0137741 - GSDML (PI) - "DWORD alignment" on the size of PRM_DataLength
                            int cntPaddingByte = parameterStruct.ToByteArray.Length % 4;
                            if (cntPaddingByte != 0)
                            {
                                parameterStruct.BlockLength += 4 - cntPaddingByte;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the length of the param data.
        /// </summary>
        /// <param name="module"> The train module.</param>
        /// <returns>
        /// The lenth.
        /// </returns>
        public int GetParamDataLength(IConfigBase module)
        {
            if (this.Parameters.ContainsKey(module))
            {
                return this.Parameters[module].BlockLength;
            }

            return 0;
        }

        /// <summary>
        /// Gets the prm slot block.
        /// </summary>
        /// <param name="module">The module.</param>
        private void GetParamSlotBlock(IConfigBase module)
        {
            this.GetSlotBlock(module);
        }

        /// <summary>
        /// Gets the slot block.
        /// </summary>
        /// <param name="module">The module.</param>
        protected virtual void GetSlotBlock(IConfigBase module)
        {
            IMethodData actionData = ((IConfigObject)this.InterfaceSubmodule).ConfigObject.HwcnBasicsFacade.CreateMethodData();
            actionData.Name = "GetSlotBlock";
            actionData.Arguments["SdbVersion"] = 3;
            actionData.Arguments["GetDatasetsAlways"] = 1;

            if (((IConfigObject)module).BaseActions == null)
            {
                return;
            }

            if (!((IConfigObject)module).BaseActions.CallMethod(actionData))
            {
                return;
            }

            if (actionData.ReturnValue == null)
            {
                return;
            }

            byte[] resultData = (byte[])actionData.ReturnValue;
            if (resultData.Length == 0)
            {
                return;
            }

            // Byte 3 of the returned data holds the number of records, and the descriptors start
            // at byte 6. A GSD-based module uses 8-byte descriptors with swapped 16-bit number and
            // length. Other modules use 6-byte descriptors with one-byte number and length.
            int parameterNumber = resultData[3];
            int paramDataStartIndex = 6;

            // HSP0139529: GSD2003 V1.1
            AttributeAccessCode accessCode = new AttributeAccessCode();
            ParameterDataBlockStruct paramDataBlockStruct = new ParameterDataBlockStruct(this.InterfaceSubmoduleSender != null && this.InterfaceSubmoduleSender.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", accessCode, false));
            for (int i = 0; i < parameterNumber; i++)
            {
                ParameterDatasetStruct parameterDataStruct = new ParameterDatasetStruct();

                ushort dsNumber;
                ushort dsLength;
                int offsetToUserData = 6;

                string gsdFileName = module.AttributeAccess.GetAnyAttribute<string>("GSDFileName", accessCode.GetNew(), string.Empty);
                if (accessCode.IsOkay && !string.IsNullOrEmpty(gsdFileName))
                {
                    dsNumber = SdbUtility.GetSwappedUInt16(resultData, paramDataStartIndex + 2);
                    dsLength = SdbUtility.GetSwappedUInt16(resultData, paramDataStartIndex + 4);
                    offsetToUserData = 8;
                }
                else
                {
                    dsNumber = resultData[paramDataStartIndex + 2];
                    dsLength = resultData[paramDataStartIndex + 3];
                }

                int internalSDBDataByteLength;
                if (Subtype.Get(module).System300)
                {
                    // Example: length 6 becomes 8 on System300 (6 + 6 % 4). Other modules are
                    // padded through BufferManager.Alignment.
                    internalSDBDataByteLength = dsLength + dsLength % 4;
                }
                else
                {
                    internalSDBDataByteLength = dsLength + BufferManager.Alignment(dsLength, 4); // Internal SDB format: DataBlock length should be word aligned
                }

                ushort paramDataValuesOffset = SdbUtility.GetSwappedUInt16(resultData, paramDataStartIndex);
                // The top bit of the value offset is masked off, so only the lower 15 bits give
                // the position in the returned data.
                paramDataValuesOffset &= 0x7FFF;

                byte[] paramDatasetVector = new byte[internalSDBDataByteLength];

                // If parameter data is not initialized by vender
                if (paramDataValuesOffset + dsLength <= resultData.Length)
                {
                    Array.Copy(resultData, (int)paramDataValuesOffset, paramDatasetVector, 0, (int)dsLength);
                }

                parameterDataStruct.AddParaBlock(paramDatasetVector);

                // fill the out structures the different data contains different format
                parameterDataStruct.ParaDSNumber = dsNumber;
                parameterDataStruct.ParaDSLength = dsLength;

                paramDataBlockStruct.AddParamDSBlock(parameterDataStruct);

                paramDataStartIndex += offsetToUserData;
            }

            // HSP0137741 - GSDML (PI) - "DWORD alignment" on the size of PRM_DataLength
            int cntSDBBytes = paramDataBlockStruct.ToByteArray.Length % 4;
            if (cntSDBBytes != 0)
            {
                paramDataBlockStruct.BlockLength += 4 - cntSDBBytes;
            }

            // Add throws if a module is processed twice before the dictionary is cleared.
            this.Parameters.Add(module, paramDataBlockStruct);
        }

        private bool isFirstModuleOfDevice;
        protected int previousFrameOffset;
        #endregion

        #region nested types

        /// <summary>
        /// Sets the VGA addresses of the IO status on an address block.
        /// </summary>
        /// <param name="currentAddress">The address block.</param>
        /// <param name="lenght">The data length.</param>
        private delegate void AddressSetter(ref AddressTableEntryStruct currentAddress, int lenght);

        /// <summary>
        /// The CR references.
        /// </summary>
        private enum CrReference
        {
            Provider = 1,
            Consumer = 4,
        }

        /// <summary>
        /// The data item types for the consistency unit.
        /// </summary>
        private enum DataItemTypes
        {
            Overall = 0,
            DIT8 = 1,
            DIT16 = 2,
            DIT32 = 3,
            DIT64 = 4,
        }

        /// <summary>
        /// The data description types.
        /// </summary>
        private enum DataType
        {
            Input = 1,
            Output = 0,
        }

        /// <summary>
        /// The IO identifiers of an address block.
        /// </summary>
        private enum IoIdentifier
        {
            Input = 0,
            Output = 1,
        }

        /// <summary>
        /// The submodule types.
        /// </summary>
        private enum SubmoduleType
        {
            NoData = 0,
            InputData = 1,
            OutputData = 2,
            InputOutputData = 3,
        }

        #endregion
    }
}
