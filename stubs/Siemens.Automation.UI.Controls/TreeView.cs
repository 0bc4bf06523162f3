// Stands in for the host framework's Siemens.Automation.UI.Controls control TreeView, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TreeView : System.Windows.Forms.TreeView
    {
    }
}
