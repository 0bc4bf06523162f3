/*
 * Holds the fixed text used to build GSDML device-profile XML. It covers XML element and attribute
 * names, the literal values written into those attributes, the namespace and schema-location
 * strings, and a set of GSDML version labels. The class has no state and no methods; every member
 * is a compile-time constant. Most values are written exactly as they stand. A few are composite
 * format templates with a {0} placeholder, which must be filled, for example with string.Format,
 * before the text can be used. Two integer pairs sit beside the strings: numeric defaults, and a
 * 0/1 input/output code.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Because every member is const and the class is internal, each value is copied into every
    /// place in this assembly that uses it when that code is compiled. Editing a value therefore
    /// changes what gets written only after the users are rebuilt. The member names follow C#
    /// casing, but XML names are case-sensitive, so only the string value matters for what appears
    /// in the output.
    /// </summary>
    internal class Constants
    {
        // Tags and Attributes
        public const string ApplicationProcessElement = "ApplicationProcess";
        /// <summary>
        /// Element names must keep their exact spelling and casing, because an XML element named
        /// "applicationRelations" is a different element from "ApplicationRelations" and would not
        /// match the schema.
        /// </summary>
        public const string ApplicationRelationsElement = "ApplicationRelations";
        public const string AssetManagementElement = "AssetManagement";
        public const string CertificationInfoElement = "CertificationInfo";
        public const string DataItemElement = "DataItem";
        public const string DeviceAccessPointItemElement = "DeviceAccessPointItem";
        public const string DeviceAccessPointListElement = "DeviceAccessPointList";
        public const string DeviceFunctionElement = "DeviceFunction";
        public const string DeviceIdentityElement = "DeviceIdentity";
        public const string DistributorElement = "Distributor";
        public const string DistributorIDAttribute = "DistributorID";
        public const string ExternalTextListElement = "ExternalTextList";
        public const string FParameterRecordDataItemElement = "F_ParameterRecordDataItem";
        public const string FamilyElement = "Family";
        public const string GraphicsElement = "Graphics";
        public const string GraphicItemElement = "GraphicItem";
        public const string GraphicItemRefElement = "GraphicItemRef";
        public const string GraphicsListElement = "GraphicsList";
        public const string InterfaceSubmoduleItemElement = "InterfaceSubmoduleItem";
        public const string InfoTextElement = "InfoText";
        public const string InputElement = "Input";
        public const string IoConfigDataElement = "IOConfigData";
        public const string IoDataElement = "IOData";
        /// <summary>
        /// The four ISO15745 element names keep the upper-case "ISO" in their values even though
        /// the member names write "Iso"; the value, not the member name, is what is emitted.
        /// </summary>
        public const string Iso15745EditionElement = "ISO15745Edition";
        public const string Iso15745PartElement = "ISO15745Part";
        public const string Iso15745ProfileElement = "ISO15745Profile";
        public const string Iso15745ReferenceElement = "ISO15745Reference";
        public const string IsochroneMode = "IsochroneMode";
        public const string MauTypeItemElement = "MAUTypeItem";
        public const string MauTypeListElement = "MAUTypeList";
        public const string MediaRedundancyElement = "MediaRedundancy";
        public const string ModuleItemElement = "ModuleItem";
        public const string ModuleItemRefElement = "ModuleItemRef";
        public const string ModuleInfoElement = "ModuleInfo";
        public const string ModuleListElement = "ModuleList";
        public const string NameElement = "Name";
        public const string OrderNumberElement = "OrderNumber";
        public const string OutputElement = "Output";
        public const string PortSubmoduleItemElement = "PortSubmoduleItem";
        public const string PrimaryLanguageElement = "PrimaryLanguage";
        /// <summary>
        /// The value "PROFIenergy" is the same text as the PROFIenergy constant in the value
        /// section. Two members therefore give identical output, and a search by text finds both.
        /// </summary>
        public const string ProfiEnergyElement = "PROFIenergy";
        public const string ProfileBodyElement = "ProfileBody";
        public const string ProfileClassIdElement = "ProfileClassID";
        public const string ProfileHeaderElement = "ProfileHeader";
        public const string ProfileIdentificationElement = "ProfileIdentification";
        public const string ProfileItemElement = "ProfileItem";
        public const string ProfileListElement = "ProfileList";
        public const string ProfileNameElement = "ProfileName";
        public const string ProfileRevisionElement = "ProfileRevision";
        public const string ProfileSourceElement = "ProfileSource";
        public const string ProfileTechnologyElement = "ProfileTechnology";
        public const string RecordDataListElement = "RecordDataList";
        public const string RtClass3PropertiesElement = "RT_Class3Properties";
        public const string RtClass3TimingPropertiesElement = "RT_Class3TimingProperties";
        public const string SoftwareReleaseElement = "SoftwareRelease";
        public const string SubslotItemElement = "SubslotItem";
        public const string SubslotListElement = "SubslotList";
        public const string SynchronisationModeElement = "SynchronisationMode";
        public const string SystemDefinedSubmoduleListElement = "SystemDefinedSubmoduleList";
        public const string TextElement = "Text";
        public const string TimingPropertiesElement = "TimingProperties";
        public const string UseableModulesElement = "UseableModules";
        public const string VendorNameElement = "VendorName";
        public const string VirtualSubmoduleItemElement = "VirtualSubmoduleItem";
        public const string VirtualSubmoduleListElement = "VirtualSubmoduleList";
        /// <summary>
        /// Several members in this block have no Attribute suffix, for example this one,
        /// CombinedObjectSupported, IoxsRequired, MrpdSupported and the T_DC_/T_IO_ names. The
        /// suffix is therefore no reliable guide to how a name is used.
        /// </summary>
        public const string AdditionalForwardingRulesSupported = "AdditionalForwardingRulesSupported";
        public const string AdjustSupportedAttribute = "AdjustSupported";
        public const string AdditionalProtocolsSupportedAttribute = "AdditionalProtocolsSupported";
        public const string AddressAssignmentAttribute = "AddressAssignment";
        public const string AllowedValuesAttribute = "AllowedValues";
        public const string ApiAttribute = "API";
        public const string ApplicationClassAttribute = "ApplicationClass";
        public const string CategoryRefAttribute = "CategoryRef";
        public const string ChangeableAttribute = "Changeable";
        public const string CheckDeviceIdAllowedAttribute = "CheckDeviceID_Allowed";
        public const string CheckMauTypeDifferenceSupportedAttribute = "CheckMAUTypeDifferenceSupported";
        public const string CheckMauTypeSupportedAttribute = "CheckMAUTypeSupported";
        /// <summary>
        /// The value carries a "PDEV_" prefix that the member name leaves out, so searching the
        /// emitted XML for "CombinedObjectSupported" alone will not locate this attribute.
        /// </summary>
        public const string CombinedObjectSupported = "PDEV_CombinedObjectSupported";
        public const string ConformanceClassAttribute = "ConformanceClass";
        public const string ConsistencyAttribute = "Consistency";
        public const string DataTypeAttribute = "DataType";
        public const string DefaultValueAttribute = "DefaultValue";
        public const string DcpBoundarySupportedAttribute = "DCP_BoundarySupported";
        public const string DeviceAccessSupportedAttribute = "DeviceAccessSupported";
        public const string DeviceIdAttribute = "DeviceID";
        public const string DnsCompatibleNameAttribute = "DNS_CompatibleName";
        public const string F_IO_StructureDescCRC = "F_IO_StructureDescCRC";
        public const string F_IO_StructureDescVersion = "F_IO_StructureDescVersion";
        public const string F_ParamDescCRCAttribute = "F_ParamDescCRC";
        public const string FiberOpticTypesAttribute = "FiberOpticTypes";
        public const string FixedInSlotsAttribute = "FixedInSlots";
        public const string FixedInSubslotsAttribute = "FixedInSubslots";
        public const string ForwardingModeAttribute = "ForwardingMode";
        public const string FragmentationTypeAttribute = "FragmentationType";
        public const string GraphicFileAttribute = "GraphicFile";
        /// <summary>
        /// GraphicIdAttribute and IdAttribute (below) both hold "ID". Either produces the same
        /// attribute, and nothing at the XML level distinguishes which member was used.
        /// </summary>
        public const string GraphicIdAttribute = "ID";
        public const string GraphicItemTargetAttribute = "GraphicItemTarget";
        /// <summary>
        /// "Type" is a generic attribute name. It is emitted as "Type" whatever element it is
        /// placed on, so any context comes only from the element the caller chooses.
        /// </summary>
        public const string GraphicTypeAttribute = "Type";
        public const string IdAttribute = "ID";
        public const string IM5SupportedAttribute = "IM5_Supported";
        public const string IndexAttribute = "Index";
        public const string IopsLengthAttribute = "IOPS_Length";
        public const string IocsLengthAttribute = "IOCS_Length";
        public const string IoxsRequired = "IOXS_Required";
        public const string IsDefaultRingportAttribute = "IsDefaultRingport";
        public const string IsochroneModeRequired = "IsochroneModeRequired";
        public const string IsochroneModeSupported = "IsochroneModeSupported";
        public const string IsochroneModeInRTClassesAttribute = "IsochroneModeInRT_Classes";
        public const string LengthAttribute = "Length";
        public const string LinkStateDiagnosisCapabilityAttribute = "LinkStateDiagnosisCapability";
        public const string LldpNoDSupportedAttribute = "LLDP_NoD_Supported";
        public const string MainFamilyAttribute = "MainFamily";
        public const string MauTypesAttribute = "MAUTypes";
        public const string MaxBridgeDelayAttribute = "MaxBridgeDelay";
        public const string MaxDataLengthAttribute = "MaxDataLength";
        public const string MaxFrameStartTimeAttribute = "MaxFrameStartTime";
        public const string MaxInputLengthAttribute = "MaxInputLength";
        public const string MaxLocalJitterAttribute = "MaxLocalJitter";
        public const string MaxNumberIrFrameDataAttribute = "MaxNumberIR_FrameData";
        public const string MaxOutputLengthAttribute = "MaxOutputLength";
        public const string MaxPortRxDelayAttribute = "MaxPortRxDelay";
        public const string MaxPortTxDelayAttribute = "MaxPortTxDelay";
        public const string MaxRedPeriodLengthAttribute = "MaxRedPeriodLength";
        public const string MaxSupportedRecordSizeAttribute = "MaxSupportedRecordSize";
        public const string MayIssueProcessAlarmAttribute = "MayIssueProcessAlarm";
        public const string MinDeviceIntervalAttribute = "MinDeviceInterval";
        public const string MinFsoAttribute = "MinFSO";
        public const string MinNrtGapAttribute = "MinNRT_Gap";
        public const string MinRtc3GapAttribute = "MinRTC3_Gap";
        public const string MinYellowTimeAttribute = "MinYellowTime";
        public const string ModuleIdentNumberAttribute = "ModuleIdentNumber";
        public const string ModuleIItemTargetAttribute = "ModuleItemTarget";
        public const string MrpdSupported = "MRPD_Supported";
        public const string MrtSupported = "MRT_Supported";
        public const string MulticastBoundarySupportedAttribute = "MulticastBoundarySupported";
        public const string MultipleWriteSupportedAttribute = "MultipleWriteSupported";
        public const string NameOfStationNotTransferableAttribute = "NameOfStationNotTransferable";
        public const string NetloadClassAttribute = "NetloadClass";
        public const string NetworkComponentDiagnosisSupportedAttribute = "NetworkComponentDiagnosisSupported";
        public const string DelayMeasurementSupportedAttribute = "DelayMeasurementSupported";
        public const string NumberOfArAttribute = "NumberOfAR";
        public const string ObjectUuidLocalIndexAttribute = "ObjectUUID_LocalIndex";
        public const string ParameterizationDisallowedAttribute = "ParameterizationDisallowed";
        public const string PhysicalSlotsAttribute = "PhysicalSlots";
        /// <summary>
        /// This is the attribute name only. The matching value, PNIO_Version, is declared further
        /// down as "V2.3".
        /// </summary>
        public const string PnioVersionAttribute = "PNIO_Version";
        public const string SecurityClass = "SecurityClass";
        public const string PortDeactivationSupportedAttribute = "PortDeactivationSupported";
        public const string PowerBudgetControlSupportedAttribute = "PowerBudgetControlSupported";
        /// <summary>
        /// The member name spells "Sendclock" with a lower-case c, but the value is
        /// "PreferredSendClock". The XML receives the capitalised form.
        /// </summary>
        public const string PreferredSendclockAttribute = "PreferredSendClock";
        public const string ProductFamilyAttribute = "ProductFamily";
        public const string ProfileNameAttribute = "ProfileName";
        public const string ProfileVersionAttribute = "ProfileVersion";
        public const string PROFIsafeSupportedAttribute = "PROFIsafeSupported";
        public const string PtpBoundarySupportedAttribute = "PTP_BoundarySupported";
        public const string ReductionRatioAttribute = "ReductionRatio";
        public const string ReductionRatioNonPow2Attribute = "ReductionRatioNonPow2";
        public const string ReductionRatioPow2Attribute = "ReductionRatioPow2";
        public const string RequiredSchemaVersionAttribute = "RequiredSchemaVersion";
        public const string ResetToFactoryModesAttribute = "ResetToFactoryModes";
        public const string RtMediaRedundancySupportedAttribute = "RT_MediaRedundancySupported";
        public const string SendClockAttribute = "SendClock";
        public const string SharedDeviceSupportedAttribute = "SharedDeviceSupported";
        public const string ShortPreamble100MBitSupported = "ShortPreamble100MBitSupported";
        public const string StartupModeAttribute = "StartupMode";
        public const string SubmoduleIdentNumberAttribute = "SubmoduleIdentNumber";
        public const string SubslotNumberAttribute = "SubslotNumber";
        public const string SupportedMibsAttribute = "SupportedMibs";
        public const string SupportedProtocolsAttribute = "SupportedProtocols";
        public const string SupportedRtClassesAttribute = "SupportedRT_Classes";
        public const string SupportedServiceProtocolsAttribute = "SupportedServiceProtocols";
        public const string SupportedRoleAttribute = "SupportedRole";
        public const string SupportedSyncProtocolsAttribute = "SupportedSyncProtocols";
        public const string SupportsRingportConfigAttribute = "SupportsRingportConfig";
        public const string T_DC_Base = "T_DC_Base";
        public const string T_DC_Min = "T_DC_Min";
        public const string T_DC_Max = "T_DC_Max";
        public const string T_IO_Base = "T_IO_Base";
        public const string T_IO_InputMin = "T_IO_InputMin";
        public const string T_IO_OutputMin = "T_IO_OutputMin";
        public const string TextIdAttribute = "TextId";
        /// <summary>
        /// The value is all upper case ("T_PLL_MAX"), unlike the mixed-case member name. It must be
        /// written verbatim.
        /// </summary>
        public const string TPllMaxAttribute = "T_PLL_MAX";
        public const string UseAsBitsAttribute = "UseAsBits";
        public const string ValueAttribute = "Value";
        public const string VendorIdAttribute = "VendorID";
        public const string VisibleAttribute = "Visible";
        public const string WriteableIMRecords = "Writeable_IM_Records";
        /// <summary>
        /// "xmlns:xsi" declares the xsi prefix, and its value is meant to be the Xsi namespace URI
        /// below. XML namespace rules require this declaration to be in scope, on the same element
        /// or an ancestor, wherever the prefixed xsi:schemaLocation of the next line is written.
        /// Otherwise the prefix is unbound.
        /// </summary>
        public const string XsiAttribute = "xmlns:xsi";
        public const string XsiSchemaLocationAttribute = "xsi:schemaLocation";
        public const string YellowSafetyMarginAttribute = "YellowSafetyMargin";
        public const string MaxApplicationDataLengthAttribute = "MaxApplicationDataLength";
        public const string MaxApplicationInputLengthAttribute = "MaxApplicationInputLength";
        public const string MaxApplicationOutputLengthAttribute = "MaxApplicationOutputLength";
        public const string NumberOfAdditionalInputCRAttribute = "NumberOfAdditionalInputCR";
        public const string NumberOfAdditionalOutputCRAttribute = "NumberOfAdditionalOutputCR";
        public const string MaxNumberOfInputCRPerDeviceAttribute = "MaxNumberOfInputCRPerDevice";
        public const string MaxNumberOfOutputCRPerDeviceAttribute = "MaxNumberOfOutputCRPerDevice";
        public const string NumberOfDeviceARAttribute = "NumberOfDeviceEvtaLinR";
        public const string RSIAttribute = "RSI";
        public const string CLRPCAttribute = "CLRPC";
        public const string SFPDiagSupportedAttribute = "SFPDiagnosisSupported";
        public const string SFPDiagMonitoringAttribute = "SFPDiagnosisMonitoring";
        /// <summary>
        /// The three SFP strings here (ThresholdBased, TxFault, RxLoss) are plain tokens with no
        /// Attribute suffix and no separators. They differ from the two SFPDiagnosis names above
        /// them.
        /// </summary>
        public const string SFPDiagThresholdBased = "ThresholdBased";
        public const string SFPDiagTxFault = "TxFault";
        public const string SFPDiagRxLoss = "RxLoss";
        public const string SupportedDelayMeasurementsAttribute = "SupportedDelayMeasurements";
        public const string InterfaceId = "Interface";
        /// <summary>
        /// The members from InterfaceId down to PortSubslotLabelId hold text identifiers rather
        /// than element or attribute names. Their values are used as identifiers exactly as
        /// written.
        /// </summary>
        public const string DapNameId = "DAP_Name_ID";
        public const string DapDescriptionId = "DAP_Description_ID";
        public const string InterfaceSubslotLabelId = "Interface_SubslotLabel";
        /// <summary>
        /// Composite format template: string.Format(PortSubslotLabelId, 1) yields
        /// "Port1_SubslotLabel", and with 2 it yields "Port2_SubslotLabel". Used unformatted, it
        /// would emit the literal "{0}".
        /// </summary>
        public const string PortSubslotLabelId = "Port{0}_SubslotLabel";

        // Attribute-Values
        public const string AllItemsConsistency = "All items consistency";
        /// <summary>
        /// Three separate ApplicationClass tokens are declared. Each is a single word with no
        /// separator, so combining several of them into one value needs a joiner supplied by the
        /// caller.
        /// </summary>
        public const string ApplicationClassIsochronous = "Isochronous";
        public const string ApplicationClassProcessAutomation = "ProcessAutomation";
        public const string ApplicationClassFunctionalSafety = "FunctionalSafety";
        public const string ConformanceClassB = "B";
        public const string ConformanceClassC = "C";
        public const string Dcp = "DCP";
        /// <summary>
        /// These two defaults are int, unlike the surrounding strings. Writing them into an
        /// attribute requires converting them to text; ToString() on 50 gives "50", and on 1000
        /// gives "1000" with no group separator.
        /// </summary>
        public const int DefaultMaxLocalJitter = 50;
        public const int DefaultPllWindow = 1000;
        /// <summary>
        /// This holds the literal word "EmptyString", not a zero-length string, so it emits that
        /// word as text.
        /// </summary>
        public const string EmptyString = "EmptyString";
        /// <summary>
        /// "false" and "true" are lower case, which is the lexical form that the XML Schema boolean
        /// type accepts. Capitalised forms such as "True" are not valid booleans there.
        /// </summary>
        public const string False = "false";
        public const string ForwaringModeAbsolute = "Absolute";
        public const string ForwaringModeRelative = "Relative";
        public const string FragmentationTypeDynamic = "Dynamic";
        public const string FragmentationTypeStatic = "Static";
        /// <summary>
        /// The identifier is stored as text in "0x" hexadecimal notation and written unchanged.
        /// Reading it back as a number needs hex parsing such as Convert.ToUInt32(s, 16), because
        /// int.Parse rejects the "0x" prefix.
        /// </summary>
        public const string InterfaceSubmoduleId = "0x00008002";
        public const string Local = "LOCAL";
        public const string MainFamily = "PLCs";
        public const string MaxMrpInstances = "MaxMRP_Instances";
        /// <summary>
        /// The first token of SchemaLocationTemplate repeats this namespace URI. xsi:schemaLocation
        /// pairs a namespace with a location, so a change here must be mirrored there, or the
        /// schema hint will not match the document's namespace.
        /// </summary>
        public const string Namespace = "http://www.profibus.com/GSDML/2003/11/DeviceProfile";
        public const string NetloadClass3 = "III";
        public const string OctetString = "OctetString";
        public const string PROFIenergy = "PROFIenergy";
        public const string Ptcp = "PTCP";
        public const string RtClass1 = "RT_CLASS_1";
        public const string RtClass2 = "RT_CLASS_2";
        public const string RtClass3 = "RT_CLASS_3";
        /// <summary>
        /// The value is a namespace URI, a single space, then a relative path whose "\\" escapes
        /// give one backslash each. For example, string.Format(SchemaLocationTemplate, "V2.3") ends
        /// in "..\XSD\GSDML-DeviceProfile-V2.3.xsd". The space is required, because
        /// xsi:schemaLocation is read as whitespace-separated namespace/location pairs.
        /// </summary>
        public const string SchemaLocationTemplate = "http://www.profibus.com/GSDML/2003/11/DeviceProfile ..\\XSD\\GSDML-DeviceProfile-{0}.xsd";
        public const string Mib2 = "MIB2";
        /// <summary>
        /// The text is identical to GsdmlVersionV2_3, so the two cannot be told apart once written.
        /// </summary>
        public const string PNIO_Version = "V2.3";
        /// <summary>
        /// Two tokens are joined by a semicolon into a single value. It is written as one string,
        /// not as two separate attribute entries.
        /// </summary>
        public const string SnmpLldp = "SNMP;LLDP";
        public const string StartupModeAdvanced = "Advanced";
        public const string StartupModeLegacy = "Legacy";
        public const string SyncMaster = "SyncMaster";
        /// <summary>
        /// The "+" inside the value joins two roles into one token. The combined strings here and
        /// below are distinct constants, not something built at run time from SyncMaster and
        /// SyncSlave.
        /// </summary>
        public const string SyncMasterAndSyncSlave = "SyncMaster+SyncSlave";
        public const string SyncMasterRedundant = "SyncMasterRedundant";
        public const string SyncMasterRedundantAndSyncSlave = "SyncMasterRedundant+SyncSlave";
        public const string SyncSlave = "SyncSlave";
        public const string True = "true";
        /// <summary>
        /// Stored as "0x"-prefixed hexadecimal text and written unchanged; as with
        /// InterfaceSubmoduleId, numeric use needs base-16 parsing.
        /// </summary>
        public const string VendorId = "0x002A";
        public const string VendorName = "SIEMENS";
        /// <summary>
        /// A single space-separated list held in one string. Adding or removing an entry means
        /// editing this text; there is no separate collection behind it.
        /// </summary>
        public const string WriteableIMRecordsValue = "1 2 3 4";
        /// <summary>
        /// This URI is the well-known XML Schema instance namespace that the xsi prefix must be
        /// bound to. The xmlns:xsi attribute above carries it.
        /// </summary>
        public const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        public const string Up = "Up";
        public const string Down = "Down";
        /// <summary>
        /// "Up+Down" joins the two single values above with "+", the same joining style as the Sync
        /// and data-type combinations.
        /// </summary>
        public const string UpAndDown = "Up+Down";
        public const string Manager = "Manager";
        /// <summary>
        /// The value contains a space and parentheses, so it is emitted verbatim and has to be
        /// compared as a whole string, not split on whitespace.
        /// </summary>
        public const string ManagerAuto = "Manager (Auto)";
        public const string Client = "Client";
        public const string Integer16 = "Integer16";
        public const string Integer32 = "Integer32";
        public const string Unsigned8 = "Unsigned8";
        public const string Unsigned16 = "Unsigned16";
        public const string Float32 = "Float32";
        /// <summary>
        /// Both combined data-type values join two type names with "+". For example, the
        /// Float32Status8 member below holds "Float32+Unsigned8", with Unsigned8 as the second
        /// part.
        /// </summary>
        public const string Unsigned8Status8 = "Unsigned8+Unsigned8";
        public const string Float32Status8 = "Float32+Unsigned8";
        /// <summary>
        /// Composite format template: string.Format(F_MessageTrailerXByte, 4) gives
        /// "F_MessageTrailer4Byte", and with 3 it gives "F_MessageTrailer3Byte".
        /// </summary>
        public const string F_MessageTrailerXByte = "F_MessageTrailer{0}Byte";
        /// <summary>
        /// The count is held as the string "1", not an int, so it can be written straight into an
        /// attribute without conversion.
        /// </summary>
        public const string NumberOfDeviceAR = "1";
        /// <summary>
        /// PTCP has the same value as Ptcp above, so either member produces identical output.
        /// </summary>
        public const string PTCP = "PTCP";
        public const string DcpFeaturesSupportedAttribute = "DCP_FeaturesSupported";
        public const string DcpRejectSet = "RejectDCPSet";
        public const string SnmpFeaturesSupportedAttribute = "SNMP_FeaturesSupported";
        public const string SnmpAdjust = "SNMPAdjust";

        /// <summary>
        /// The version labels are plain strings and are not declared in order. Any ordering needs
        /// parsing: ordinal string comparison puts "V2.3" after "V2.25" ('3' &gt; '2'), whereas
        /// comparing minor parts as integers puts 25 after 3.
        /// </summary>
        public const string GsdmlVersionV2_99 = "V2.99";
        public const string GsdmlVersionV2_34 = "V2.34";
        public const string GsdmlVersionV2_33 = "V2.33";
        public const string GsdmlVersionV2_32 = "V2.32";
        public const string GsdmlVersionV2_31 = "V2.31";
        public const string GsdmlVersionV2_3 = "V2.3";
        /// <summary>
        /// Despite its different naming pattern, this holds an ordinary label, "V2.25", and is
        /// affected by the same ordering caveat as the other version strings.
        /// </summary>
        public const string GsdmlVersionLegacy = "V2.25";
        public const string GsdmlVersionV2_4 = "V2.4";
        public const string GsdmlVersionV2_41 = "V2.41";
        public const string GsdmlVersionV2_42 = "V2.42";
        public const string GsdmlVersionV2_43 = "V2.43";
        public const string GsdmlVersionV2_45 = "V2.45";
        public const string GsdmlVersionV2_46 = "V2.46";


        /// <summary>
        /// Input and Output are int codes 0 and 1, separate from the InputElement/OutputElement
        /// strings. Constants.Input is 0, while Constants.InputElement is the text "Input", so the
        /// two must not be swapped.
        /// </summary>
        public const int Input = 0;
        public const int Output = 1;
    }
}
