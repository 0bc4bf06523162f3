namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Constants
{
    /// <summary>
    /// Certificate usage config constants.
    /// </summary>
    public static class CertificateUsageConstants
    {
        /// <summary>
        /// Dynamic certificate usage property adapter.
        /// </summary>
        public const string DynamicCertificateUsagePropertyAdapter = "DynamicCertificateUsagePropertyAdapter";

        /// <summary>
        /// Certificate Usage Attribute Name.
        /// </summary>
        public const string CertificateUsageAttributeName = "DynamicCertificateUsage";

        /// <summary>
        /// Dynamic certificate grid adapter group
        /// </summary>
        public const string DynamicCertificateConfigurationGroup = "DynamicCertificateGroupConfigurationContainer";

        /// <summary>
        /// Dynamic certificate get property method.
        /// </summary>
        public const string GetSelectedPropertiesForCommonCommand = "GetSelectedPropertiesForCommonCommand";

        /// <summary>
        /// Certificate warning level
        /// </summary>
        public const string CertificateWarningLevel = "CertificateWarningLevel";

        /// <summary>
        /// Enable certificate management during runtime
        /// </summary>
        public const string EnableCertificateManagementRuntime = "EnableCertificateManagementRuntime";

        /// <summary>
        /// Enable certificate warning level
        /// </summary>
        public const string EnableCertificateWarningLevel = "EnableCertificateWarningLevel";

        /// <summary>
        /// OpcUa server group property container.
        /// </summary>
        public const string OpcUaServerGroupPropertyContainer = "OpcUaServerGroupPropertyContainer";

        /// <summary>
        /// Web server group property container.
        /// </summary>
        public const string WebServerGroupPropertyContainer = "WebServerGroupPropertyContainer";

        /// <summary>
        /// Warning in remaining lifetime setting
        /// </summary>
        public const string MsgInvalidRemainingCertificateLife = "MSG_INVALID_REMAINING_CERTIFICATE_LIFE";

        /// <summary>
        /// Inappropriate entry in the library/profile list so that settings cannot be uploaded
        /// </summary>
        public const string MsgImproperCertificateName = "MSG_IMPROPER_CERTIFICATE_NAME";

        /// <summary>
        /// Acf's CertificateManager.
        /// </summary>
        public const string AcfDynamicCertificateManager = "AcfDynamicCertificateManager";

        /// <summary>
        /// Dynamic certificate security menu.
        /// </summary>
        public const string DynamicCertificateSecurityMenu = "DynamicCertificateSecurityMenu";

        /// <summary>
        /// Warning level textbox HelpId
        /// </summary>
        public const int WarningLevelTextBoxHelpId = 1116632;

        /// <summary>
        /// Warning level checkbox Help id
        /// </summary>
        public const int WarningLevelCheckBoxHelpId = 1116631;

        /// <summary>
        /// Show remaining certificate life undo
        /// </summary>
        public const string ShowRemainingCertificateLifeUndo = "ShowRemainingCertificateLifeUndo";

        /// <summary>
        /// Enable system diagnosis event for certificate expiration check undo
        /// </summary>
        public const string EnableSystemDiagnosisEventForCertificateExpirationCheckUndo = "EnableSystemDiagnosisEventForCertificateExpirationCheckUndo";

        /// <summary>
        /// Update certificate management during runtime in the PLC was deactivated
        /// </summary>
        public const string OpcUaDisabledCertificateManagerRuntime = "MSG_OPCUA_DISABLED_CM_RUNTIME";

        /// <summary>
        /// Enable certificate management(PLC's certificate management during S7-PLCSIM Advanced simulation)  with IxsaLor
        /// </summary>
        public const string CertificateConfigurationUsingTia = "CertificateConfigurationUsingTia";

        /// <summary>
        /// Enable certificate management(PLC's certificate management during S7-PLCSIM Advanced simulation) with IxsaLor and runtime
        /// </summary>
        public const string CertificateConfigurationUsingRunTime = "CertificateConfigurationUsingRunTime";

        /// <summary>
        /// NAme for Enable warning Level attribute
        /// </summary>
        public const string EnableWarningLevel = "EnableCertificateWarningLevel";

        /// <summary>
        /// Name for Warning Level attribute
        /// </summary>
        public const string WarningLevel = "CertificateWarningLevel";

        /// <summary>
        /// Message ID for the feedback service.
        /// </summary>
        public const string FeedbackServiceId = "MSG_DYNAMICCERTIFICATE_SUPPORT_INFO_MESSAGE";

        /// <summary>
        /// Feature toggle for dynamic certificate support.
        /// </summary>
        public const string FeatureToggelDynamicCertificate = "Hwcn-DynamicCertificateUsageSupport";

        /// <summary>
        /// Service end point for runtimeEnableCertificateManagementRuntimeService.
        /// </summary>
        public const string EnableCertificateManagementRuntimeService = "EnableCertificateManagementRuntimeService";

        /// <summary>
        /// Message ID for OpcUaClient Limit Exceeded Message.
        /// </summary>
        public const string MsgOpcUaClientLimitFeedbackMessageId = "MSG_OPC_UA_CLIENT_LIMIT_FEEDBACK_MESSAGE";

        /// <summary>
        /// Message ID for Invalid OpcUa Client Message.
        /// </summary>
        public const string MsgOpcUaClientInvalidIdFeedbackMessageId = "INVALID_OPCUA_CLIENT_ID_FEEDBACK_MESSAGE";
     
        /// <summary>
        /// Message ID for OpcUa Client Folder name Message.
        /// </summary>
        public const string MsgOpcUaClientFolderNameFeedbackMessageId = "OPCUA_CLIENT_FOLDER_NAME_ID_MAX_LENGTH_FEEDBACK_MESSAGE";


        /// <summary>
        /// Message Id for Invalid character .
        /// </summary>
        public const string MsgOpcUaClientInvalidCharacterFeedbackMessage = "OPCUA_CLIENT_INVALID_CHARACTER_FEEDBACK_MESSAGE";

        /// <summary>
        /// Message Id Opc Server for invalid character.
        /// </summary>
        public const string MsgOpcUaServerInvalidCharacterFeedbackMessage = "OPCUA_SERVER_INVALID_CHARACTER_FEEDBACK_MESSAGE";

        /// <summary>
        /// Message Id Webserver for invalid character.
        /// </summary>
        public const string MsgWebserverInvalidCharacterFeedbackMessage = "WEB_SERVER_INVALID_CHARACTER_FEEDBACK_MESSAGE";

        /// <summary>
        /// Message ID for Empty OpcUa module.
        /// </summary>
        public const string MsgOpcUaClientError_InvalidOpcUaClientId = "MSG_OPCUA_CLIENT_ERROR_INVALID_OPCUACLIENT_ID_FEEDBACK_MESSAGE";

        /// <summary>
        /// Message Id for duplicate ID.
        /// </summary>
        public const string MsgDuplicateId = "MSG_DUPLICATE_ID";

        /// <summary>
        /// Message ID for OpcUa Client Folder name Message.
        /// </summary>
        public const string MsgDynamicCertificateDuplicateFolderNameMessage = "DYNCERT_DUPLICATE_FOLDER_FEEDBACK_MESSAGE";
        
        /// <summary>
        /// Message ID for Too Long Application Uri.
        /// </summary>
        public const string TooLongApplicationUri = "MSG_Too_Long_Application_URI";
    
        /// <summary>
        /// Message Id for empty.
        /// </summary>
        public const string MsgEmptyConfigurationOpcuaclient = "MSG_EMPTY_CONFIGURATION_OPCUACLIENT";

        /// <summary>
        /// Message id for Max.
        /// </summary>
        public const string MsgMinValueFeedbackMessageId = "MSG_MIN_VALUE_FEEDBACK_MESSAGE";

        #region certificateManagementSupport messageBox

        /// <summary>
        /// Id for Update certificate management as title
        /// </summary>
        public const string UpdateCertificateManagementTitle = "UpdateCertificateManagementduringruntimeTitel";

        /// <summary>
        /// Id for Update certificate management as message1 (old)
        /// </summary>
        public const string UpdateCertificateManagementBlockOne = "UpdateCertificateManagementduringruntimeinfo";

        /// <summary>
        /// Id for Update certificate management first block of the message.
        /// </summary>
        public const string ReferencedCertificateManagementduringruntimeinfo = "ReferencedCertificateManagementduringruntimeinfo";

        /// <summary>
        /// Id for Update certificate management Second block of the message.
        /// </summary>
        public const string ReferencedCertificateManagementBlockFour = "ReferencedCertificateManagementduringruntimeinfour";

        /// <summary>
        /// Id for Update certificate management as header
        /// </summary>
        public const string UpdateCertificateManagementHeader = "UpdateCertificateManagementduringruntimeheader";

        /// <summary>
        /// Id for Yes button
        /// </summary>
        public const string YesButton = "YesButtonToolTip";

        /// <summary>
        /// Id for No button
        /// </summary>
        public const string NoButton = "NoButtonToolTip";

        /// <summary>
        /// Id for Yes Button tool tip
        /// </summary>
        public const string YesButtonToolTip = "m_YesButton";

        /// <summary>
        /// Id for No Button tool tip
        /// </summary>
        public const string NoButtonToolTip = "m_NoButton";

        /// <summary>
        /// Id for ButtonContentPanel
        /// </summary>
        public const string ButtonContentPanel = "m_ButtonContentPanel";

        /// <summary>
        /// Name of the supportedModule to show in UI(Dynamic cert UI support)
        /// </summary>
        public const string DynamicSupportedModuleName = "OPCUAClientIdValue";

        #endregion

        #region Delete certificate management

        /// <summary>
        /// Id for Delete Certificate management as header
        /// </summary>
        public const string DeleteCertificateManagementHeader = "DeleteCertificateManagementHeader";

        /// <summary>
        /// Id for Delete Certificate management as title
        /// </summary>
        public const string DeleteCertificateManagementTitel = "DeleteCertificateManagementTitel";

        /// <summary>
        /// Id for Delete Certificate management as message
        /// </summary>
        public const string DeleteCertificateManagementInfo = "DeleteCertificateManagementInfo";

        /// <summary>
        /// Id for Delete Certificate management as checkbox
        /// </summary>
        public const string DeleteCertificateManagement = "DeleteCertificateManagement";

        /// <summary>
        /// Id for Ok button tool tip
        /// </summary>
        public const string OkButtonToolTip = "m_OkButton";

        /// <summary>
        /// Id for Cancel button tool tip
        /// </summary>
        public const string CancelButtonToolTip = "m_CancelButton";

        /// <summary>
        /// Id for CheckBoxContentPanel
        /// </summary>
        public const string CheckBox = "CheckBoxToolTip";

        /// <summary>
        /// Id for checkbox tool tip
        /// </summary>
        public const string CheckBoxToolTip = "m_CheckBox";

        /// <summary>
        /// Id for checkbox info
        /// </summary>
        public const string CheckBoxInfo = "CheckBoxInfo";

        /// <summary>
        /// Id for Cancel button tool tip
        /// </summary>
        public const string CancelButton = "CancelButtonToolTip";

        /// <summary>
        /// Id for Ok button tool tip
        /// </summary>
        public const string OkButton = "OkButtonToolTip";

        /// <summary>
        /// Id for ShowConfirmDialog
        /// </summary>
        public const string ShouldShowDynamicCertDeleteDialog = "ShouldShowDynamicCertDeleteDialog";

        #endregion

        /// <summary>
        /// Constant for Dynamic certificate management  functionality  activated
        /// </summary>
        public const string DynamicCertificateActivatedSuccessful = "DynamicCertificateManagementActivateLogMessage";

        /// <summary>
        /// Constant for Dynamic certificate management  functionality deactivated
        /// </summary>
        public const string DynamicCertificateDeactivatedSuccessful = "DynamicCertificateManagementDeactivateLogMessage";

        /// <summary>
        /// OPC UA server GDS push enabled
        /// </summary>
        public const string OpcUaEnableServerGlobalDiscoveryPush = "OpcUaEnableServerGlobalDiscoveryPush";
    }
}
