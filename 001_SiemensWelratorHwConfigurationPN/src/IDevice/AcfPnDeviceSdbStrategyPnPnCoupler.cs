using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.PnPnCoupler;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{

[Acf("AcfPnDeviceSdbStrategyPnPnCoupler", 10, 5, 0, 0)]
internal class AcfPnDeviceSdbStrategyPnPnCoupler : Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.AcfPnDeviceSdbStrategyCP
{
/// <summary>
    /// True if it is the first module.
    /// </summary>
    private bool m_isFirstModule;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="acfInfo">Acf info</param>
    public AcfPnDeviceSdbStrategyPnPnCoupler(IAcfInfo acfInfo)
        : base(acfInfo)
    {
        m_isFirstModule = false;
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="mgr">Acf manager</param>
    public override void InitAcf(IAcfManager mgr)
    {
        if (mgr == null)
        {
            throw new ArgumentNullException("mgr");
        }

        base.InitAcf(mgr);


        RegisterAttributes();
    }

    /// <summary>
    /// Register attributes
    /// </summary>
    private void RegisterAttributes()
{
((IConfigObject)AcfManager).ConfigObject.AttributeAccess.AddAnyAttribute<uint>("PnIoSharedAssignmentProvider", null, 1U, true, "Siemens.Simatic.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
}

    /// <summary>
    /// Gets the PN submodule identifier number.
    /// </summary>
    /// <param name="submodule">The submodule.</param>
    /// <returns>The PN submodule identifier number.</returns>
    public override uint GetPnSubmoduleIdentNumber(IConfigBase submodule)
    {
        DeviceItemType dit = DeviceItemType.Get(submodule);
        AttributeAccessCode accessCode = new AttributeAccessCode();
        IConfigObject submoduleKeyParameter = null;

        // A virtual slave takes its ident number from the head submodule of the interface's
        // parent, not from its own attribute. If no head submodule exists, the result is null and
        // the read below throws.
        if (dit.Virtual && dit.VirtualSlave)
        {
            submoduleKeyParameter = PnPnCouplerNavigation.GetHeadSubmodule(interfaceSubmodule.LinkAccess.ParentObject);
        }
        else
        {
            submoduleKeyParameter = (IConfigObject)submodule;
        }

        return submoduleKeyParameter.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", accessCode, 0);
    }


    /// <summary>
    /// Gets the PN device instance.
    /// </summary>
    /// <returns>PN Device instance</returns>
    public override ushort GetDeviceInstance()
    {
        return PnInstanceIdUtilities.GetInstanceIdForRemoteIoDevice(interfaceSubmodule);
    }

    /// <summary>
    /// Gets the ident number.
    /// </summary>
    /// <param name="module">The module.</param>
    /// <returns>The ident number.</returns>
    public override uint GetIdentNumber(object module)
    {
        IConfigObject configObject = (IConfigObject)module;
        // A virtual slave reports the ident number of the interface submodule's parent object.
        if (DeviceItemType.IsVirtualSlave(configObject))
        {
            configObject = interfaceSubmodule.LinkAccess.ParentObject;
        }

        AttributeAccessCode accessCode = new AttributeAccessCode();
        return configObject.AttributeAccess.GetAnyAttribute<uint>("PnModuleIdentNumber", accessCode, 0);
    }

    /// <summary>
    /// Initializes the PRM data.
    /// </summary>
    public override void InitializePrmData()
    {
        // Parameter blocks are rebuilt from scratch on each call, so entries from an earlier run
        // never survive.
        AttributeAccessCode accessCode = new AttributeAccessCode();

        if (Parameters == null)
        {
            Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
        }
        else
        {
            Parameters.Clear();
        }

        foreach (ICoreObject module in Modules)
        {
            if (module != null)
            {
                IConfigBase config = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
                ParameterDatasetStruct ioBlockParameterData = null;
                ParameterDatasetStruct diagBlockParameterData = null;
                Basics.Structs.PnIsoDataModel pnIsoDataModel = Basics.Structs.PnIsoDataModel.IsochronousSubslot;
                bool isIsoMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", accessCode.GetNew(), false);

                // For a virtual slave, the head submodule's parameter block is generated and then
                // moved under the virtual slave's key. This only happens when the head submodule
                // is locally assigned, because only then does GetParamSlotBlock add an entry.
                // Otherwise the indexer would throw.
                if (DeviceItemType.IsVirtualSlave(config))
                {
                    IConfigObject compareModuleValue = interfaceSubmodule.LinkAccess.ParentObject;

                    IConfigObject headSubmodule = GetHeadSubmodule(compareModuleValue);

                    if (SharedDeviceUtility.GetSharedAccess(headSubmodule.ConfigObject.CoreObject) == AttributeValues.SharedIoAssignment.Local)
                    {
                        GetParamSlotBlock(headSubmodule);

                        ParameterDataBlockStruct headModuleBlock = Parameters[headSubmodule];

                        Parameters.Remove(headSubmodule);

                        Parameters.Add((IConfigObject)config, headModuleBlock);
                    }
                }

                foreach (IConfigBase submodule in GetSubmodulesInternalFromCache(config))
                {
                    // The module itself is skipped here because its block, if any, was already
                    // placed above.
                    if (!submodule.Equals(config))
                    {
                        GetParamSlotBlock(submodule);
                    }

                    if (isIsoMode)
                    {
                        BuildIsoParamSlotBlockForSubmodule(pnIsoDataModel, ref ioBlockParameterData, ref diagBlockParameterData, submodule);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the param slot block.
    /// </summary>
    /// <param name="module">The module.</param>
    protected override void GetParamSlotBlock(IConfigBase module)
    {
        // Shared items owned by another controller get no parameter block.
        if (SharedDeviceUtility.GetSharedAccess(module.ConfigObject.CoreObject) == AttributeValues.SharedIoAssignment.Local)
        {
            base.GetParamSlotBlock(module);
        }
    }

    /// <summary>
    /// Gets the slot count and max slot number.
    /// </summary>
    /// <param name="slotCount">The slot count.</param>
    /// <param name="maxSlotNumber">The max slot number.</param>
    public override void GetSlotCountAndMaxSlotNumber(out ushort slotCount, out ushort maxSlotNumber)
    {
        slotCount = 0;
        maxSlotNumber = 0;

        foreach (object module in GetModules())
        {
            IConfigBase config = (IConfigBase)module;
            // A module counts as a slot only if it has local submodules or, for virtual modules, a
            // locally assigned device item. Empty modules do not raise the count or the maximum
            // slot number.
            if (GetSubmodulesInternal(config).Count != 0 || IsSharedSubmoduleExist(config.CoreObject))
            {
                slotCount++;

                ushort slotNumber = GetSlotNumber(module);

                if (slotNumber > maxSlotNumber)
                {
                    maxSlotNumber = slotNumber;
                }
            }
        }
    }

    /// <summary>
    /// Determines whether shared submodule exist.
    /// </summary>
    /// <param name="module">The device core object.</param>
    /// <returns>
    ///   <c>true</c> if shared submodule exist; otherwise, <c>false</c>.
    /// </returns>
    protected override bool IsSharedSubmoduleExist(ICoreObject module)
    {
        // Only virtual modules are searched; a non-virtual module always reports false.
        if (DeviceItemType.IsVirtual(module))
        {
            // iterate over all device items within the device
            foreach (ICoreObject deviceItem in module.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.DeviceItems))
            {
                if (SharedDeviceUtility.GetSharedAccess(deviceItem) == AttributeValues.SharedIoAssignment.Local)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the submodules from device. The method is used to find shared device submodules and interface modules.
    /// </summary>
    /// <param name="module">The parent module.</param>
    /// <returns>the collection of all submodules</returns>
    protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
    {
        if (module == null)
        {
            throw new ArgumentNullException("module");
        }

        List<IConfigBase> deviceItems;

        // Head modules, virtual modules and other modules each use their own submodule source. All
        // three results are then filtered the same way, down to local submodules.
        if (DeviceItemType.IsHeadmodule(module))
        {
            deviceItems = PnNavigationUtility.GetHeadSubmodulesSorted(module).ToList();
        }
        else if (DeviceItemType.IsVirtual(module) && DeviceItemType.IsModule(module))
        {
            deviceItems = PnPnCouplerNavigation.GetTransferAreaSubmodules(module, false).ToList();
        }
        else
        {
            deviceItems = PnNavigationUtility.GetSubmodulesSorted(module).ToList();
        }

        // collect only submodules, which are located in device and not in shared device
        return deviceItems.Where(deviceItem => SharedDeviceUtility.GetSharedAccess(deviceItem.CoreObject) == AttributeValues.SharedIoAssignment.Local).ToList();
    }

    /// <summary>
    /// Gets the device level modules from link save.
    /// </summary>
    /// <returns>The collection of all first level submodules.</returns>
    protected override IList<IConfigBase> GetModulesInternal()
    {
        List<IConfigBase> result = new List<IConfigBase>();

        // Get DeviceContainer
        IConfigBase deviceContainer = interfaceSubmodule.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.BaseDeviceItemData.Container);
        if (deviceContainer != null)
        {
            result.Add(deviceContainer);
        }

        IConfigBase iDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false);

        if (iDevice != null)
        {
            List<IConfigBase> virtualModules = NavigationUtilities.GetVirtualModules(iDevice).Cast<IConfigBase>().ToList();
            var deviceItems = SortingUtility.SortElementsByCriteria(virtualModules, m => AttributeUtilities.GetPositionNumber(m)).ToList();

            result.AddRange(deviceItems);
        }

        return result;
    }

    /// <summary>
    /// Gets the module core objects from link save.
    /// </summary>
    /// <returns>The collection of all first level submodules.</returns>
    protected override IList<ICoreObject> GetModulesInternalCore()
    {
        return GetModulesInternal().Select(module => module.CoreObject).ToList();
    }

    /// <summary>
    /// Determines whether ARRecord transmitting is supported by specific strategy.
    /// </summary>
    /// <param name="active">Returns whether ARRecord transmitting is active.</param>
    /// <returns>
    ///   <c>true</c> if ARRecord transmitting is supported; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsARRecordSupported(out bool active)
    {
        bool result = base.IsARRecordSupported(out active);

        AttributeAccessCode accessCode = new AttributeAccessCode();
        // The shared assignment is read as a uint and cast through int to the enum. A failed read
        // leaves accessCode not okay, and then the base result stands.
        AttributeValues.SharedIoAssignment sharedAssignment = (AttributeValues.SharedIoAssignment)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", accessCode, 0);

        if (accessCode.IsOkay && sharedAssignment == AttributeValues.SharedIoAssignment.Shared)
        {
            active = false;
        }

        return result;
    }

    /// <summary>
    /// Creates the related IO entries.
    /// </summary>
    /// <param name="inputPnFrameData">The input frame site dependent data.</param>
    /// <param name="outputPnFrameData">The output frame site dependent data.</param>
    /// <param name="inputRelatedObjects">The input related objects.</param>
    /// <param name="outputRelatedObjects">The output related objects.</param>
    /// <param name="api">The automation profile identifier (API).</param>
    /// <param name="isAPDU">Indicates if the PDU is an RT or an APDU.</param>
    protected override void CreateRelatedIOEntries(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, out byte[] inputRelatedObjects, out byte[] outputRelatedObjects, uint api, bool isAPDU)
    {
        IOCRAPISubblockStruct inputIocrApi = new IOCRAPISubblockStruct();
        IOCRAPISubblockStruct outputIocrApi = new IOCRAPISubblockStruct();

        inputIocrApi.API = outputIocrApi.API = api;

        var pnModules = PnNavigationUtility.GetModulesFromCoreObjectsSorted(Modules, interfaceSubmodule);

        foreach (IConfigBase module in pnModules)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            int slotNumber = GetSlotNumber(module.ConfigObject);


            bool moduleHasElementsOutsideSDB = SdbUtility.HasModuleInOutOrDiagAddress(module);
            IList<IConfigBase> submodules = this.GetSubmodulesInternal(module);

            // A module with no local submodules and no addresses of its own, but with local shared
            // device items, gets one entry at subslot 1. If its API differs from the requested
            // one, it is skipped entirely, including the step after this branch.
            if (submodules.Count == 0 && !moduleHasElementsOutsideSDB && this.IsSharedSubmoduleExist(module.CoreObject))
            {
                int subslotNumber = 1;
                if (module.AttributeAccess.GetAnyAttribute<UInt32>("PnAPI", accessCode.GetNew(), 0) != api)
                {
                    continue;
                }

                this.CreateRelatedEntries(module, slotNumber, subslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
            }
            else
            {
                foreach (IConfigBase submodule in submodules)
                {
                    // A missing subslot number defaults to 1.
                    int subslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode.GetNew(), 1);

                    if (submodule.AttributeAccess.GetAnyAttribute<UInt32>("PnAPI", accessCode.GetNew(), 0) == api)
                    {
                        this.CreateRelatedEntries(submodule, slotNumber, subslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
                    }
                }
            }

            // A non-virtual module with its own in/out or diagnostic addresses also gets an entry
            // at subslot 1 for that API.
            if (moduleHasElementsOutsideSDB && !DeviceItemType.IsVirtual(module))
            {
                int subslotNumber = 1;
                if (module.AttributeAccess.GetAnyAttribute<UInt32>("PnAPI", accessCode.GetNew(), 0) == api)
                {
                    this.CreateRelatedEntries(module, slotNumber, subslotNumber, inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
                }
            }
        }

        inputRelatedObjects = inputIocrApi.ToByteArray;
        outputRelatedObjects = outputIocrApi.ToByteArray;
    }

    /// <summary>
    /// Creates related IO entries.
    /// </summary>
    /// <remarks>This way is to count hardware site independent sdbs and create apiForSDB entries.</remarks>
    /// <param name="module">The module.</param>
    /// <param name="slotNumber">The slot number.</param>
    /// <param name="subslotNumber">The subslot number.</param>
    /// <param name="inputPnFrameData">The input pn frame data.</param>
    /// <param name="outputPnFrameData">The output pn frame data.</param>
    /// <param name="inputIocrApi">The input iocr API data.</param>
    /// <param name="outputIocrApi">The output iocr API data.</param>
    /// <param name="bAPDUController">boolean flag which indicates if the controller is an APDU controller.</param>
    public override void CreateRelatedEntries(IConfigBase module, int slotNumber, int subslotNumber, IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, IOCRAPISubblockStruct inputIocrApi, IOCRAPISubblockStruct outputIocrApi, bool bAPDUController)
    {
        // APDU controllers get APDU ordering; all others get the MIMSUI ordering. The lambda
        // passed below still forces APDU for any address object that is both input and output.
        SortOrder order = bAPDUController ? SortOrder.APDU : SortOrder.MIMSUI;

        AttributeAccessCode accessCode = new AttributeAccessCode();
        // A value of 1 means decentral PDEV parametrization, and the flag is passed on to the
        // sorting.
        uint paramDecentral = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", accessCode, 0);

        List<IPropertyContainer> objectList = SdbUtility.GetAddressObjectsSortedCoupler(
            (IConfigObject)module,
            order,
            paramDecentral == 1,
            (io, o) => ((io & AttributeValues.IoType.Inputs) != AttributeValues.IoType.Inputs ||
                       (io & AttributeValues.IoType.Outputs) != AttributeValues.IoType.Outputs)
                        ? o
                        : SortOrder.APDU);

        foreach (IPropertyContainer pc in objectList)
        {
            AttributeValues.IoType type = pc.GetIoType();
            int length = pc.GetLengthInByte(0);
            int ioXsLength = Utility.GetIOXSLength(interfaceSubmodule, type, 1);

            // total length including the consistency byte if existing:
            // total length of all inputs or outputs
            if ((type & AttributeValues.IoType.Shared) == AttributeValues.IoType.Shared ||
                (type & AttributeValues.IoType.Inputs) == AttributeValues.IoType.Inputs)
            {
              
                CreateRelatedIOEntry(slotNumber, subslotNumber, length + ioXsLength, inputIocrApi, type, inputPnFrameData);
            }
            else if ((type & AttributeValues.IoType.Outputs) == AttributeValues.IoType.Outputs)
            {
                
                CreateRelatedIOEntry(slotNumber, subslotNumber, ioXsLength, inputIocrApi, type, inputPnFrameData);
            }

            // Shared wins over the output check, so a shared item is always booked as input data.
            if ((type & AttributeValues.IoType.Shared) == AttributeValues.IoType.Shared ||
                (type & AttributeValues.IoType.Inputs) == AttributeValues.IoType.Inputs)
            {
                
                CreateRelatedIOEntry(slotNumber, subslotNumber, ioXsLength, outputIocrApi, type, outputPnFrameData);
            }
            else if ((type & AttributeValues.IoType.Outputs) == AttributeValues.IoType.Outputs)
            {
                
                CreateRelatedIOEntry(slotNumber, subslotNumber, length + ioXsLength, outputIocrApi, type, outputPnFrameData);
            }
        }

        // With no address objects, an ASOM-based controller still gets an IOxS-only entry in both
        // CRs, typed as Inputs. An ASi interface master is left out.
        if (objectList.Count == 0 && this.IsControllerAsomBased)
        {
            // if there are no addresses for input and output then iosymbol has to be added to both sdbs.
            var moduleInfo = Subtype.Get(module);

            if (moduleInfo.SystemASiInterfaceMaster)
            {
                return;
            }

            AttributeValues.IoType type = (AttributeValues.IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            int ioXsLength = Utility.GetIOXSLength(interfaceSubmodule, type, 1);

            this.CreateRelatedIOEntry(slotNumber, subslotNumber, ioXsLength, inputIocrApi, AttributeValues.IoType.Inputs, inputPnFrameData);
            this.CreateRelatedIOEntry(slotNumber, subslotNumber, ioXsLength, outputIocrApi, AttributeValues.IoType.Inputs, outputPnFrameData);
        }
    }

    /// <summary>
    /// Creates all needed address entries for the specified module.
    /// Base Address
    /// Logical Base Address
    /// Logical Base CAN Address
    /// </summary>
    /// <param name="module">The module.</param>
    /// <param name="submodule">The submodule.</param>
    /// <param name="vgaGenerationForIOXSDisabled">if set to <c>true</c> [VGA generation for IOXS disabled].</param>
    /// <param name="preConditionForInputAddressIsTheFirstInAddressTable">preconditions for input module submodule address.</param>
    public override void CreateModuleSubmoduleAddressEntries(IConfigObject module,  IConfigBase submodule, bool vgaGenerationForIOXSDisabled,  bool preConditionForInputAddressIsTheFirstInAddressTable)
    {
        AttributeAccessCode accessCode = new AttributeAccessCode();
        SortOrder order = this.IsAPDUController() ? SortOrder.APDU : SortOrder.MIMSUI;
        bool paramDecentral = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", accessCode.GetNew(), 0) != 0;
        // The reset clears the status left by the previous read before accessCode is reused for
        // IoType.
        accessCode.Reset();
        uint api = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
        accessCode.Reset();

        AttributeValues.IoType ioType = (AttributeValues.IoType)(submodule?.AttributeAccess.GetAnyAttribute<int>("IoType", accessCode, 0) ?? 0);

        // Holds only when the caller's precondition is set, the module's API is 0 and the
        // submodule's IoType is exactly Inputs plus Outputs. A null submodule gives IoType 0, so
        // the result is false.
        bool isInputModul = preConditionForInputAddressIsTheFirstInAddressTable && api == 0 && ioType == (AttributeValues.IoType.Inputs | AttributeValues.IoType.Outputs);

        List<IPropertyContainer> objectList = SdbUtility.GetAddressObjectsSortedCoupler(
            (IConfigObject)(submodule ?? module),
            order,
            paramDecentral,
            (io, o) => ((io & AttributeValues.IoType.Inputs) != AttributeValues.IoType.Inputs ||
                       (io & AttributeValues.IoType.Outputs) != AttributeValues.IoType.Outputs)
                        ? o
                        : SortOrder.APDU);

        AddressTableEntryStruct inputAddressEntry = null;
        int addressEntries = 1;

        foreach (IPropertyContainer addressObj in objectList)
        {
            // Search for base address and create table entries
            AddressTableEntryStruct addressEntry = this.CreateAddressEntry(submodule ?? module, addressObj, vgaGenerationForIOXSDisabled, isInputModul, true);

            if (addressEntry != null)
            {
                // only first address entry gets SA = 1
                if (addressEntries <= 1)
                {
                    addressEntry.AddressFlags = 1;
                }
                else
                {
                    addressEntry.AddressFlags = 0;
                }

                addressEntry.SlotNumber = GetSlotNumberForAddressEntries(module);
                addressEntry.SubslotNumber = (int)(submodule?.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber",accessCode.GetNew(),1) ?? 1);

                this.GetPnAPIForAddressBlock(submodule ?? module, addressEntry);

                // Needed for pnPnCoupler if there are both input and output modules one address entry is for input and one for output
                if (objectList.Count == 2 && order == SortOrder.APDU)
                {
                    AddressTableEntryStruct tempEntry = addressEntry;

                    // in pn pn coupler plug rule, logical base address of the output module is 0
                    if (addressObj.GetIoType() == AttributeValues.IoType.Outputs && isInputModul)
                    {
                       tempEntry.LogicalBaseAddress = 0;
                    }

                    if (inputAddressEntry == null)
                    {
                        inputAddressEntry = tempEntry;
                    }
                    else
                    {
                        // The second entry of the pair gets logical base address 0 unless the
                        // input-module precondition holds; in that case only an output entry was
                        // set to 0 above.
                        if (!isInputModul)
                        {
                            tempEntry.LogicalBaseAddress = 0;
                        }

                        // When the second entry of the pair is the input one, it is written before
                        // the parked entry, so in both branches the input entry comes first in the
                        // address table.
                        if (addressObj.GetIoType() == AttributeValues.IoType.Inputs)
                        {
                            this.Addresses.Add(tempEntry);
                            addressEntries++;

                            this.Addresses.Add(inputAddressEntry);
                            addressEntries++;
                        }
                        else
                        {
                            this.Addresses.Add(inputAddressEntry);
                            addressEntries++;

                            this.Addresses.Add(tempEntry);
                            addressEntries++;
                        }

                        // Clearing the parked entry lets a later pair start fresh; if only one
                        // entry of a pair ever arrives, it is never added.
                        inputAddressEntry = null;
                    }
                }
                else
                {
                    this.Addresses.Add(addressEntry);
                    addressEntries++;
                }
            }
        }

        // With no address objects, an ASOM-based controller still gets one placeholder entry, so
        // the slot and subslot still appear in the table. Its slot comes from PositionNumber
        // directly, not from GetSlotNumberForAddressEntries.
        if (objectList.Count == 0 && this.IsControllerAsomBased)
        {
            AddressTableEntryStruct dummyEntry = this.CreateDummyAddressEntry(submodule ?? module, null, vgaGenerationForIOXSDisabled);

            dummyEntry.SlotNumber = (int)module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 0);
            dummyEntry.SubslotNumber = (int)(submodule?.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber",accessCode.GetNew(),1) ?? 1);
            this.GetPnAPIForAddressBlock(submodule ?? module, dummyEntry);

            this.Addresses.Add(dummyEntry);
        }
    }

    /// <summary>
    /// Gets the address core object PC.
    /// </summary>
    /// <param name="submodule">The submodule.</param>
    /// <param name="addressObj">The address object.</param>
    /// <param name="io">The io.</param>
    /// <param name="inputAddressIsTheFirstInAddressTable">if set to <c>true</c> [input address is the first in address table].</param>
    /// <returns>The address core object PC</returns>
    protected override IPropertyContainer GetAddressCoreObjectPC(IConfigBase submodule, IPropertyContainer addressObj, AttributeValues.IoType io, bool inputAddressIsTheFirstInAddressTable)
    {
          return GetBaseAddressPC((IConfigBase)submodule, interfaceSubmodule, io);
    }

    /// <summary>
    /// Get address from module
    /// </summary>
    /// <param name="module">Module</param>
    /// <param name="interfaceSubmodule">Interface submodule</param>
    /// <param name="ioType">IO type</param>
    /// <returns>PropertyContainer containing addreses.</returns>
    private static IPropertyContainer GetBaseAddressPC(IConfigBase module, IConfigBase interfaceSubmodule, AttributeValues.IoType ioType)
    {
        bool isInterfaceModule;
        IPropertyContainer inputAddressObj;
        IPropertyContainer outputAddressObj;

        AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out inputAddressObj, out outputAddressObj, out isInterfaceModule);

        // For a head module, the addresses come from the first submodule that is not an interface
        // submodule. If there is none, the module's own addresses are used.
        if (DeviceItemType.IsHeadmodule(module))
        {
            foreach (IConfigBase subModule in PnNavigationUtility.GetSubmodulesSorted(module))
            {
                if (!DeviceItemType.Get(subModule).InterfaceSubmodule)
                {
                    AddressUtility.GetAddressObjectsOfModule(subModule.CoreObject, out inputAddressObj, out outputAddressObj, out isInterfaceModule);
                    break;
                }
            }
        }

        // When a virtual I-device exists, shared IO is addressed through the coupler module
        // address. Otherwise a base address object is returned only if the module has an input or
        // output address.
        if (NavigationUtilities.GetVirtualIDevice(interfaceSubmodule.ConfigObject, false) != null && ioType == AttributeValues.IoType.Shared)
        {
            return SdbUtility.GetAddressForCouplerModules(module.ConfigObject);
        }
        else if (inputAddressObj != null || outputAddressObj != null)
        {
            return AddressUtility.GetBaseAddressObject(inputAddressObj, outputAddressObj);
        }

        return null;
    }

    /// <summary>
    /// Get head submodule
    /// </summary>
    /// <param name="headModule">Head module</param>
    /// <returns>Head module</returns>
    private IConfigObject GetHeadSubmodule(IConfigObject headModule)
    {
        var submodules = headModule.LinkAccess.GetLinkedObjects((int)Siemens.Automation.DomainModel.DeviceItemData.Elements, (IConfigObjectTypeInfo)null);

        foreach (IConfigObject submodule in submodules)
        {
            // The head submodule is the element at position 0; if there is none, the result is
            // null.
            if (AttributeUtilities.GetPositionNumber(submodule) == 0)
            {
                return submodule;
            }
        }

        return null;
    }

    /// <summary>
    /// Create logical address blocks
    /// </summary>
    /// <param name="module">Module</param>
    /// <param name="preConditionForInputAddressIsTheFirstInAddressTable">preconditions for input module submodule address.</param>
    /// <returns>True if module is first</returns>
    protected override bool CreateLogicalAddressBlocks(object module, bool preConditionForInputAddressIsTheFirstInAddressTable)
    {
        IConfigObject configObject = (IConfigObject)module;
        bool isStationProxyCarrier = Utility.IsStationProxyAddressCarrier(configObject);

        // With no address entries yet, nothing is created. A station proxy carrier then flags that
        // the next module with addresses must add the station proxy entry.
        if (this.Addresses.Count == 0)
        {
            if (isStationProxyCarrier)
            {
                this.m_isFirstModule = true;
            }

            return false;
        }

        this.CreateMAPAddressEntry(configObject, preConditionForInputAddressIsTheFirstInAddressTable);

        // The station proxy entry is added once, either here for the carrier or deferred to the
        // next module; the flag is then cleared.
        if (isStationProxyCarrier || this.m_isFirstModule)
        {
            this.CreateStationProxyAddressEntry(configObject);
            this.m_isFirstModule = false;
        }

        return true;
    }

    /// <summary>
    /// Get slot number
    /// </summary>
    /// <param name="module">Module</param>
    /// <returns>Slot number</returns>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Approved exception")]
    private int GetSlotNumber(IConfigBase module)
    {
        AttributeAccessCode accessCode = new AttributeAccessCode();

        // Non-virtual items such as the device container always use slot 0. Virtual modules use
        // their position number.
        if (!DeviceItemType.IsVirtual(module))
        {
            return 0;
        }

        return (int)module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode.GetNew(), 0);
    }

    /// <summary>
    /// Collects the device objects
    /// </summary>
    /// <returns>two-key-collection of the objects in the device</returns>
    protected override TwoKeyDictionary<int, int, IConfigObject> CollectObjectsInDevice()
    {
        List<IConfigBase> modules = this.ModulesAsConfigObject(((IConfigObject)AcfManager).ConfigObject.HwcnBasicsFacade);
        TwoKeyDictionary<int, int, IConfigObject> collectionElements = new TwoKeyDictionary<int, int, IConfigObject>();

        AttributeAccessCode accessCode = new AttributeAccessCode();

        foreach (IConfigObject module in modules)
        {
            int slotNumber = GetSlotNumber(module);

            IList<IConfigBase> submodules = this.GetSubmodulesInternal((IConfigBase)module);

            // A module with no local submodules is stored at subslot -1 so it can still be looked
            // up by slot.
            if (submodules == null || submodules.Count == 0)
            {
                collectionElements.SetValue(slotNumber, -1, module);
            }
            else
            {
                foreach (IConfigObject submodule in submodules)
                {
                    int subslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode.GetNew(), 0);

                    collectionElements.SetValue(slotNumber, subslotNumber, submodule);

                    // Elements under an interface submodule are also stored by their own subslot
                    // numbers. A duplicate slot and subslot pair is passed to SetValue again.
                    if (DeviceItemType.IsInterfaceSubmodule(submodule))
                    {
                        foreach (IConfigObject headSubmodules in submodule.LinkAccess.GetObjectCollection((int)Model.DeviceItemData.Elements))
                        {
                            subslotNumber = headSubmodules.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", accessCode.GetNew(), 0);
                            collectionElements.SetValue(slotNumber, subslotNumber, headSubmodules);
                        }
                    }
                }
            }
        }

        return collectionElements;
    }
}
}
