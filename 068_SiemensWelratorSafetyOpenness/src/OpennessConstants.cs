/*
 * Central table of string identifiers for the safety openness layer: namespace prefixes, relation
 * names, property names, dynamic property names, command ids, message ids and exception texts.
 * Most ids are built by concatenating a root prefix, a layer segment such as Relations. or
 * PropertyAdapter., a group segment and a member name, so changing a prefix renames every id built
 * on it. Some groups sit under the Siemens.Simatic.Safety root and others under
 * Siemens.Engineering.Safety; a new id should follow the root its group already uses. All members
 * are const strings, so they can serve as switch case labels.
 */
namespace Siemens.Welrator.Safety.Openness
{
    internal static class OpennessConstants
    {
        #region DataExchangeCheck

        /// <summary>
        /// The id of the undo description provider dlc.
        /// </summary>
        public const string DlcId_UndoDescriptionProvider = "Siemens.Automation.Openness.Mapper.UndoDescriptionProviderDlc";

        #endregion DataExchangeCheck

        #region Namespaces

        /// <summary>
        /// Exception message texts; they sit in the Namespaces region but are plain sentences, not
        /// prefixes for concatenation.
        /// </summary>
        public const string Exception_SupportedAdapterNotFoundMessage = "Unable to create supported Property.";
        public const string Exception_NotSupportedByEomMessage = "Not supported by EOM Object.";

        public const string Namespace_Engineering = "Engineering.";

        /// <summary>
        /// Root prefixes end with a dot so a member name can be appended directly;
        /// Namespace_SafetyTia extends the same root with Tia.
        /// </summary>
        public const string Namespace_Safety = "Siemens.Simatic.Safety.";
        public const string Namespace_SafetyTia = "Siemens.Simatic.Safety.Tia.";

        /// <summary>
        /// Root of the relation and property-adapter chains; every id built from Relations. or
        /// PropertyAdapter. starts with this value.
        /// </summary>
        public const string Namespace_SafetyOpenness = "Siemens.Simatic.Safety.Openness.";
        /// <summary>
        /// Command namespaces use the Siemens.Engineering.Safety root, not Siemens.Simatic.Safety,
        /// so command ids and property names live under different roots.
        /// </summary>
        public const string Namespace_SafetyOpenness_Command_SafetyAdministration = "Siemens.Engineering.Safety.SafetyAdministration.";
        public const string Namespace_SafetyOpenness_Command_SafetyBaseIdProvider = "Siemens.Engineering.Safety.SafetyBaseIdProvider.";
        public const string Namespace_SafetyOpenness_Relation = Namespace_SafetyOpenness + "Relations.";
        public const string Namespace_SafetyOpenness_PropertyAdapter = Namespace_SafetyOpenness + "PropertyAdapter.";
        /// <summary>
        /// Group namespaces append a segment to the property-adapter namespace, giving for example
        /// Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.
        /// </summary>
        public const string Namespace_RuntimeGroup_PropertyNames = Namespace_SafetyOpenness_PropertyAdapter + "RuntimeGroup.";
        /// <summary>
        /// Despite the similar names, this is the Engineering-rooted command prefix, while
        /// Namespace_SafetySettings_PropertyNames on the next line is the Simatic-rooted property
        /// prefix.
        /// </summary>
        public const string Namespace_SafetySettings = "Siemens.Engineering.Safety.SafetySettings.";
        public const string Namespace_SafetySettings_PropertyNames = Namespace_SafetyOpenness_PropertyAdapter + "SafetySettings.";
        /// <summary>
        /// Block-number assignment has its own group segment, so the management mode and the
        /// From/To range properties are not under SafetySettings even though their constants carry
        /// Settings in the name.
        /// </summary>
        public const string Namespace_AssignmentOfBlockNumbers_PropertyNames = Namespace_SafetyOpenness_PropertyAdapter + "AssignmentOfBlockNumbers.";
        public const string Namespace_SafetySystemVersion_PropertyNames = Namespace_SafetyOpenness_PropertyAdapter + "SafetySystemVersion.";

        #endregion Namespaces

        #region BrowsingExtensions

        #region RelationNames

        /// <summary>
        /// Relation names are Namespace_SafetyOpenness_Relation plus a suffix, for example
        /// Siemens.Simatic.Safety.Openness.Relations.SafetySignatureProvider.
        /// </summary>
        public const string BrowsingExtensionRelationName_SafetySignatureProvider = Namespace_SafetyOpenness_Relation + "SafetySignatureProvider";
        public const string BrowsingExtensionRelationName_SafetyAdministration = Namespace_SafetyOpenness_Relation + "SafetyAdministration";
        public const string BrowsingExtensionRelationName_SafetyBaseIdProvider = Namespace_SafetyOpenness_Relation + "SafetyBaseIdProvider";
        public const string BrowsingExtensionRelationName_SafetyPrintout = Namespace_SafetyOpenness_Relation + "SafetyPrintout";

        #endregion RelationNames

        #endregion BrowsingExtensions

        #region Relations

        /// <summary>
        /// Parent is the only relation name here with no namespace prefix.
        /// </summary>
        public const string NavigationRelationName_Parent = "Parent";
        /// <summary>
        /// Navigation relations extend a browsing-extension relation name with a dotted member,
        /// giving Siemens.Simatic.Safety.Openness.Relations.SafetySignatureProvider.Signatures, the
        /// exact string SafetySignatureProvider compares relationName against.
        /// </summary>
        public const string NavigationRelationName_SafetySignatures = BrowsingExtensionRelationName_SafetySignatureProvider + ".Signatures";
        /// <summary>
        /// The runtime group, settings and block-number relations all extend the
        /// SafetyAdministration relation name.
        /// </summary>
        public const string NavigationRelationName_RuntimeGroups = BrowsingExtensionRelationName_SafetyAdministration + ".RuntimeGroups";
        public const string NavigationRelationName_Settings = BrowsingExtensionRelationName_SafetyAdministration + ".Settings";
        public const string NavigationRelationName_AssignmentOfBlockNumbers = BrowsingExtensionRelationName_SafetyAdministration + ".AssignmentOfBlockNumbers";

        #endregion Relations

        #region PropertyNames

        // Attribute
        public const string PropertyName_SafetySignatureValue = Namespace_SafetyOpenness_PropertyAdapter + "SafetySignatureValue";
        /// <summary>
        /// SafetySignature uses both signature property names as switch case labels, which requires
        /// them to stay const.
        /// </summary>
        public const string PropertyName_SafetySignatureType = Namespace_SafetyOpenness_PropertyAdapter + "SafetySignatureType";

        // Services
        public const string PropertyName_Name = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
        /// <summary>
        /// Password and logon state names sit directly in the property-adapter namespace, with no
        /// group segment.
        /// </summary>
        public const string PropertyName_IsSafetyOfflineProgramPasswordSet = Namespace_SafetyOpenness_PropertyAdapter + "IsSafetyOfflineProgramPasswordSet";
        public const string PropertyName_IsLoggedOnToSafetyOfflineProgram = Namespace_SafetyOpenness_PropertyAdapter + "IsLoggedOnToSafetyOfflineProgram";

        // RuntimeGroup
        public const string PropertyName_RtgInfoDbName = Namespace_RuntimeGroup_PropertyNames + "InfoDbName";
        /// <summary>
        /// Runtime group names follow PropertyAdapter.RuntimeGroup.&lt;name&gt;; MaxCycleTime gives
        /// Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MaxCycleTime.
        /// </summary>
        public const string PropertyName_RtgMaxCycleTime = Namespace_RuntimeGroup_PropertyNames + "MaxCycleTime";
        public const string PropertyName_RtgWarnCycleTime = Namespace_RuntimeGroup_PropertyNames + "WarnCycleTime";
        public const string PropertyName_RtgMainSafetyBlockName = Namespace_RuntimeGroup_PropertyNames + "MainSafetyBlockName";
        public const string PropertyName_RtgMainSafetyBlockIDbName = Namespace_RuntimeGroup_PropertyNames + "MainSafetyBlockIDbName";
        public const string PropertyName_RtgPreProcessingName = Namespace_RuntimeGroup_PropertyNames + "PreProcessingName";
        public const string PropertyName_RtgPostProcessingName = Namespace_RuntimeGroup_PropertyNames + "PostProcessingName";
        public const string PropertyName_RtgFOBName = Namespace_RuntimeGroup_PropertyNames + "FOBName";
        public const string PropertyName_RtgFOBEventClass = Namespace_RuntimeGroup_PropertyNames + "FOBEventClass";

        // Settings
        public const string AttributeName_SettingsActivationOfFChangeHistory = "ActivationOfFChangeHistory";
        /// <summary>
        /// The full property name is composed from the bare attribute name above, so the two cannot
        /// drift apart; each AttributeName_ constant in this file is paired with a PropertyName_
        /// built from it this way.
        /// </summary>
        public const string PropertyName_SettingsActivationOfFChangeHistory = Namespace_SafetySettings_PropertyNames + AttributeName_SettingsActivationOfFChangeHistory;
        public const string PropertyName_SettingsBlockNumbersManagementMode = Namespace_AssignmentOfBlockNumbers_PropertyNames + "ManagementMode";
        public const string AttributeName_SettingsCreateDriverIdbsWithoutPrefix = "CreateDriverInstanceDataBlocksWithoutPrefix";
        public const string PropertyName_SettingsCreateDriverIdbsWithoutPrefix = Namespace_SafetySettings_PropertyNames + AttributeName_SettingsCreateDriverIdbsWithoutPrefix;
        /// <summary>
        /// Each range is a From/To pair per block kind (DB, FB, FC); FromDB gives
        /// Siemens.Simatic.Safety.Openness.PropertyAdapter.AssignmentOfBlockNumbers.FromDB.
        /// </summary>
        public const string PropertyName_SettingsDbNumbersFrom = Namespace_AssignmentOfBlockNumbers_PropertyNames + "FromDB";
        public const string PropertyName_SettingsDbNumbersTo = Namespace_AssignmentOfBlockNumbers_PropertyNames + "ToDB";
        public const string PropertyName_SettingsFbNumbersFrom = Namespace_AssignmentOfBlockNumbers_PropertyNames + "FromFB";
        public const string PropertyName_SettingsFbNumbersTo = Namespace_AssignmentOfBlockNumbers_PropertyNames + "ToFB";
        public const string PropertyName_SettingsFcNumbersFrom = Namespace_AssignmentOfBlockNumbers_PropertyNames + "FromFC";
        public const string PropertyName_SettingsFcNumbersTo = Namespace_AssignmentOfBlockNumbers_PropertyNames + "ToFC";
        public const string AttributeName_SettingsSafetyModeCanBeDisabled = "SafetyModeCanBeDisabled";
        public const string PropertyName_SettingsSafetyModeCanBeDisabled = Namespace_SafetySettings_PropertyNames + AttributeName_SettingsSafetyModeCanBeDisabled;
        /// <summary>
        /// The settings-side system version name lives under SafetySettings, while the Value
        /// property of SafetySystemVersion objects uses the separate SafetySystemVersion namespace.
        /// </summary>
        public const string PropertyName_SettingsSafetySystemVersion = Namespace_SafetySettings_PropertyNames + "SafetySystemVersion";

        // SafetySystemVersion
        public const string PropertyName_SystemVersionValue = Namespace_SafetySystemVersion_PropertyNames + "Value";

        #endregion PropertyNames

        #region DynamicProperties
        /// <summary>
        /// Dynamic names insert this segment between a group namespace and the attribute name, so
        /// they differ from the group's regular property names by this segment.
        /// </summary>
        public const string Dynamic_Prefix = "Dynamic.";

        // RuntimeGroup
        public const string Dynamic_RtgProperty_Prefix = Namespace_RuntimeGroup_PropertyNames + Dynamic_Prefix;
        public const string AttributeName_Dynamic_RtgFOBCycleTime = "FOBCycleTime";
        /// <summary>
        /// Traced: Dynamic_RtgProperty_Prefix plus FOBCycleTime gives
        /// Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBCycleTime; the
        /// other three FOB names follow the same pattern.
        /// </summary>
        public const string PropertyName_Dynamic_RtgFOBCycleTime = Dynamic_RtgProperty_Prefix + AttributeName_Dynamic_RtgFOBCycleTime;
        public const string AttributeName_Dynamic_RtgFOBPhaseShift = "FOBPhaseShift";
        public const string PropertyName_Dynamic_RtgFOBPhaseShift = Dynamic_RtgProperty_Prefix + AttributeName_Dynamic_RtgFOBPhaseShift;
        public const string AttributeName_Dynamic_RtgFOBPriority = "FOBPriority";
        public const string PropertyName_Dynamic_RtgFOBPriority = Dynamic_RtgProperty_Prefix + AttributeName_Dynamic_RtgFOBPriority;
        public const string AttributeName_Dynamic_RtgFOBNumber = "FOBNumber";
        public const string PropertyName_Dynamic_RtgFOBNumber = Dynamic_RtgProperty_Prefix + AttributeName_Dynamic_RtgFOBNumber;

        // Settings
        public const string Dynamic_SettingsProperty_Prefix = Namespace_SafetySettings_PropertyNames + Dynamic_Prefix;
        public const string AttributeName_Dynamic_Settings_EnableConsistentUploadFromFCpu = "EnableConsistentUploadFromFCpu";
        /// <summary>
        /// Settings dynamic names use the SafetySettings group, for example
        /// Siemens.Simatic.Safety.Openness.PropertyAdapter.SafetySettings.Dynamic.EnableConsistentUploadFromFCpu.
        /// </summary>
        public const string PropertyName_Dynamic_Settings_EnableConsistentUploadFromFCpu = Dynamic_SettingsProperty_Prefix + AttributeName_Dynamic_Settings_EnableConsistentUploadFromFCpu;
        public const string AttributeName_Dynamic_Settings_EnableFCommunicationIdTag = "EnableFCommunicationIdTag";
        public const string PropertyName_Dynamic_Settings_EnableFCommunicationIdTag = Dynamic_SettingsProperty_Prefix + AttributeName_Dynamic_Settings_EnableFCommunicationIdTag;
        /// <summary>
        /// The two serial-number constants lack Settings in their names yet are built on the
        /// settings dynamic prefix.
        /// </summary>
        public const string AttributeName_Dynamic_OfflineSerialNumber = "OfflineSerialNumber";
        public const string PropertyName_Dynamic_OfflineSerialNumber = Dynamic_SettingsProperty_Prefix + AttributeName_Dynamic_OfflineSerialNumber;
        public const string AttributeName_Dynamic_HFSecondOfflineSerialNumber = "HFSecondOfflineSerialNumber";
        public const string PropertyName_Dynamic_HFSecondOfflineSerialNumber = Dynamic_SettingsProperty_Prefix + AttributeName_Dynamic_HFSecondOfflineSerialNumber;

        #endregion DynamicProperties

        #region CommandId

        // Arguments
        public const string Command_Arguments_Name = "Name";
        /// <summary>
        /// Command argument keys are bare words with no namespace prefix.
        /// </summary>
        public const string Command_Arguments_Value = "Value";
        public const string Command_Arguments_Properties = "Properties";

        // Commands
        public const string CommandId_SafetySetting_CleanUp = Namespace_SafetySettings + "CleanUp";
        /// <summary>
        /// Settings command ids are Engineering-rooted, for example
        /// Siemens.Engineering.Safety.SafetySettings.GetApplicableSafetySystemVersions.
        /// </summary>
        public const string CommandId_GetApplicableSafetySystemVersions = Namespace_SafetySettings + "GetApplicableSafetySystemVersions";

        /// <summary>
        /// The four access-protection commands share the SafetyAdministration command namespace,
        /// for example Siemens.Engineering.Safety.SafetyAdministration.LoginToSafetyOfflineProgram.
        /// </summary>
        public const string CommandId_AccessProtection_LoginToSafetyOfflineProgram = Namespace_SafetyOpenness_Command_SafetyAdministration + "LoginToSafetyOfflineProgram";
        public const string CommandId_AccessProtection_LogoffFromSafetyOfflineProgram = Namespace_SafetyOpenness_Command_SafetyAdministration + "LogoffFromSafetyOfflineProgram";
        public const string CommandId_AccessProtection_SetSafetyOfflineProgramPassword = Namespace_SafetyOpenness_Command_SafetyAdministration + "SetSafetyOfflineProgramPassword";
        public const string CommandId_AccessProtection_RevokeSafetyOfflineProgramPassword = Namespace_SafetyOpenness_Command_SafetyAdministration + "RevokeSafetyOfflineProgramPassword";

        public const string CommandId_SafetyAdministration_GenerateGlobalFIOStatusBlock = Namespace_SafetyOpenness_Command_SafetyAdministration + "GenerateGlobalFIOStatusBlock";

        /// <summary>
        /// The only id on the SafetyBaseIdProvider command namespace:
        /// Siemens.Engineering.Safety.SafetyBaseIdProvider.GenerateBaseId.
        /// </summary>
        public const string CommandId_SafetyBaseIdProvider_GenerateBaseId = Namespace_SafetyOpenness_Command_SafetyBaseIdProvider + "GenerateBaseId";

        /// <summary>
        /// The load service id resolves to Siemens.Simatic.Safety.Tia.FailsafeLoadService; the
        /// message id below it is a bare word with no prefix.
        /// </summary>
        public const string Failsafe_Load_Service_Id = Namespace_SafetyTia + "FailsafeLoadService";
        public const string Failsafe_Load_Message_Id = "NormalDownloadPlus";
        public const string PropertyName_Engineering_Message = Namespace_Engineering + "Message";
        public const string PropertyName_Engineering_CurrentSelection = Namespace_Engineering + "CurrentSelection";

        #endregion CommandId
    }
}
