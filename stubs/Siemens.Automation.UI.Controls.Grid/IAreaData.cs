// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IAreaData: the rows and columns
// of a view data that an operation (e.g. an inserted row) touched.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IAreaData
    {
        object[] RowIdents { get; }
        string[] ColumnIdents { get; }

        /// <summary>The area as a description of its rows and columns.</summary>
        AreaDescription ContainedArea { get; }

        /// <summary>The description of the cell of the column in the row; null for a cell outside the area.</summary>
        CellDescription this[string columnIdent, object rowIdent] { get; }
    }
}
