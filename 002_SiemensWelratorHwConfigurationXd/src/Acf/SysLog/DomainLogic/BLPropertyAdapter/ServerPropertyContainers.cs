/*
 * Exposes the syslog servers of a CPU common module as a container of ServerInfoPropertyContainer
 * children, one per server, each named "ServerInfoPropertyContainer" followed by the server Id.
 * The constructor requires both arguments and builds the children from the role's server list.
 * Lookups and the name list go through the children's PropertyName. Subscribing to ObjectChanged
 * hooks the children's PropertyChanged and forwards it, and AddSysLogServer and DeleteSysLogServer
 * change the child list and raise ObjectChanged while someone listens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Syslog server - property container 
    /// </summary>
    internal class ServerPropertyContainers : IServerPropertyContainers, IPropertyAdapter, IServiceProvider
    {
        private readonly IConfigObject m_CpuCommonModule;
        private readonly ISysLogServerRole m_SysLogServerRole;

        /// <summary>
        /// Children in server order; created by AddSysLogServersToContainer and edited by the add
        /// and delete methods.
        /// </summary>
        private IList<IPropertyAdapter> m_ServerInfoPropertyAdapters;

        /// <summary>
        /// Null means no ObjectChanged subscriber; the subscription, add-server and delete-server
        /// paths test it to decide whether children are hooked.
        /// </summary>
        private EventHandler m_ObjectChanged;

        internal ServerPropertyContainers(IConfigObject cpuCommonModule, ISysLogServerRole sysLogServerRole)
        {
            m_CpuCommonModule = cpuCommonModule ?? throw new ArgumentNullException("cpuCommonModule");
            m_SysLogServerRole = sysLogServerRole ?? throw new ArgumentNullException("sysLogServerRole");
            // The children exist before any subscription, so the first ObjectChanged subscriber
            // hooks all of them.
            AddSysLogServersToContainer();
        }

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // Linear search by name; returns null when no child matches, and if two servers
                // share an Id only the first child is found.
                return m_ServerInfoPropertyAdapters.FirstOrDefault(x => x.PropertyName == name);
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                return GetPropertyContainerProperties();
            }
        }

        object IPropertyAdapter.PropertyValue
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter
        {
            get { throw new NotImplementedException(); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { throw new NotImplementedException(); }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        bool IPropertyAdapter.Browsable
        {
            get { throw new NotImplementedException(); }
        }

        bool IPropertyAdapter.Enable
        {
            get { throw new NotImplementedException(); }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return "ServerPropertyContainers"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { throw new NotImplementedException(); }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The first subscription hooks PropertyChanged of the server containers present at that
        /// moment, once each, and forwards it as ObjectChanged.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add 
            {
                // Example: with two subscribers, the first hooks each child once and the second
                // skips the loop, so a change is forwarded once and delivered to both.
                if (m_ObjectChanged == null && value != null)
                {
                    foreach (var sysLogServerPropertyContainer in m_ServerInfoPropertyAdapters)
                    {
                        sysLogServerPropertyContainer.PropertyChanged += SysLogServer_ConfigChanged;
                    }
                }
                m_ObjectChanged += value; 
            }
            // Drops the subscriber, then unhooks the handler from the containers present now once
            // no subscriber is left.
            remove 
            {
                m_ObjectChanged -= value; 
                if (m_ObjectChanged == null)
                {
                    foreach (var sysLogServerPropertyContainer in m_ServerInfoPropertyAdapters)
                    {
                        sysLogServerPropertyContainer.PropertyChanged -= SysLogServer_ConfigChanged;
                    }
                }
            }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { }
            remove { }
        }
        
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }
        
        private void AddSysLogServersToContainer()
        {
            // Children are first collected and then copied into a fresh list; the as cast cannot
            // yield null, since ServerInfoPropertyContainer implements IPropertyAdapter.
            var serverInfoPropertyContainers = new List<IPropertyContainer>();
            m_ServerInfoPropertyAdapters = new List<IPropertyAdapter>();
            foreach (ISysLogServer sysLogSer in m_SysLogServerRole.SysLogServers)
            {
                serverInfoPropertyContainers.Add(
                    new ServerInfoPropertyContainer(m_CpuCommonModule, "ServerInfoPropertyContainer" + sysLogSer.Id,
                    m_SysLogServerRole, sysLogSer));
            }
            foreach (var serverInfoPropertyContainer in serverInfoPropertyContainers)
            {
                m_ServerInfoPropertyAdapters.Add(serverInfoPropertyContainer as IPropertyAdapter);
            }
        }

        private IList<string> GetPropertyContainerProperties()
        {
            // Names come back in child order as a new list.
            return m_ServerInfoPropertyAdapters.Select(x => x.PropertyName).ToList();
        }

        private void SysLogServer_ConfigChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Sender and arguments are forwarded unchanged; the handler is attached only while
            // ObjectChanged has a subscriber.
            m_ObjectChanged(sender, e);
        }

        bool IServerPropertyContainers.AddSysLogServer(ISysLogServer sysLogServer)
        {
            // A server is added only while the list is empty; with one or more children the method
            // returns true and changes nothing.
            if (m_ServerInfoPropertyAdapters.Count > 0) return true;

            var configObject = new ServerInfoPropertyContainer(m_CpuCommonModule, "ServerInfoPropertyContainer" + sysLogServer.Id,
                    m_SysLogServerRole, sysLogServer);
            m_ServerInfoPropertyAdapters.Add(configObject);
            // The new child is hooked, and an All-reason change raised with it as sender, only
            // when listeners exist; otherwise the first later subscription hooks it.
            if (m_ObjectChanged != null)
            {
                ((IPropertyAdapter)configObject).PropertyChanged += SysLogServer_ConfigChanged;
                m_ObjectChanged(configObject, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, true));
            }
            return true;
        }

        bool IServerPropertyContainers.DeleteSysLogServer(IPropertyContainer sysLogServerContainer)
        {
            // Returns false for a null container, for a container without a "SysLogServerAddress"
            // adapter, or for a server whose child name is not in the list.
            if (sysLogServerContainer == null) return false;

            IPropertyAdapter config = sysLogServerContainer["SysLogServerAddress"];
            if (config == null) return false;

            // The server is found through the owner of its address adapter, and its Id rebuilds
            // the child name used at creation.
            ISysLogServer sysLogSer = config.PropertyOwner as ISysLogServer;
            string propContName = "ServerInfoPropertyContainer" + sysLogSer.Id;

            IPropertyAdapter existingConf = m_ServerInfoPropertyAdapters.FirstOrDefault(x => x.PropertyName == propContName);
            if (existingConf == null) return false;
            bool isSysLogServerRemoved = m_ServerInfoPropertyAdapters.Remove(existingConf);
            if (isSysLogServerRemoved && m_ObjectChanged != null)
            {
                // Unhooking happens only when listeners are present, because only then are
                // children hooked; the change is raised with the passed container as sender.
                existingConf.PropertyChanged -= SysLogServer_ConfigChanged;
                m_ObjectChanged(sysLogServerContainer as IBrowsable, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, true));
            }

            return isSysLogServerRemoved;
        }
    }
}
