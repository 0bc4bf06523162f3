// Stands in for the host framework's Siemens.Automation.UI.Controls.ToolTipInfoEventArgs.
namespace Siemens.Automation.UI.Controls
{
    public class ToolTipInfoEventArgs : System.EventArgs
    {
    }
}
