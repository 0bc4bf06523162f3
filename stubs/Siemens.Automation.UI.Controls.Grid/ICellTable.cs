// Stands in for the host framework's cell access of a grid part: the cell of a column and a row.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface ICellTable
    {
        Cell this[string columnIdentifier, object rowIdentifier] { get; }

        /// <summary>The cell of the column and the row, by their positions.</summary>
        Cell this[int column, int row] { get; }
    }
}
