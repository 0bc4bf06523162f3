// Stands in for the host framework's Siemens.Automation.UI.Controls control TabControl, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TabControl : System.Windows.Forms.TabControl
    {
    }
}
