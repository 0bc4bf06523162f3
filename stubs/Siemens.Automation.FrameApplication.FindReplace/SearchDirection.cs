// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum SearchDirection: the
// direction the find-replace dialog searches in, under the names the PLC languages use for each.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum SearchDirection
    {
        Down = 0,
        Forward = Down,
        Forwards = Down,
        forward = Down,
        Next = Down,
        Ahead = Down,
        Up = 1,
        Backard = Up,
        Backwards = Up,
        backward = Up,
        Previous = Up,
        DirectionDown = Down,
    }
}
