// Stands in for the host framework's domain model: how an object of the project compares with its
// online counterpart.
namespace Siemens.Automation.DomainModel
{
    public enum OnlineCompareState
    {
        InSync,
        OutOfSync,
        PartiallyInSync
    }
}
