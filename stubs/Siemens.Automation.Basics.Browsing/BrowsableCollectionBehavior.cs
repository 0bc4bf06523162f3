// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior.
namespace Siemens.Automation.Basics.Browsing
{
    [System.Flags]
    public enum BrowsableCollectionBehavior
    {
        None = 0, INeedsSorting = 1, LazyLoading = 2, FillCollectionAsynchronous = 4,
        All = -1,
        Detached = 8,
        MultiTypeCollection = 16,
        AllViewObjectCollectionBehavior = 32,
        Default = 64,
        Dynamic = 128,
        IncludeNonBrowsable = 256,
        KeepListReference = 512,
        KeepRootItemsStatic = 1024,
        LiveData = 2048,
        UseEquals = 4096
    }
}
