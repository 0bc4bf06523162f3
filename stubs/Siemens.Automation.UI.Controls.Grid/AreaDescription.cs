// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.AreaDescription: an area of a grid's rows and
// columns; AllRows and AllColumns stand for every row and column, TopRow for the place above the first row.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class AreaDescription
    {
        public AreaDescription()
        {
        }

        /// <summary>The area of the columns in the rows, as a selection holds them.</summary>
        public AreaDescription(string[] columnIdentifiers, object[] rowIdentifiers)
        {
            ColumnIdentifiers = columnIdentifiers ?? new string[0];
            RowIdentifiers = rowIdentifiers ?? new object[0];
        }

        public string[] ColumnIdentifiers { get; } = new string[0];
        public object[] RowIdentifiers { get; } = new object[0];
        public bool ContainsRowIdentifier(object rowIdentifier) => System.Array.IndexOf(RowIdentifiers, rowIdentifier) >= 0;

        public static readonly object[] AllRows = { new object() };

        public static readonly object[] AllColumns = { new object() };

        public static readonly object TopRow = new object();
    }
}
