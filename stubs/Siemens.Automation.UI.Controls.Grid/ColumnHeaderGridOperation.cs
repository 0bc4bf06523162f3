// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.ColumnHeaderGridOperation, what is done to
// columns through the column header (Move: columns are dragged to another place).
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ColumnHeaderGridOperation
    {
        Move
    }
}
