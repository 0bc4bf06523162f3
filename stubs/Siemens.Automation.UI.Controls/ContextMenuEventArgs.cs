// Stands in for the host framework's Siemens.Automation.UI.Controls event data ContextMenuEventArgs, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class ContextMenuEventArgs : System.EventArgs
    {
    }
}
