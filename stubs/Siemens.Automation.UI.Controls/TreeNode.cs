// Stands in for the host framework's Siemens.Automation.UI.Controls control TreeNode, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TreeNode : System.Windows.Forms.TreeNode
    {
    }
}
