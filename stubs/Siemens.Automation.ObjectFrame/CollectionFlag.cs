// Stands in for the host framework's object frame queries: how a query's collection is filled.
namespace Siemens.Automation.ObjectFrame
{
    [System.Flags]
    public enum CollectionFlag
    {
        None = 0,
        LazyLoading = 1,
        FillCollectionAsynchronous = 2,
        Default = 4,
        Evaluated = 8,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        CorrectResultsOnly = 9,
        EnableNotification = 10,
        ObjectBasedQuery = 11,
        Normal = 16,
        // Named by the safety block queries (flags: the next free bits).
        Clone = 32,
        OneTimeCollection = 64,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        DirectAccessible = 128,
        Registered = 256,
        WithRelations = 512,
    }
}
