// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionContainer: a container of
// browsable collections made for (and with the behavior of) a given collection.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableCollectionContainer : BrowsableCollectionContainerBase
    {
        public BrowsableCollectionContainer(IBrowsableCollection template)
            : base(template?.Behavior ?? default(BrowsableCollectionBehavior))
        {
        }
    }
}
