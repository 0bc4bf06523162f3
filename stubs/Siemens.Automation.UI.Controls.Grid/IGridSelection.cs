// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IGridSelection: the selection of a grid's body.
namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGridSelection
    {
        SelectionMode SelectionMode { get; set; }
        void CreateSelection(string[] columnIdentifiers, object[] rowIdentifiers, bool clear = true);
    }
}
