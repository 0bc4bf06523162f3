/*
 * Wraps one certificate folder both as a read-only property adapter, whose value and owner are the
 * folder itself, and as a container of that folder's adapters, which the adapter factory builds
 * once in the constructor. Listeners of either the container's ObjectChanged or the adapter's
 * PropertyChanged share one hookup to the child adapters. It is made when the first listener of
 * either event arrives and dropped when both lists are empty. A change from any child is then
 * re-raised on both events, with the container as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// The properties of one OPC UA client's certificate folder, grouped under the folder guid as property name;
    /// the adapters are built once, and a change of any of them is passed on as a change of the container.
    /// </summary>
    internal class OpcUaClientsPropertyContainer : IPropertyContainer, IPropertyAdapter, IServiceProvider
    {
        private readonly string m_PropertyName;
        private readonly IDynamicCertificateFolder m_DynamicCertificateFolder;
        /// <summary>
        /// Filled once in the constructor and never changed afterwards; it is keyed by each
        /// adapter's PropertyName.
        /// </summary>
        private readonly IDictionary<string, IPropertyAdapter> m_OpcUaClientAdapters;
        /// <summary>
        /// The two listener lists; both together decide whether the children are hooked, so add and
        /// remove of both events check both fields.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        private EventHandler m_ObjectChanged;

        internal OpcUaClientsPropertyContainer(IConfigObject configObject, string propertyName, IDynamicCertificateAddOns dynamicCertificateAddOns, IDynamicCertificateFolder dynamicCertificateFolder)
        {
            m_PropertyName = propertyName;
            m_DynamicCertificateFolder = dynamicCertificateFolder;
            IOpcUaClientsAdapterFactory adapterFactory = new OpcUaClientsAdapterFactory(configObject);
            m_OpcUaClientAdapters = adapterFactory.GetOpcUaClientsAdapters(dynamicCertificateAddOns, dynamicCertificateFolder);
        }

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // TryGetValue leaves the out value at its default, so an unknown name returns null
                // instead of throwing.
                m_OpcUaClientAdapters.TryGetValue(name, out IPropertyAdapter adapter);
                return adapter;
            }
        }

        /// <summary>
        /// Builds a new list on every call; changing that list does not change the container.
        /// </summary>
        IList<string> IPropertyContainer.Properties => m_OpcUaClientAdapters.Keys.ToList();

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                // Hooks the children only on the step from no listeners at all to one. For
                // example, adding an ObjectChanged handler subscribes; a PropertyChanged handler
                // added later finds a list already set and does not subscribe again.
                if (m_ObjectChanged == null && m_PropertyChanged == null)
                {
                    Subscribe(true);
                }
                m_ObjectChanged += value;
            }
            remove
            {
                m_ObjectChanged -= value;
                // Unhooks only once both lists are empty. If both were already empty,
                // Subscribe(false) runs again, and removing a handler that is not attached is a
                // no-op.
                if (m_ObjectChanged == null && m_PropertyChanged == null)
                {
                    Subscribe(false);
                }
            }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                if (m_ObjectChanged == null && m_PropertyChanged == null)
                {
                    Subscribe(true);
                }
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                if (m_ObjectChanged == null && m_PropertyChanged == null)
                {
                    Subscribe(false);
                }
            }
        }

        private void Subscribe(bool subscribe)
        {
            foreach (IPropertyAdapter adapter in m_OpcUaClientAdapters.Values)
            {
                if (subscribe)
                {
                    adapter.PropertyChanged += OnAdapterChanged;
                }
                else
                {
                    adapter.PropertyChanged -= OnAdapterChanged;
                }
            }
        }

        private void OnAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Passes the child's arguments on unchanged, PropertyChanged first and then
            // ObjectChanged; the null checks cover the case where only one event has listeners.
            m_PropertyChanged?.Invoke(this, e);
            m_ObjectChanged?.Invoke(this, e);
        }

        /// <summary>The folder the container shows.</summary>
        object IPropertyAdapter.PropertyValue
        {
            get { return m_DynamicCertificateFolder; }
            // Ignores any value, in line with ReadOnly being true.
            set { }
        }

        TypeConverter IPropertyAdapter.TypeConverter => null;
        object IPropertyAdapter.TypeEditor => null;
        bool IPropertyAdapter.ReadOnly => true;
        bool IPropertyAdapter.Browsable => true;
        bool IPropertyAdapter.Enable => true;
        string IPropertyAdapter.PropertyName => m_PropertyName;
        object IPropertyAdapter.PropertyOwner => m_DynamicCertificateFolder;
        Type IPropertyAdapter.PropertyType => typeof(IDynamicCertificateFolder);

        /// <summary>
        /// Does nothing; the folder cannot be replaced through this adapter.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Answers with the container itself for any type it is an instance of, such as
            // IPropertyContainer, IPropertyAdapter or IServiceProvider, and null for any other
            // type or for null.
            return serviceType != null && serviceType.IsInstanceOfType(this) ? this : null;
        }
    }
}
