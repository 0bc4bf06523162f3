// Stands in for the host framework's Siemens.Automation.Basics.Browsing class CustomTextBrowsableBase, as the PLC languages name it:
// the base of a browsable text; it offers itself as a service and, unless a derived text says otherwise, relates to no objects.
namespace Siemens.Automation.Basics.Browsing
{
    public class CustomTextBrowsableBase
    {
        protected virtual object GetService(System.Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        protected virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
            IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection(null, sorter, filter, collectionBehavior);
        }
    }
}
