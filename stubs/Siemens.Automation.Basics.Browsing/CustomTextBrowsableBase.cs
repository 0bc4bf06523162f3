// Stands in for the host framework's Siemens.Automation.Basics.Browsing class CustomTextBrowsableBase, as the PLC languages name it:
// the base of a browsable text that stands for a base browsable (deleted, link and type as that one); it offers itself as a
// service and, unless a derived text says otherwise, relates to no objects.
namespace Siemens.Automation.Basics.Browsing
{
    public class CustomTextBrowsableBase : IBrowsable
    {
        protected CustomTextBrowsableBase(IBrowsable baseBrowsable)
        {
            BaseBrowsable = baseBrowsable;
        }

        /// <summary>The browsable this text stands for.</summary>
        public IBrowsable BaseBrowsable { get; }

        public bool IsDeleted
        {
            get { return BaseBrowsable != null && BaseBrowsable.IsDeleted; }
        }

        public bool IsLink
        {
            get { return BaseBrowsable != null && BaseBrowsable.IsLink; }
        }

        public bool SupportsMultiRelationQuery
        {
            get { return false; }
        }

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return BaseBrowsable?.GetBrowsableType();
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
        }

        protected virtual object GetService(System.Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        /// <summary>A service of the base browsable (where it is a service provider); null where it offers none.</summary>
        protected T GetServiceFromBaseTextBrowsable<T>() where T : class
        {
            return (BaseBrowsable as System.IServiceProvider)?.GetService(typeof(T)) as T;
        }

        protected virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
            IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection(null, sorter, filter, collectionBehavior);
        }
    }
}
