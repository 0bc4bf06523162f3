// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.GridCellStyles: the look of a cell.
namespace Siemens.Automation.UI.Controls.Grid
{
    [System.Flags]
    public enum GridCellStyles
    {
        None = 0,
        Combo = 1,
        Editable = 2,
        DropDownList = 4,
        ShowCellsFocusRectangles = 8,
        /// <summary>The plain look of a cell (no special style).</summary>
        Normal = None
    }
}
