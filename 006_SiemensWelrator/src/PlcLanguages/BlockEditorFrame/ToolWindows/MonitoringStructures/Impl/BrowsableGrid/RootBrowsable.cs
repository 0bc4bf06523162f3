using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// The top row of the monitoring structures grid: the selected structure. Its children are the browsables of
    /// the structure's members (made once, when first asked for), its services (the property container of its row,
    /// the job that prepares its online values, its navigation) come from the service container it is given.
    /// </summary>
    internal class RootBrowsable : IBrowsable, IBrowsableTypeInfo, IHierarchyProvider, IServiceProvider
    {
        private readonly IMemberContainer m_MemberContainer;
        private readonly IServiceProvider m_ServiceContainer;
        private readonly IBrowsableFactory m_Factory;
        private readonly IAdapterDebugSupportFactory m_DebugFactory;
        private IBrowsableCollection m_Children;

        public RootBrowsable(IMemberContainer memberContainer, IServiceProvider serviceContainer, IBrowsableFactory factory, IAdapterDebugSupportFactory debugFactory)
        {
            m_MemberContainer = memberContainer ?? throw new ArgumentNullException(nameof(memberContainer));
            m_ServiceContainer = serviceContainer ?? throw new ArgumentNullException(nameof(serviceContainer));
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_DebugFactory = debugFactory ?? throw new ArgumentNullException(nameof(debugFactory));
        }

        #region IHierarchyProvider

        public bool HasChildren => m_MemberContainer.ChildrenCount > 0;

        /// <summary>The top row has no parent.</summary>
        public IBrowsable Parent => null;

        public IBrowsableCollection Children => m_Children ?? (m_Children = m_Factory.CreateChildrenCollection(m_MemberContainer, this, m_DebugFactory));

        #endregion

        #region IServiceProvider

        public object GetService(Type serviceType)
        {
            return m_ServiceContainer.GetService(serviceType);
        }

        #endregion

        #region IBrowsable

        public bool IsDeleted => m_MemberContainer.IsDisposed;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }

        /// <summary>
        /// The grid walks the structure through <see cref="IHierarchyProvider"/>; the top row has no relations of its own.
        /// </summary>
        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection(collectionBehavior);
        }

        #endregion

        #region IBrowsableTypeInfo

        public string TypeName => typeof(RootBrowsable).FullName;

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return new IBrowsableTypeInfo[0];
        }

        public string GetNameOfNameAttribute()
        {
            return "name";
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            return new MultiLanguageString(TypeName);
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return new MultiLanguageString(attributeName);
        }

        public ImageResource GetIcon()
        {
            return null;
        }

        #endregion
    }
}
