// Stands in for the host framework's Siemens.Automation.UI.Controls control ToolTip (the safety runtime group leaf names
// it by a using alias).
namespace Siemens.Automation.UI.Controls
{
    public class ToolTip : System.Windows.Forms.ToolTip
    {
    }
}
