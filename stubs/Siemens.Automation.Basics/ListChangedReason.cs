// Stands in for the host framework's Siemens.Automation.Basics enum ListChangedReason, as the PLC languages name it:
// how a list changed (an item added, changed or deleted, or a property of the list).
namespace Siemens.Automation.Basics
{
    public enum ListChangedReason
    {
        ItemAdded,
        ItemChanged,
        ItemDeleted,
        PropertyChanged,
        Add = ItemAdded,
        Remove = ItemDeleted,
    }
}
