// Stand-in for the host framework: Siemens.Automation.Basics.Browsing.BrowsableCollectionSimpleContainer, a container
// of browsable collections that lists the elements of its collections one collection after the other, with the
// default collection behaviour.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionSimpleContainer : BrowsableCollectionContainerBase
    {
        public BrowsableCollectionSimpleContainer() : base(BrowsableCollectionBehavior.Default)
        {
        }
    }
}
