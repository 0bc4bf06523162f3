/*
 * Produces the syslog container for one CPU configuration, either from the stored configuration or
 * from a container uploaded from a device. Both entry points go through BuildSysLogContainer. On
 * each call it creates fresh roles from the factories, optionally writes the uploaded values into
 * them, and then runs a builder chosen by the CPU's redundancy. The builder steps run in a fixed
 * order: servers, cache and container flags, and only then is the container read.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    internal class SysLogAsomHandler : ISysLogAsomHandler
    {
        internal SysLogAsomHandler(IConfigObject cpuCommon)
        {
            // The config object is required because every role factory and the choice of builder
            // depend on it.
            m_CpuCommon = cpuCommon ?? throw new ArgumentNullException("cpuCommon");
            // This factory gets its own transport and client-certificate factories, separate from
            // the ones stored in the fields below.
            m_SysLogEnableRoleFactory = new SysLogDataAccessRoleFactory(cpuCommon, new SysLogTransportProtocolAccessRoleFactory(cpuCommon), new _Factory.SysLogClientCertificateRoleFactory(cpuCommon));
            m_TransportProtocolRoleFactory = new SysLogTransportProtocolAccessRoleFactory(cpuCommon);
            m_TrustedCertificateRoleFactory = new _Factory.SysLogTrustedCertificateRoleFactory(cpuCommon);
            m_ClientCertificateRoleFactory = new _Factory.SysLogClientCertificateRoleFactory(cpuCommon);
            m_AutoAcceptRoleFactory = new _Factory.SysLogAutoAcceptClientFactory(cpuCommon);
        }

        ISysLogContainer ISysLogAsomHandler.GetSysLogContainer()
        {
            return BuildSysLogContainer();
        }

        /// <summary>
        /// Throws on null. Otherwise it writes the uploaded values through the roles' setters and
        /// builds a container that is then dropped, so the method returns true whenever no
        /// exception occurs.
        /// </summary>
        bool ISysLogAsomHandler.SetSysLogContainer(ISysLogContainer uploadSysLogDataContainer)
        {
            if (uploadSysLogDataContainer == null)
            {
                throw new ArgumentNullException("uploadSysLogDataContainer");
            }

            BuildSysLogContainer(uploadSysLogDataContainer);
            return true;
        }

        private ISysLogContainer BuildSysLogContainer(ISysLogContainer onlineSysLogDataContainer = null)
        {
            // Create all the roles required for the asom builders
            ISysLogDataAccessRole sysLogEnableAccessRole = m_SysLogEnableRoleFactory.CreateRole();
            ISysLogTransportProtocolAccessRole transportProtocolAccessRole = m_TransportProtocolRoleFactory.CreateRole();
            ISysLogTrustedCertificateAccessRole trustedCertificateAccessRole = m_TrustedCertificateRoleFactory.CreateRole();
            ISysLogClientCertificateRole clientCertificateAccessRole = m_ClientCertificateRoleFactory.CreateRole();
            ISysLogAutoAcceptClientRole autoAcceptRole = m_AutoAcceptRoleFactory.CreateRole();
            // A new server role over m_CpuCommon is created on every build, and uploaded servers
            // are added to it with AddSysLogServer.
            DataAccess.ISysLogServerRole sysLogServerRole = new DataAccess.SysLogServerRole(m_CpuCommon, new DataAccess.SysLogDataAccess(m_CpuCommon, new DataAccess.SysLogSerializer()));

            if (onlineSysLogDataContainer != null)
            {
                sysLogEnableAccessRole.EnableSysLogLevel = onlineSysLogDataContainer.IsLoggingEnabled;
                autoAcceptRole.SysLogAutoAcceptEnabled = onlineSysLogDataContainer.IsSysLogAutoAcceptEnabled;

                // ToList takes a snapshot before iterating. The transport, client-certificate and
                // trusted-certificate roles each hold one value, so with several servers each pass
                // overwrites them. The last server's values are what the builder later applies to
                // all servers.
                foreach (ISysLogAsomServer sysLogAsomServer in onlineSysLogDataContainer.SysLogServers.ToList())
                {
                    ISysLogServer sysLogServer = new SysLogServer();
                    sysLogServer.AddressType = sysLogAsomServer.ConnectionServerInfo.AddressType;
                    sysLogServer.Address = sysLogAsomServer.ConnectionServerInfo.RemoteAddress;
                    // A port of 0, which ServerInfo returns for a port it cannot parse, is written
                    // back as "0".
                    sysLogServer.Port = sysLogAsomServer.ConnectionServerInfo.RemotePort.ToString();
                    transportProtocolAccessRole.TransportProtocol = System.Convert.ToInt32(sysLogAsomServer.ConnectionServerInfo.UiTransportType);
                    clientCertificateAccessRole.ClientCertificate = sysLogAsomServer.ConnectionServerInfo.ClientCertifcateId;
                    uint[] trustedCertificateIds = sysLogAsomServer.ConnectionServerInfo.TrustedCertificateIds;
                    // Null ids become an empty string and {3, 7} becomes "3;7", the same format
                    // the builders split on ';'.
                    string[] originalCertificates = trustedCertificateIds != null ? trustedCertificateIds.Select(i => i.ToString()).ToArray() : new string[0];
                    string trustedCertificateIdsString = string.Join(";", originalCertificates);
                    trustedCertificateAccessRole.TrustedCertificateIds = trustedCertificateIdsString;
                    sysLogServerRole.AddSysLogServer(sysLogServer);
                }
            }

            // Build the asoms
            ISysLogAsomBuilderFactory sysLogAsomBuilderFactory = new SysLogAsomBuilderFactory(sysLogServerRole, sysLogEnableAccessRole, transportProtocolAccessRole, trustedCertificateAccessRole, clientCertificateAccessRole, autoAcceptRole);
            // The builder is chosen from the CPU's core object; a null core object makes the
            // factory return null and the next line throw.
            var sysLogAsomBuilder = sysLogAsomBuilderFactory.CreateSysLogAsomBuilder(m_CpuCommon.ConfigObject.CoreObject);
            sysLogAsomBuilder.BuildSysLogServer();
            sysLogAsomBuilder.BuildSysLogCache();
            sysLogAsomBuilder.BuildSysLogContainer();

            return sysLogAsomBuilder.GetSysLogContainer();
        }

        private readonly IConfigObject m_CpuCommon;

        private IRoleFactory<ISysLogDataAccessRole> m_SysLogEnableRoleFactory;

        private IRoleFactory<ISysLogTransportProtocolAccessRole> m_TransportProtocolRoleFactory;

        private IRoleFactory<_Interface.ISysLogTrustedCertificateAccessRole> m_TrustedCertificateRoleFactory;

        private IRoleFactory<ISysLogClientCertificateRole> m_ClientCertificateRoleFactory;

        private IRoleFactory<_Interface.ISysLogAutoAcceptClientRole> m_AutoAcceptRoleFactory;
    }
}
