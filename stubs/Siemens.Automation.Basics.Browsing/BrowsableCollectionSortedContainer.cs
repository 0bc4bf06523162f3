// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionSortedContainer:
// a container of browsable collections whose elements are listed in the order of its collections.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionSortedContainer : BrowsableCollectionContainerBase
    {
        public BrowsableCollectionSortedContainer(BrowsableCollectionBehavior behavior) : base(behavior)
        {
        }
    }
}
