// Stand-in for the host framework: the direction a grid's auto fill runs.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill
{
    public enum AutoFillDirection
    {
        Down,
        Up
    }
}
