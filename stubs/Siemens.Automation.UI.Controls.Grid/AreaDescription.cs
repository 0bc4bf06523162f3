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

        /// <summary>The area of the columns in the rows; <see cref="AllColumns"/> for the columns stands for every column of the grid.</summary>
        public AreaDescription(object[] columnIdentifiers, object[] rowIdentifiers)
            : this(columnIdentifiers == AllColumns ? null : System.Array.ConvertAll(columnIdentifiers ?? new object[0], column => column?.ToString()), rowIdentifiers)
        {
            IsAllColumns = columnIdentifiers == AllColumns;
        }

        /// <summary>Whether the area stands for every column (made with <see cref="AllColumns"/>).</summary>
        public bool IsAllColumns { get; }

        /// <summary>Whether the area stands for every row (made with <see cref="AllRows"/>).</summary>
        public bool IsAllRows => RowIdentifiers == AllRows;

        /// <summary>The number of rows the area names.</summary>
        public int NumOfRows => IsAllRows ? 0 : RowIdentifiers.Length;

        public bool ContainsColumnIdentifier(string columnIdentifier) => System.Array.IndexOf(ColumnIdentifiers, columnIdentifier) >= 0;

        /// <summary>Stands for the place after the last row (where a row inserted after it goes).</summary>
        public static readonly object BottomRow = new object();

        public string[] ColumnIdentifiers { get; } = new string[0];
        public object[] RowIdentifiers { get; } = new object[0];
        public bool ContainsRowIdentifier(object rowIdentifier) => System.Array.IndexOf(RowIdentifiers, rowIdentifier) >= 0;

        public static readonly object[] AllRows = { new object() };

        public static readonly object[] AllColumns = { new object() };

        public static readonly object TopRow = new object();

        /// <summary>Stands for the grid's default row (where rows are added when no other row is given).</summary>
        public static readonly object DefaultRow = new object();
    }
}
