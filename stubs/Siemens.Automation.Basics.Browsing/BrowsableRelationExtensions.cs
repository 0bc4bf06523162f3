// Stand-in for the host framework: asks a browsable for its related objects by relation names alone (no filter,
// no sorter, nothing preloaded, a plain collection).
namespace Siemens.Automation.Basics.Browsing
{
    public static class BrowsableRelationExtensions
    {
        public static IBrowsableCollection GetRelatedObjects(this IBrowsable browsable, string[] relationNames)
        {
            return browsable.GetRelatedObjects(relationNames, null, null, null, BrowsableCollectionBehavior.None);
        }
    }
}
