// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IGridStructure: the parts of a grid.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridStructure
    {
        IGrid Body { get; }
        IGrid[] Bodies { get; }
        IGrid ColumnHeader { get; }
        IGrid RowHeader { get; }
    }
}
