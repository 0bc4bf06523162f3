// Stand-in for the host framework: Siemens.Automation.UI.Controls.Grid.SelectionManagerMovingDirections, the directions a
// selection (or the autofill handle) moves in.
namespace Siemens.Automation.UI.Controls.Grid
{
    public enum SelectionManagerMovingDirections
    {
        None,
        Up,
        Down,
        Left,
        Right
    }
}
