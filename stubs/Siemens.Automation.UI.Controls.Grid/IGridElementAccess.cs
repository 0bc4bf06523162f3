// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IGridElementAccess: access to
// the elements (the columns) of a grid's body.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridElementAccess
    {
        IColumnAccess Columns { get; }

        /// <summary>The body's cells, by column identifier and row.</summary>
        ICellTable Cells { get; }
    }
}
