// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellRestrictions: what a cell
// allows.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum CellRestrictions
    {
        None,
        NotSelectable,
        NotEditable,
        ReadOnly,
        Disabled,
        Invalid,
        DropDown,
        EditFromDialog,
        FixedSize
    }
}
