/*
 * Presents the container of a CPU's OPC UA client folders as a read-only grid value. Each read
 * builds a new row collection, one row per client folder container. The adapter listens to the
 * container only while it has listeners of its own, and reports any container change, such as a
 * client being added or deleted, as a full change.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Factory;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// The grid of the OPC UA clients (certificate folders) of a CPU: its value is one row per client folder of the
    /// container, made anew on each read; a change of the container (a client added or deleted) is passed on.
    /// </summary>
    internal class DynamicCertificateOpcUaClientsGridAdapter : IPropertyAdapter
    {
        private readonly IPropertyContainer m_BlPropertyContainer;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        internal DynamicCertificateOpcUaClientsGridAdapter(IPropertyContainer blPropertyContainer)
        {
            m_BlPropertyContainer = blPropertyContainer;
        }

        object IPropertyAdapter.PropertyValue
        {
            // New factories on every read mean the rows always reflect the container's current
            // entries.
            get { return new GridOpcUaClientBrowsableCollectionFactory().CreateBrowsableCollection(m_BlPropertyContainer, new GridOpcUaClientBrowsableFactory()); }
            set { }
        }

        TypeConverter IPropertyAdapter.TypeConverter => null;
        object IPropertyAdapter.TypeEditor => null;
        bool IPropertyAdapter.ReadOnly => true;
        bool IPropertyAdapter.Browsable => true;
        /// <summary>
        /// Enabled exactly when a container was given. With none, the grid is disabled and no
        /// events are wired.
        /// </summary>
        bool IPropertyAdapter.Enable => m_BlPropertyContainer != null;
        string IPropertyAdapter.PropertyName => (m_BlPropertyContainer as IPropertyAdapter)?.PropertyName;
        object IPropertyAdapter.PropertyOwner => this;
        Type IPropertyAdapter.PropertyType => typeof(IBrowsableCollection);

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // Subscribing on the first handler and unsubscribing after the last keeps a single
                // container subscription.
                if (m_PropertyChanged == null && m_BlPropertyContainer != null)
                {
                    m_BlPropertyContainer.ObjectChanged += OnContainerChanged;
                }
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                if (m_PropertyChanged == null && m_BlPropertyContainer != null)
                {
                    m_BlPropertyContainer.ObjectChanged -= OnContainerChanged;
                }
            }
        }

        private void OnContainerChanged(object sender, EventArgs e)
        {
            // The reason All makes listeners re-read PropertyValue, which rebuilds the rows.
            m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false));
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }
    }
}
