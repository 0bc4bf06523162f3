// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ColumnType: what a column of a view data is (the
// numbers view data take for it).
namespace Siemens.Automation.UI.Controls.Grid
{
    public static class ColumnType
    {
        /// <summary>A column of values of the rows.</summary>
        public const int Value = 0;

        /// <summary>The column the row header shows (e.g. the row captions).</summary>
        public const int RowHeaderAreaColumType = 1;

        /// <summary>A value column the application keeps at its minimum width.</summary>
        public const int ApplicationMinimumColumn = 2;
    }
}
