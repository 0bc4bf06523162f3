/*
 * Holds the string keys that the security wizard shares between its parts: resource and message
 * identifiers, user control parameter names, view model names, control names for the administrator
 * setup dialog, and role and device function right names. The four arrays at the end each list
 * fully qualified page factory type names, one array per wizard variant. Every array starts with
 * the MasterSecret and CommunicationMode factories. Three of the arrays end with an overview
 * factory, while UmacUmcSeverDlcs places its overview factory fifth and ends with administrator
 * setup.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard
{
    #region SecurityWizardConstants

    /// <summary>
    /// Constants Used in Security Wizard
    /// </summary>
    internal static class SecurityWizardConstants
    {
        //Disable acs confirmation dialog
        internal const string DisableConfirmationHeader = "DisableConfirmationHeader";
        /// <summary>
        /// Feedback service and popup message identifiers for the disable confirmation; with the
        /// header key above they identify that one dialog, and a changed value changes the key
        /// being looked up, not only a label.
        /// </summary>
        internal const string FeedBackServiceId = "ModulesFramework-UI-ProtectionAndSecurity-FeedbackService";
        internal const string MessageId = "DisableAccessControlConfirmationServicePopup";
        /// <summary>
        /// Resource keys for the runtime enable and disable texts of access control and for the
        /// legacy option that grants access by access level.
        /// </summary>
        internal const string ResourceIdDisableAccessControlAtRuntime = "DisableAccessControlAtRuntime";
        internal const string ResourceIdEnableAccessControlAtRuntime = "EnableAccessControlAtRuntime";
        internal const string ResourceIdEnableLegacyAccessControlViaAccessLevel = "EnableLegacyAccessControlViaAccessLevel";

        /// <summary>
        /// Parameter names under which a user control receives its configuration object and its
        /// read-only flag.
        /// </summary>
        internal const string UserControlParameterConfigObject = "ConfigObject";
        internal const string UserControlParameterReadOnly = "ReadOnly";

        /// <summary>
        /// Enabled and disabled pairs of overview status keys; each pair is chosen by the state of
        /// one protection setting.
        /// </summary>
        internal const string OverviewPlcAccessProtectionStatus_Enabled = "OverviewPlcAccessProtectionStatus_Enabled";
        internal const string OverviewPlcAccessProtectionStatus_Disabled = "OverviewPlcAccessProtectionStatus_Disabled";

        /// <summary>
        /// Both values are the same strings as the PlcAccessProtection pair above, so a lookup
        /// through either name yields the same text.
        /// </summary>
        internal const string OverviewMasterSecretProtectAllPlcConfigurationData_Enabled = "OverviewPlcAccessProtectionStatus_Enabled";
        internal const string OverviewMasterSecretProtectAllPlcConfigurationData_Disabled = "OverviewPlcAccessProtectionStatus_Disabled";

        internal const string OverviewProtectionOfConfidentialPlcDataStatus_Enabled = "OverviewProtectionOfConfidentialPlcDataStatus_Enabled";
        internal const string OverviewProtectionOfConfidentialPlcDataStatus_Disabled = "OverviewProtectionOfConfidentialPlcDataStatus_Disabled";

        /// <summary>
        /// Three access control states: off, on, and on with the legacy access level mode added.
        /// </summary>
        internal const string AccessControlStatus_Disabled = "AccessControlStatus_Disabled";
        internal const string AccessControlStatus_Enabled = "AccessControlStatus_Enabled";
        internal const string AccessControlStatus_EnabledWithLegacy = "AccessControlStatus_EnabledWithLegacy";

        /// <summary>
        /// View model name used as a key for the access protection page.
        /// </summary>
        internal const string AccessProtectionViewModel = "AccessProtectionViewModel";

        //user mnagement experience
        internal const string UmcServerAddress = "UMC-Server address:";
        internal const string UmcServerID = "Server ID:";
        /// <summary>
        /// Unlike the two labels above, which are literal display text ending in a colon, these two
        /// are resource keys.
        /// </summary>
        internal const string ResourceIdServerAddress = "UmcServerAddress";
        internal const string ResourceIdServerId = "UmcServerId";
        /// <summary>
        /// Literal English sentences for the two ways of verifying the server connection, not
        /// resource keys; the two keys below name the same choices.
        /// </summary>
        internal const string UmcVerifyConnectionUsingCertificate = "Verify trusted connection to server using a certificate";
        internal const string UmcVerifyConnectionUsingServerId = "Verify trusted connection to server using Server ID";
        internal const string LegacyAccessControlViewModel = "LegacyAccessControlViewModel";
        internal const string VerifyConnectionUsingServerId = "VerifyConnectionUsingServerId";
        internal const string VerifyConnectionUsingCertificate = "VerifyConnectionUsingCertificate";
        internal const string UserManagementViewModel = "UserManagementViewModel";
        /// <summary>
        /// Keys for the three user management modes: local only, local combined with central, and
        /// central only.
        /// </summary>
        internal const string UmcLocalUserManagement = "UmcLocalUserManagement";
        internal const string UserManagementLocalWithCentral = "UserManagementLocalWithCentral";
        internal const string UmcCentralUserManagement = "UmcCentralUserManagement";
        internal const string UmcAccessControlStatus_EnabledWithLegacy = "UmcAccessControlStatus_EnabledWithLegacy";
        internal const string ConnectionServerViewModel = "ConnectionServerViewModel";

        /// <summary>
        /// Device function right names in dotted form, followed by the matching role names for full
        /// access and failsafe access.
        /// </summary>
        internal const string PlcFullAccessDeviceFunctionRight = "PlcDeviceFunctionRights.ProtectionLevelFullAccess";
        internal const string PlcFailsafeAccessDeviceFunctionRight = "PlcDeviceFunctionRights.ProtectionLevelFailsafeAccess";
        internal const string PLCFAdministratorRoleName = "PLCFAdministrator";
        internal const string PLCAdministratorRoleName = "PLCAdministrator";

	//Administrator setup
        internal const string UserNameLabel = "UserNameLabel";
        /// <summary>
        /// Resource keys for the labels and tooltips of the user name, password and password
        /// confirmation inputs.
        /// </summary>
        internal const string UserNameTextBoxToolTip = "UserNameTextBoxToolTip";
        internal const string UserPasswordTextBoxToolTip = "UserPasswordTextBoxToolTip";
        internal const string UserConfirmPasswordTextBoxToolTip = "UserConfirmPasswordTextBoxToolTip";
        internal const string UserPasswordLabel = "UserPasswordLabel";
        internal const string UserConfirmPasswordLabel = "UserConfirmPasswordLabel";
        /// <summary>
        /// Control names of the two password text boxes, distinct from their label and tooltip keys
        /// above.
        /// </summary>
        internal const string UserPasswordTextBox = "UserPasswordTextBox";
        internal const string UserConfirmPasswordTextBox = "UserConfirmPasswordTextBox";
        /// <summary>
        /// Header resource key and window name of the administrator password dialog.
        /// </summary>
        internal const string HeaderNewUser = "DialogHeader_AddNewUser";
        internal const string AdminSetupWindow = "AdminSetupPasswordDialogWindow";
        /// <summary>
        /// Names of the buttons and panels inside that dialog, kept in the m_ form that the control
        /// names use.
        /// </summary>
        internal const string CancelButton = "m_CancelButton";
        internal const string NewButton = "m_NewButton";
        internal const string OkButton = "m_OkButton";
        internal const string ContentPanel = "m_PasswordContentPanel";
        internal const string ButtonPanel = "m_ButtonContentPanel";
        /// <summary>
        /// Despite the Label suffix, these three hold tooltip resource keys, as their values show.
        /// </summary>
        internal const string OkButtonLabel = "OkButtonToolTip";
        internal const string NewButtonLabel = "AddNewProjectUserButtonToolTip";
        internal const string CancelButtonLabel = "CancelButtonToolTip";
        internal const string UserNameTextBox = "UserNameTextBox";
        /// <summary>
        /// Field names for the entered user name, the new password and its confirmation.
        /// </summary>
        internal const string UserName = "UserName";
        internal const string NewPassword = "NewPassword";
        internal const string ConfirmPassword = "ConfirmPassword";

        internal const string OkButtonAdapter = "OkButtonAdapter";
        /// <summary>
        /// HelpColumnName holds a resource key, while ColumnName holds the plain column name
        /// "Name".
        /// </summary>
        internal const string HelpColumnName = "Column_UserName";
        internal const string ColumnName = "Name";

        // Radio button texts for local vs central user management
        internal const string CentralUserManagementCheckBoxTextLabel = "CentralUserManagementCheckBoxText";
        /// <summary>
        /// Resource keys for the texts of the central and local user management choices.
        /// </summary>
        internal const string LocalUserManagementCheckBoxTextLabel = "LocalUserManagementCheckBoxText";

        /// <summary>
        /// Five factories for the UMAC variant, with the PlcAccessProtection page ahead of
        /// LegacyAccessControl and the UMAC overview last. The entries are plain strings, so the
        /// compiler does not check them against the factory classes, and a renamed factory is not
        /// flagged here.
        /// </summary>
        public static readonly string[] UmacDlcs = new[] { "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.MasterSecretSecurityWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.CommunicationModeWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.PlcAccessProtectionPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.LegacyAccessControlSecurityWizardFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.OverviewSecurityWizardUmacPageFactory" };
        /// <summary>
        /// Nine factories for the variant with a UMC server. LegacyAccessControl comes before
        /// PlcAccessProtection here, the reverse of UmacDlcs. The UMC overview factory is followed
        /// by user management, connection server, anonymous user and administrator setup factories.
        /// </summary>
        public static readonly string[] UmacUmcSeverDlcs = new[] { "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.MasterSecretSecurityWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.CommunicationModeWizardPageFactory",
														"Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.LegacyAccessControlSecurityWizardFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.PlcAccessProtectionPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.OverViewUmcWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.UserManagementFactory",
										                "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.ConnectionServerFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.AnonymousUserAuthenticationFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.AdministratorSetUpSecurityWizardPageFactory"};
        /// <summary>
        /// Four factories. Here a protection password page takes the place of the access protection
        /// pages used by the other variants.
        /// </summary>
        public static readonly string[] SecurityWizardDlcs = new[] {
                                                        //General Settings
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.MasterSecretSecurityWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.CommunicationModeWizardPageFactory",

                                        //General Settings Page
                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.ProtectionPasswordSecurityWizardFactory",

                                                        //Overview
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.OverviewSecurityWizardPageFactory"
                                                       };
        /// <summary>
        /// Seven factories for the 1200 variant. This is UmacDlcs with the anonymous user and
        /// administrator setup factories inserted before an overview factory specific to this
        /// variant.
        /// </summary>
        public static readonly string[] S71200Dlcs = new[] { "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.MasterSecretSecurityWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.CommunicationModeWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.PlcAccessProtectionPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.LegacyAccessControlSecurityWizardFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.AnonymousUserAuthenticationFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.AdministratorSetUpSecurityWizardPageFactory",
                                                        "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.Factories.OverviewSecurityWizardPageFactoryFor1200"};
    }

    #endregion
}
