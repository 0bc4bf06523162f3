/*
 * Wraps one OPC UA client folder container as a grid row. The row acts as a browsable with no
 * related objects, and it also acts as a property container that passes every property lookup and
 * change event straight to the folder's container. Grid cells and commands can therefore read
 * values such as the folder GUID directly from the row.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// A row of the certificate grid for one OPC UA client: its properties are those of the client folder's container.
    /// </summary>
    internal class OpcUaClientBrowsable : IBrowsable, IPropertyContainer, IServiceProvider
    {
        private readonly IPropertyContainer m_ClientPropertyContainer;
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo = new GridRowBrowsableTypeInfo();

        internal OpcUaClientBrowsable(IPropertyContainer clientPropertyContainer)
        {
            m_ClientPropertyContainer = clientPropertyContainer;
        }

        /// <summary>The container of the client folder the row shows.</summary>
        internal IPropertyContainer ClientPropertyContainer => m_ClientPropertyContainer;

        IBrowsableTypeInfo IBrowsable.GetBrowsableType() => m_BrowsableTypeInfo;

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection();
        }

        bool IBrowsable.IsLink => false;

        bool IBrowsable.IsDeleted => false;

        bool IBrowsable.SupportsMultiRelationQuery => false;

        /// <summary>
        /// Lookups and the property list are served by the folder container, so the row shows
        /// exactly what that container holds.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name] => m_ClientPropertyContainer[name];

        IList<string> IPropertyContainer.Properties => m_ClientPropertyContainer.Properties;

        /// <summary>
        /// Handlers are attached to the folder container itself, so they fire for changes made
        /// there.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add { m_ClientPropertyContainer.ObjectChanged += value; }
            remove { m_ClientPropertyContainer.ObjectChanged -= value; }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Only IPropertyContainer is served, and it is served by the row itself; every other
            // service type gives null.
            return serviceType == typeof(IPropertyContainer) ? this : null;
        }
    }
}
