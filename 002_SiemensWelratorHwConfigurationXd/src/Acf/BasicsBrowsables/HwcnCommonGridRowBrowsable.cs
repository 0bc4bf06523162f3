/*
 * Represents one grid row as a browsable property container. Callers fill PropertyAdapters, and
 * the container indexer and Properties list read back from that collection by property name.
 * GetService returns the row itself only for IPropertyContainer. The browsing side reports a fixed
 * type info, no related objects, and never a link or a deleted state.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication.DataBinding;
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables
{
    internal class HwcnCommonGridRowBrowsable : IBrowsable, IPropertyContainer, IServiceProvider
    {
        #region Constructor
        /// <summary>
        /// The constructor add the property adapter into the property adapter collection
        /// </summary>
        internal HwcnCommonGridRowBrowsable()
        {
            // The constructor adds no adapters, so the row has no properties until its creator
            // adds them to this collection.
            PropertyAdapters = new PropertyAdapterCollection();
            m_HwcnCommonGridRowBrowsableTypeInfo = new HwcnCommonGridRowBrowsableTypeInfo();
        }
        #endregion

        #region Fields
        private readonly IBrowsableTypeInfo m_HwcnCommonGridRowBrowsableTypeInfo;
        #endregion

        #region Properties
        internal PropertyAdapterCollection PropertyAdapters { get; }

        #endregion

        #region IBrowsable Members
        public IBrowsableTypeInfo GetBrowsableType()
        {
            return m_HwcnCommonGridRowBrowsableTypeInfo;
        }

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // No relations are exposed, and every query gets null rather than an empty collection.
            return null;
        }

        public bool IsLink
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the value indicating if this object is marked for deletion.
        /// </summary>
        public bool IsDeleted
        {
            get { return false; }
        }

        public bool SupportsMultiRelationQuery
        {
            get { return false; }
        }
        #endregion

        #region IPropertyContainer Members
        public IPropertyAdapter this[string name]
        {
            get
            {
                // Matches by exact string equality. If two adapters share a name, the first one
                // wins, and an unknown name yields null.
                return PropertyAdapters.FirstOrDefault(propertyAdapter => propertyAdapter.PropertyName == name);
            }
        }

        public System.Collections.Generic.IList<string> Properties
        {
            // A new list is built on each read, so editing it does not change PropertyAdapters.
            get { return PropertyAdapters.Select(propertyAdapter => propertyAdapter.PropertyName).ToList(); }
        }

        public event EventHandler ObjectChanged
        {
            // Handlers are discarded, so ObjectChanged is never raised by this row.
            add { }
            remove { }
        }
        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Check if the desired service is supported.
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }

            // Any other service type, including IBrowsable, yields null.
            return null;
        }

        #endregion
    }
}
