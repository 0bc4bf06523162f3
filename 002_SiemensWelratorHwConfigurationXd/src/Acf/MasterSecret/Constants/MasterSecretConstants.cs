/*
 * Holds the string and number constants that the master secret feature shares. These cover control
 * and adapter names for the password dialog and property page, resource keys for labels, headers
 * and errors, command and service identifiers, and domain attribute names. They also cover print
 * anchors and format strings for configuration log messages. The class has no state and no
 * methods, and every member is a compile-time constant, so code that uses one embeds its value
 * when it is built. Several constants carry the same value under different names, so changing one
 * of them leaves the others as they were.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Constants
{
    internal static class MasterSecretConstants
    {       
        #region  Adapters       
        #region Controls
        /// <summary>
        /// Each password field comes as a pair: a property name, and a control name with an "m_"
        /// prefix. The two strings differ, so a lookup by control and a lookup by property must
        /// each use the matching member.
        /// </summary>
        public const string OldPassword = "OldPassword";
        public const string OldPasswordTextBox = "m_OldPasswordTextBox";
        
        public const string NewPassword = "NewPassword";
        public const string NewPasswordTextBox = "m_NewPasswordTextBox";
       
        public const string ConfirmPassword = "ConfirmPassword";
        public const string ConfirmPasswordTextBox = "m_ConfirmPasswordTextBox";

        public const string CancelButton = "m_CancelButton";
        public const string OkButton = "m_OkButton";
        /// <summary>
        /// The OK button has both a control name and an adapter name, and the two strings differ.
        /// </summary>
        public const string OkButtonAdapter = "OkButtonAdapter";

       
        /// <summary>
        /// Names of the dialog window and of its content and button panels.
        /// </summary>
        public const string MasterSecretWindow = "MasterSecretPasswordDialogWindow";
        public const string ContentPanel = "m_PasswordContentPanel";
        public const string ButtonPanel = "m_ButtonContentPanel";

        /// <summary>
        /// Icon keys for the locked and unlocked states.
        /// </summary>
        public const string LockIcon = "ICO_PE_Lock";
        public const string UnLockIcon = "ICO_PE_Unlock";

        /// <summary>
        /// nameof makes the value the literal "DialogMode", so renaming the constant also changes
        /// the string it holds.
        /// </summary>
        public const string DialogMode = nameof(DialogMode);
       
        /// <summary>
        /// The value "IsPasswordPoliciesUsed" does not repeat the member name, and any key built
        /// from this constant is that value.
        /// </summary>
        public const string IsUmacPasswordPolicyUsed = "IsPasswordPoliciesUsed";
        

        /// <summary>
        /// Error resource keys for an empty password, an invalid password and a confirmation that
        /// does not match.
        /// </summary>
        public const string EmptyPassword = "PwdDialog_Error_EmptyPassword";
        public const string NotValidPassword = "PwdDialog_Error_ValidPassword";
        public const string ConfirmPasswordError = "PwdDialog_Error_ConfirmPasswordMisMatch";


       
        /// <summary>
        /// Resource keys for the field labels, the top text and the OK and Cancel captions; these
        /// are identifiers, not display text.
        /// </summary>
        public const string OldPasswordLabel = "DialogContent_OldPasswordTextBox";
        public const string NewPasswordLabel = "DialogContent_NewPasswordTextBox";
        public const string ConfirmPasswordLabel = "DialogContent_ConfirmPasswordTextBox";
        public const string EnterPasswordLabel = "DialogConetent_EnterPasswordText";
        public const string FirstLevelHeaderContent = "DialogConetent_TopContentText";
        public const string OkButtonLabel = "DialogContent_OkButton";
        public const string CancelButtonLabel = "DialogContent_CancelButton";

        /// <summary>
        /// Resource keys for the header title and description of each dialog: define, change,
        /// disable and protect all configuration data.
        /// </summary>
        public const string HeaderNewPasswordDesc = "DialogHeader_DefinePMSDesc";
        public const string HeaderChangePasswordDesc = "DialogHeader_ChangePMSDesc";
        public const string HeaderChangePassword = "DialogHeader_ChangePMS";
        public const string HeaderProtectAllPlcConfigData = "DialogHeader_DefineProtectAllPlcConfigData";

        public const string HeaderNewPassword = "DialogHeader_DefinePMS";
        public const string HeaderDisablePassword = "DialogHeader_DisablePMS";
        public const string HeaderProtectAllPlcConfigurationDataDesc = "DialogHeader_DefineProtectAllPlcConfigDataDesc";

        /// <summary>
        /// Password length limits of 8 and 61 characters.
        /// </summary>
        public const int PasswordMinLength = 8;
        public const int PasswordMaxLength = 61;

        /// <summary>
        /// This pattern has no anchors, so it matches any string that contains a digit anywhere,
        /// for example "abcdefg1".
        /// </summary>
        public const string PasswordNumberMathRegex = "[0-9]";
        public const string PasswordCapitalCaseMathRegex = "[a-z]";
        public const string PasswordSmallCaseMathRegex = "[A-Z]";
        /// <summary>
        /// The pattern is anchored with ^ and $ and needs one or more characters from the class, so
        /// "Abc12345" matches while "Abc-1234" and the empty string do not.
        /// </summary>
        public const string PasswordMathRegex = "^[a-zA-Z0-9]+$";

        /// <summary>
        /// Fully qualified identifiers for the define, change and disable dialogs and for the
        /// set-or-reset protect-all dialog. The compiler cannot check that these strings name real
        /// commands.
        /// </summary>
        public const string DefinePasswordDialogCommand = "Siemens.Welrator.HwConfiguration.MasterSecret.View.DefinePasswordDialog";
        public const string ChangePasswordDialogCommand = "Siemens.Welrator.HwConfiguration.MasterSecret.View.ChangePasswordDialog";
        public const string DisablePasswordDialogCommand = "Siemens.Welrator.HwConfiguration.MasterSecret.View.DisablePasswordDialog";
        public const string SetOrResetProtectAllPlcConfigDataPasswordDialogCommand = "Siemens.Welrator.HwConfiguration.MasterSecret.View.SetOrResetProtectAllPlcConfigDataPasswordDialogCommand";
        
        /// <summary>
        /// Identifier string for the common command factory.
        /// </summary>
        internal const string CommonCommandFactoryDlcId = "Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory";
        #endregion

        #endregion

        #region  Command Ids
        /// <summary>
        /// Command identifier that starts the security wizard; TriggeredFromPvc is a flag name kept
        /// beside it.
        /// </summary>
        internal const string StartWizardCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.CommandTarget.OmsSecurityWizardCommandTarget";
        internal const string TriggeredFromPvc = "TriggeredFromPVC";
        #endregion

        #region DomainObject and Attributes   
     
        /// <summary>
        /// This has the same value as Attribute_AllowEncryptPLC, and IsMasterSecretConfigured
        /// matches Attribute_IsMasterSecretConfigured. Each pair therefore names one attribute
        /// string.
        /// </summary>
        public const string AllowedEncryptdranoTorSecret = "ProtectPlcConfiguration";
        public const string ProtectAllPLCConfigurationData = "ProtectAllPLCConfigurationData";
        public const string IsMasterSecretConfigured = "IsMasterSecretConfigured";
        public const string PLCMasterSecretSetup = "PLCMasterSecretSetup";
        public const string PLCMasterSecretChange = "PLCMasterSecretChange";
        public const string PLCMasterSecretReset = "PLCMasterSecretReset";
        /// <summary>
        /// Fixed mask text of eight asterisks; because the string never varies, its length says
        /// nothing about the password.
        /// </summary>
        public const string PasswordText = "********";
        public const string PasswordDefaultText = "PLCMasterSecretKey_Value";

        public const string AllowedEncryptdranoTorSecretValue = "AllowedEncryptdranoTorSecretValue";
        public const string IsMasterSecretConfiguredValue = "IsMasterSecretConfiguredValue";

        /// <summary>
        /// Adapter names for the property page controls. PLCMasterSecretTextBoxAdapter shares the
        /// value "PLCMasterSecretKey" with PasswordTooltip, and the change and reset button
        /// adapters equal PLCMasterSecretChange and PLCMasterSecretReset.
        /// </summary>
        public const string AllowEncryptCheckBoxAdapter = "EncryptThePLCConfigurationDataCheckbox";
        public const string PLCMasterSecretTextBoxAdapter = "PLCMasterSecretKey";
        public const string PLCMasterSecretSetUpButtonAdapter = "PLCMasterSecretSetUp";
        public const string PLCMasterSecretChangeButtonAdapter = "PLCMasterSecretChange";
        public const string PLCMasterSecretResetButtonAdapter = "PLCMasterSecretReset";
         /// <summary>
         /// Tree anchor of the property page menu entry.
         /// </summary>
         public const string TreeAnchor = "ProtectionOfPLCConfigurationDataMenu";
       

        #region AttributesNames
        /// <summary>
        /// Attribute names read from and written to the domain object.
        /// </summary>
        public const string Attribute_AllowEncryptPLC = "ProtectPlcConfiguration";
        public const string Attribute_IsMasterSecretConfigured = "IsMasterSecretConfigured";
        public const string Attribute_IsMasterSecretSupported = "IsMasterSecretSupported";
        #endregion
        #endregion

        #region Consistency
        /// <summary>
        /// Texts for the consistency check. Consistency_NoPMS_MessageId and
        /// Consistency_NoPMS_ServiceId together identify its feedback message.
        /// </summary>
        public const string PMSTitleTextError = "PMSTitleText_Error";
        public const string PMSCoreTextError = "PMSCoreText_Error";
        public const string PMSTitleError = "PMSTitle_Error";

        public const string Consistency_NoPMS_MessageId = "CC_NO_Password_Is_Configured_For_PMS";
        public const string Consistency_NoPMS_ServiceId = "AcfMasterSecret-Feedback";

        public const string MasterSecretCompleteOmsProtection = "EnableOmsProtectionMechanism";
        #endregion

        #region Print
        /// <summary>
        /// Print keys. ProtectionOfPLCConfigurationDataMenu_Print is the value of TreeAnchor with
        /// "_Print" appended.
        /// </summary>
        public const string PrintActionItem = "PrintActionItem";
        public const string AnchorId = "AnchorId";
        public const string PrintSection = "PrintSection";
        public const string EncryptThePlcConfigurationData = "EncryptThePLCConfigurationData";
        public const string ProcessPrintAnchor = "ProcessPrintAnchor";
        public const string ProtectionOfPLCConfigurationDataMenu_Print = "ProtectionOfPLCConfigurationDataMenu_Print";
        public const string TxtProtectionAndSecurity = "Txt_ProtectionAndSecurity";
        #endregion

        #region Master Secret Reset
        /// <summary>
        /// Fully qualified names of the reset service and of the operation role.
        /// </summary>
        public const string MasterSecretResetService = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.MasterSecretResetPlcProtectionService";
        public const string MasterSecretOperationRoleDlc = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess.MasterSecretOperationRole";
        /// <summary>
        /// Button identifiers for reset, setup and change.
        /// </summary>
        public const string ResetButton = "ResetButton";
        public const string SetupButton = "SetupButton";
        public const string ChangeButton = "ChangeButton";
        public const string ProtectPlcConfig = "EncryptionOfSensitivePLCConfigurationData";
        public const string PasswordTooltip = "PLCMasterSecretKey";
        #endregion

        #region ConfigurationLogMessage
        public const string ProtectAllPLCConfigurationDataShortToolTip = "ProtectAllPLCConfigurationDataShortToolTip";
        
        /// <summary>
        /// Composite format strings come in success and failure pairs, each with one {0} argument.
        /// For example, string.Format(ProtectionConfigurationEnableSuccessful, "PLC_1") gives
        /// "\"Protection of PLC Configuration data\" is enabled for PLC_1." Any literal brace added
        /// to these texts must be doubled, or string.Format throws a FormatException.
        /// </summary>
        public const string ProtectionConfigurationEnableSuccessful =
           "\"Protection of PLC Configuration data\" is enabled for {0}.";
        public const string ProtectionConfigurationEnableFailed =
            "\"Protection of PLC Configuration data\" is failed to enable for {0}";
       
        public const string ProtectionConfigurationDisableSuccessful =
            "\"Protection of PLC Configuration data\" is disabled for {0}.";
        public const string ProtectionConfigurationDisableFailed =
            "\"Protection of PLC Configuration data\" is failed to disable for {0}.";

        public const string ProtectionConfigurationPasswordSetSuccessful =
            "Password for \"Protection of PLC Configuration data\" is configured successfully for {0}.";
        public const string ProtectionConfigurationPasswordSetFailed =
            "Password for \"Protection of PLC Configuration data\" is failed to configure for {0}.";
        public const string ProtectionConfigurationPasswordChangeSuccessful =
            "Password for \"Protection of PLC Configuration data\" is changed successfully for {0}";
        public const string ProtectionConfigurationPasswordChangeFailed =
            "Password for \"Protection of PLC Configuration data\" is failed to change for for {0}.";
        public const string ProtectionConfigurationPasswordResetSuccessful =
          "Password for \"Protection of PLC Configuration data\" is reset successfully  for {0}.";
        public const string ProtectionConfigurationPasswordResetFailed =
            "Password for \"Protection of PLC Configuration data\" failed to reset for {0}.";

        private const string ProtectionOfPrivateConfigurationdata = "\"Protection of PLC Configuration data\"";

        /// <summary>
        /// Identifier of the protect-all-data toggle.
        /// </summary>
        public const string HwcnProtectAllPLCConfigurationDataToggle = "Hwcn-ProtectAllPLCConfigurationData-Toggle";
        #endregion

        #region Localization keys
        /// <summary>
        /// Localization keys for the messages that say whether all-data protection is supported.
        /// </summary>
        internal const string MsgMasterSecretAllDataProtectionNotSupported = "Msg_AllDataProtectionNotSupported";
        internal const string MsgMasterSecretAllDataProtectionSupported = "Msg_AllDataProtectionSupported";
        #endregion
    }
}
