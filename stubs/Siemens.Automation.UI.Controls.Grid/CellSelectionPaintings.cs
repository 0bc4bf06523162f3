// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid enum CellSelectionPaintings: how a cell is
// painted as part of a selection.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum CellSelectionPaintings
    {
        None = 0
    }
}
