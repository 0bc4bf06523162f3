// Stand-in for the host framework: the short form of Siemens.Automation.Basics.Browsing.IBrowsable's lookup of related
// objects (no filter, no sorting, no preloaded attributes).
namespace Siemens.Automation.Basics.Browsing
{
    public static class BrowsableExtensions
    {
        public static IBrowsableCollection GetRelatedObjects(this IBrowsable browsable, string[] relationNames)
        {
            return browsable.GetRelatedObjects(relationNames, null, null, null, BrowsableCollectionBehavior.None);
        }
    }
}
