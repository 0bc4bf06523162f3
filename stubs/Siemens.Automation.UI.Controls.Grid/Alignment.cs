// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.Alignment: where a cell's text stands.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum Alignment
    {
        Left,
        MiddleCenter,
        Right,
        Centered,
        MiddleLeft
    }
}
