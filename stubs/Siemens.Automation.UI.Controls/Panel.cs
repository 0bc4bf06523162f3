// Stands in for the host framework's Siemens.Automation.UI.Controls control Panel, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class Panel : System.Windows.Forms.Panel
    {
    }
}
