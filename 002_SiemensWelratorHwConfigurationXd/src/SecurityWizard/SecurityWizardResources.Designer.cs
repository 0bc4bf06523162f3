namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SecurityWizardResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SecurityWizardResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.SecurityWizardResources", typeof(SecurityWizardResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccessControlConfigurationMessage {
            get {
                return ResourceManager.GetString("AccessControlConfigurationMessage", resourceCulture);
            }
        }
        
        internal static string AccessControlDisplayHeader {
            get {
                return ResourceManager.GetString("AccessControlDisplayHeader", resourceCulture);
            }
        }
        
        internal static string AccessControlDisplayText {
            get {
                return ResourceManager.GetString("AccessControlDisplayText", resourceCulture);
            }
        }
        
        internal static string AccessControlLebelText {
            get {
                return ResourceManager.GetString("AccessControlLebelText", resourceCulture);
            }
        }
        
        internal static string AccessWithoutAuthenticationMessage {
            get {
                return ResourceManager.GetString("AccessWithoutAuthenticationMessage", resourceCulture);
            }
        }
        
        internal static string AccessWithoutAuthenticationOverviewLabel {
            get {
                return ResourceManager.GetString("AccessWithoutAuthenticationOverviewLabel", resourceCulture);
            }
        }
        
        internal static string AccesslevelWithoutLabelPasswordAccName {
            get {
                return ResourceManager.GetString("AccesslevelWithoutLabelPasswordAccName", resourceCulture);
            }
        }
        
        internal static string AccesslevelWithoutPasswordAccName {
            get {
                return ResourceManager.GetString("AccesslevelWithoutPasswordAccName", resourceCulture);
            }
        }
        
        internal static string AdminSetUpPanelHeader {
            get {
                return ResourceManager.GetString("AdminSetUpPanelHeader", resourceCulture);
            }
        }
        
        internal static string AdminSetUpPanelText {
            get {
                return ResourceManager.GetString("AdminSetUpPanelText", resourceCulture);
            }
        }
        
        internal static string AllPLCConfigurationDataProtected {
            get {
                return ResourceManager.GetString("AllPLCConfigurationDataProtected", resourceCulture);
            }
        }
        
        internal static string CommunicationCheckboxLabel {
            get {
                return ResourceManager.GetString("CommunicationCheckboxLabel", resourceCulture);
            }
        }
        
        internal static string CommunicationImageLabelLegacy {
            get {
                return ResourceManager.GetString("CommunicationImageLabelLegacy", resourceCulture);
            }
        }
        
        internal static string CommunicationImageLabelPgPcHmi {
            get {
                return ResourceManager.GetString("CommunicationImageLabelPgPcHmi", resourceCulture);
            }
        }
        
        internal static string CommunicationImageLabelPlc {
            get {
                return ResourceManager.GetString("CommunicationImageLabelPlc", resourceCulture);
            }
        }
        
        internal static string CommunicationImageLabelSecure {
            get {
                return ResourceManager.GetString("CommunicationImageLabelSecure", resourceCulture);
            }
        }
        
        internal static string CommunicationImageLabelcommunication {
            get {
                return ResourceManager.GetString("CommunicationImageLabelcommunication", resourceCulture);
            }
        }
        
        internal static string CommunicationOption1Heading {
            get {
                return ResourceManager.GetString("CommunicationOption1Heading", resourceCulture);
            }
        }
        
        internal static string CommunicationOption1Text1 {
            get {
                return ResourceManager.GetString("CommunicationOption1Text1", resourceCulture);
            }
        }
        
        internal static string CommunicationOption1Text2 {
            get {
                return ResourceManager.GetString("CommunicationOption1Text2", resourceCulture);
            }
        }
        
        internal static string CommunicationOption1Text3 {
            get {
                return ResourceManager.GetString("CommunicationOption1Text3", resourceCulture);
            }
        }
        
        internal static string CommunicationOption2Heading {
            get {
                return ResourceManager.GetString("CommunicationOption2Heading", resourceCulture);
            }
        }
        
        internal static string CommunicationOption2Text1 {
            get {
                return ResourceManager.GetString("CommunicationOption2Text1", resourceCulture);
            }
        }
        
        internal static string CommunicationOption2Text2 {
            get {
                return ResourceManager.GetString("CommunicationOption2Text2", resourceCulture);
            }
        }
        
        internal static string CommunicationOption2Text3 {
            get {
                return ResourceManager.GetString("CommunicationOption2Text3", resourceCulture);
            }
        }
        
        internal static string ConfigurationOfUserManagementLabel {
            get {
                return ResourceManager.GetString("ConfigurationOfUserManagementLabel", resourceCulture);
            }
        }
        
        internal static string EnableAccessToAnonymousUser {
            get {
                return ResourceManager.GetString("EnableAccessToAnonymousUser", resourceCulture);
            }
        }
        
        internal static string EnableAnonymousUserMessage {
            get {
                return ResourceManager.GetString("EnableAnonymousUserMessage", resourceCulture);
            }
        }
        
        internal static string EnableAnonymousUserMsgBoxHeader {
            get {
                return ResourceManager.GetString("EnableAnonymousUserMsgBoxHeader", resourceCulture);
            }
        }
        
        internal static string FailSafeGroupAccName {
            get {
                return ResourceManager.GetString("FailSafeGroupAccName", resourceCulture);
            }
        }
        
        internal static string FullAccessGroupAccName {
            get {
                return ResourceManager.GetString("FullAccessGroupAccName", resourceCulture);
            }
        }
        
        internal static string FullAccessPasswordAccName {
            get {
                return ResourceManager.GetString("FullAccessPasswordAccName", resourceCulture);
            }
        }
        
        internal static string FullAccessPasswordLabelAccName {
            get {
                return ResourceManager.GetString("FullAccessPasswordLabelAccName", resourceCulture);
            }
        }
        
        internal static string HMIAccessPasswordAccName {
            get {
                return ResourceManager.GetString("HMIAccessPasswordAccName", resourceCulture);
            }
        }
        
        internal static string HMIAccessPasswordLabelAccName {
            get {
                return ResourceManager.GetString("HMIAccessPasswordLabelAccName", resourceCulture);
            }
        }
        
        internal static string HmiAccessGroupAccName {
            get {
                return ResourceManager.GetString("HmiAccessGroupAccName", resourceCulture);
            }
        }
        
        internal static string LegacyAccessLabel {
            get {
                return ResourceManager.GetString("LegacyAccessLabel", resourceCulture);
            }
        }
        
        internal static string LegacyAccessLabelAccName {
            get {
                return ResourceManager.GetString("LegacyAccessLabelAccName", resourceCulture);
            }
        }
        
        internal static string LegacyAccessWizardPageViewNameAccName {
            get {
                return ResourceManager.GetString("LegacyAccessWizardPageViewNameAccName", resourceCulture);
            }
        }
        
        internal static string LegacyPlcAccessProtectionStatus {
            get {
                return ResourceManager.GetString("LegacyPlcAccessProtectionStatus", resourceCulture);
            }
        }
        
        internal static string LocalCentralUserText {
            get {
                return ResourceManager.GetString("LocalCentralUserText", resourceCulture);
            }
        }
        
        internal static string ModifyPlcSecuritySettings {
            get {
                return ResourceManager.GetString("ModifyPlcSecuritySettings", resourceCulture);
            }
        }
        
        internal static string NoAccessGroupAccName {
            get {
                return ResourceManager.GetString("NoAccessGroupAccName", resourceCulture);
            }
        }
        
        internal static string NotApplicable {
            get {
                return ResourceManager.GetString("NotApplicable", resourceCulture);
            }
        }
        
        internal static string OnlyconfidentialPLCConfigurationDataProtectedEnabled {
            get {
                return ResourceManager.GetString("OnlyconfidentialPLCConfigurationDataProtectedEnabled", resourceCulture);
            }
        }
        
        internal static string OverviewPgPcModeAndHmiCommunicationStatus {
            get {
                return ResourceManager.GetString("OverviewPgPcModeAndHmiCommunicationStatus", resourceCulture);
            }
        }
        
        internal static string OverviewPlcAccessProtectionStatus {
            get {
                return ResourceManager.GetString("OverviewPlcAccessProtectionStatus", resourceCulture);
            }
        }
        
        internal static string OverviewPlcAccessProtectionStatus_Disabled {
            get {
                return ResourceManager.GetString("OverviewPlcAccessProtectionStatus_Disabled", resourceCulture);
            }
        }
        
        internal static string OverviewProtectionOfConfidentialPlcData {
            get {
                return ResourceManager.GetString("OverviewProtectionOfConfidentialPlcData", resourceCulture);
            }
        }
        
        internal static string PLCAccessProtectionDisplayHeader {
            get {
                return ResourceManager.GetString("PLCAccessProtectionDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCAccesslevelWithoutPasswordLabel {
            get {
                return ResourceManager.GetString("PLCAccesslevelWithoutPasswordLabel", resourceCulture);
            }
        }
        
        internal static string PLCFullAccessDisplayHeader {
            get {
                return ResourceManager.GetString("PLCFullAccessDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCFullAccessDisplayText {
            get {
                return ResourceManager.GetString("PLCFullAccessDisplayText", resourceCulture);
            }
        }
        
        internal static string PLCFullAccessFailSafeDisplayText {
            get {
                return ResourceManager.GetString("PLCFullAccessFailSafeDisplayText", resourceCulture);
            }
        }
        
        internal static string PLCFullAccessIncludingFailSafeDisplayHeader {
            get {
                return ResourceManager.GetString("PLCFullAccessIncludingFailSafeDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCFullAccessIncludingFailSafeDisplayText {
            get {
                return ResourceManager.GetString("PLCFullAccessIncludingFailSafeDisplayText", resourceCulture);
            }
        }
        
        internal static string PLCHMIAccessDisplayHeader {
            get {
                return ResourceManager.GetString("PLCHMIAccessDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCHMIAccessDisplayText {
            get {
                return ResourceManager.GetString("PLCHMIAccessDisplayText", resourceCulture);
            }
        }
        
        internal static string PLCNoAccessDisplayHeader {
            get {
                return ResourceManager.GetString("PLCNoAccessDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCNoAccessDisplayText {
            get {
                return ResourceManager.GetString("PLCNoAccessDisplayText", resourceCulture);
            }
        }
        
        internal static string PLCPasswordFailSafeFullAccessLabel {
            get {
                return ResourceManager.GetString("PLCPasswordFailSafeFullAccessLabel", resourceCulture);
            }
        }
        
        internal static string PLCPasswordFullAccessLabel {
            get {
                return ResourceManager.GetString("PLCPasswordFullAccessLabel", resourceCulture);
            }
        }
        
        internal static string PLCPasswordHmiAccessLabel {
            get {
                return ResourceManager.GetString("PLCPasswordHmiAccessLabel", resourceCulture);
            }
        }
        
        internal static string PLCPasswordReadAccessLabel {
            get {
                return ResourceManager.GetString("PLCPasswordReadAccessLabel", resourceCulture);
            }
        }
        
        internal static string PLCReadAccessDisplayHeader {
            get {
                return ResourceManager.GetString("PLCReadAccessDisplayHeader", resourceCulture);
            }
        }
        
        internal static string PLCReadAccessDisplayText {
            get {
                return ResourceManager.GetString("PLCReadAccessDisplayText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap PLC_Configuration_Protected {
            get {
                object obj = ResourceManager.GetObject("PLC_Configuration_Protected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_Configuration_Unprotected {
            get {
                object obj = ResourceManager.GetObject("PLC_Configuration_Unprotected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_configuration_communication_secure {
            get {
                object obj = ResourceManager.GetObject("PLC_configuration_communication_secure", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_configuration_communication_secure_and_legacy {
            get {
                object obj = ResourceManager.GetObject("PLC_configuration_communication_secure_and_legacy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_access_control_disabled {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_access_control_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_access_control_enabled {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_access_control_enabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_access_control_enabled_and_legacy_control_enabled {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_access_control_enabled_and_legacy_control_enabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_global_user_management {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_global_user_management", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_local_and_global_user_management {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_local_and_global_user_management", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap PLC_security_settings_local_user_management {
            get {
                object obj = ResourceManager.GetObject("PLC_security_settings_local_user_management", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string ParallelText {
            get {
                return ResourceManager.GetString("ParallelText", resourceCulture);
            }
        }
        
        internal static string PasswordLabelText {
            get {
                return ResourceManager.GetString("PasswordLabelText", resourceCulture);
            }
        }
        
        internal static string PlcLabelText {
            get {
                return ResourceManager.GetString("PlcLabelText", resourceCulture);
            }
        }
        
        internal static string ProtectAllPLCConfigurationData {
            get {
                return ResourceManager.GetString("ProtectAllPLCConfigurationData", resourceCulture);
            }
        }
        
        internal static string ProtectPlcChangeButton {
            get {
                return ResourceManager.GetString("ProtectPlcChangeButton", resourceCulture);
            }
        }
        
        internal static string ProtectPlcComputer {
            get {
                return ResourceManager.GetString("ProtectPlcComputer", resourceCulture);
            }
        }
        
        internal static string ProtectPlcConfidentialText {
            get {
                return ResourceManager.GetString("ProtectPlcConfidentialText", resourceCulture);
            }
        }
        
        internal static string ProtectPlcConfigurationData {
            get {
                return ResourceManager.GetString("ProtectPlcConfigurationData", resourceCulture);
            }
        }
        
        internal static string ProtectPlcPassword {
            get {
                return ResourceManager.GetString("ProtectPlcPassword", resourceCulture);
            }
        }
        
        internal static string ProtectPlcPasswordSecurity {
            get {
                return ResourceManager.GetString("ProtectPlcPasswordSecurity", resourceCulture);
            }
        }
        
        internal static string ProtectPlcResetButton {
            get {
                return ResourceManager.GetString("ProtectPlcResetButton", resourceCulture);
            }
        }
        
        internal static string ProtectPlcSetupButton {
            get {
                return ResourceManager.GetString("ProtectPlcSetupButton", resourceCulture);
            }
        }
        
        internal static string ProtectPlcText {
            get {
                return ResourceManager.GetString("ProtectPlcText", resourceCulture);
            }
        }
        
        internal static string ProtectionDataDisabledHeader {
            get {
                return ResourceManager.GetString("ProtectionDataDisabledHeader", resourceCulture);
            }
        }
        
        internal static string ProtectionDataDisabledText1 {
            get {
                return ResourceManager.GetString("ProtectionDataDisabledText1", resourceCulture);
            }
        }
        
        internal static string ProtectionDataDisabledText2 {
            get {
                return ResourceManager.GetString("ProtectionDataDisabledText2", resourceCulture);
            }
        }
        
        internal static string ProtectionDataEnabledHeader {
            get {
                return ResourceManager.GetString("ProtectionDataEnabledHeader", resourceCulture);
            }
        }
        
        internal static string ProtectionDataEnabledText1 {
            get {
                return ResourceManager.GetString("ProtectionDataEnabledText1", resourceCulture);
            }
        }
        
        internal static string ProtectionDataEnabledText2 {
            get {
                return ResourceManager.GetString("ProtectionDataEnabledText2", resourceCulture);
            }
        }
        
        internal static string PvcStartSecurityWizard_HelpId {
            get {
                return ResourceManager.GetString("PvcStartSecurityWizard_HelpId", resourceCulture);
            }
        }
        
        internal static string ReadAccessGroupAccName {
            get {
                return ResourceManager.GetString("ReadAccessGroupAccName", resourceCulture);
            }
        }
        
        internal static string ReadAccessPasswordAccName {
            get {
                return ResourceManager.GetString("ReadAccessPasswordAccName", resourceCulture);
            }
        }
        
        internal static string ReadAccessPasswordLabelAccName {
            get {
                return ResourceManager.GetString("ReadAccessPasswordLabelAccName", resourceCulture);
            }
        }
        
        internal static string UmcCentralUserManagement {
            get {
                return ResourceManager.GetString("UmcCentralUserManagement", resourceCulture);
            }
        }
        
        internal static string UmcConnectionToServerDisabled {
            get {
                return ResourceManager.GetString("UmcConnectionToServerDisabled", resourceCulture);
            }
        }
        
        internal static string UmcConnectionToUserManagementCertificateValue {
            get {
                return ResourceManager.GetString("UmcConnectionToUserManagementCertificateValue", resourceCulture);
            }
        }
        
        internal static string UmcConnectionToUserManagementServerIDValue {
            get {
                return ResourceManager.GetString("UmcConnectionToUserManagementServerIDValue", resourceCulture);
            }
        }
        
        internal static string UmcLocalUserManagement {
            get {
                return ResourceManager.GetString("UmcLocalUserManagement", resourceCulture);
            }
        }
        
        internal static string UmcServerText {
            get {
                return ResourceManager.GetString("UmcServerText", resourceCulture);
            }
        }
        
        internal static string UserAccountsWithFullAccessThisDeviceLabelText {
            get {
                return ResourceManager.GetString("UserAccountsWithFullAccessThisDeviceLabelText", resourceCulture);
            }
        }
        
        internal static string UserExistLabelText {
            get {
                return ResourceManager.GetString("UserExistLabelText", resourceCulture);
            }
        }
        
        internal static string UserManagementConfigurationOverviewLabel {
            get {
                return ResourceManager.GetString("UserManagementConfigurationOverviewLabel", resourceCulture);
            }
        }
        
        internal static string UserManagementConnectionServerOverviewLabel {
            get {
                return ResourceManager.GetString("UserManagementConnectionServerOverviewLabel", resourceCulture);
            }
        }
        
        internal static string UserManagementDisabled {
            get {
                return ResourceManager.GetString("UserManagementDisabled", resourceCulture);
            }
        }
        
        internal static string UserManagementDisplayHeader {
            get {
                return ResourceManager.GetString("UserManagementDisplayHeader", resourceCulture);
            }
        }
        
        internal static string UserManagementDisplayText {
            get {
                return ResourceManager.GetString("UserManagementDisplayText", resourceCulture);
            }
        }
        
        internal static string UserManagementLocalWithCentral {
            get {
                return ResourceManager.GetString("UserManagementLocalWithCentral", resourceCulture);
            }
        }
        
        internal static string UserManagementTextLabel {
            get {
                return ResourceManager.GetString("UserManagementTextLabel", resourceCulture);
            }
        }
        
        internal static string UserManagmentText {
            get {
                return ResourceManager.GetString("UserManagmentText", resourceCulture);
            }
        }
        
        internal static string UserNameDuplicateException {
            get {
                return ResourceManager.GetString("UserNameDuplicateException", resourceCulture);
            }
        }
        
        internal static string UserNameMaxLenghtException {
            get {
                return ResourceManager.GetString("UserNameMaxLenghtException", resourceCulture);
            }
        }
        
        internal static string UserNameNullException {
            get {
                return ResourceManager.GetString("UserNameNullException", resourceCulture);
            }
        }
    }
}
