// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsable.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsable
    {
        bool IsDeleted { get; }
        bool IsLink { get; }
        bool SupportsMultiRelationQuery { get; }
        IBrowsableTypeInfo GetBrowsableType();
        IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes = null, BrowsableCollectionBehavior collectionBehavior = BrowsableCollectionBehavior.None);
    }
}
