// Stands in for the host framework's Siemens.Automation.Basics.Browsing interface IBrowsableExtender, as the PLC languages name it.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableExtender
    {
        IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior);
    }
}
