// Stands in for the host framework's Siemens.Automation.UI.Controls control ListBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class ListBox : System.Windows.Forms.ListBox
    {
    }
}
