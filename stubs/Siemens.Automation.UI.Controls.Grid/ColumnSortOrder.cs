// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ColumnSortOrder.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending,
        Asc,
        Desc,
        NoneOrOriginal,
        Unsorted,
        NotSorted,
        SortedAscending,
        SortedDescending
    }
}
