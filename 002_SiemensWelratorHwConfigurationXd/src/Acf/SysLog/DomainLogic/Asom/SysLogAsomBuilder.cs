/*
 * Builds the syslog container for a single CPU from six data-access roles. The constructor creates
 * the container and the three Build methods fill it: the handler runs servers first, then the
 * cache, then the flags. GetSysLogContainer then returns that same instance. Before wrapping each
 * server, the builder overwrites the server's AddressType with the type the syslog validator
 * derives from the address text.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogAsomBuilder : ISysLogAsomBuilder
    {
        internal SysLogAsomBuilder(ISysLogServerRole sysLogServerRole, ISysLogDataAccessRole sysLogDataAccessRole, 
                                   ISysLogTransportProtocolAccessRole sysLogTransportProtocolAccessRole, ISysLogTrustedCertificateAccessRole trustedCertificateAccessRole, 
                                   ISysLogClientCertificateRole clientCertificateRole, ISysLogAutoAcceptClientRole sysLogAutoAcceptRole)
        {
            m_SysLogServerRole               = sysLogServerRole;
            m_SysLogDataAccessRole           = sysLogDataAccessRole;
            m_SysLogTransportProtocolAccessRole = sysLogTransportProtocolAccessRole;
            m_TrustedCertificateAccessRole   = trustedCertificateAccessRole;
            m_ClientCertificateAccessRole    = clientCertificateRole;
            m_sysLogAutoAccessRole           = sysLogAutoAcceptRole;
            m_SysLogContainer                = new SysLogContainer();
        }

        void ISysLogAsomBuilder.BuildSysLogCache()
        {
            // One cache with number 0 is added; the values are fixed constants.
            ISysLogCache cache = new SysLogCache { SyslogNr = (uint)0, LAddressRef = 0x0020, Name = "SyslogCache", Rid = 0x94 };
            m_SysLogContainer.AddSysLogCache(cache);
        }

        void ISysLogAsomBuilder.BuildSysLogContainer()
        {
            // Copies the two flags straight from the roles; the result does not depend on the
            // servers or caches built before.
            m_SysLogContainer.IsLoggingEnabled = m_SysLogDataAccessRole.EnableSysLogLevel;
            m_SysLogContainer.IsSysLogAutoAcceptEnabled = m_sysLogAutoAccessRole.SysLogAutoAcceptEnabled;
        }

        void ISysLogAsomBuilder.BuildSysLogServer()
        {
            System.Collections.Generic.IEnumerable<ISysLogServer> sysLogServers = m_SysLogServerRole.SysLogServers;
            // An empty server list leaves the container without servers and never reads the
            // certificate or transport roles.
            if (!sysLogServers.Any())
            {
                return;
            }

            // Each server gets its own SysLogAsomServer, which keeps one ServerInfo.
            foreach (ISysLogServer sysLogServer in sysLogServers)
            {
                ISysLogAsomServer sysLogAsomServer = new SysLogAsomServer();
                // ServerInfo reads AddressType live from this server object, so this assignment
                // decides the address type the container and the hash see for the server.
                sysLogServer.AddressType = GetAddressTypeFromSyslogServerAddress(sysLogServer.Address);
                IServerInfo serverInfo = new ServerInfo(sysLogServer);
                // Client certificate, trusted ids and transport come from single roles, so every
                // server in one build gets the same values.
                serverInfo.ClientCertifcateId = m_ClientCertificateAccessRole.ClientCertificate;
                uint[] trustedCertificateIds = new uint[0];
                // A null or empty string leaves the array empty; otherwise "5;9" becomes {5, 9}.
                // An empty or non-numeric segment makes Convert.ToUInt32 throw FormatException and
                // ends the build.
                if (!string.IsNullOrEmpty(m_TrustedCertificateAccessRole.TrustedCertificateIds))
                {
                    trustedCertificateIds = m_TrustedCertificateAccessRole.TrustedCertificateIds.Split(';')
                        .Select(n => (uint)System.Convert.ToUInt32(n)).ToArray();
                }
                serverInfo.TrustedCertificateIds = trustedCertificateIds;
                serverInfo.UiTransportType = (Constant.SysLogTransportProtocolTypes)m_SysLogTransportProtocolAccessRole.TransportProtocol;
                sysLogAsomServer.AddConnectionServerInfo(serverInfo);
                m_SysLogContainer.AddSysLogServer(sysLogAsomServer);
            }
        }

        ISysLogContainer ISysLogAsomBuilder.GetSysLogContainer()
        {
            return m_SysLogContainer;
        }

        private SysLogAddressType GetAddressTypeFromSyslogServerAddress(string serverAddress)
        {
            IValidate validate = new SysLogValidator();
            IErrorInfo errorInfo = new SysLogErrorInfo();
            SysLogAddressType sysLogAddressType;
            // Only the out parameter is used. The two null arguments and whatever the validator
            // records in errorInfo are dropped, so an invalid address still returns whatever type
            // the validator sets.
            validate.ValidateSysLogAddress(serverAddress, null, null, errorInfo, out sysLogAddressType);
            return sysLogAddressType;
        }

        private readonly ISysLogServerRole m_SysLogServerRole;

        private readonly ISysLogDataAccessRole m_SysLogDataAccessRole;

        private readonly ISysLogTransportProtocolAccessRole m_SysLogTransportProtocolAccessRole;

        private readonly ISysLogTrustedCertificateAccessRole m_TrustedCertificateAccessRole;

        private readonly ISysLogClientCertificateRole m_ClientCertificateAccessRole;

        private readonly ISysLogAutoAcceptClientRole m_sysLogAutoAccessRole;

        private ISysLogContainer m_SysLogContainer;
    }
}
