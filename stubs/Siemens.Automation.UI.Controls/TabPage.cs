// Stands in for the host framework's Siemens.Automation.UI.Controls control TabPage, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class TabPage : System.Windows.Forms.TabPage
    {
    }
}
