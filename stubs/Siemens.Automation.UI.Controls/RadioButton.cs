// Stands in for the host framework's Siemens.Automation.UI.Controls control RadioButton, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class RadioButton : System.Windows.Forms.RadioButton
    {
    }
}
