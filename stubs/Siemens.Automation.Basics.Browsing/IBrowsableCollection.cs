// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableCollection.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableCollection : System.Collections.ICollection, System.IDisposable
    {
        bool ApplyFilter(IBrowsingFilter filter);
        BrowsableCollectionBehavior Behavior { get; }
        bool Contains(IBrowsable browsable);
        IBrowsable this[int index] { get; }
        int IndexOf(IBrowsable browsable);
        /// <summary>How many elements are fetched at once (0: all).</summary>
        int PageSize { get; set; }
        string[] GetPreloadAttributes();
        void SetPreloadAttributes(string[] attributes);
        void Refresh();
        IBrowsingFilter CloneFilter();
        IBrowsingSorter CloneSorter();
        bool ApplySorter(IBrowsingSorter sorter);
    }
}
