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
        public AreaDescription(object[] columnIdentifiers, object[] rowIdentifiers)
        {
            ColumnIdentifiers = columnIdentifiers;
            RowIdentifiers = rowIdentifiers;
        }

        public System.Collections.Generic.IList<object> ColumnIdentifiers { get; } = new System.Collections.Generic.List<object>();
        public System.Collections.Generic.IList<object> RowIdentifiers { get; } = new System.Collections.Generic.List<object>();
        public bool ContainsRowIdentifier(object rowIdentifier) => RowIdentifiers.Contains(rowIdentifier);

        public static readonly object[] AllRows = { new object() };

        public static readonly object[] AllColumns = { new object() };

        public static readonly object TopRow = new object();
    }
}
