// Stand-in for the host framework: a grid column was shown or hidden.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport
{
    public class ColumnVisibilityChangedEventArgs : System.EventArgs
    {
    }
}
