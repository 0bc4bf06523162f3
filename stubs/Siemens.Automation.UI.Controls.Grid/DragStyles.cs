// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.DragStyles: what a drag in a grid moves.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum DragStyles
    {
        All
    }
}
