/*
 * Presents the group containers of modules with an active status as one read-only property
 * container. Properties and the indexer filter the module collection on every call, so they always
 * follow the current status values. The status adapters are collected once in the constructor and
 * are the only source of ObjectChanged, which fires when any of them reports a change. As an
 * IPropertyAdapter the object reports a fixed name and flags, and its unsupported members throw
 * NotSupportedException.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate
{
    internal class DynamicCertificateGroupConfigurationContainer : Automation.Basics.DataBinding.IPropertyContainer, Automation.Basics.DataBinding.IPropertyAdapter, IServiceProvider
    {
        private IList<IModuleDynamicConfigurationData> m_DynamicConfigurationDataCollection;
        private readonly IList<IPropertyAdapter> m_EnableServiceAdapters;
        private EventHandler m_ObjectChanged;

        internal DynamicCertificateGroupConfigurationContainer(IList<IModuleDynamicConfigurationData> dynamicConfigurationDataCollection)
        {
            m_DynamicConfigurationDataCollection = dynamicConfigurationDataCollection;
            // The status adapters are captured once here; modules added to the collection later
            // are still filtered by Properties but are not watched for changes.
            m_EnableServiceAdapters = GetServiceEnabledAdapters();
        }

        #region IPropertyContainer
        /// <summary>
        /// Returns the first active group container whose PropertyName matches, or null if none
        /// does.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name] => (GetFilteredCertificateConfigurationServices().FirstOrDefault(x => x.PropertyName == name));

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                return GetFilteredCertificateConfigurationServices().Select(x => x.PropertyName).ToList();
            }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                // The handler is attached to the status adapters only when the first subscriber
                // is added, so each adapter holds it once.
                if (m_ObjectChanged == null && value != null)
                {
                    foreach (var item in m_EnableServiceAdapters)
                    {
                        item.PropertyChanged += ModuleStatusAdapter_PropertyChanged;
                    }
                }
                m_ObjectChanged += value;
             
            }

            remove
            {
                m_ObjectChanged -= value;
                // The handlers are detached when the last subscriber leaves, so a later add
                // attaches them again without doubling up.
                if (m_ObjectChanged == null)
                {
                    foreach (var item in m_EnableServiceAdapters)
                    {
                        item.PropertyChanged -= ModuleStatusAdapter_PropertyChanged;
                    }
                }
               
            }
        }

        #endregion
        private void ModuleStatusAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Relays a status change as ObjectChanged with the original sender and event args; it
            // is attached only while m_ObjectChanged has subscribers.
            m_ObjectChanged(sender, e);
        }
        #region IPropertyAdapter
        /// <summary>
        /// A plain stored value, independent of the module collection.
        /// </summary>
        object IPropertyAdapter.PropertyValue { get; set; }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get { throw new NotSupportedException(); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { throw new NotSupportedException(); }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return true; }
        }

        bool IPropertyAdapter.Browsable
        {
            get { return true; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return true; }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return "DynamicCertificateGroupConfigurationContainer"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { throw new NotSupportedException(); }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IServiceProvider
        object IServiceProvider.GetService(Type serviceType)
        {
            throw new NotSupportedException();
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IPropertyAdapter

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Subscriptions are accepted and dropped, so this adapter never raises
            // PropertyChanged; change reporting goes through ObjectChanged instead.
            add { }
            remove { }
        }

        #endregion

        private List<IPropertyAdapter> GetFilteredCertificateConfigurationServices()
        {
            var filteredServices = new List<IPropertyAdapter>();
            foreach (var item in m_DynamicConfigurationDataCollection)
            {
                // Unboxing PropertyValue requires a bool, so null or another type throws. Modules
                // without a group container are skipped even when they are active.
                if ((bool)item.IsModuleStatusActive.PropertyValue && item.ModuleGroupContainer != null)
                {
                    filteredServices.Add(item.ModuleGroupContainer as IPropertyAdapter);
                }
              
            }
            return filteredServices;
        }
        private List<IPropertyAdapter> GetServiceEnabledAdapters()
        {
            var enableAdapters = new List<IPropertyAdapter>();
            foreach (var item in m_DynamicConfigurationDataCollection)
            {
                // Every module's status adapter is kept, active or not, so a switch from inactive
                // to active also raises ObjectChanged.
                enableAdapters.Add(item.IsModuleStatusActive);
            }
            return enableAdapters;
        }
    }
}
