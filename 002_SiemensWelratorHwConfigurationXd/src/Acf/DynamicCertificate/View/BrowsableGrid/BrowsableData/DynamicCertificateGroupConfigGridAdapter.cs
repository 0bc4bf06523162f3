/*
 * Presents a certificate configuration container as a read-only grid value. Every read builds a
 * new row collection from the container. The first dependent adapter (the usage adapter) is handed
 * to each row so its cells can follow it. The grid is enabled only while every dependent adapter
 * holds true. The adapter listens to the container and to all dependent adapters only while
 * someone listens to it, and turns any of their changes into a full PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// The grid of a certificate configuration container (the modules' certificate services, the OPC UA server's or the
    /// web server's): its value is the grid's rows, made anew from the container on each read, whose cells depend on the
    /// first of the given adapters (the certificate usage). A change of the container or of a dependency is passed on.
    /// </summary>
    internal class DynamicCertificateGroupConfigGridAdapter : IPropertyAdapter
    {
        private readonly IPropertyContainer m_BlPropertyContainer;
        private readonly IList<IPropertyAdapter> m_DependentPropertyAdapters;
        private readonly ICertificateConfigBrowsableCollectionFactory m_CollectionFactory;
        private readonly IGridRowBrowsableFactory m_RowFactory;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        internal DynamicCertificateGroupConfigGridAdapter(IPropertyContainer blPropertyContainer, IEnumerable<IPropertyAdapter> dependentPropertyAdapters,
            ICertificateConfigBrowsableCollectionFactory collectionFactory, IGridRowBrowsableFactory rowFactory)
        {
            m_BlPropertyContainer = blPropertyContainer;
            // Null sequences and null entries are dropped here, so later loops and the Enable
            // check need no null tests.
            m_DependentPropertyAdapters = (dependentPropertyAdapters ?? Enumerable.Empty<IPropertyAdapter>()).Where(adapter => adapter != null).ToList();
            m_CollectionFactory = collectionFactory;
            m_RowFactory = rowFactory;
        }

        object IPropertyAdapter.PropertyValue
        {
            // With no dependent adapters, the rows receive null as their usage adapter.
            get { return m_CollectionFactory.CreateBrowsableCollection(m_BlPropertyContainer, m_RowFactory, m_DependentPropertyAdapters.FirstOrDefault()); }
            // Writes are ignored because the grid is read-only and is edited through its rows.
            set { }
        }

        TypeConverter IPropertyAdapter.TypeConverter => null;
        object IPropertyAdapter.TypeEditor => null;
        bool IPropertyAdapter.ReadOnly => true;
        bool IPropertyAdapter.Browsable => true;
        /// <summary>
        /// All() over an empty list is true, so without dependencies the grid stays enabled. A null
        /// adapter value converts to false and disables the grid.
        /// </summary>
        bool IPropertyAdapter.Enable => m_DependentPropertyAdapters.All(adapter => Convert.ToBoolean(adapter.PropertyValue));
        /// <summary>
        /// The name comes from the container only when it is also a property adapter; otherwise it
        /// is null.
        /// </summary>
        string IPropertyAdapter.PropertyName => (m_BlPropertyContainer as IPropertyAdapter)?.PropertyName;
        object IPropertyAdapter.PropertyOwner => this;
        Type IPropertyAdapter.PropertyType => typeof(BrowsableCollection);

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // The adapter subscribes to its sources on the first handler and unsubscribes
                // after the last. This keeps exactly one subscription per source, and no source
                // holds the adapter while nobody listens.
                if (m_PropertyChanged == null)
                {
                    Subscribe(true);
                }
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                if (m_PropertyChanged == null)
                {
                    Subscribe(false);
                }
            }
        }

        /// <summary>
        /// Applies the same add or remove to the container and to every dependent adapter, so both
        /// paths stay symmetric.
        /// </summary>
        private void Subscribe(bool subscribe)
        {
            if (m_BlPropertyContainer != null)
            {
                if (subscribe)
                {
                    m_BlPropertyContainer.ObjectChanged += OnSourceChanged;
                }
                else
                {
                    m_BlPropertyContainer.ObjectChanged -= OnSourceChanged;
                }
            }
            foreach (IPropertyAdapter adapter in m_DependentPropertyAdapters)
            {
                if (subscribe)
                {
                    adapter.PropertyChanged += OnSourceChanged;
                }
                else
                {
                    adapter.PropertyChanged -= OnSourceChanged;
                }
            }
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            // Any source change is reported with the reason All, so listeners re-read the whole
            // value and rebuild the rows.
            m_PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false));
        }

        /// <summary>
        /// Left empty because the value cannot be set.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }
    }
}
