/*
 * Groups the property adapters of one syslog server under a single name. The constructor asks
 * ServerInfoAdapterFactory for a name-to-adapter dictionary for the given role and server, and the
 * container answers name lookups and the name list from that dictionary. As a property adapter it
 * supplies only its name. Its value, type and state members, ObjectChanged, SetValueWithoutCommand
 * and GetService throw NotImplementedException, and PropertyChanged subscriptions are dropped.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Simple Syslog server info Container to group single server info properties.
    /// </summary>
    internal class ServerInfoPropertyContainer : IPropertyContainer, IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// Name given by the creator; ServerPropertyContainers builds it from a prefix plus the
        /// server Id and finds this container by that name.
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// Filled once in the constructor and not changed afterwards by this class.
        /// </summary>
        private IDictionary<string, IPropertyAdapter> m_ServerInfoPropertyAdapters { get; set; }

        internal ServerInfoPropertyContainer(IConfigObject configObject, string propertyName, ISysLogServerRole sysLogServerRole, ISysLogServer sysLogServer)
        {
            m_PropertyName = propertyName;
            IServerInfoAdapterFactory serverInfoAdapterFactory = new ServerInfoAdapterFactory(configObject);
            m_ServerInfoPropertyAdapters = serverInfoAdapterFactory.GetServerInfoAdapters(sysLogServerRole, sysLogServer);
        }

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                IPropertyAdapter outPropAdapter;
                // An unknown name leaves the out value null, so the indexer returns null instead
                // of throwing.
                m_ServerInfoPropertyAdapters.TryGetValue(name, out outPropAdapter);
                return outPropAdapter;
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                // Builds a new list on each call, in the dictionary's key order, so changing the
                // result does not change the container.
                var propertyNames = new List<string>();
                foreach (string propertyName in m_ServerInfoPropertyAdapters.Keys)
                {
                    propertyNames.Add(propertyName);
                }
                return propertyNames;
            }
        }

        object IPropertyAdapter.PropertyValue
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter
        {
            get { throw new System.NotImplementedException(); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { throw new System.NotImplementedException(); }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { throw new System.NotImplementedException(); }
        }

        bool IPropertyAdapter.Browsable
        {
            get { throw new System.NotImplementedException(); }
        }

        bool IPropertyAdapter.Enable
        {
            get { throw new System.NotImplementedException(); }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return m_PropertyName; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { throw new System.NotImplementedException(); }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Both adding and removing a handler throw, so callers must not attach to ObjectChanged on
        /// a single server container.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { throw new System.NotImplementedException(); }
            remove { throw new System.NotImplementedException(); }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Handlers are neither stored nor called, so subscribers, such as the handler
            // ServerPropertyContainers attaches, never get a notification from this container.
            add { }
            remove { }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new System.NotImplementedException();
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            throw new System.NotImplementedException();
        }
    }
}
