/*
 * Reads the geographic address (IO system, IO device, slot, subslot) of a fail-safe module, either
 * online from the device or offline from the hardware configuration. Both public methods first
 * store the module's working context, which the Utilizer property needs for every later helper
 * call. Both also check the assigned controller: if it is not a Plus device, they return default
 * items. The online path reads the "DiagGeoAddress" attribute, through the context attribute for
 * redundant or PISD setups or through plain online access otherwise, and parses its text. The
 * offline path builds one item per IO system from slot, position numbers and network node
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnStationNumberProvider;


    /// <summary>
    /// Realize reading of Geo Address of F modules
    /// </summary>
    internal class GeoAddressProxy : IGeoAddressProxy
    {
        #region Fields

        /// <summary>
        /// Online CPU from the reader-writer context; when null, the online read always uses direct
        /// attribute access.
        /// </summary>
        private readonly IConfigBase m_OnlineCpu;
        private readonly IOnlineAccessContextAttribute m_OnlineAccessContextAttribute;
        /// <summary>
        /// Not readonly and not set by the constructor: each public method overwrites it from the
        /// module, so the instance holds the context of the most recent call.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        private readonly IOnlineAccess m_OnlineAccess;
        private readonly IOnlineService m_PlatformOnlineService;
        /// <summary>
        /// Selects the context-attribute read path even for a non-redundant CPU, but only when
        /// m_OnlineCpu is set.
        /// </summary>
        private readonly bool m_IsPisdConfiguration;

        #endregion

        #region Properties
        /// <summary>
        /// Loads the fail-safe utility loader through the working context on each access, so it
        /// needs m_WorkingContext to be set first; it yields null when the load does not return
        /// that loader type.
        /// </summary>
        private IFUtilizer Utilizer
        {
            get
            {
                return (m_WorkingContext.DlcManager.Load("Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc") as IFailsafeUtilityLoaderDlc)?.Utilizer;
            }
        }
        #endregion

        #region c'tor

        /// <summary>
        /// c'tor
        /// </summary>
        public GeoAddressProxy(IReaderWriterContext readerWriterContext)
        {
            // All collaborators come from the reader-writer context; the working context is
            // missing here because it depends on the module passed to each call.
            this.m_OnlineAccessContextAttribute = readerWriterContext.OnlineAccessContextAttribute;
            this.m_OnlineCpu = readerWriterContext.OnlineCpu;
            this.m_OnlineAccess = readerWriterContext.OnlineAccess;
            this.m_PlatformOnlineService = readerWriterContext.PlatformOnlineService;
            this.m_IsPisdConfiguration = readerWriterContext.IsPisdConfiguration;
        }

        #endregion

        #region IGeoAddressProxy Members

        /// <summary>
        /// Reads online Geo Addresses of the device
        /// </summary>
        /// <returns>Geo Address item read</returns>
        public IGeoAddressItem GetOnlineGeoAddress(IFailsafeNoDilModule module)
        {
            if (module == null) throw new ArgumentNullException("module");
            // Must run before IsAssignedControllerPlusDevice, because every Utilizer access reads
            // m_WorkingContext.
            m_WorkingContext = module.DeviceConfigObject.HwcnBasicsFacade.WorkingContext;
            IGeoAddressItem geoAddress = new GeoAddressItem();
            // Modules whose controller is not a Plus device get an item with default values and no
            // online read.
            if (!IsAssignedControllerPlusDevice(module))
            {
                return geoAddress;
            }

            //read the Geo address (GetAttribute has a real online connection to the device)

            ICoreObject onlineObject = GetOrCreateOnlineFailsafeNoDilModule(module);
            // No online object could be obtained or created, so the default item is returned.
            if (onlineObject == null)
                return geoAddress;

            object attributeValue = null;
            OnlineAccessResult? onlineAccessResult;

            string diagnosticString = "DiagGeoAddress";

            if (null != m_OnlineCpu)
            {
                // A redundant CPU or a PISD configuration reads through parameter data that names
                // both the online module object and the CPU.
                if (HSystemBasics.IsRedundant(m_OnlineCpu.CoreObject) || m_IsPisdConfiguration)
                {
                    IOnlineAccessParameterDataAttribute parameterData =
                            m_OnlineAccessContextAttribute.GetNewParameterData(onlineObject, m_OnlineCpu.CoreObject, diagnosticString);
                    onlineAccessResult = m_OnlineAccessContextAttribute.Get(parameterData, out attributeValue);
                }
                else
                {
                    // When m_OnlineAccess is null, the null-conditional leaves onlineAccessResult
                    // null and attributeValue null.
                    onlineAccessResult = m_OnlineAccess?.GetAttribute(onlineObject, diagnosticString, out attributeValue);
                }
            }
            else
            {
                onlineAccessResult = m_OnlineAccess?.GetAttribute(onlineObject, diagnosticString, out attributeValue);
            }

            int errorCode = 0;
            // A null result makes the comparison 0 != null true, so a missing online access also
            // returns the default item, as does any nonzero error code.
            if (null == attributeValue || errorCode != onlineAccessResult?.ErrorCode)
                return geoAddress;

            //match sting value to property name
            string geoAdressValue = attributeValue.ToString().Replace("GeoAddress: ", string.Empty);
            // Each match is a letters=digits; pair with optional spaces, e.g. "SlotId = 3;
            // SubSlotId=1;" yields ("SlotId","3") and ("SubSlotId","1"); text that fits no pair is
            // ignored.
            MatchCollection matches = Regex.Matches(geoAdressValue, @"([A-Za-z]+)\s?=\s?([0-9]+)\s?;");
            foreach (Match match in matches)
            {
                // Pairs are applied in order, so a name that occurs twice keeps its last value.
                MatchOnlineValueToGeoAddressProperty(geoAddress, match.Groups[1].Value.Trim(), match.Groups[2].Value.Trim());
            }

            return geoAddress;
        }

        /// <summary>
        /// Returns one item per IO system the module's device is assigned to; the array is never
        /// empty, since GetOfflineIoSystemId always returns at least one entry.
        /// </summary>
        public IGeoAddressItem[] GetOfflineGeoAddresses(IFailsafeNoDilModule module)
        {
            if (module == null) throw new ArgumentNullException("module");
            m_WorkingContext = module.DeviceConfigObject.HwcnBasicsFacade.WorkingContext;
            if (!IsAssignedControllerPlusDevice(module))
            {
                // Same rule as the online read: a controller that is not a Plus device gives a
                // single default item.
                var fakeGeoAddress = new IGeoAddressItem[] { new GeoAddressItem() };
                return fakeGeoAddress;
            }

            ushort ioDevice = GetOfflineIoDeviceId(module);
            ushort[] ioSystems = GetOfflineIoSystemId(module);
            ushort slot = GetOfflineModuleId(module);
            ushort subslot = GetOfflineSubmoduleId(module);
            // For a GSD or GSDML device on a PROFINET network the subslot is fixed to 1 instead of
            // the leaf module's position number.
            if (Utilizer.Base.IsConntectedToNetworkEnvironmentType(module.DeviceConfigObject, NetworkEnvironment.pn) && IsGSD(module.DeviceConfigObject))
            {
                subslot = 1;
            }
            // Device, slot and subslot are shared; only IoSystem differs, e.g. two masters at
            // positions 1 and 2 give two items that differ only in IoSystem.
            return ioSystems.Select(ioSystemId => CreateGeoAddressItem(ioDevice, ioSystemId, slot, subslot)).ToArray();
        }

        #endregion

        #region private

        #region online
        /// <summary>
        /// Checks if the failsafe module is used by a Plus devices
        /// </summary>
        /// <returns>
        ///     - True: The module is used by a Plus device.
        ///     - False: The module is used by a normal Controller.
        /// </returns>
        private bool IsAssignedControllerPlusDevice(IFailsafeNoDilModule module)
        {
            // The controller is looked up from the leaf module of the device, not from the module
            // object itself.
            var leafModule = Utilizer.Base.GetLeafModule(module.DeviceConfigObject);

            var assignedController = Utilizer.Navigation.GetAssignedControllerOfPeriphery(leafModule.ConfigObject);
            return Utilizer.Base.IsPlusDevice(assignedController);
        }

        private ICoreObject GetOrCreateOnlineFailsafeNoDilModule(IFailsafeNoDilModule module)
        {
            // Without MSI, the whole device object serves as the base of the online object.
            ICoreObject partOfDevice = module.DeviceConfigObject.CoreObject; // for non-msi case the whole device object can be used to create online object
            if (IsMsiConfigured(module))
            {
                // When the module is not an IFailsafeNoDilModuleInternal, partOfDevice becomes
                // null and that null is passed to GetOnlineObject.
                partOfDevice = (module as IFailsafeNoDilModuleInternal)?.FailsafeSubModule.CoreObject; // for e41 devices with msi configured the onlinne object is created based on the fsm (CPU) of msi
            }
            // CreateIfNotOnline lets the platform create the online object when none exists yet.
            return m_PlatformOnlineService.GetOnlineObject(partOfDevice, false, OnlineCreateMode.CreateIfNotOnline);
        }

        private bool IsMsiConfigured(IFailsafeNoDilModule module)
        {
            // A missing or unreadable MSIConfig attribute counts as not configured; any nonzero
            // value counts as configured.
            if (Utilizer.Attribute.TryGetAttribute<uint>(module.DeviceConfigObject, "MSIConfig", out uint msiConfig))
            {
                 return msiConfig != 0;
            }
            return false;
        }
        #endregion online

        #region geo address

        private IGeoAddressItem CreateGeoAddressItem(ushort ioDevice, ushort ioSystem, ushort slot, ushort subslot)
        {
            return new GeoAddressItem()
                {IoDevice = ioDevice, IoSystem = ioSystem, Slot = slot, Subslot = subslot};
        }

        private void MatchOnlineValueToGeoAddressProperty(IGeoAddressItem geoAddress, string propertyName, string propertyValue)
        {
            // The regex groups never match empty text, so this check does not fire for values
            // coming from GetOnlineGeoAddress.
            if (string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(propertyValue))
            {
                throw new ArgumentException();
            }

            // Names other than these four are ignored and leave the item's default values; a
            // number above 65535 makes Convert.ToUInt16 throw OverflowException.
            switch (propertyName)
            {
                case "SlotId":
                    geoAddress.Slot = Convert.ToUInt16(propertyValue);
                    break;

                case "SubSlotId":
                    geoAddress.Subslot = Convert.ToUInt16(propertyValue);
                    break;

                case "SubSystemId":
                    geoAddress.IoSystem = Convert.ToUInt16(propertyValue);
                    break;

                case "StationId":
                    geoAddress.IoDevice = Convert.ToUInt16(propertyValue);
                    break;
            }
        }


        private ushort GetOfflineModuleId(IFailsafeNoDilModule module)
        {
                if (module == null)
                    throw new ArgumentNullException("module");

                // Convert.ToUInt16 throws OverflowException if the slot number is outside 0 to
                // 65535.
                return Convert.ToUInt16(module.SlotNumber);
        }

        private ushort GetOfflineSubmoduleId(IFailsafeNoDilModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            var leafModule = Utilizer.Base.GetLeafModule(module.DeviceConfigObject);

            // The subslot is the position number of the device's leaf module, and
            // GetOfflineGeoAddresses may override it with 1.
            return Convert.ToUInt16(Utilizer.Attribute.GetPositionNumber(leafModule));
        }

 
        /// <summary>
        /// Determines the slave ID numbers of the communication modules for the specific failsafe module
        /// </summary>
        /// <returns>An array for the possibly multiple interfacing SlaveIDs</returns>
        private ushort[] GetOfflineIoSystemId(IFailsafeNoDilModule module)
        {

                if (module == null)
                    throw new ArgumentNullException("module");

                // no SlaveIDs if the module is directly connected to the CPU
                if (Utilizer.Base.IsCpu(module.ParentModule.DeviceConfigObject))
                {
                    // The single element is 0, so a module plugged directly into the CPU gets one
                    // item with IoSystem 0.
                    return new ushort[1]; // create array of size 1
                }

                // no predefined attribute for the SlaveID, must be determined through network navigation:
                // Ask the device for its assigned masters & subsystems (more than one for redundant devices)
                IList<ICoreObject> masters = Utilizer.Navigation.GetObjectsByNavigationMethod(module.DeviceConfigObject.CoreObject, "GetMasterAndSubsystemsAssignedExt");
                if (masters.IsNullOrEmpty())
                {
                    return new ushort[1]; // create array of size 1
                }

                // Each master or subsystem object is turned into its config object, and that
                // object's position number becomes one IO system id.
                return masters.Select(coreObject => Convert.ToUInt16(Utilizer.Attribute.GetPositionNumber(module.DeviceConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject)))).ToArray();

            
        }

        private ushort GetOfflineIoDeviceId(IFailsafeNoDilModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");
            // Modules without a network interface submodule, including those plugged directly into
            // the CPU, get device id 0.
            if (!TryGetNetworkInterfaceSubModule(module, out ICoreObject networkInterfaceSubmodule))
            {
                return 0;
            }

            // First throws InvalidOperationException if the interface has no node.
            var networkInterfaceNode = Utilizer.Navigation.GetObjectsByNavigationMethod(networkInterfaceSubmodule, "GetNodesExt").First();
            IConfigObject nodeConfig = Utilizer.Base.ToConfigBase(networkInterfaceNode);
            int nodeType = Utilizer.Attribute.GetAttribute<int>(nodeConfig, "NodeType");
            // Node types other than 1 and 3 fall through to device id 0.
            switch (nodeType)
            {
                case 1: // PROFIBUS device
                    return Convert.ToUInt16(Utilizer.Attribute.GetAttribute<byte>(nodeConfig, "NodePBMpiAddress"));
                case 3:  // Profinet 
                    // If no station number provider can be resolved, the PROFINET device id is 0.
                    if(m_WorkingContext.DlcResolver.TryGet<IPnStationNumberProvider>(out IPnStationNumberProvider pnStationNumberProvider))
                    {
                        return Convert.ToUInt16(pnStationNumberProvider.GetPnStationNumber(networkInterfaceSubmodule));
                    }
                    else
                    {
                        return Convert.ToByte(0);
                    }
            }
            return 0;
        }

        /// <summary>
        /// Gets the 'Network-interface' submodule of the 'NodeType'
        /// </summary>
        /// <returns> the network interface submodule </returns>
        private bool TryGetNetworkInterfaceSubModule(IFailsafeNoDilModule module, out ICoreObject networkInterfaceSubModule)
        {
                // Cleared first so that every false return leaves the out value null.
                networkInterfaceSubModule = null;
                // AssignedController is same as parentModule, if not the 'predecessor' is {null}.
                if (Utilizer.Base.IsCpu(module.ParentModule.DeviceConfigObject))
                {
                    // AssignedController is the Cpu -> nothing assigned
                    return networkInterfaceSubModule != null;
                }

                ICoreObject primaryHeadModule;
                // The interface is taken from the primary head module, which for a redundant rack
                // is the primary one and not the module's own head.
                if (TryGetPrimaryHeadmodule(module, out primaryHeadModule))
                {
                    // FirstOrDefault yields null when the head module has no local interface, and
                    // the method then returns false.
                    networkInterfaceSubModule = Utilizer.Navigation.GetObjectsByNavigationMethod(primaryHeadModule, "GetInterfacesLocalExt").FirstOrDefault();
                }
                return networkInterfaceSubModule != null;
        }

        /// <summary>
        /// Gets the 'Primary headmodule' of the rack in which the module is plugged.
        /// </summary>
        /// <returns>The primary module or null</returns>
        private bool TryGetPrimaryHeadmodule(IFailsafeNoDilModule module, out ICoreObject primaryHeadModule)
        {

                // Returns false when the module has no head module; otherwise the result depends
                // on whether a redundant primary is found.
                primaryHeadModule = Utilizer.Navigation.GetHeadModuleOfModule(module.DeviceConfigObject.CoreObject);
                if (primaryHeadModule != null)
                {
                    primaryHeadModule = Utilizer.Navigation.GetRedundantPrimaryHeadmodule(primaryHeadModule);
                }

            return primaryHeadModule != null;
        }

        #endregion

        private bool IsGSD(IConfigBase configBase)
        {
            // Either subtype check alone is enough for true.
            if (Subtype.IsGSD(configBase) || Subtype.IsGSDML(configBase))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
