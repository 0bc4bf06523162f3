// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.VerticalAlignment: where a painter
// puts a cell's text or icon from top to bottom.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum VerticalAlignment
    {
        MiddleCenter,
        Center,
        Bottom
    }
}
