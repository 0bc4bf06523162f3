// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace event data ButtonClickedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public class ButtonClickedEventArgs : System.EventArgs
    {
    }
}
