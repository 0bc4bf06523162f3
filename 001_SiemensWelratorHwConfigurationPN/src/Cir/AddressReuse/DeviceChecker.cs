using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink;
    using System;

    /// <summary>
    /// This class implements the crawler to follow the address reuse check algorithm.
    /// </summary>
    internal class DeviceChecker : IDeviceChecker
    {
        /// <summary>
        /// Name of the AcfDpPaLink acf.
        /// </summary>
        private const string s_AcfDpPaLink = "AcfDpPaLink";

        /// <summary>
        /// The address reuse checker helper.
        /// </summary>
        private readonly IAddressReuseCheckerHelper m_CheckerHelper;

        /// <summary>
        /// The error message logger.
        /// </summary>
        private readonly IErrorMessageLogger m_ErrorMessageLogger;

        /// <summary>
        /// The input addresses mapping.
        /// </summary>
        private readonly Dictionary<uint, ModuleId> m_InAddressList;

        /// <summary>
        /// The output addresses mapping.
        /// </summary>
        private readonly Dictionary<uint, ModuleId> m_OutAddressList;

        /// <summary>
        /// The used slots.
        /// </summary>
        private readonly Dictionary<SlotId, uint> m_UsedSlots;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceChecker"/> class.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="checkerHelper">
        /// The address reuse checker helper.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="errorMessageLogger">
        /// The error message logger.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="inAddressList">
        /// The input addresses mapping.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="outAddressList">
        /// The output addresses mapping.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="usedSlots">
        /// The used slots.
        /// </param>
        public DeviceChecker(
            IAddressReuseCheckerHelper checkerHelper,
            IErrorMessageLogger errorMessageLogger,
            Dictionary<uint, ModuleId> inAddressList,
            Dictionary<uint, ModuleId> outAddressList,
            Dictionary<SlotId, uint> usedSlots)
        {
            // The three lookup dictionaries are shared by reference with every element checker
            // built here, so addresses and slots collected for one device stay visible when the
            // next device is checked.
            this.m_CheckerHelper = checkerHelper ?? throw new System.ArgumentNullException("checkerHelper");
            this.m_ErrorMessageLogger = errorMessageLogger ?? throw new System.ArgumentNullException("errorMessageLogger");
            this.m_InAddressList = inAddressList ?? throw new System.ArgumentNullException("inAddressList");
            this.m_OutAddressList = outAddressList ?? throw new System.ArgumentNullException("outAddressList");
            this.m_UsedSlots = usedSlots ?? throw new System.ArgumentNullException("usedSlots");
        }

        /// <summary>
        /// Checks given device and all linked PROFINET devices, logs address reuse errors
        /// and collects addresses and slots used by this device.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="ioDevice">
        /// The core object of the device to check.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="station">
        /// The station.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="ioSystemNumber">
        /// The number of IO system for devices connected to given device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="controllerInterface">
        /// The controller's DPM master interface.
        /// </param>
        public void CheckDevice(ICoreObject ioDevice, ICoreObject station, int ioSystemNumber, IConfigObject controllerInterface)
        {
            if (ioDevice == null)
            {
                throw new System.ArgumentNullException("ioDevice");
            }

            if (station == null)
            {
                throw new System.ArgumentNullException("station");
            }

            if (controllerInterface == null)
            {
                throw new System.ArgumentNullException("controllerInterface");
            }

            // A device counts as PROFINET when its config object has a readable PnIoFrameClass
            // attribute; the value itself is not used, only whether the read succeeded.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            ioDevice.GetConfigObject().AttributeAccess.GetAnyAttribute("PnIoFrameClass", attributeAccessCode, 0L);
            bool isPNDevice = attributeAccessCode.IsOkay;
            // The station number is taken before the branch, but only the PROFIBUS branch at the
            // end uses it; the link and PROFINET branches work out their own station numbers.
            int stationNumber = GetStationNumber(ioDevice, isPNDevice, false);
            
            // The IE/PB-Link test must come before the PROFINET test, because the link is itself a
            // PROFINET device and would otherwise be checked only through the plain device
            // strategy, missing the slaves behind it.
            if (ioDevice.GetConfigObject().AcfManager.GetAcfByName("AcfPnIODeviceIePbLink") != null)
            {
                // The device has an IE/PB-Link.
                this.CheckIePbLink(ioDevice, controllerInterface);
            }
            else if (ioDevice.GetConfigObject().AcfManager.GetAcfByName(s_AcfDpPaLink) != null)
            {
                // The device is a DP/PA-Link.
                this.CheckDpPaLink(ioDevice, ioSystemNumber);
            }
            else if (isPNDevice)
            {
                // The device is a PROFINET device.
                IPnDeviceSdbStrategy strategy = ioDevice.GetParent().GetConfigObject().AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
                // The strategy comes from the device's parent; when the parent has no such
                // strategy the call below returns without checking anything.
                this.CheckDeviceWithPnSdbStrategy(strategy, controllerInterface, ioDevice, false);
            }
            else
            {
                // The device is a PROFIBUS device.
                using (ICoreObjectCollection elements = station.GetLinkedObjects(HWObjectData.LogicalElements))
                {
                    // A station without logical elements has nothing to check, so the method
                    // returns without logging.
                    if (elements == null)
                    {
                        return;
                    }

                    // One checker serves every element of the station, so all elements go through
                    // the same overlap and slot checkers.
                    IAddressOverlapChecker addrOverlapChecker = new AddressOverlapChecker();
                    ISlotReuseChecker slotReuseChecker = new SlotReuseChecker();
                    LogicalElementChecker checker = new LogicalElementChecker(
                        this.m_CheckerHelper,
                        addrOverlapChecker,
                        slotReuseChecker,
                        this.m_InAddressList,
                        this.m_OutAddressList,
                        this.m_UsedSlots,
                        this.m_ErrorMessageLogger);

                    foreach (ICoreObject element in elements)
                    {
                        // Elements that the PLC does not access are skipped, so their addresses
                        // are neither checked nor collected.
                        if (this.m_CheckerHelper.IsElementAcessedByPlc(ioDevice, element))
                        {
                            checker.CheckLogicalElement(element, ioSystemNumber, stationNumber, isPNDevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the station number for the given PROFINET device or PROFIBUS slave behind an IE/PB-Link.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="element">
        /// The core object of the element.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="isPNDevice">
        /// A value indicating whether the device is a PROFINET device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="isBehindIePbLink">
        /// A value indicating whether the device is a PROFIBUS device behind an IE/PB-Link.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <returns>
        /// The station number.
        /// </returns>
        private static int GetStationNumber(ICoreObject element, bool isPNDevice, bool isBehindIePbLink)
        {
            // PROFINET devices and slaves behind an IE/PB-Link take their number from
            // PnStationNumber; any other device uses the PROFIBUS address of its node.
            if (isPNDevice || isBehindIePbLink)
            {
                // Returns -1 when the attribute cannot be read.
                return element.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), -1);
            }
            else
            {
                IConfigObject pbNode = GetPBNode(element);
                if (pbNode == null)
                {
                    // -1 means no station number, as in the attribute read above.
                    return -1;
                }

                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // The address is a byte, so a valid station number is in the range 0 to 255.
                byte address = pbNode.AttributeAccess.GetAnyAttribute<byte>("NodePBMpiAddress", attributeAccessCode, (byte)0);
                if (!attributeAccessCode.IsOkay)
                {
                    return -1;
                }

                return address;
            }
        }

        /// <summary>
        /// Gets the linked PROFIBUS node for the given PROFIBUS device.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="element">
        /// The core object of the PROFIBUS device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <returns>
        /// The PROFIBUS node.
        /// </returns>
        private static IConfigObject GetPBNode(ICoreObject element)
        {
            IConfigObjectCollection nodes = element.GetConfigObject().LinkAccess.GetObjects("LinkNavigator", "GetAllNodesStatic");
            if (nodes != null)
            {
                foreach (IConfigObject node in nodes)
                {
                    // Only a node whose NodeType is 1 is accepted; the first one found wins and
                    // any others are ignored.
                    if (node.AttributeAccess.GetAnyAttribute<int>("NodeType", new AttributeAccessCode(), 0) == 1)
                    {
                        return node.ConfigObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the PROFIBUS slave's of the IE/PB-Link belonging to the given device.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="ioDevice">
        /// The IO device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="controllerInterface">
        /// The controller's DPM master interface.
        /// </param>
        private void CheckIePbLink(ICoreObject ioDevice, IConfigObject controllerInterface)
        {
            IConfigObject linkPnInterface = ioDevice.GetParent().GetConfigObject();
            IConfigBase pdevModule = linkPnInterface.GetOwnerOfInterface();
            // Without an owning module the link's PROFIBUS master system cannot be reached, so the
            // configuration is rejected with an exception instead of being skipped.
            if (pdevModule == null)
            {
                throw new ConfigException(@"IE/PB-Link is not correctly configured.");
            }

            IPnDeviceSdbStrategy strategyLink;
            // Whether the link interface is a PDEV device picks the strategy; both strategies
            // check the link's own PROFINET side first.
            if (linkPnInterface.IsPDEVDevice())
            {
                // Special strategy for IE/PB-Link devices with PDEV submodules, they have to be excluded.
                strategyLink = new PnDeviceSdbStrategyLinkMasterWithPdev(linkPnInterface, controllerInterface);
            }
            else
            {
                strategyLink = new PnDeviceSdbStrategyLinkMaster(linkPnInterface, controllerInterface);
            }

            this.CheckDeviceWithPnSdbStrategy(strategyLink, controllerInterface, ioDevice, false);

            // Now check the PROFIBUS interface for all slaves behind the IE/PB-Link.
            var mastersystem = ((IConfigObject)pdevModule).GetDpMasterSubmodule().ConfigObject.CoreObject.GetMasterSystem();

            // Get all the devices from the mastersystem:
            using (var hmcpDevices = mastersystem.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.ActiveObject))
            {
                // Every active head module on the link's master system is checked as a separate
                // slave behind the IE/PB-Link.
                foreach (ICoreObject headModule in hmcpDevices)
                {
                    var logicalContainer = headModule.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
                    this.CheckLinkedDevice(linkPnInterface, controllerInterface, headModule, logicalContainer);
                }
            }
        }

        /// <summary>
        /// Checks the DP/PA-Link's.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="headModule">
        /// The core object of the head module.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="ioSystemNumber">
        /// The number of IO system for devices connected to given device.
        /// </param>
        private void CheckDpPaLink(ICoreObject headModule, int ioSystemNumber)
        {
            // For a redundant pair the leading partner is checked, so both partners are reported
            // under one station number.
            ICoreObject redundantPartner = headModule.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
            if (redundantPartner != null)
            {
                headModule = redundantPartner;
            }

            int stationNumber = GetStationNumber(headModule, false, false);

            IAddressOverlapChecker overlapChecker = new AddressOverlapChecker();

            ISlotReuseChecker slotReuseChecker = new SlotReuseChecker();

            ILogicalElementChecker checker = new LogicalElementChecker(
                this.m_CheckerHelper,
                overlapChecker,
                slotReuseChecker,
                this.m_InAddressList,
                this.m_OutAddressList,
                this.m_UsedSlots,
                this.m_ErrorMessageLogger);

            // The link's own head module is checked first, with the ordinary checker.
            checker.CheckLogicalElement(headModule, ioSystemNumber, stationNumber, false);

            // Only the first device item is taken as the DP master; a head module with no device
            // items would throw here.
            ICoreObject dpMaster;
            using (ICoreObjectCollection deviceItems = headModule.GetLinkedObjects(HWObjectData.DeviceItems))
            {
                dpMaster = deviceItems[0];
            }

            var masterSystem = dpMaster.GetLinkedObject(DeviceItemBaseData.MasterToMastersystem);

            // Slaves on the link are numbered as consecutive slots counted from 1 across all of
            // them. Example: with 3 modules on the lowest station and 2 on the next, the first
            // slave's modules get base 1 and the second's get base 4.
            uint slotNumberBase = 1;
            using (var headModules = masterSystem.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.ActiveObject))
            {
                foreach (var headModuleSs in
                    headModules.ToArray().OrderBy(x => GetStationNumber(x, false, false)))
                {
                    uint numberOfModules = 0;

                    var deviceContainer =
                        headModuleSs.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
                    using (var devDiChildren = deviceContainer.GetLinkedObjects(HWObjectData.LogicalElements))
                    {
                        foreach (ICoreObject child in devDiChildren)
                        {
                            if (DeviceItemType.IsModule(child))
                            {
                                // Each module gets its own checker because the slot base is fixed
                                // in the constructor, while the overlap and slot checkers are
                                // shared.
                                checker = new DpPaLogicalElementChecker(
                                this.m_CheckerHelper,
                                overlapChecker,
                                slotReuseChecker,
                                this.m_InAddressList,
                                this.m_OutAddressList,
                                this.m_UsedSlots,
                                this.m_ErrorMessageLogger,
                                slotNumberBase);

                                checker.CheckLogicalElement(child, ioSystemNumber, stationNumber, false);
                                numberOfModules++;
                            }
                        }
                    }

                    // The base moves on only by the number of modules counted, so non-module
                    // children take up no slot numbers.
                    slotNumberBase += numberOfModules;
                }
            }
        }

        /// <summary>
        /// Checks the PROFIBUS device, which is connected to the given PROFINET device's interface.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="linkPnInterface">
        /// The PROFINET device's PROFINET interface.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="controllerInterface">
        /// The controller's DPM master interface.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="linkedIoDevice">
        /// The PROFINET device connected to the given PROFINET interface.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="station">
        /// The PROFIBUS/Station object connected to the given PROFIBUS devi.
        /// </param>
        private void CheckLinkedDevice(IConfigObject linkPnInterface, IConfigObject controllerInterface, ICoreObject linkedIoDevice, ICoreObject station)
        {
            // The slot lookup must exist before the strategy runs, because the PROFIBUS slave
            // strategy yields modules without config objects and their core objects are found by
            // slot and subslot.
            var slotDiCoreObjects = this.CreateSlotDeviceItemDictionary(linkedIoDevice, station);

            // A missing station number gives -1, and Convert.ToUInt16 throws OverflowException on
            // a negative value.
            int stationNumber = linkedIoDevice.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnStationNumber", new AttributeAccessCode(), -1);
            IPnDeviceSdbStrategy strategyPbSlave = new PnDeviceSdbStrategyLinkPbSlave(linkPnInterface, controllerInterface);
            ((PnDeviceSdbStrategyLinkPbSlave)strategyPbSlave).SetStationNr(System.Convert.ToUInt16(stationNumber));
            this.CheckDeviceWithPnSdbStrategy(strategyPbSlave, controllerInterface, linkedIoDevice, true, slotDiCoreObjects);
        }

        /// <summary>
        /// Checks device with with the help of PROFINET device sub-modular strategy.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="strategy">
        /// The PROFINET device sub-modular strategy.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="controllerInterface">
        /// The controller's DPM master interface.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="device">
        /// The PROFINET device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="isBehindIePbLink">
        /// A value indicating whether the given device is a PROFIBUS device behind an IE/PB-Link.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="moduleCoreObjects">
        /// The core object for each interface / module.
        /// </param>
        private void CheckDeviceWithPnSdbStrategy(IPnDeviceSdbStrategy strategy, IConfigObject controllerInterface, ICoreObject device, bool isBehindIePbLink, Dictionary<Tuple <int, int>, ICoreObject> moduleCoreObjects = null)
        {
            // A null strategy is a normal case and ends the check without error.
            if (strategy == null)
            {
                // The device is a PROFINET device without PROFINET IO interface module.
                return;
            }

            // AR data must be set up for this controller before any module, slot or ident number
            // is read from the strategy.
            strategy.InitializeArData(controllerInterface);

            IAddressOverlapChecker overlapChecker = new AddressOverlapChecker();

            ISlotReuseChecker slotReuseChecker = new SlotReuseChecker();

            int stationNumber = GetStationNumber(device, true, isBehindIePbLink);

            int ioSystemNumber = strategy.GetIOSystemNr();

            var modules = strategy.GetModules();

            var elementChecker = new LogicalElementChecker(
                    this.m_CheckerHelper,
                    overlapChecker,
                    slotReuseChecker,
                    this.m_InAddressList,
                    this.m_OutAddressList,
                    this.m_UsedSlots,
                    this.m_ErrorMessageLogger);

            foreach (var module in modules)
            {
                IConfigBase curInterfaceOrModule = module as IConfigBase;
                var slotNumber = strategy.GetSlotNumber(module);
                var identNumber = strategy.GetIdentNumber(module);

                var submodules = strategy.GetSubmodules(module);

                foreach (var submodule in submodules)
                {
                    curInterfaceOrModule = module as IConfigBase;
                    IConfigBase curSubmodule = submodule as IConfigBase;

                    // Check if it is an interface or submodule.
                    if (curSubmodule != null)
                    {
                        // A submodule with its own config object replaces the module as the
                        // element to check; otherwise the module, or the lookup by slot, is used.
                        curInterfaceOrModule = curSubmodule;

                        // Hint: If this is an DAP, the find coreobject will fail.
                        if (!this.m_CheckerHelper.IsElementAcessedByPlc(device, curSubmodule.CoreObject))
                        {
                            // Submodules the PLC does not access are skipped, as in the PROFIBUS
                            // branch.
                            continue;
                        }
                    }

                    int bufferSize;
                    // The value written to bufferSize is used as the subslot number, not as a
                    // buffer length.
                    var configurationData = strategy.GetConfigurationSubslotData(module, submodule, 0L, out bufferSize);
                    var subslotNumber = (uint)bufferSize;
                    // Bytes 4 to 7 of the configuration data hold the subslot ident number
                    // big-endian; reversing them lets BitConverter read them on a little-endian
                    // machine. Data shorter than 8 bytes throws here.
                    uint identNumberSubslot = (uint)System.BitConverter.ToInt32(configurationData.Skip(4).Take(4).Reverse().ToArray(), 0x00);

                    ICoreObject coreObject;
                    // Elements without a config object exist only for slaves behind an IE/PB-Link,
                    // so the lookup is passed in only for them; otherwise the lookup would be null
                    // here.
                    if (curInterfaceOrModule == null)
                    {
                        var key = new Tuple<int, int>((int)slotNumber, (int)subslotNumber);
                        if (!moduleCoreObjects.ContainsKey(key))
                        {
                            // A slot and subslot pair with no accessed element is skipped instead
                            // of failing.
                            continue;
                        }
                        coreObject = moduleCoreObjects[new Tuple<int, int>((int)slotNumber, (int)subslotNumber)];
                    }
                    else
                    {
                        coreObject = curInterfaceOrModule.CoreObject;
                    }

                    // The module ID is built here and passed in, so the checker does not derive
                    // one from the element's attributes.
                    var moduleId = new ModuleId(true, ioSystemNumber, stationNumber, slotNumber, subslotNumber, identNumber, identNumberSubslot);
                    elementChecker.CheckLogicalElement(coreObject, ioSystemNumber, stationNumber, true, moduleId);
                }
            }
        }

        /// <summary>
        /// Create dictionary.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="device">
        /// The IO device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="station">
        /// The station.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <returns>
        /// The <see cref="Dictionary{TKey,TValue}"/>.
        /// </returns>
        private Dictionary<Tuple<int, int>, ICoreObject> CreateSlotDeviceItemDictionary(ICoreObject device, ICoreObject station)
        {
            // Keys are (slot, subslot) pairs; a missing PositionNumber turns into -1 in the key.
            var slotDiCoreObjects = new Dictionary<Tuple<int, int>, ICoreObject>();

            // Create Dictionary for fast lookup.
            using (ICoreObjectCollection elements = station.GetLinkedObjects(HWObjectData.LogicalElements))
            {
                if (elements == null)
                {
                    return slotDiCoreObjects;
                }

                foreach (ICoreObject element in elements)
                {
                    if (!this.m_CheckerHelper.IsElementAcessedByPlc(device, element))
                    {
                        continue;
                    }

                    int slotAttribute = element.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);

                    if (DeviceItemType.IsModule(element))
                    {
                        // A module is stored under subslot 1; adding the same slot twice throws.
                        slotDiCoreObjects.Add(new Tuple<int, int>(slotAttribute, 1), element);
                    }
                    else if (DeviceItemType.IsSubModule(element))
                    {
                        // A submodule's slot is its parent's position and its subslot is its own
                        // position.
                        Tuple<int, int> key = new Tuple<int, int>(element.GetParent().GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1), slotAttribute);

                        // A submodule at subslot 1 replaces the module stored there, so the more
                        // specific element wins; later duplicates overwrite earlier ones.
                        if (slotDiCoreObjects.ContainsKey(key))
                        {
                            slotDiCoreObjects[key] = element;
                        }
                        else
                        {
                            slotDiCoreObjects.Add(key, element);
                        }
                    }
                }
            }

            return slotDiCoreObjects;
        }
    }
}
