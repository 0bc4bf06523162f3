// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.CellRestrictions: what a cell
// allows.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum CellRestrictions
    {
        None,
        NotSelectable,
        NotEditable,
        // The painters test ReadOnly and DropDown bit by bit (001): a bit of their own each, so they no longer
        // take NotSelectable, NotEditable or Disabled cells; the others keep their values.
        ReadOnly = 16,
        Disabled = 4,
        Invalid = 5,
        DropDown = 32,
        EditFromDialog = 7,
        FixedSize = 8,
        // A cell with no restriction (063's F-address grid sets it against ReadOnly).
        Editable = None
    }
}
