// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IGrid.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGrid
    {
        IColumnAccess Columns { get; }
        SelectionManager SelectionManager { get; }
        Cell ReferenceCell { get; }
        void EditCell(object columnIdentifier, object rowIdentifier, EditModes editMode, char key = '\0');
    }
}
