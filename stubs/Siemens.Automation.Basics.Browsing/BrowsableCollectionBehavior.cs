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
        UseEquals = 4096,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BrowseNothing = 4097,
        Internal = 4098,
        ReadOnly = 4099,
        Static = 4100,
        TreeChildCollection = 4101,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AllowSingleElement = 8192,
        Eager = 16384,
        // Members the RSE (parts 047, 048) names (values after the highest):
        Synchronous = 16385,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        IsBrowsable = 32768,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        IgnoreFilters = 65536,
        UseRelationLookup = 131072,
    }
}
