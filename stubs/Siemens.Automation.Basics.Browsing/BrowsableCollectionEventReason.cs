// Stands in for the host framework's Siemens.Automation.Basics.Browsing.BrowsableCollectionEventReason.
namespace Siemens.Automation.Basics.Browsing
{
    public enum BrowsableCollectionEventReason
    {
        Reset, ObjectAdded, ObjectRemoved, ObjectDeleted, ObjectMoved,
        Add,
        Remove
    }
}
