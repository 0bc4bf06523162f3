/*
 * Builds the device access point item of a GSDML export for an intelligent device and writes it as
 * XML. The constructor reads all the values it needs up front from the configuration objects
 * passed in the parameters collection. These include the slot, order number, firmware, ident
 * numbers, station name, timing, record size, data lengths and feature flags. It also registers
 * the text ids it will later reference in the shared text list. Interface, port, module and
 * virtual submodule objects are attached afterwards through AddChild or the Add methods, and
 * CreateXml then nests them inside the element, so every child must be attached before CreateXml
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.SecurityClass;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    class GsdDap : IGsdObject
    {
        /// <summary>
        /// Set only from the GsdGraphics parameter; CreateXml calls it without a null check at the
        /// very end, so the parameters must carry a GsdGraphics entry for the export to finish.
        /// </summary>
        private GsdGraphics m_GsdGraphics;

        /// <summary>
        /// Fixed to DAP1 in the constructor and also reused as the ID of the fallback virtual
        /// submodule item that CreateXml writes when no submodules were attached.
        /// </summary>
        private readonly string m_Id;

        /// <summary>
        /// Encoded name of station generated from the interface configuration object, written as
        /// DNS_CompatibleName.
        /// </summary>
        private readonly string m_DNSName;

        /// <summary>
        /// Hex digits without a prefix, e.g. 4660 becomes 1234; CreateXml adds the 0x prefix when
        /// writing it.
        /// </summary>
        private readonly string m_ModuleIdentNumber;

        /// <summary>
        /// Hex digits of the submodule ident number; it keeps its default of 1 unless the module is
        /// a CP, and it is used only by the fallback virtual submodule item.
        /// </summary>
        private readonly string m_SubmoduleIdentNumber;

        private readonly string m_InstanceId;

        /// <summary>
        /// Larger of the send clock factor and the minimum frame interval factor, as worked out by
        /// CalculateMinDeviceInterval.
        /// </summary>
        private readonly long m_MinDeviceInterval;

        /// <summary>
        /// Slot of the access point: 0 unless subslots are used, and replaced by the virtual head
        /// module number whenever that attribute can be read; written as FixedInSlots and returned
        /// as Location.
        /// </summary>
        private readonly int m_Slot;

        /// <summary>
        /// Starts with m_Slot and gains one entry per module attached through AddChild, so
        /// PhysicalSlots lists the access point slot first, then module slots in the order they
        /// were added.
        /// </summary>
        private readonly List<ushort> m_PhysicalSlots;

        /// <summary>
        /// This field and the two after it are filled through the out parameters of
        /// Utility.GetDataLengthsforIDevice and are written unconditionally in IOConfigData.
        /// </summary>
        private int m_MaxInputLength;

        private int m_MaxOutputLength;

        private int m_MaxDataLength;

        /// <summary>
        /// The three application lengths read as 0 when their attributes are absent; CreateXml
        /// writes each one only when it is above 0 and the version check passes.
        /// </summary>
        private readonly uint m_MaxApplicationDataLength;

        private readonly uint m_MaxApplicationInputLength;

        private readonly uint m_MaxApplicationOutputLength;

        private readonly string m_NameValue;

        private readonly uint m_MaxRecordSize;

        private readonly string m_DescriptionValue;

        /// <summary>
        /// Set either by AddInterfaceSubmoduleItem or by AddChild with ChildType.Interface;
        /// CreateXml casts it to GsdInterface, so any other type here fails at export time.
        /// </summary>
        private IGsdObject m_Interface;

        /// <summary>
        /// Each port is written twice by CreateXml, first as a SubslotItem label and then as a full
        /// system defined submodule after a cast to GsdPort.
        /// </summary>
        private readonly List<IGsdObject> m_Ports;

        /// <summary>
        /// Entries are cast to GsdVirtualSubmodule in CreateXml, so only that type can be written
        /// from this list.
        /// </summary>
        private readonly List<IGsdObject> m_VirtualSubmodules;

        /// <summary>
        /// Entries are cast to GsdModule in CreateXml and each becomes a ModuleItemRef.
        /// </summary>
        private readonly List<IGsdObject> m_Modules;

        /// <summary>
        /// Chooses AddressAssignment in CreateXml: DCP when true, LOCAL otherwise.
        /// </summary>
        private readonly bool m_IpSuiteViaOtherPath;

        /// <summary>
        /// Controls both the slot lookup in the constructor and whether CreateXml writes the
        /// fallback virtual submodule when none was attached.
        /// </summary>
        private readonly bool m_IDeviceUseSubslots;

        private readonly string m_FwVersion;

        /// <summary>
        /// False only when customization is on and the customized software release flag reads
        /// successfully as off; it gates the SoftwareRelease element.
        /// </summary>
        private bool m_ExportSoftwareRelease;

        private readonly string m_Mlfb;

        private readonly bool m_SharedDeviceSupported;

        private readonly bool m_IoxsRequired;

        private readonly bool m_SfpDiagSupported;

        private readonly bool m_NameOfStationNotTransferable;

        private readonly bool m_LldpNoDSupported;

        private readonly bool m_CheckDeviceIdAllowed;

        private readonly string m_PnioVersion;

        /// <summary>
        /// Space separated list built by GetResetToFactoryModes, which never returns null; read by
        /// the PnioVersion property and written as ResetToFactoryModes when not empty.
        /// </summary>
        private readonly string m_ResetToFactoryModes;

        private readonly string m_CertNetLoadClass;

        private readonly bool m_MultipleWriteSupported;

        private readonly bool m_ProfiEnergyProfile;

        private readonly bool m_AssetManagementActive;

        /// <summary>
        /// Stays null unless the security class feature is enabled and the GSDML version supports
        /// V2.41; CreateXml skips the SecurityClass attribute while it is null or empty.
        /// </summary>
        private readonly string m_SecurityClassGsdmlAttributeValue;

        /// <summary>
        /// Shared with the caller; the constructor registers the DAP name, description, interface
        /// label and one label per port here, so the TextId attributes written by CreateXml have
        /// texts to resolve to.
        /// </summary>
        private GsdTextList m_TextList { get; }

        /// <summary>
        /// Joins the slot list with single spaces, e.g. slots 0, 2 and 5 give "0 2 5"; TrimEnd
        /// removes the trailing space left by the format string.
        /// </summary>
        private string PhysicalSlotsString
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                foreach (var slot in m_PhysicalSlots)
                {
                    int sl = slot;
                    sb.Append(string.Format("{0} ", sl));
                }
                return sb.ToString().TrimEnd();
            }
        }

        private readonly GsdmlVersion m_GsdmlVersion;

        private GsdmlVersion GsdmlVersion => m_GsdmlVersion;

        /// <summary>
        /// Caps the configured PNIO version at the PNIOVERSIONV2_3 constant, using an ordinal
        /// string comparison, when LLDP NoD is not supported or when the reset to factory modes
        /// contain no 2. An empty configured version is returned unchanged. For example, a version
        /// that sorts after the constant combined with modes "1" comes back as the constant, while
        /// modes "1 2" with LLDP NoD supported keep the configured version.
        /// </summary>
        private string PnioVersion
        {
            get
            {
                string pnioVersion = m_PnioVersion;

                if (!string.IsNullOrEmpty(m_PnioVersion))
                {
                    if (m_LldpNoDSupported == false && string.Compare(m_PnioVersion, PnDefinitions.PNIOVERSIONV2_3, StringComparison.Ordinal) > 0)
                    {
                        pnioVersion = PnDefinitions.PNIOVERSIONV2_3;
                    }

                    // Contains matches a 2 anywhere in the space separated list, so both checks
                    // must pass independently for the configured version to survive.
                    if (!m_ResetToFactoryModes.Contains("2") && string.Compare(m_PnioVersion, PnDefinitions.PNIOVERSIONV2_3, StringComparison.Ordinal) > 0)
                    {
                        pnioVersion = PnDefinitions.PNIOVERSIONV2_3;
                    }
                }

                return pnioVersion;
            }
        }


        #region Constructor

        /// <summary>
        /// Reads every value once from the configuration objects; the Object parameter is the
        /// module, and the Interface parameter becomes configBase, the source of most interface
        /// level attributes. A missing Object throws ArgumentException, and Interface must be
        /// present too because configBase is dereferenced without a check. UseSubslots and
        /// ProfiEnergy are unboxed directly, so when present they must be booleans.
        /// </summary>
        public GsdDap(NameObjectCollection parameters, GsdTextList textList, GsdmlVersion gsdmlVersion)
        {
            m_TextList = textList;
            m_GsdmlVersion = gsdmlVersion;
            IConfigBase cbModule = null;
            IConfigBase cbVir = null;
            m_IpSuiteViaOtherPath = false;

            // Unknown keys are ignored, and keys missing from the collection leave their field at
            // the default, null or false.
            foreach (string key in parameters.Keys)
            {
                switch (key)
                {
                case "Name":
                    m_NameValue = parameters[key] as string;
                    break;
                case "Description":
                    m_DescriptionValue = parameters[key] as string;
                    break;
                case "Object":
                    cbModule = parameters[key] as IConfigBase;
                    break;
                case "UseSubslots":
                    m_IDeviceUseSubslots = (bool)parameters[key];
                    break;
                case "Interface":
                    cbVir = parameters[key] as IConfigBase;
                    break;
                case "ProfiEnergy":
                    m_ProfiEnergyProfile = (bool)parameters[key];
                    break;
                case "GsdGraphics":
                    m_GsdGraphics = parameters[key] as GsdGraphics;
                    break;
                }
            }

            if (cbModule == null)
            {
                throw new ArgumentException("obj is null");
            }

            IConfigBase configBase = cbVir;

            var acc = new AttributeAccessCode();

            // With subslots, the CPU runtime slot number is tried first and the position number is
            // the fallback when that read fails.
            if (m_IDeviceUseSubslots)
            {
                m_Slot = cbModule.AttributeAccess.GetAnyAttribute<int>("CpuRtSlotNumber", acc, 0);
                if (!acc.IsOkay)
                {
                    m_Slot = cbModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", acc.GetNew(), 0);
                }
            }
            else
            {
                m_Slot = 0;
            }

            // Whenever the virtual head module number can be read it replaces the slot chosen
            // above, including the 0 used without subslots.
            int virtualHeadModuleNumber = configBase.AttributeAccess.GetAnyAttribute<int>("PnIDeviceVirtualHeadModuleNumber", acc.GetNew(), 0);
            if (acc.IsOkay)
            {
                m_Slot = virtualHeadModuleNumber;
            }

            // IsUndeletable defaults to true, so an interface object lacking that attribute takes
            // its order number from the module; the interface's own order number is used only when
            // it is deletable and PnIDeviceOrdernumber is false.
            if (configBase.AttributeAccess.GetAnyAttribute<bool>("IsUndeletable", acc.GetNew(), true))
            {
                m_Mlfb = GetOrderNumber(cbModule);
            }
            else if (configBase.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceOrdernumber", acc.GetNew(), false))
            {
                m_Mlfb = GetOrderNumber(cbModule);
            }
            else
            {
                m_Mlfb = GetOrderNumber(configBase);
            }

            // Firmware version and the SoftwareRelease switch both come from the module object and
            // follow the same customization flags.
            acc.Reset();
            m_FwVersion = GetFirmwareVersion(cbModule);
            m_ExportSoftwareRelease = FillUpSoftwareRelease(cbModule);

            string name;

            PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(configBase, out name);
            m_DNSName = name;

            int lModuleIdentNumber = 0;
            uint lSubmoduleIdentNumber = 1;

            // For a CP both ident numbers come from the virtual IDevice object; otherwise the
            // module's ident number is used, with the interface's S7TypeCode as fallback when it
            // is missing or 0, and the submodule ident number keeps its default of 1.
            if (DeviceItemType.IsCp(cbModule))
            {
                var vir = configBase.GetVirtualIDevice(true);
                acc.Reset();
                lModuleIdentNumber = vir.AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", acc, 0);
                acc.Reset();
                lSubmoduleIdentNumber = vir.AttributeAccess.GetAnyAttribute<uint>("PnSubmoduleIdentNumber", acc,
                    1u);
            }
            else
            {
                lModuleIdentNumber = cbModule.AttributeAccess.GetAnyAttribute<int>("PnModuleIdentNumber", acc, 0);
                if (!acc.IsOkay || lModuleIdentNumber == 0)
                {
                    acc.Reset();
                    lModuleIdentNumber = configBase.AttributeAccess.GetAnyAttribute<int>("S7TypeCode", acc, 0);
                }
            }

            // Uppercase hex without leading zeros, e.g. 2561 gives "A01"; a negative value formats
            // as eight two's complement digits.
            m_ModuleIdentNumber = lModuleIdentNumber.ToString("X");

            m_SubmoduleIdentNumber = lSubmoduleIdentNumber.ToString("X");

            m_InstanceId = Convert.ToString(PnInstanceIdUtilities.GetObjectUuidLocalIndexForGsdmlExport(configBase));

            acc.Reset();

            // The IP suite flag is read from the interface submodule node rather than from
            // configBase itself.
            var configBaseInterfaceSubmodule = configBase.GetNode((int)PnDefinitions.PNObjectType.IDevIFSubSlot);

            m_IpSuiteViaOtherPath = configBaseInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnPnIpSuiteViaOtherPath", acc, false);

            acc.Reset();
            var strLabel = configBase.AttributeAccess.GetAnyAttribute<string>("PnNameExtension", acc, string.Empty);

            // Registers the label under the id that CreateXml writes for the interface subslot.
            m_TextList.AddText("Interface_SubslotLabel", strLabel);

            // Each port's label id uses its subslot number while its text uses its port number,
            // e.g. port 1 on subslot 32769 gives Port32769_SubslotLabel with the text Port1.
            // CreateXml builds the id from the attached port's Location, so the two ids match only
            // when that Location equals the subslot number.
            IConfigObjectCollection ports = configBase.GetPortModules();
            foreach (IConfigBase port in ports)
            {
                acc.Reset();
                int portNo = port.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", acc, 0);
                acc.Reset();
                int subSlotNo = port.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", acc, 0);

                m_TextList.AddText(string.Format("Port{0}_SubslotLabel", subSlotNo), string.Format("Port{0}", portNo));
            }

            m_TextList.AddText("DAP_Name_ID", m_NameValue);
            m_TextList.AddText("DAP_Description_ID", m_DescriptionValue);

            m_MinDeviceInterval = CalculateMinDeviceInterval(configBase);

            // The access point slot is always the first physical slot; AddChild appends module
            // slots after it.
            m_PhysicalSlots = new List<ushort>();
            m_PhysicalSlots.Add((ushort)m_Slot);
            acc.Reset();
            // Defaults to 4096 when the attribute is absent.
            m_MaxRecordSize = configBase.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxRecordSupported", acc, 4096u);
            acc.Reset();
            m_LldpNoDSupported = IsLldpNodSupported(configBase);
            acc.Reset();
            m_CheckDeviceIdAllowed = configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoCheckDeviceIDAllowed", acc, false);
            acc.Reset();

            bool lSharedDeviceSupported = configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoSharedDeviceSupported", acc, false);
            acc.Reset();
            uint numberOfSharedDeviceAR = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(configBase.CoreObject).PnIoNumberOfARBasedOnUseCase;

            // PnIoSharedDeviceSupported is false by default, when PnIoSharedDeviceSupported is true then NumberOfSharedDeviceAR must be not 1
            m_SharedDeviceSupported = lSharedDeviceSupported && (numberOfSharedDeviceAR > 1);
            // SFP diagnosis is considered only when a CPU is found. The first port supporting any
            // of the threshold, TX fault or RX loss monitors decides, because the CPU's
            // PnSFPDiagSupported value is taken and the loop stops, so later ports are not read.
            // With no such port the flag stays false.
            var cpu = configBase.GetCpu();
            acc.Reset();
            if (cpu != null)
            {
                foreach (IConfigObject port in ports)
                {
                    bool threshold = port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPThresholdMonSupp", acc, false);
                    acc.Reset();

                    bool txFault = port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPTxFaultMonSupp", acc, false);
                    acc.Reset();

                    bool rxLoss = port.AttributeAccess.GetAnyAttribute<bool>("PnPortSFPRxLossMonSupp", acc, false);
                    acc.Reset();

                    if (threshold || txFault || rxLoss)
                    {
                        m_SfpDiagSupported = cpu.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnSFPDiagSupported", acc, false);
                        break;
                    }
                }
            }

            //MAXIMUM FOR THE INTELLIGENT DEVICE

            //MaxDataLength for a DAP should be calculated in a simple way like IOCS_SectorLength * DeviceAccessPointCount + IOPS_SectorLength * DeviceAccessPointCount, whereas IOCS/IOPS length are 1 byte for IDevice.
            //We assume that we could only use 1 protocol sector, because not every device supports more than that.
            Utility.GetDataLengthsforIDevice(configBase, out m_MaxInputLength, out m_MaxOutputLength, out m_MaxDataLength);

            acc.Reset();
            m_MaxApplicationDataLength = configBase.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxDeviceNettoDataLength", acc, 0u);
            acc.Reset();
            m_MaxApplicationInputLength = configBase.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxDeviceInputNettoDataLength", acc, 0u);
            acc.Reset();

            m_MaxApplicationOutputLength = configBase.AttributeAccess.GetAnyAttribute<uint>("PnIoMaxDeviceOutputNettoDataLength", acc, 0u);
            acc.Reset();
            // Empty when absent, in which case the PnioVersion property returns it unchanged.
            m_PnioVersion = configBase.AttributeAccess.GetAnyAttribute<string>("PnIoVersion", acc, string.Empty);
            m_ResetToFactoryModes = GetResetToFactoryModes(configBase);
            acc.Reset();
            m_CertNetLoadClass = configBase.AttributeAccess.GetAnyAttribute<string>("PnNetLoadClass", acc, string.Empty);
            // IOXS_Required defaults to true here, and CreateXml writes that attribute only when
            // the value is false.
            m_MultipleWriteSupported = configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoMultipleWriteSupported", acc.GetNew(), false);
            m_IoxsRequired = configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoIOXSRequired", acc.GetNew(), true);
            m_NameOfStationNotTransferable = configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoNameOfStationNotTransferable", acc.GetNew(), false);

            m_Id = "DAP1";
            // The child lists start empty and are filled only by AddChild and
            // AddVirtualSubmoduleItem after construction.
            m_VirtualSubmodules = new List<IGsdObject>();
            m_Ports = new List<IGsdObject>();
            m_Modules = new List<IGsdObject>();
            acc.Reset();
            m_AssetManagementActive = configBase.AttributeAccess.GetAnyAttribute<bool>("PnAssetManagementActive", acc.GetNew(), false);

            //release 5
            if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-SecurityClass") &&
                GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_41))
            {
                // The security class value is read from the interface object's core object through
                // a version specific item created by the factory.
                SecurityClassAttributeItem secCls = SecurityClassAttributeItemFactory.Create(m_GsdmlVersion);

                this.m_SecurityClassGsdmlAttributeValue = secCls.GetItem(cbVir.CoreObject);
            }
        }

        #endregion


        #region Public Property

        /// <summary>
        /// Same effect as AddChild with ChildType.Submodule.
        /// </summary>
        public void AddVirtualSubmoduleItem(IGsdObject vsm)
        {
            m_VirtualSubmodules.Add(vsm);
        }

        /// <summary>
        /// Unlike AddChild with ChildType.Interface, this does not pass the capped PNIO version on
        /// to the interface.
        /// </summary>
        public void AddInterfaceSubmoduleItem(GsdInterface gsdInterface)
        {
            m_Interface = gsdInterface;
        }

        public string Id
        {
            get
            {
                return m_Id;
            }
        }

        public int Location
        {
            get
            {
                return m_Slot;
            }
        }

        /// <summary>
        /// Returns a new list on every call, so callers can change it without touching the stored
        /// children. Interface yields zero or one entry, and Port and Submodule yield copies of
        /// their lists; Module and any other type yield an empty list.
        /// </summary>
        public ICollection<IGsdObject> Children(ChildType type)
        {
            List<IGsdObject> children = new List<IGsdObject>();

            switch (type)
            {
            case ChildType.Interface:
                if (m_Interface != null)
                {
                    children.Add(m_Interface);
                }

                break;
            case ChildType.Port:
                if (m_Ports != null)
                {
                    foreach (IGsdObject child in m_Ports)
                    {
                        children.Add(child);
                    }
                }

                break;
            case ChildType.Submodule:
                if (m_VirtualSubmodules != null)
                {
                    foreach (IGsdObject child in m_VirtualSubmodules)
                    {
                        children.Add(child);
                    }
                }

                break;
            }

            return children;
        }

        /// <summary>
        /// Writes one DeviceAccessPointItem element. Its attributes come first, then ModuleInfo,
        /// CertificationInfo, SubslotList, IOConfigData, UseableModules, VirtualSubmoduleList,
        /// SystemDefinedSubmoduleList, AssetManagement and graphics, in that order. XmlTextWriter
        /// accepts attributes for an element only before its first child element starts, so every
        /// version dependent attribute must stay above ModuleInfo.
        /// </summary>
        public void CreateXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("DeviceAccessPointItem");
            writer.WriteAttributeString("ID", m_Id);
            writer.WriteAttributeString("DNS_CompatibleName", m_DNSName);
            writer.WriteAttributeString("PhysicalSlots", PhysicalSlotsString);
            writer.WriteAttributeString("FixedInSlots", Convert.ToString(m_Slot));
            writer.WriteAttributeString("DeviceAccessSupported", "true");

            // An ordinal string comparison against V2.32. NumberOfDeviceAR is written only
            // for GSDML versions that sort after it.
            if (string.Compare(m_GsdmlVersion.ToString(), PnDefinitions.PNIOVERSIONV2_32, StringComparison.Ordinal) > 0)
            {
                // IConfg has support for only one device access AR now, so we hardcode the value to 1.
                writer.WriteAttributeString("NumberOfDeviceEvtaLinR", "1");
            }

            // The ident number is stored without a prefix, so 0x is added here.
            writer.WriteAttributeString("ModuleIdentNumber", string.Format("0x{0}", m_ModuleIdentNumber));
            writer.WriteAttributeString("ObjectUUID_LocalIndex", m_InstanceId);
            writer.WriteAttributeString("RequiredSchemaVersion", GsdmlVersion.GetRequiredSchemaVersion());
            writer.WriteAttributeString("MinDeviceInterval", Convert.ToString(m_MinDeviceInterval));
            writer.WriteAttributeString("MaxSupportedRecordSize", Convert.ToString(m_MaxRecordSize));

            // NameOfStationNotTransferable is written as true or false, but only for versions that
            // support V2.31.
            if (GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_31))
            {
                writer.WriteAttributeString("NameOfStationNotTransferable", XmlConvert.ToString(m_NameOfStationNotTransferable));
            }

            if (m_IpSuiteViaOtherPath)
            {
                writer.WriteAttributeString("AddressAssignment", "DCP");
            }
            else
            {
                writer.WriteAttributeString("AddressAssignment", "LOCAL");
            }

            // Options that default to off are written only when true, so their absence in the
            // output means false.
            if (m_SharedDeviceSupported)
            {
                writer.WriteAttributeString("SharedDeviceSupported", "true");
            }

            if (m_SfpDiagSupported)
            {
                // All three SFP diagnosis kinds are declared together, whichever monitors the
                // individual ports reported.
                writer.WriteAttributeString("SFPDiagnosisSupported", string.Format("{0};{1};{2}", "ThresholdBased", "TxFault", "RxLoss"));
            }

            if (m_MultipleWriteSupported)
            {
                writer.WriteAttributeString("MultipleWriteSupported", "true");
            }

            if (m_IoxsRequired == false)
            {
                writer.WriteAttributeString("IOXS_Required", "false");
            }

            if (GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_31))
            {
                if (m_LldpNoDSupported)
                {
                    writer.WriteAttributeString("LLDP_NoD_Supported", "true");
                }

                // CheckDeviceID_Allowed is always written within this version block, as either
                // true or false.
                if (m_CheckDeviceIdAllowed)
                {
                    writer.WriteAttributeString("CheckDeviceID_Allowed", "true");
                }
                else
                {
                    writer.WriteAttributeString("CheckDeviceID_Allowed", "false");
                }

                // Omitted when the configuration has no reset to factory modes.
                if (!string.IsNullOrEmpty(m_ResetToFactoryModes))
                {
                    writer.WriteAttributeString("ResetToFactoryModes", m_ResetToFactoryModes);
                }

                // Uses the capped value from the PnioVersion property, not the raw configured
                // version.
                writer.WriteAttributeString("PNIO_Version", PnioVersion);
            }

            // The text ids here match the name and description texts registered in the
            // constructor.
            writer.WriteStartElement("ModuleInfo");
            writer.WriteStartElement("Name");
            writer.WriteAttributeString("TextId", "DAP_Name_ID");
            writer.WriteEndElement();
            writer.WriteStartElement("InfoText");
            writer.WriteAttributeString("TextId", "DAP_Description_ID");
            writer.WriteEndElement();


            writer.WriteStartElement("OrderNumber");
            writer.WriteAttributeString("Value", m_Mlfb);
            writer.WriteEndElement();

            #region Part

            // Skipped when customization turned the software release off, see
            // FillUpSoftwareRelease.
            if (m_ExportSoftwareRelease)
            {
                writer.WriteStartElement("SoftwareRelease");
                writer.WriteAttributeString("Value", m_FwVersion);
                writer.WriteEndElement();
            }

            #endregion

            writer.WriteEndElement();

            if (GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_31))
            {
                writer.WriteStartElement("CertificationInfo");

                // Conformance class defaults to B and becomes C when the interface supports RT
                // class 3. Later checks overwrite the application class, so an interface with both
                // isochronous mode and PROFIsafe gets FunctionalSafety. With neither, it stays
                // empty and is still written, as is the net load class.
                string conformanceClass = "B";
                string applicationClaass = string.Empty;

                if (m_Interface != null)
                {
                    GsdInterface gif = (GsdInterface)m_Interface;

                    if (gif.RtC3Supported)
                    {
                        conformanceClass = "C";
                    }

                    if (gif.IsochronousModeSupported)
                    {
                        applicationClaass = "Isochronous";
                    }

                    if (gif.PROFISafeSupported)
                    {
                        applicationClaass = "FunctionalSafety";
                    }
                }

                writer.WriteAttributeString("ConformanceClass", conformanceClass);
                writer.WriteAttributeString("ApplicationClass", applicationClaass);
                writer.WriteAttributeString("NetloadClass", m_CertNetLoadClass);
                if (!string.IsNullOrEmpty(this.m_SecurityClassGsdmlAttributeValue))
                {
                    writer.WriteAttributeString("SecurityClass", this.m_SecurityClassGsdmlAttributeValue);
                }

                // ProfileList with PROFIenergy is written only for versions that do not support
                // V2.33 and only when the ProfiEnergy parameter was true.
                if (!GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_33))
                {
                    if (m_ProfiEnergyProfile)
                    {
                        writer.WriteStartElement("ProfileList");
                        writer.WriteStartElement("ProfileItem");
                        writer.WriteAttributeString("ProfileName", "PROFIenergy");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
            }

            // SubslotList is omitted entirely when there is neither an interface nor any port.
            if (m_Interface != null || m_Ports.Count > 0)
            {
                writer.WriteStartElement("SubslotList");

                if (m_Interface != null)
                {
                    writer.WriteStartElement("SubslotItem");
                    writer.WriteAttributeString("SubslotNumber", Convert.ToString(m_Interface.Location));
                    writer.WriteAttributeString("TextId", "Interface_SubslotLabel");
                    writer.WriteEndElement();
                }

                foreach (IGsdObject gobj in m_Ports)
                {
                    writer.WriteStartElement("SubslotItem");
                    writer.WriteAttributeString("SubslotNumber", Convert.ToString(gobj.Location));
                    // The id is rebuilt from the port's Location and must match a label id
                    // registered in the constructor.
                    writer.WriteAttributeString("TextId", string.Format("Port{0}_SubslotLabel", gobj.Location));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteStartElement("IOConfigData");
            writer.WriteAttributeString("MaxInputLength", Convert.ToString(m_MaxInputLength));
            writer.WriteAttributeString("MaxOutputLength", Convert.ToString(m_MaxOutputLength));
            writer.WriteAttributeString("MaxDataLength", Convert.ToString(m_MaxDataLength));

            // Application lengths are written only for versions that support V2.3, each one only
            // when it is non-zero.
            if (m_GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_3))
            {
                if (m_MaxApplicationDataLength > 0)
                {
                    writer.WriteAttributeString("MaxApplicationDataLength",
                        Convert.ToString(m_MaxApplicationDataLength));
                }

                if (m_MaxApplicationInputLength > 0)
                {
                    writer.WriteAttributeString("MaxApplicationInputLength",
                        Convert.ToString(m_MaxApplicationInputLength));
                }

                if (m_MaxApplicationOutputLength > 0)
                {
                    writer.WriteAttributeString("MaxApplicationOutputLength",
                        Convert.ToString(m_MaxApplicationOutputLength));
                }
            }

            writer.WriteEndElement();

            // Each module is referenced by its Id and fixed to its Location; entries that are not
            // GsdModule fail the cast in the loop.
            if (m_Modules.Count > 0)
            {
                writer.WriteStartElement("UseableModules");

                foreach (GsdModule m in m_Modules)
                {
                    writer.WriteStartElement("ModuleItemRef");
                    writer.WriteAttributeString("ModuleItemTarget", Convert.ToString(m.Id));
                    writer.WriteAttributeString("FixedInSlots", Convert.ToString(m.Location));
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            // Attached virtual submodules write their own XML. Without any, a default item is
            // written only when subslots are not used, so with subslots and no submodules the list
            // is left out.
            if (m_VirtualSubmodules.Count > 0)
            {
                writer.WriteStartElement("VirtualSubmoduleList");

                foreach (IGsdObject gobj in m_VirtualSubmodules)
                {
                    GsdVirtualSubmodule gvs = (GsdVirtualSubmodule)gobj;
                    gvs.CreateXml(writer);
                }

                writer.WriteEndElement();
            }
            else
            {
                if (m_IDeviceUseSubslots == false)
                {
                    writer.WriteStartElement("VirtualSubmoduleList");
                    writer.WriteStartElement("VirtualSubmoduleItem");
                    // The fallback item reuses the access point ID and the submodule ident number
                    // read in the constructor.
                    writer.WriteAttributeString("ID", m_Id);
                    writer.WriteAttributeString("SubmoduleIdentNumber", string.Format("0x{0}", m_SubmoduleIdentNumber));
                    writer.WriteStartElement("IOData");

                    // IOPS and IOCS lengths of 1 are written only when the version string sorts at
                    // or before the V2.32 constant, the opposite case to the device AR attribute
                    // written above.
                    if (string.Compare(m_GsdmlVersion.ToString(), PnDefinitions.PNIOVERSIONV2_32, StringComparison.Ordinal) <= 0)
                    {
                        writer.WriteAttributeString("IOPS_Length",
                            Convert.ToString(1));
                        writer.WriteAttributeString("IOCS_Length",
                            Convert.ToString(1));
                    }

                    writer.WriteEndElement();
                    writer.WriteStartElement("ModuleInfo");
                    writer.WriteStartElement("Name");
                    writer.WriteAttributeString("TextId", "DAP_Name_ID");
                    writer.WriteEndElement();
                    writer.WriteStartElement("InfoText");
                    writer.WriteAttributeString("TextId", "DAP_Description_ID");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }

            // The interface writes its own submodule before the ports, the same order used in
            // SubslotList.
            if (m_Interface != null || m_Ports.Count > 0)
            {
                writer.WriteStartElement("SystemDefinedSubmoduleList");

                if (m_Interface != null)
                {
                    m_Interface.CreateXml(writer);
                }

                foreach (IGsdObject gobj in m_Ports)
                {
                    GsdPort gports = (GsdPort)gobj;
                    gports.CreateXml(writer);
                }

                writer.WriteEndElement();
            }

            // An empty AssetManagement element marks the feature when the version supports V2.33
            // and asset management is active.
            if (GsdmlVersion.IsVersionSupported(PnDefinitions.PNIOVERSIONV2_33) && m_AssetManagementActive)
            {
                writer.WriteStartElement("AssetManagement");
                writer.WriteEndElement();
            }

            // Graphics are written last inside the element, before it is closed.
            m_GsdGraphics.CreateGraphicItemXml("DeviceAccessPointItem", writer);

            writer.WriteEndElement(); //end of DeviceAccessPointItem
        }

        /// <summary>
        /// Module children also add their Location, cast to ushort, to the physical slot list.
        /// Unknown child types are ignored.
        /// </summary>
        public void AddChild(IGsdObject obj, ChildType type)
        {
            switch (type)
            {
            case ChildType.Module:
                m_Modules.Add(obj);
                m_PhysicalSlots.Add((ushort)obj.Location);
                break;
            case ChildType.Submodule:
                m_VirtualSubmodules.Add(obj);
                break;
            case ChildType.Interface:
                // The interface receives the PNIO version capped by the PnioVersion property,
                // which relies on fields set in the constructor.
                m_Interface = obj;
                ((GsdInterface)m_Interface).ChangePnioVersion(PnioVersion);
                break;
            case ChildType.Port:
                m_Ports.Add(obj);
                break;
            default:
                return;
            }
        }

        #endregion


        #region Private Help method

        /// <summary>
        /// Starts from the send clock factor, 32 by default. When the device supports multiple send
        /// clock factors and PnPdevParametrizationDecentral reads as 0, it raises that factor to
        /// the smallest supported class 1 frame factor at or above it. The result is the larger of
        /// that factor and the minimum frame interval factor. Example: configured 32, supported 8,
        /// 16, 64 and 128, and minimum 16 give 64; if no supported factor reaches 32 it stays 32.
        /// </summary>
        private long CalculateMinDeviceInterval(IConfigBase interfaceSubmodule)
        {
            var acc = new AttributeAccessCode();
            // The int attribute is narrowed to ushort before the final comparison.
            var minFrameIntervalFator = (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMinFrameIntFactor", acc, 0);
            acc.Reset();
            var sendClockFactor = interfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", acc, 32L);

            bool deviceSupportsMultipleSCF = IDeviceUtility.CanIDeviceSupportMultipleSCF(interfaceSubmodule.ConfigObject);
            if (deviceSupportsMultipleSCF && interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", acc, 0u) == 0u)
            {
                List<long> supportedSendClockFactorList = PnAttributeUtility.GetSupportedSendClockFactorList(interfaceSubmodule, AttributeValues.PnIoFrameClass.Class1Frame);
                // Sorting ascending makes the first match the smallest supported factor that is
                // not below the configured one.
                supportedSendClockFactorList.Sort();

                foreach (long supportedSendClockFactorTmp in supportedSendClockFactorList)
                {
                    if (supportedSendClockFactorTmp >= sendClockFactor)
                    {
                        sendClockFactor = supportedSendClockFactorTmp;
                        break;
                    }
                }
            }

            if (sendClockFactor > minFrameIntervalFator)
            {
                return sendClockFactor;
            }
            else
            {
                return minFrameIntervalFator;
            }
        }

        /// <summary>
        /// Joins the values of the enumerated attribute's children with single spaces, e.g.
        /// children 1 and 2 give "1 2". When the attribute cannot be read the result is an empty
        /// string, never null.
        /// </summary>
        private string GetResetToFactoryModes(IConfigBase obj)
        {
            StringBuilder sb = new StringBuilder();

            AttributeAccessCode acc = new AttributeAccessCode();
            ICompositeAttribute attr = obj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnResetToFactoryModes/Enumerated", acc, null);

            if (acc.IsOkay)
            {
                foreach (ICompositeAttribute child in attr.Children)
                {
                    var strUsage = child.Value;
                    if (sb.Length > 0)
                    {
                        sb.Append(" ");
                    }

                    sb.Append(strUsage);
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// Reports LLDP NoD support only when the device supports it and legacy LLDP is not
        /// enforced.
        /// </summary>
        private bool IsLldpNodSupported(IConfigBase obj)
        {
            AttributeAccessCode acc = new AttributeAccessCode();
            bool NonDFPSupported = obj.AttributeAccess.GetAnyAttribute<bool>("PnLLDPNoDSupported", acc, false);

            acc.Reset();
            bool LegacyEnforced = obj.AttributeAccess.GetAnyAttribute<bool>("PnLLDPLegacyEnforce", acc, false);

            return NonDFPSupported && !LegacyEnforced;
        }

        #endregion

        #region Getters with custom settings
        /// <summary>
        /// Reads the customized order number when customization is enabled, otherwise the standard
        /// one; each read has an empty string as its default, and there is no fallback from one to
        /// the other.
        /// </summary>
        private static string GetOrderNumber(IConfigBase cb)
        {
            string orderNumber;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isCustomized = cb.AttributeAccess.GetAnyAttribute<bool>("PnCustomizationEnabled", accessCode.GetNew(), false);
            if (isCustomized)
            {
                orderNumber = cb.AttributeAccess.GetAnyAttribute<string>("OrderNumberCustomized", accessCode.GetNew(), string.Empty);
            }
            else
            {
                orderNumber = cb.AttributeAccess.GetAnyAttribute<string>("OrderNumber", accessCode.GetNew(), string.Empty);
            }

            return orderNumber;
        }

        /// <summary>
        /// The customized release is returned only when customization is enabled, its enable flag
        /// reads successfully as true and the customized value itself reads successfully; every
        /// other case falls through to FwVersion.
        /// </summary>
        private static string GetFirmwareVersion(IConfigBase configObject)
        {
            string firmwareVersion;
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isCustomized = configObject.AttributeAccess.GetAnyAttribute<bool>("PnCustomizationEnabled", accessCode.GetNew(), false);
            if (isCustomized)
            {
                bool isSoftwareReleaseCustomizedEnabled = configObject.AttributeAccess.GetAnyAttribute<bool>("PnSoftwareReleaseCustomizedEnabled",
                    accessCode.GetNew(), false);
                if (accessCode.IsOkay && isSoftwareReleaseCustomizedEnabled)
                {
                    firmwareVersion = configObject.AttributeAccess.GetAnyAttribute<string>("PnSoftwareReleaseCustomized",
                        accessCode.GetNew(), string.Empty);

                    if (accessCode.IsOkay)
                    {
                        return firmwareVersion;
                    }
                }
            }
            firmwareVersion = configObject.AttributeAccess.GetAnyAttribute<string>("FwVersion", accessCode.GetNew(), string.Empty);

            return firmwareVersion;
        }

        /// <summary>
        /// Returns false only when customization is enabled and the customized release flag reads
        /// successfully as false; every other case returns true, including a failed flag read. In
        /// that false case CreateXml writes no SoftwareRelease, even though GetFirmwareVersion
        /// still returns FwVersion.
        /// </summary>
        private static bool FillUpSoftwareRelease(IConfigBase configObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            bool isCustomized = configObject.AttributeAccess.GetAnyAttribute<bool>("PnCustomizationEnabled", accessCode.GetNew(), false);
            if (isCustomized)
            {
                bool isSoftwareReleaseCustomizedEnabled = configObject.AttributeAccess.GetAnyAttribute<bool>("PnSoftwareReleaseCustomizedEnabled",
                    accessCode.GetNew(), false);
                if (accessCode.IsOkay && isSoftwareReleaseCustomizedEnabled == false)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

    }
}
