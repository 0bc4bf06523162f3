// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableCollection.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableCollection : System.Collections.ICollection, System.IDisposable
    {
        bool ApplyFilter(IBrowsingFilter filter);
        BrowsableCollectionBehavior Behavior { get; }
        bool Contains(IBrowsable browsable);
        IBrowsable this[int index] { get; }
    }
}
