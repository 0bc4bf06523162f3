// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IColumnAccess: the columns of a grid.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IColumnAccess : System.Collections.Generic.IEnumerable<Column>
    {
        /// <summary>The column of the identifier, null when the grid has none.</summary>
        Column this[string identifier] { get; }

        /// <summary>The column at the place given.</summary>
        Column this[int index] { get; }

        int Count { get; }

        /// <summary>The position of the column of the identifier; -1 when the grid has none.</summary>
        int IndexOf(string identifier);
    }
}
