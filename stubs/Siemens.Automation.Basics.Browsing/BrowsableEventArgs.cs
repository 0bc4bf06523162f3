// Stand-in for the host framework: the change hint of a browsable collection that names the browsable added
// to or removed from it.
namespace Siemens.Automation.Basics.Browsing
{
    public class BrowsableEventArgs : BrowsableCollectionEventArgs
    {
        public BrowsableEventArgs(IBrowsable browsable, int oldIndex, int newIndex)
            : base(browsable, oldIndex, newIndex)
        {
        }
    }
}
