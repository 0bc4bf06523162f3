/*
 * Turns the answers of a syslog clean checker into consistency-check messages for a configuration
 * object. ConsistencyCheck does nothing when logging is disabled. When the whole configuration is
 * inconsistent, it logs one overall message and stops. Otherwise it runs five checks for each
 * server, and each check can log its own message. Every message goes through
 * SetCheckConsistencyMessage, which logs under the AcfSysLogManager source with the object's Name
 * as the first argument.
 */
using Siemens.Automation.CommonServices;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    internal class SysLogConsistencyCheck : ISysLogConsistencyCheck
    {

        /// <summary>
        /// The checker comes from the caller; AcfSysLogManager builds it over the same container it
        /// later passes to ConsistencyCheck.
        /// </summary>
        private readonly ISysLogContainerCleanChecker m_SyslogCleanChecker;

        internal SysLogConsistencyCheck(ISysLogContainerCleanChecker sysLogCleanChecker)
        {
            m_SyslogCleanChecker = sysLogCleanChecker;
        }


        public void ConsistencyCheck(IMethodData methodData, DomainLogic.Asom.ISysLogContainer sysLogContainer)
        {
            // Every message is logged through this ICheckConsistencyMethodData view of the method
            // data, which is passed to each helper.
            var checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            if (!sysLogContainer.IsLoggingEnabled)
            {
                return;
            }

            // An inconsistent overall configuration yields only MSG_SYSLOG_NOT_CONFIGURED, and no
            // server is then checked on its own.
            if (!m_SyslogCleanChecker.IsSyslogConfigurationConsistent())
            {
                SetCheckConsistencyMessage(checkConsistencyMethodData, "MSG_SYSLOG_NOT_CONFIGURED", "SystemLoggingNetworkServer");
                return;
            }

            // The checks do not stop at the first failure: a server with both a bad address and a
            // bad port adds two messages, and N servers can add up to 5N messages.
            foreach (var sysLogServer in sysLogContainer.SysLogServers)
            {
                AddressConsistencyCheck(checkConsistencyMethodData, sysLogServer);
                PortNoConsistencyCheck(checkConsistencyMethodData, sysLogServer);
                // The three certificate checks look only at the server's UI transport type, not at
                // the server object itself.
                ClientCertificateConsistencyCheck(checkConsistencyMethodData, sysLogServer.ConnectionServerInfo.UiTransportType);
                TrustedCertificateOnlyServerConsistencyCheck(checkConsistencyMethodData, sysLogServer.ConnectionServerInfo.UiTransportType);
                TrustedCertificateTLSServerAndClientAuthenticationConsistencyCheck(checkConsistencyMethodData, sysLogServer.ConnectionServerInfo.UiTransportType);
            }
        }

        private void AddressConsistencyCheck(ICheckConsistencyMethodData methodData, ISysLogAsomServer sysLogServer)
        {
            if (!m_SyslogCleanChecker.IsSyslogServerAddressConsistent(sysLogServer))
            {
                SetCheckConsistencyMessage(methodData, "MSG_INVALID_ADDRESS", "SystemLoggingNetworkServer");
            }
        }

        private void ClientCertificateConsistencyCheck(ICheckConsistencyMethodData methodData, SysLogTransportProtocolTypes uiTransportType)
        {
            if (!m_SyslogCleanChecker.IsSyslogClientCertificateConfigurationConsistent(uiTransportType))
            {
                SetCheckConsistencyMessage(methodData, "MSG_INVALID_CLIENT_CERTIFICATE", "SystemLoggingNetworkServer");
            }
        }

        private void TrustedCertificateOnlyServerConsistencyCheck(ICheckConsistencyMethodData methodData, SysLogTransportProtocolTypes uiTransportType)
        {
            if (!m_SyslogCleanChecker.IsSyslogTrustedCertificateOnlyConsistent(uiTransportType))
            {
                SetCheckConsistencyMessage(methodData, "MSG_INVALID_TRUSTED_CERTIFICATE", "SystemLoggingNetworkServer");
            }
        }

        private void TrustedCertificateTLSServerAndClientAuthenticationConsistencyCheck(ICheckConsistencyMethodData methodData, SysLogTransportProtocolTypes uiTransportType)
        {
            if (!m_SyslogCleanChecker.IsSyslogClientAndServerConfigurationConsistent(uiTransportType))
            {
                // This uses the same message id as the trusted-certificate-only check, so a server
                // failing both checks logs MSG_INVALID_TRUSTED_CERTIFICATE twice.
                SetCheckConsistencyMessage(methodData, "MSG_INVALID_TRUSTED_CERTIFICATE", "SystemLoggingNetworkServer");
            }
        }

        private void PortNoConsistencyCheck(ICheckConsistencyMethodData methodData, ISysLogAsomServer sysLogServer)
        {
            if (!m_SyslogCleanChecker.IsSyslogServerPortConsistent(sysLogServer))
            {
                SetCheckConsistencyMessage(methodData, "MSG_INVALID_PORTNO", "SystemLoggingNetworkServer");
            }
        }

        private void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, string messageId, string detailInfo, params string[] parameters)
        {
            // The object's Name is always the first message argument, or an empty string if the
            // attribute cannot be read.
            object[] arguments = new object[] {
                data.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "")
            };

            // With params and no extra values the array is empty rather than null, so the length
            // stays the same; with Name "PLC_1" and parameters {"a","b"}, the arguments become
            // {"PLC_1","a","b"}.
            if (parameters != null)
            {
                int initialLength = arguments.Length;
                System.Array.Resize(ref arguments, initialLength + parameters.Length);
                parameters.CopyTo(arguments, initialLength);
            }

            data.Log(data.ConfigObject, "AcfSysLogManager", messageId,
                new MessageCellParameters(null, "", false, arguments), detailInfo);
        }
    }
}
