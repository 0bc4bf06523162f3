/*
 * Keys for the syslog feature: property and adapter names, MSG_ feedback IDs, print anchors and
 * help column IDs, plus a default port, a transaction object RID and a service ID. Public members
 * are visible outside the assembly and internal ones only inside it, so changing a public value
 * can affect other assemblies.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant
{
    public static class SysLogConstants
    {
        public const string EnableSystemLogging = "EnableSystemLogging";
        public const string SysLogClientCertificateId = "SysLogClientCertificateId";
        public const string EnableSysLogUiAdapter = "EnableSysLogUiAdapter";
        public const string TransportProtocolUiAdapter = "TransportProtocolUiAdapter";
        public const string TransportProtocol = "TransportProtocol";
        public const string ServerPropertyContainers = "ServerPropertyContainers";
        public const string SysLogServerAddress = "SysLogServerAddress";
        public const string SysLogServerPort = "SysLogServerPort";
        public const string ServerInfoPropertyContainer = "ServerInfoPropertyContainer";
        public const string SysLogServerContainerCache = "SysLogServerContainerCache";
        /// <summary>
        /// Unlike most keys here, the value does not repeat the constant's name.
        /// </summary>
        public const string SysLogCompileType = "ASO_SYSLOG";
        /// <summary>
        /// Default port as a ushort; being const, its value is compiled into callers, so changing
        /// it requires recompiling dependent assemblies.
        /// </summary>
        public const ushort DefaultPortNumber = 8000;
        public const string SystemLoggingNetworkServer = "SystemLoggingNetworkServer";
        /// <summary>
        /// Feedback IDs share the MSG_ prefix. The trusted-certificate ID has a second form with an
        /// _IDS suffix further down, and the two are distinct keys.
        /// </summary>
        public const string InvalidAddressFeedbackId = "MSG_INVALID_ADDRESS";
        public const string InvalidClientCertificateFeedbackId = "MSG_INVALID_CLIENT_CERTIFICATE";
        public const string InvalidTrustedCertificateFeedbackId = "MSG_INVALID_TRUSTED_CERTIFICATE";
        public const string InvalidPortNoFeedbackId = "MSG_INVALID_PORTNO";
        public const string SysLogNotConfiguredFeedbackId = "MSG_SYSLOG_NOT_CONFIGURED";
        public const string AcfSysLogManager = "AcfSysLogManager";
        public const string SysLogColumnNameServerAddress = "ColumnNameServerAddress";
        public const string SysLogColumnNamePort = "ColumnNamePort";
        /// <summary>
        /// Help IDs for the address and port columns; the values are opaque identifiers and must be
        /// kept verbatim.
        /// </summary>
        public const string sysLogAddressColumnHelpId = "oh-hlp:CTHWC/1116642";
        public const string sysLogPortColumnHelpId = "oh-hlp:CTHWC/1116643";
        public const string InvalidSyslogTrustedCertificateFeedbackId = "MSG_INVALID_TRUSTED_CERTIFICATE_IDS";

        /// <summary>
        /// The print and help keys from here on are internal, so only this assembly can use them.
        /// </summary>
        internal const string ProcessPrintAnchor = "ProcessPrintAnchor";
        internal const string PrintActionItem = "PrintActionItem";
        internal const string PrintSection = "PrintSection";
        internal const string AnchorId = "AnchorId";
        internal const string SystemLoggingMenuAnchorId = "SystemLoggingMenu_Print";
        internal const string SystemLoggingNetworkServerAnchorId = "SystemLoggingNetworkServer_Print";
        internal const string ParameterProtectionMenuPrint = "ParameterProtectionMenu_Printing";
        internal const string SystemLoggingCertificateMenuAnchorId = "SystemLoggingCertificateMenu_Print";
        /// <summary>
        /// The certificate column keys carry an Opc prefix in their values, though the constant
        /// names do not.
        /// </summary>
        internal const string CertificateId= "OpcCertificateId";
        internal const string CertificateApplicant = "OpcCertificateApplicant";
        internal const string CertificateIssuer= "OpcCertificateIssuer";
        internal const string CertificateValidTo= "OpcCertificateValidTo";
        internal const string ClientServer = "Client Server";
        internal const string HelpColumnId= "Column_Id";
        internal const string HelpColumnApplicant= "Column_Applicant";
        internal const string HelpColumnIssuer= "Column_Issuer";
        internal const string HelpColumnValidTo= "Column_ValidTo";

        public const string SysLogTrustedCertificateIds = "SysLogTrustedCertificateIds";

        public const string SysLogAutoAcceptClient="SysLogAutoAcceptClient";
        public const string AddNewSysLogServerCommand = "AddNewSysLogServerCommand";
        public const string AddNewServer = "AddNewServer";

        public const string NewSysLogServerAdded="NewSysLogServerAdded";
        public const string SysLogServerDelete = "SysLogServerDelete";

        /// <summary>
        /// Stored as uint because the literal exceeds int.MaxValue, so it must not be narrowed to
        /// int.
        /// </summary>
        public const uint SysLogContainerDownloadTransactionObjectRid=2318598432;
        /// <summary>
        /// Holds a fully qualified type name as a string, so renaming or moving that type does not
        /// update this value.
        /// </summary>
        public const string CleanCheckerServiceId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile.SysLogCleanCheckerDlc";
    }
}
