// Stands in for the host framework's Siemens.Automation.ObjectFrame.Filter.CollectionFlag.
namespace Siemens.Automation.ObjectFrame.Filter
{
    [System.Flags]
    public enum CollectionFlag
    {
        None = 0, LazyLoading = 1, FillCollectionAsynchronous = 2
    }
}
