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
        UnmodifiedS7Optimized = 14,
        OnlineUnmodified = 15,
        NotIdentical = 16,
    }
}
