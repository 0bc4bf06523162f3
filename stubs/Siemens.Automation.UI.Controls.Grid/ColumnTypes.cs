// Stand-in for the host framework: the kinds of column a view data has, as numbers the view data take
// (the values of ColumnType).
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ColumnTypes
    {
        ValueColumnType = ColumnType.Value,
        RowheaderColumnType = ColumnType.RowHeaderAreaColumType
    }
}
