using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables
{
    /// <summary>
    /// A server certificate as the certificate picker shows it: a flat row whose properties are the
    /// adapters in PropertyAdapters.
    /// </summary>
    internal class ServerCertificateBrowsable : IBrowsable, IPropertyContainer, IServiceProvider
    {
        /// <summary>The row's adapters; their order is the order of the grid's columns.</summary>
        internal List<IPropertyAdapter> PropertyAdapters { get; set; } = new List<IPropertyAdapter>();

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return null;
        }

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        /// <summary>The adapter of that name (the first if names repeat), null for an unknown name.</summary>
        public IPropertyAdapter this[string name] => PropertyAdapters.FirstOrDefault(adapter => adapter.PropertyName == name);

        public IList<string> Properties => PropertyAdapters.Select(adapter => adapter.PropertyName).ToList();

        public event EventHandler ObjectChanged
        {
            add { }
            remove { }
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyContainer) ? this : null;
        }
    }
}
