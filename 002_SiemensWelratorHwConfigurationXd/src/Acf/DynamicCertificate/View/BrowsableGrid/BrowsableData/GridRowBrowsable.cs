/*
 * Presents one grid row as a browsable, a property container and a service provider. At
 * construction, each property of the row container is wrapped in a DynamicConfiguratonCellAdapter
 * that also receives the shared certificate usage adapter, and the indexer and Properties list are
 * then answered from these wrappers. The row has no related objects, its flags are all false, and
 * its change event stores no handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
    /// <summary>
    /// Adapter class for the representation of BrowsableGrid table row as IBrowsable
    /// </summary>
    internal class GridRowBrowsable : IBrowsable, IPropertyContainer, IServiceProvider
    {
        private readonly IPropertyContainer m_RowPropertyContainer;
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo;
        private readonly IList<IPropertyAdapter> m_CellsAdpters;
        private readonly IPropertyAdapter m_DependentCertificateUsagePropertyAdapter;

        
        internal GridRowBrowsable(IPropertyContainer rowPropertyContainer, IBrowsableTypeInfo browsableTypeInfo, IPropertyAdapter usagePropertyAdapter)
        {
            this.m_RowPropertyContainer = rowPropertyContainer;
            this.m_BrowsableTypeInfo = browsableTypeInfo;
            this.m_DependentCertificateUsagePropertyAdapter = usagePropertyAdapter;
            this.m_CellsAdpters = new List<IPropertyAdapter>();
            // Cell adapters are built once here, so properties added to the row container later
            // never appear in this row.
            this.AddPropertyAdapters();
        }

        #region IBrowsable

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this.m_BrowsableTypeInfo;
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Always a new empty collection, since a row has no relations to browse.
            return new BrowsableCollection();
        }

        bool IBrowsable.IsLink
        {
            get { return false; }
        }

        bool IBrowsable.IsDeleted
        {
            get { return false; }
        }

        bool IBrowsable.SupportsMultiRelationQuery
        {
            get { return false; }
        }

        #endregion 

        #region IPropertyContainter

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // Linear search that returns the first cell with a matching name, or null when no
                // cell has that name.
                return this.m_CellsAdpters.FirstOrDefault(adapter => adapter.PropertyName == name);
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get { return this.GetProperties(); }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            // Empty add and remove mean handlers are never stored, so this event is never raised.
            add { }

            remove {  }
        }
        #endregion

        #region IServiceProvider  Members

        object IServiceProvider.GetService(Type type)
        {
            // Only IPropertyContainer is resolved, and it returns this row itself; every other
            // type gives null.
            return (type == typeof(IPropertyContainer)) ? this : null;
        }

        #endregion

        private List<string> GetProperties()
        {
            return m_CellsAdpters.Select(propertyAdapter => propertyAdapter.PropertyName).ToList();
        }

        private void AddPropertyAdapters()
        {               
            foreach (var propertyAName in m_RowPropertyContainer.Properties)
            {
                var cellUiPropertyAdapter = this.CreateCellUiPropertyAdapter(propertyAName);
                this.m_CellsAdpters.Add(cellUiPropertyAdapter);
            }
        }

        private IPropertyAdapter CreateCellUiPropertyAdapter(string propertyName)
        {
            IPropertyAdapter propertyAdapter = this.m_RowPropertyContainer[propertyName];
            // Every cell gets the same dependent usage adapter, so all cells of a row share one
            // certificate usage source.
            return new View.BrowsableGrid.BrowsableData.DynamicConfiguratonCellAdapter(propertyAdapter, this.m_DependentCertificateUsagePropertyAdapter);
        }
    }
}
