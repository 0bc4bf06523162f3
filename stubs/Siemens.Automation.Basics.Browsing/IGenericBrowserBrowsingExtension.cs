// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IGenericBrowserBrowsingExtension.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IGenericBrowserBrowsingExtension
    {
        IBrowsableCollection GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection);
        IBrowsableCollection GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior);
        bool SupportsMultiRelationQuery { get; }
    }
}
