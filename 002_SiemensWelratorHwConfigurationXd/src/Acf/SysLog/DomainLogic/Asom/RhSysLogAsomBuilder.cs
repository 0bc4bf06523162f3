/*
 * Builds the syslog container for a redundant pair of CPUs from six data-access roles handed in by
 * the factory. The constructor creates one empty container. BuildSysLogServer, BuildSysLogCache
 * and BuildSysLogContainer each add to or set fields on that same container, and
 * GetSysLogContainer hands it out, so one builder serves one build. Unlike the single-CPU builder,
 * it adds two caches and takes each server's AddressType as the role supplies it, without deriving
 * it again from the address.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class RhSysLogAsomBuilder : ISysLogAsomBuilder
    {
        internal RhSysLogAsomBuilder(ISysLogServerRole sysLogServerRole, ISysLogDataAccessRole sysLogDataAccessRole,
                                     ISysLogTransportProtocolAccessRole sysLogTransportProtocolAccessRole, ISysLogTrustedCertificateAccessRole trustedCertificateAccessRole,
                                     ISysLogClientCertificateRole clientCertificateRole, ISysLogAutoAcceptClientRole sysLogAutoAcceptRole)
        {
            m_SysLogServerRole = sysLogServerRole;
            m_SysLogDataAccessRole = sysLogDataAccessRole;
            m_SysLogTransportProtocolAccessRole = sysLogTransportProtocolAccessRole;
            m_TrustedCertificateAccessRole = trustedCertificateAccessRole;
            m_ClientCertificateAccessRole = clientCertificateRole;
            m_sysLogAutoAccessRole = sysLogAutoAcceptRole;
            // The container is created once here and never replaced, so repeated Build calls keep
            // adding to the same instance.
            m_SysLogContainer = new SysLogContainer();
        }

        void ISysLogAsomBuilder.BuildSysLogCache()
        {
            //Workarround as NADB needs the ASOM component "SyslogCache" under EthernetInterface/Internal_IF_1 and 
            //under EthernetInterface/Internal_IF_2, whereas for a single CPU its just "EthernetInterface/Internal_IF"
            ISysLogCache cache1 = new SysLogCache { SyslogNr = (uint)1, LAddressRef = 0xFE6C, Name = "SyslogCache", Rid = 0xfee0 };
            // Two caches with numbers 1 and 2 and distinct names are added in this order; the
            // values are fixed constants and do not depend on the roles.
            m_SysLogContainer.AddSysLogCache(cache1);

            ISysLogCache cache2 = new SysLogCache { SyslogNr = (uint)2, LAddressRef = 0xFF34, Name = "SyslogCache_1", Rid = 0xFFA8 };
            m_SysLogContainer.AddSysLogCache(cache2);
        }

        void ISysLogAsomBuilder.BuildSysLogContainer()
        {
            m_SysLogContainer.IsLoggingEnabled = m_SysLogDataAccessRole.EnableSysLogLevel;
            m_SysLogContainer.IsSysLogAutoAcceptEnabled = m_sysLogAutoAccessRole.SysLogAutoAcceptEnabled;
        }

        void ISysLogAsomBuilder.BuildSysLogServer()
        {
            System.Collections.Generic.IEnumerable<ISysLogServer> sysLogServers = m_SysLogServerRole.SysLogServers;
            // With no servers the method returns before reading the certificate or transport
            // roles, so the container gets no server entries.
            if (!sysLogServers.Any())
            {
                return;
            }

            foreach (ISysLogServer sysLogServer in sysLogServers)
            {
                ISysLogAsomServer sysLogAsomServer = new SysLogAsomServer();
                IServerInfo serverInfo = new ServerInfo(sysLogServer);
                serverInfo.ClientCertifcateId = m_ClientCertificateAccessRole.ClientCertificate;
                uint[] trustedCertificateIds = new uint[0];
                // The same trusted-certificate list, client certificate and transport protocol are
                // read for every server, so all servers in one build share them. The string is
                // split on ';', so "3;7" gives {3, 7}. An empty or non-numeric segment, as in
                // "3;;7", makes Convert.ToUInt32 throw and ends the build.
                if (!string.IsNullOrEmpty(m_TrustedCertificateAccessRole.TrustedCertificateIds))
                {
                    trustedCertificateIds = m_TrustedCertificateAccessRole.TrustedCertificateIds.Split(';')
                        .Select(n => (uint)System.Convert.ToUInt32(n)).ToArray();
                }
                serverInfo.TrustedCertificateIds = trustedCertificateIds;
                // The cast accepts any int. The ServerInfo setter also derives TransportType from
                // it, and values outside the known cases become InValid.
                serverInfo.UiTransportType = (Constant.SysLogTransportProtocolTypes)m_SysLogTransportProtocolAccessRole.TransportProtocol;
                sysLogAsomServer.AddConnectionServerInfo(serverInfo);
                m_SysLogContainer.AddSysLogServer(sysLogAsomServer);
            }
        }

        ISysLogContainer ISysLogAsomBuilder.GetSysLogContainer()
        {
            return m_SysLogContainer;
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
