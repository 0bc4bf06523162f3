// Stands in for the host framework's Siemens.Automation.UI.Controls.LinkClickedEventArgs.
namespace Siemens.Automation.UI.Controls
{
    public class LinkClickedEventArgs : System.EventArgs
    {
    }
}
