/*
 * Builds, for one syslog server of a CPU common module, the set of property adapters for its
 * server information, indexed by property name. Each call creates a new data access role and a new
 * validator and hands them, with the server and its server role, to ServerInfoAdapters. The
 * adapters that object yields are then keyed by their own PropertyName.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Factory;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Validator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Builds the address and port adapters of one syslog server of a CPU common module, keyed by property name.
    /// </summary>
    internal class ServerInfoAdapterFactory : IServerInfoAdapterFactory
    {
        private readonly IConfigObject m_ConfigObject;

        internal ServerInfoAdapterFactory(IConfigObject configObject)
        {
            m_ConfigObject = configObject;
        }

        IDictionary<string, IPropertyAdapter> IServerInfoAdapterFactory.GetServerInfoAdapters(ISysLogServerRole sysLogServerRole, ISysLogServer sysLogServer)
        {
            // Each call builds its own data access role and validator, so the adapters of this
            // server are bound to objects made just for this request.
            IRoleFactory<ISysLogDataAccessRole> dataAccessRoleFactory = new SysLogDataAccessRoleFactory(m_ConfigObject,
                new SysLogTransportProtocolAccessRoleFactory(m_ConfigObject), new SysLogClientCertificateRoleFactory(m_ConfigObject));
            IServerInfoAdapters serverInfoAdapters = new ServerInfoAdapters(m_ConfigObject, sysLogServer, sysLogServerRole,
                dataAccessRoleFactory.CreateRole(), new SysLogValidator());

            // The indexer is used rather than Add, so two adapters with the same property name do
            // not throw: the later one replaces the earlier. If no adapters come back, the result
            // is an empty dictionary rather than null.
            var adapters = new Dictionary<string, IPropertyAdapter>();
            foreach (IPropertyAdapter adapter in serverInfoAdapters.GetPropertyAdapters())
            {
                adapters[adapter.PropertyName] = adapter;
            }
            return adapters;
        }
    }
}
