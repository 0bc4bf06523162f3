// Stands in for the host framework's Siemens.Automation.UI.Controls control ComboBox, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class ComboBox : System.Windows.Forms.ComboBox
    {
    }
}
