// Stands in for the host framework's domain model: how an object of the project compares with its
// online counterpart.
namespace Siemens.Automation.DomainModel
{
    public enum OnlineCompareState
    {
        InSync,
        OutOfSync,
        PartiallyInSync,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DifferenceOrNotComparable = 3,
        Equal = 4,
        Missing = 5,
        None = 6,
        NotChecked = 7,
        NotCompared = 8,
        NotYetCompared = 9,
        OfflineOnly = 10,
        OnlineOffline = 11,
        OnlineOnly = 12,
        Unknown = 13,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ChangedOffline = 14,
        CompareError = 15,
        Different = 16,
        ElementNotFound = 17,
        Identical = 18,
        Indeterminate = 19,
        NoComparision = 20,
        NotAvailable = 21,
        NotCheckedIn = 22,
        NotCheckedInSynchron = 23,
        NotExistsOfflineExistsOnline = 24,
        OnlyOnline = 25,
        OnlyUnitExistent = 26,
        Same = 27,
        SummaryState = 28,
        Synchron = 29,
        Uncompilable = 30,
        UncompilableOrDirty = 31,
        Undefined = 32,
        UnmodifiedS7Optimized = 33,
        OnlineUnmodified = 34,
        NotIdentical = 35,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        NotTested = 36,
        CurrentlyTested = 37,
    }
}
