// Stands in for the host framework's object frame: how a list of objects changed.
namespace Siemens.Automation.ObjectFrame.Events
{
    public enum CollectionEventReason
    {
        ItemInserted,
        ItemDeleted,
        Add = ItemInserted,
        Remove = ItemDeleted,
        Removed = ItemDeleted
    }
}
