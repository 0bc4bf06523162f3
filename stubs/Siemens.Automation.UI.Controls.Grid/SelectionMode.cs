// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SelectionMode.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum SelectionMode
    {
        None,
        Single,
        SingleCell,
        Cell,
        MultipleCells,
        CellGroup,
        CellSelect,
        FullRow,
        MultiRow,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        MultipleRange,
        // Named by 063's F-address grid: no cell can be selected.
        NothingSelectable,
    }
}
