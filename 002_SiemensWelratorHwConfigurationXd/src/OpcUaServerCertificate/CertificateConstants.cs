using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Class joining all the constants with Security level editor.
    /// </summary>
    internal static class CertificateConstants
    {
        /// <summary>
        /// OPC certifocate Id for certificate.
        /// </summary>
        internal const string OpcUaServerCertificateId = "OpcUaServerCertificate";

        /// <summary>
        /// Opc Truested client string id.
        /// </summary>
        internal const string OpcUaTrustedClients = "OpcUaTrustedClients";

        /// <summary>
        /// Current certificate manager usercontrol id.
        /// </summary>
        internal const string CurrentCertificateManager = "CurrentCertificateManager";

        /// <summary>
        /// Certificate authentication manager control id.
        /// </summary>
        internal const string CertificateAuthentification = "CertificateAuthentification";

        /// <summary>
        /// Certificates management usercontrol id.
        /// </summary>
        internal const string CertificateManagement = "CertificateManagement";

        /// <summary>
        /// Partner certificates management usercontrol id.
        /// </summary>
        internal const string PartnerCertificateManager = "PartnerCertificateManager";

        /// <summary>
        /// Certificate ObjectFrame class id.
        /// </summary>
        internal const string TypeName = "Certificate";

        /// <summary>
        /// Certificate Icon
        /// </summary>
        internal const string CertificateIcon = "CertificateIcon";

        /// <summary>
        /// Certificate Id Resource Id.
        /// </summary>
        internal const string CertificateId = "OpcCertificateId";

        /// <summary>
        /// Certificate Applicant Resource Id.
        /// </summary>
        internal const string CertificateApplicant = "OpcCertificateApplicant";

        /// <summary>
        /// Certificate Issuer Resource Id.
        /// </summary>
        internal const string CertificateIssuer = "OpcCertificateIssuer";

        /// <summary>
        /// Certificate Valid to Id Resource Id.
        /// </summary>
        internal const string CertificateValidTo = "OpcCertificateValidTo";

        /// <summary>
        /// Certificate Service Resource Id.
        /// </summary>
        internal const string CertificateService = "CertificateService";

        /// <summary>
        /// The type of the certificate selected - Hardware generated or other
        /// </summary>
        internal const string WebServerCertificateType = "WebServerCertificateType";

        /// <summary>
        /// None selected certificate type
        /// </summary>
        internal const string NoneSelected = "NoneSelected";

        /// <summary>
        /// Hardware generated certificate type
        /// </summary>
        internal const string HardwareGenerated = "HardwareGenerated";

        /// <summary>
        /// Software downloaded certificate type
        /// </summary>
        internal const string SoftwareDownloaded = "SoftwareDownloaded";

        /// <summary>
        /// System log client certificate ID 
        /// </summary>
        internal const string SysLogClientCertificate = "SysLogClientCertificateId";

        /// <summary>
        /// web sevearl certifcate id
        /// </summary>
        internal const string WebServerCertificateId = "WebServerCertificateId";

        /// <summary>
        /// Server certificate Id
        /// </summary>
        internal const string ServerCertificateId = "ServerCertificateId";

        /// <summary>
        /// Current certificate property object FQN.
        /// </summary>
        internal const string CurrentDeviceCertificateManagementIds = "CurrentDeviceCertificateManagementIds";

        /// <summary>
        /// Partner certificate property object FQN.
        /// </summary>
        internal const string PartnerDeviceCertificateManagementIds = "PartnerDeviceCertificateManagementIds";

        /// <summary>
        /// Use global security settings property object FQN.
        /// </summary>
        internal const string UseGlobalSecuritySettings = "UseGlobalSecuritySettings";

        /// <summary>
        /// Enable Global security command.
        /// </summary>
        internal const string EnableGlobalSecurityCommand = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.EnableGlobalSecurity";

        /// <summary>
        /// Add new certificate command id.
        /// </summary>
        internal const string AddNewCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate";

        /// <summary>
        /// Add new command
        /// </summary>
        internal const string AddNewCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew";

        /// <summary>
        /// Delete certificate command id.
        /// </summary>
        internal const string DeleteCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.DeleteCertificate";

        /// <summary>
        /// Export certificate command id.
        /// </summary>
        internal const string ExportCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.ExportCertificate";

        /// <summary>
        /// Link certificate command id.
        /// </summary>
        internal const string LinkCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.LinkCertificate";

        /// <summary>
        /// Common Delete CommandId
        /// </summary>
        internal const string CommonDeleteCommandId = "Common.Delete";

        /// <summary>
        /// Certificate property adapter.
        /// </summary>
        internal const string CertificatePropertyAdapter = "CertificatePropertyAdapter";

        /// <summary>
        /// OpcUA Link certificate command id.
        /// </summary>
        internal const string OpcUaLinkCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaLinkCertificate";

        /// <summary>
        /// OpcUA Add new command.
        /// </summary>
        internal const string OpcUaAddNewCertificateCommandId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.OpcUaAddNewCertificate";

        /// <summary>
        /// Acf plc certificate manager.
        /// </summary>
        internal const string AcfPlcCertificateManager = "AcfPlcCertificateManager";

        /// <summary>
        /// Help Id for 'Text_UseGlobalSecuritySettings' attribute in items.
        /// </summary>
        internal const int HelpCheckBox = 1116600;

        /// <summary>
        /// Help Id for 'Column_Id' attribute in items.
        /// </summary>
        internal const int HelpCertificateId = 1116601;

        /// <summary>
        /// Help Id for 'Column_Applicant' attribute in items.
        /// </summary>
        internal const int HelpApplicant = 1116602;

        /// <summary>
        /// Help Id for 'Column_Issuer' attribute in items.
        /// </summary>
        internal const int HelpIssuer = 1116603;

        /// <summary>
        /// Help Id for 'Column_ValidTo' attribute in items.
        /// </summary>
        internal const int HelpValidTo = 1116604;

        /// <summary>
        /// Used for the CheckBox.
        /// </summary>
        internal const int HelpAutoAcceptClientCheckBox = 1116534;

        /// <summary>
        /// Help Id for 'Column_Service' attribute in items.
        /// </summary>
        internal const int HelpService = 1116605;

        /// <summary>
        /// CP Certificate column Id index.
        /// </summary>
        internal const int HelpCpColumnId = 1;

        /// <summary>
        /// CP Certificate column Applicant index.
        /// </summary>
        internal const int HelpCpColumnApplicant = 2;

        /// <summary>
        /// CP Certificate column issuer index.
        /// </summary>
        internal const int HelpCpColumnIssuer = 3;

        /// <summary>
        /// CP Certificate column validTo index.
        /// </summary>
        internal const int HelpCpColumnValidTo = 4;

        /// <summary>
        /// CP Certificate column service index.
        /// </summary>
        internal const int HelpCpColumnService = 5;

        /// <summary>
        /// Use Global Setting control HelpId resource name
        /// </summary>
        internal const string HelpUseGlobalSecuritySettings = "Text_UseGlobalSecuritySettings";

        /// <summary>
        /// Certificate Id Column HelpId resource name
        /// </summary>
        internal const string HelpColumnId = "Column_Id";

        /// <summary>
        /// ALrm Generic method Id 
        /// </summary>
        internal const string HelpInfoGenericMethod = "NcmSecCertificateColumnTooltip";

        /// <summary>
        /// Alrm generic method Argument name
        /// </summary>
        internal const string HelpInfoGenericMethodArgumentName = "column";

        /// <summary>
        /// Column certificate applicant Help id resource name
        /// </summary>
        internal const string HelpColumnApplicant = "Column_Applicant";

        /// <summary>
        /// Column certificate issuer Help id resource name
        /// </summary>
        internal const string HelpColumnIssuer = "Column_Issuer";

        /// <summary>
        /// Column Certificate validTo Help id resource name
        /// </summary>
        internal const string HelpColumnValidTo = "Column_ValidTo";

        /// <summary>
        /// Column Certificate service Help id resource name
        /// </summary>
        internal const string HelpColumnService = "Column_Service";

        /// <summary>
        /// Control Use auto accept client certificate help id resource name
        /// 
        /// </summary>
        internal const string HelpAutoAcceptClient = "Text_AutoAcceptClient";

        /// <summary>
        /// Help resource name for the server auto-accept control; it must equal the key
        /// Text_AutoAcceptServer in OpcUaResources, since resources are looked up by this exact
        /// name.
        /// </summary>
        internal const string HelpAutoAcceptServer = "Text_AutoAcceptServer";
        /// <summary>
        /// Link certificate Text Id resource name.
        /// </summary>
        internal const string TextAddCertificate = "Text_AddCertificate";

        /// <summary>
        /// Delete certificate Text Id resource name.
        /// </summary>
        internal const string TextDeleteCertificate = "Text_DeleteCertificate";

        /// <summary>
        /// Note label.
        /// </summary>
        internal const string Text_Notes = "Text_Notes";

        /// <summary>
        /// Certificate Authentication label.
        /// </summary>
        internal const string Text_PartnerCertificateAuthentication = "Text_PartnerCertificateAuthentication";

        /// <summary>
        /// Opc server certificate id textbox name.
        /// </summary>
        internal const string nameOpcUaServerCertificateTextbox = "m_OpcUaServerCertificateTextbox";

        /// <summary>
        /// Web server security certificate type combobox name
        /// </summary>
        internal const string nameOpcUaWebServerSecurityCertificateTypeComboBox = "m_OpcUaWebServerSecurityCertificateTypeComboBox";

        /// <summary>
        /// Server certificate type combobox name
        /// </summary>         
        internal const string TextServerCertificateTypeLabel = "Text_ServerCertificateTypeLabel";

        /// <summary>
        /// Server certificate Label Name
        /// </summary>
        internal const string TextServerCertificateLabel = "Text_ServerCertificateLabel";

        /// <summary>
        /// Name variable 
        /// </summary>
        internal const string nameOpcUaServerCertificateLabel = "m_OpcUaServerCertificateLabel";

        /// <summary>
        /// Name Variable
        /// </summary>
        internal const string nameOpcUaWebServerSecurityCertificateTypeLabel = "m_OpcUaWebServerSecurityCertificateTypeLabel";

        /// <summary>
        /// Hardware Generated Label
        /// </summary>
        internal const string TextHardwareGeneratedCertificateTypeLabel = "Text_HardwareGeneratedCertificateTypeLabel";

        /// <summary>
        /// Software downloaded Label
        /// </summary>
        internal const string TextSoftwareDownlodedCertificateTypeLabel = "Text_SoftwareDownlodedCertificateTypeLabel";
        /// <summary>
        ///  Helptext resourcestring for the TooltipHelpText, id contained in "HelpSystemConstants.rst"
        /// </summary>
        internal const string HelpToolTipHelpText = "oh-hlp:CTHWC/{0}";

        /// <summary>
        /// Context-sensitive help ID: "1116520" for the server certificate
        /// </summary>
        internal const string s_HelpIdServerCertificate = "1116520";

        /// <summary>
        /// Context-sensitive help ID: "1116644" for the client certificate
        /// </summary>
        internal const string s_HelpIdClientCertificate = "1116644";

        /// <summary>
        /// Context-sensitive help ID: "1461" for the certificate type
        /// </summary>
        internal const string s_HelpIdCertificateType = "1461";


        /// <summary>
        ///  Helptext resourcestring for the TooltipHelpText, id contained in "HelpSystemConstants.rst"
        /// </summary>
        internal const string ToolTipHelpText = "oh-hlp:CTHWC/";

        /// <summary>
        /// Value of an invalid certificate.
        /// </summary>
        internal const uint InValidCertificateId = 0x00000000;

        /// <summary>
        /// GridSupports for certificates management.
        /// </summary>
        internal const Automation.FrameApplication.BrowsableGridSupport.Supports GridSupports = Automation.FrameApplication.BrowsableGridSupport.Supports.RemoveItemByDeleteKey |
                                                                    Automation.FrameApplication.BrowsableGridSupport.Supports.ChangeItemsInContextMenu |
                                                                    Automation.FrameApplication.BrowsableGridSupport.Supports.ShowContextMenuForCells |
                                                                    Automation.FrameApplication.BrowsableGridSupport.Supports.ChangeCellsInContextMenu |
                                                                    Automation.FrameApplication.BrowsableGridSupport.Supports.UseBrowsableHeaderDescriptionProvider;

        /// <summary>
        /// Print related Constants
        /// </summary>
        internal const string CommandProcessorService = "Siemens.Automation.CommonServices.CommandProcessor";

        /// <summary>
        /// Print related key, like the three that follow; its value is written in upper case,
        /// unlike the other keys here.
        /// </summary>
        internal const string InitData = "INITDATA";

        /// <summary>
        /// Print related Constants
        /// </summary>
        internal const string ProcessPrintAnchor = "ProcessPrintAnchor";

        /// <summary>
        /// Print related key.
        /// </summary>
        internal const string PrintActionItem = "PrintActionItem";

        internal const string PrintSection = "PrintSection";

        internal const string AnchorId = "AnchorId";

        /// <summary>
        /// Anchor Ids
        /// </summary>
        internal const string CertificateManagementMenuAnchorId = "CertificateManagementMenu_Print";

        /// <summary>
        /// Anchor ids are the menu name followed by _Print. This one uses
        /// CurrentCertificateManager, the same text as the CurrentCertificateManager control id,
        /// not the word Device from the constant's name.
        /// </summary>
        internal const string DeviceCertificateManagerMenuAnchorId = "CurrentCertificateManagerMenu_Print";

        /// <summary>
        /// Built the same way from PartnerCertificateManager, the partner control id.
        /// </summary>
        internal const string PartnerCertificateManagerMenuAnchorId = "PartnerCertificateManagerMenu_Print";

        /// <summary>
        /// Same pattern; no control id with this menu name is defined in this class.
        /// </summary>
        internal const string TrustworthyClientCertificateManagerMenuAnchorId = "TrustworthyClientCertificateManagerMenu_Print";

        /// <summary>
        /// Resource to Global setting check Box.
        /// </summary>
        internal const string TextUseGlobalSecuritySettings = "Text_UseGlobalSecuritySettings";

        /// <summary>
        /// Resource to current certificate lable.
        /// </summary>
        internal const string TextCurrentDeviceCertificates = "Text_CurrentDeviceCertificates";

        /// <summary>
        /// Resource to trusted client lable.
        /// </summary>
        internal const string CpTrustedClientLabel = "Text_CpCertificatesLabel";

        /// <summary>
        /// Resource for Cp Server certificate label.
        /// </summary>
        internal const string CpServerCertificateLabel = "Text_AuthenticationLabel";

        /// <summary>
        /// Description text for CP.
        /// </summary>
        internal const string GenericLabelMethodName = "NcmSecDescriptionText";

        /// <summary>
        /// Resource for Server certificate label.
        /// </summary>
        internal const string ServerCertificateLabel = "Text_ServerCertificateLabel";

        /// <summary>
        /// Resource for client certificate label
        /// </summary>
        internal const string ClientCertificateLabel = "Text_ClientCertificateLabel";
        /// <summary>
        /// OpcUa Server certificate add new command id.
        /// </summary>
        internal static readonly string OpcUaServerCertificateAddNew = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNew";
    }
}
