// Stands in for the host framework's Siemens.Automation.UI.Controls control CheckBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class CheckBox : System.Windows.Forms.CheckBox
    {
    }
}
