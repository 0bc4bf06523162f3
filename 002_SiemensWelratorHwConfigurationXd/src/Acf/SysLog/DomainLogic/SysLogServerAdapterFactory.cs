/*
 * Maps a system-logging property name to its business-logic property adapter for one CPU common
 * module. Five of the names go through a role factory supplied by the caller: a role is created
 * for the request, wrapped in the matching adapter class, and that class then hands out the
 * adapter for the name. The server list name instead builds its own chain on the spot (serializer,
 * data access, server role factory, server role) and returns the container itself. Any other name
 * gives null, so callers must check the result.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Builds the business-logic adapter of one system-logging property of a CPU common module by its name;
    /// each adapter gets a fresh role from the matching role factory. Unknown names give null.
    /// </summary>
    internal class SysLogServerAdapterFactory : ISysLogServerConfigurationAdapterFactory
    {
        /// <summary>
        /// Every adapter and role built here is bound to this config object.
        /// </summary>
        private readonly IConfigObject m_ConfigObject;
        /// <summary>
        /// These role factories are kept exactly as given. CreateRole is called once for each
        /// adapter request, so a role is never reused across requests here.
        /// </summary>
        private readonly IRoleFactory<ISysLogDataAccessRole> m_DataAccessRoleFactory;
        private readonly IRoleFactory<ISysLogTransportProtocolAccessRole> m_TransportProtocolRoleFactory;
        private readonly IRoleFactory<ISysLogAutoAcceptClientRole> m_AutoAcceptClientRoleFactory;
        private readonly IRoleFactory<ISysLogClientCertificateRole> m_ClientCertificateRoleFactory;
        private readonly IRoleFactory<ISysLogTrustedCertificateAccessRole> m_TrustedCertificateRoleFactory;

        internal SysLogServerAdapterFactory(
            IConfigObject configObject,
            IRoleFactory<ISysLogDataAccessRole> dataAccessRoleFactory,
            IRoleFactory<ISysLogTransportProtocolAccessRole> transportProtocolRoleFactory,
            IRoleFactory<ISysLogAutoAcceptClientRole> autoAcceptClientRoleFactory,
            IRoleFactory<ISysLogClientCertificateRole> clientCertificateRoleFactory,
            IRoleFactory<ISysLogTrustedCertificateAccessRole> trustedCertificateRoleFactory)
        {
            m_ConfigObject = configObject;
            m_DataAccessRoleFactory = dataAccessRoleFactory;
            m_TransportProtocolRoleFactory = transportProtocolRoleFactory;
            m_AutoAcceptClientRoleFactory = autoAcceptClientRoleFactory;
            m_ClientCertificateRoleFactory = clientCertificateRoleFactory;
            m_TrustedCertificateRoleFactory = trustedCertificateRoleFactory;
        }

        IPropertyAdapter ISysLogServerConfigurationAdapterFactory.CreatePropertyAdapter(string propertyName)
        {
            // A C# switch on a string compares ordinally and is case-sensitive. A name in another
            // casing, or a null name, therefore falls through to default.
            switch (propertyName)
            {
                case SysLogConstants.EnableSystemLogging:
                    // The adapter class is used only to pick out the adapter for this name and is
                    // not kept afterwards.
                    return new EnableSysLogPropertyAdapter(m_DataAccessRoleFactory.CreateRole(), m_ConfigObject).GetPropertyAdapter(propertyName);
                case SysLogConstants.TransportProtocol:
                    return new TransportProtocolPropertyAdapter(m_TransportProtocolRoleFactory.CreateRole(), m_ConfigObject).GetPropertyAdapter(propertyName);
                case SysLogConstants.SysLogClientCertificateId:
                    return new ClientCertificateIdPropertyAdapter(m_ClientCertificateRoleFactory.CreateRole(), m_ConfigObject).GetPropertyAdapter(propertyName);
                case SysLogConstants.SysLogTrustedCertificateIds:
                    return new SysLogTrustedIdPropertyAdapter(m_TrustedCertificateRoleFactory.CreateRole(), m_ConfigObject).GetPropertyAdapter(propertyName);
                case SysLogConstants.SysLogAutoAcceptClient:
                    return new SysLogAutoAcceptPropertyAdapter(m_AutoAcceptClientRoleFactory.CreateRole(), m_ConfigObject).GetPropertyAdapter(propertyName);
                // This case uses none of the injected factories. A new serializer, data access and
                // server role factory are built on every request for the server list.
                case SysLogConstants.ServerPropertyContainers:
                    ISysLogSerializer serializer = ((ISysLogSerializerFactory)new SysLogSerializerFactory()).CreateSysLogSerializer();
                    ISysLogServerRoleFactory serverRoleFactory = new SysLogServerRoleFactory(m_ConfigObject, new SysLogDataAccess(m_ConfigObject, serializer));
                    // Here the container itself is the adapter returned, with no lookup by name.
                    return new ServerPropertyContainers(m_ConfigObject, serverRoleFactory.CreateSysLogServerRole());
                default:
                    // An unknown or null name gives null instead of throwing.
                    return null;
            }
        }
    }
}
